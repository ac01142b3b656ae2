/*
 * Restart screen whose two buttons, the restart button and the text button, both raise the static
 * OnRestartNew event; Show and Hide only pass through to BaseScreen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RestartScreen : BaseScreen
{
    public static event System.Action OnRestartNew;

    [SerializeField]
    private Button restartButton;

    [SerializeField]
    private Button restartText;

    [SerializeField]
    private Text percentText;
    
    private void Start() {
        restartButton.onClick.AddListener( () => 
            {
                // The null check skips the call when no listener is subscribed.
                if (OnRestartNew != null)
                {
                    OnRestartNew();
                }
            });

        restartText.onClick.AddListener(() => 
            {
                if (OnRestartNew != null)
                {
                    OnRestartNew();
                }

            });
    }

    public override void Show(object screenInfo = null)
    {
        base.Show(screenInfo);
    }

    public override void Hide(Action onComplete = null)
    {
        base.Hide(onComplete);
    }
}
