using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show and Hide have empty bodies, so calling them leaves the button unchanged.
/// </summary>
public class SettingButton : MonoBehaviour
{
    public SettingsButtonType settingsButtonType;
    
    [SerializeField] private Image buttonBackImage;
    [SerializeField] private Image buttonInsideImage;
    [SerializeField] private AnimationInfo settingAnim1;

    private RectTransform rectTransform;
    private Button button;


    private void Start()
    {
    }
    
    public void Show(float delay, Vector2 currentRectTransform, Vector2 yOffset, int namber)
    {     
    }

    public void Hide(float delay)
    {    
    }
}
