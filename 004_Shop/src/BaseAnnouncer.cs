/*
 * Initialize moves the announcer's parent RectTransform to the given screen point, so a parent
 * that is not a RectTransform makes the cast throw; Show and Hide do nothing here.
 */
using ValmeVex.ExtensionMethods;
using UnityEngine;

public class BaseAnnouncer : MonoBehaviour
{
    private RectTransform mainRect;

    public virtual void Initialize(Vector2 screenPosition)
    {
        mainRect = (RectTransform)GetComponent<RectTransform>().parent;
        mainRect.anchoredPosition = screenPosition;
    }

    public virtual void Show(bool isImmediately = false) { }
    public virtual void Hide(bool isImmediately = false) { }
}
