using System;
using UnityEngine;

/// <summary>
/// Base of every screen UiManager shows. Show activates the screen and Hide deactivates it, then
/// calls onComplete. The debug and challenge services are shared by all screens.
/// </summary>
public class BaseScreen : MonoBehaviour
{
    [SerializeField]
    private ScreenType type;

    [SerializeField]
    protected Transform anchor;

    [SerializeField]
    protected UiAtlas uiAtlasRef;

    [SerializeField]
    protected SelectShopDrawer selectShopDrawer;

    protected static readonly DebugService debugService = new DebugService();
    protected static readonly ChallengeService challengeService = new ChallengeService();

    public ScreenType Type => type;

    /// <summary>
    /// Switches screens for a screen (UiManager's screen stack).
    /// </summary>
    protected UiManager screenController => UiManager.Instance;

    public virtual void Show(object screenInfo = null)
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide(Action onComplete = null)
    {
        gameObject.SetActive(false);
        onComplete?.Invoke();
    }

    protected virtual void OnDestroy()
    {
    }
}
