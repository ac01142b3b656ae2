using System;
using UnityEngine;

/// <summary>
/// Runs a popup's hide callbacks when the popup object is switched off (hidden).
/// </summary>
public class PopupHandler : MonoBehaviour
{
    private Action onHide;

    public void SetOnHideCallback(Action callback)
    {
        onHide += callback;
    }

    public void RemoveOnHideCallback(Action callback)
    {
        onHide -= callback;
    }

    private void OnDisable()
    {
        Action callbacks = onHide;
        onHide = null;
        callbacks?.Invoke();
    }
}
