/*
 * Animates a key icon by scaling its image on Y with the serialized curve. Show grows it to
 * filledScale and Hide shrinks it to zero, optionally after a delay. ViewCanvasGroup caches
 * whichever CanvasGroup it finds or adds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class KeyImage : MonoBehaviour
{
    [SerializeField] public Image image;
    [SerializeField] private AnimationCurve scaleAnimationInfo;
    [SerializeField] private float filledScale;
    [SerializeField] private CanvasGroup viewCanvasGroup;

    public Image Image => image;

    /// <summary>
    /// The key's fade group: the serialized one, else the CanvasGroup on this object (added when
    /// missing).
    /// </summary>
    public CanvasGroup ViewCanvasGroup
    {
        get
        {
            if (viewCanvasGroup == null)
            {
                viewCanvasGroup = GetComponent<CanvasGroup>();
            }
            if (viewCanvasGroup == null)
            {
                viewCanvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return viewCanvasGroup;
        }
    }
    

    private void Awake()
    {
    }

    public void Show(float time)
    {
        image.transform.DOScaleY(filledScale, time).SetEase(scaleAnimationInfo);
    }

    private void OnDestroy() {
    }
    
    public void Hide(float time)
    {
        image.transform.DOScaleY(0, time).SetEase(scaleAnimationInfo);
    }

    public void Hide(float delay, float time)
    {
        // The shrink tween is created only when the interval ends, so it starts from whatever Y
        // scale the image has at that moment.
        DOTween.Sequence().AppendInterval(delay)
            .AppendCallback(() =>
            {
                image.transform.DOScaleY(0, time).SetEase(scaleAnimationInfo);
            });
    }

}
