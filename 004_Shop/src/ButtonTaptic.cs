using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonTaptic : MonoBehaviour
{

    public static event Action OnAnyButtonClick;

    private void Awake()
    {
        // Needs a Button on the same object. The sound is skipped when there is no SoundManger
        // instance.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManger.Instance?.PlayButton();
            OnAnyButtonClick?.Invoke();
        });
    }
}
