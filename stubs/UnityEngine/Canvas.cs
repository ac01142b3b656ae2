// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine namespace, UI module):
// they hold their settings; nothing is drawn. CanvasGroup.alpha is clamped to 0..1 as in Unity.
namespace UnityEngine
{

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true, m_IgnoreParentGroups;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }
}
