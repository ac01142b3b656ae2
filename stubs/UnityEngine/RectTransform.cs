// Stand-in for Unity's RectTransform: anchors, pivot, sizeDelta and anchoredPosition laid out
// against the parent's rect as Unity does (anchoredPosition is the local position measured from
// the anchor reference point); rect follows from them. Nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Works out rect and anchoredPosition from anchors, pivot and sizeDelta against the parent
    /// RectTransform's rect, taking any other parent as a zero rect; anchoredPosition reads and
    /// writes localPosition offset from the anchor reference point.
    /// </summary>
    public class RectTransform : Transform
    {

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorRef()
        {
            var pr = ParentRect;
            return new Vector2(pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                               pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorRef(); return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { var r = AnchorRef(); localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(m_LocalPosition.x, m_LocalPosition.y, value.z); }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
