using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the settings column; Show slides it out and Hide slides it back.
/// </summary>
public class SettingButton : MonoBehaviour
{
    public SettingsButtonType settingsButtonType;
    
    [SerializeField] private Image buttonBackImage;
    [SerializeField] private Image buttonInsideImage;
    [SerializeField] private AnimationInfo settingAnim1;

    private RectTransform rectTransform;
    private Button button;


    private Vector2 hiddenPosition;

    private void Start()
    {
        rectTransform = (RectTransform)transform;
        button = GetComponent<Button>();
    }
    
    /// <summary>
    /// Slides out from startPosition to index + 1 steps of yOffset after delay.
    /// </summary>
    public void Show(float delay, Vector2 startPosition, Vector2 yOffset, int index)
    {     
        rectTransform = (RectTransform)transform;
        hiddenPosition = startPosition;
        gameObject.SetActive(true);
        rectTransform.DOKill();
        rectTransform.anchoredPosition = startPosition;
        rectTransform.DOAnchorPos(startPosition + yOffset * (index + 1), settingAnim1.AnimationTime)
            .SetDelay(delay).SetEase(settingAnim1.Ease).SetLink(gameObject);
    }

    /// <summary>
    /// Slides back to where Show started after delay, then deactivates.
    /// </summary>
    public void Hide(float delay)
    {    
        rectTransform = (RectTransform)transform;
        rectTransform.DOKill();
        rectTransform.DOAnchorPos(hiddenPosition, settingAnim1.AnimationTime)
            .SetDelay(delay).SetEase(settingAnim1.Ease).SetLink(gameObject)
            .OnComplete(() => gameObject.SetActive(false));
    }
}
