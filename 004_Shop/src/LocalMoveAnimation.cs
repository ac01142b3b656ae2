/*
 * Moves a RectTransform between the anchored position found in Awake and that position plus
 * offset. Show and Hide snap to either end unless setInBegin is set, and tweens run from the
 * current position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LocalMoveAnimation : BaseAnimation
{
    [SerializeField]
    private bool setInBegin;
    [SerializeField]
    private Vector2 offset;

    private Vector3 beginPosition;
    private Vector3 endPosition;

    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = (RectTransform)transform;

        beginPosition = rectTransform.anchoredPosition3D;
        // With a start of (0, 100, 0) and an offset of (0, -50), the end state is (0, 50, 0).
        endPosition = beginPosition + (Vector3)offset;
        rectTransform.anchoredPosition3D = beginPosition;
    }

    public override void Show()
    {
        base.Show();
        if (setInBegin == false)
        {
            rectTransform.anchoredPosition3D = beginPosition;
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (setInBegin == false)
        {
            rectTransform.anchoredPosition3D = endPosition;
        }
    }

    protected override Tween CreateTween(bool toEnd, float time)
    {
        return rectTransform.DOAnchorPos3D(toEnd ? endPosition : beginPosition, time);
    }
}
