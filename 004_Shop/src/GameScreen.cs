/*
 * Game screen that wires the challenge back button to a static close event and hides the tutorial
 * object as soon as a ball is dragged. Awake subscribes to static events of BezieControll and
 * Stage. OnDestroy removes them, so those static events keep no reference to a destroyed screen.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : BaseScreen
{
    public static event System.Action OnChallengeClose;

    [SerializeField]
    private GameObject coinBar;

    [SerializeField]
    private Text coinBarText;

    [SerializeField]
    private Button backChallegeButton;

    [SerializeField]
    private LocalMoveAnimation backChallegeButtonAnimation;

    [SerializeField]
    private Image tutorImage;

    [SerializeField]
    private GameObject tutorObject;

    [SerializeField]
    private ScaleAnimation tutorAnimation;

    [SerializeField]
    private float timeShowTutor;

    [SerializeField]
    private List<ImageTutorInfo> imageTutorInfos;

    private int coinAmount;

    private void Awake()
    {
        BezieControll.OnBallDrag += BezieControllOnBallDrag;
        Stage.OnCoinsCollected += StageOnCoinsCollected;
    }

    // Use this for initialization
    private void Start()
    {
        // The coin balance is read once, at start.
        coinAmount = Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);
        backChallegeButton.onClick.AddListener(() => OnChallengeClose?.Invoke());

        ActiveTutor();
    }

    private void StageOnCoinsCollected(int coinsCount)
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        BezieControll.OnBallDrag -= BezieControllOnBallDrag;
        Stage.OnCoinsCollected -= StageOnCoinsCollected;
    }

    private void ActiveTutor()
    {
    }

    private void ActiveCloseButton()
    {
        // After a 0.1 second delay, both the coin bar and the back button are deactivated.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            coinBar.gameObject.SetActive(false);
            backChallegeButton.gameObject.SetActive(false);
        });
    }

    private void DeactivateCloseButton()
    {
        // The coin bar comes back at once, while the back button stays hidden.
        coinBar.gameObject.SetActive(true);
        backChallegeButton.gameObject.SetActive(false);
    }

    private void BezieControllOnBallDrag(bool isShotAvailable, BezieCurve curve)
    {
        // Any drag hides the tutorial, whether or not a shot is available.
        if (tutorObject.activeInHierarchy)
        {
            tutorObject.SetActive(false);
        }
    }
}
