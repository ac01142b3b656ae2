/*
 * Caches the child Graphics once in Awake and sets them all to white at beginAlpha; every later
 * change rewrites their colour as white too, with only the alpha varying.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Snaps the alpha of every child Graphic on show and hide, and fades it on play and reverse.
/// </summary>
public class FadeAnimation : BaseAnimation
{
    [SerializeField]
    private bool setInBegin;
    [SerializeField]
    private float beginAlpha;
    [SerializeField]
    private float endAlpha;

    private List<Graphic> graphics;

    private void Awake()
    {
        graphics = new List<Graphic>(GetComponentsInChildren<Graphic>());
        var color = Color.white;
        color.a = beginAlpha;
        CallForAllGraphics(g => g.color = color);
    }

    public override void Show()
    {
        base.Show();
        // The snap depends only on setInBegin, because base.Show returning early does not stop
        // this method.
        if (setInBegin == false)
        {
            var color = Color.white;
            color.a = beginAlpha;
            CallForAllGraphics(g => g.color = color);
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (setInBegin == false)
        {
            var color = Color.white;
            color.a = endAlpha;
            CallForAllGraphics(g => g.color = color);
        }
    }

    protected override Tween CreateTween(bool toEnd, float time)
    {
        // The tween starts from the fixed alpha of its direction, not the current one: with begin
        // 0 and end 1, a reverse always runs from 1 to 0.
        float alpha = toEnd ? beginAlpha : endAlpha;
        return DOTween.To(() => alpha, value =>
        {
            alpha = value;
            var color = Color.white;
            color.a = value;
            CallForAllGraphics(g => g.color = color);
        }, toEnd ? endAlpha : beginAlpha, time);
    }

    private void CallForAllGraphics(System.Action<Graphic> action)
    {
        foreach (var graphic in graphics)
        {
            action(graphic);
        }
    }
}
