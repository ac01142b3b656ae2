/*
 * Runs the death screen's countdown and its continue offer. Start sets the remaining time to
 * timerTime and tweens it linearly to zero. A coroutine samples that value to redraw the mm:ss
 * label and the radial fill, switches the low-time text once, and destroys the child canvas when
 * time runs out. Continue pays for the reborn with a coin fly-in and raises OnReborn when it
 * lands. Hide zeroes the time so the countdown ends.
 */
using System;
using System.Collections;
using DG.Tweening;
using I2.Loc;
using Profile;
using Ui.Screens;
using Services.Economic;
using Services.Economic.Parameters;
using Services.Tips;
using Shop.CoolShop;
using UnityEngine;
using UnityEngine.UI;

public class DeadScreen : BaseScreen
{
	[SerializeField] private Button restartButton;
	[SerializeField] private Text restartText;
	[SerializeField] private Button continueButton;
	[SerializeField] private Button continueCircleButton;
	[SerializeField] private Text percentText;

	[SerializeField] private Text timerText;
	[SerializeField] private Image timerImage;

	[SerializeField] private float timerTime;
	private float curveTime;
	private float lastTimerTime;
	private bool isFirstPress;
	private Coroutine coroutine;

	public static event Action OnRestart;
	public static event Action OnReborn;

	private void Start()
	{
		// curveTime is the remaining time and is driven down to 0 by the tween below. lastTimerTime
		// holds the last value the label was compared against.
		curveTime = timerTime;
		lastTimerTime = timerTime;

		DOTween.To(() => curveTime, x => curveTime = x, 0f, timerTime).SetEase(Ease.Linear);
		if (coroutine == null)
		{
			coroutine = StartCoroutine(dieTimerCoroutine());
		}

		restartText.text = LocalizationManager.GetTranslation("DEADSCREEN_RESTART");

		continueButton.onClick.AddListener(Continue);
		continueCircleButton.onClick.AddListener(Continue);
	}

	public override void Show(object screenInfo = null)
	{
		base.Show(screenInfo);
		// Re-arms Continue, so one press is accepted per showing.
		isFirstPress = true;

		// Each tip appears only while its tip check passes and the current level equals that tip's
		// configured level.
		if (TipsService.CheckTip(TipsSKU.THERD_DEATH) && GameContext.Level == TipsService.THERD_DEATH_LEVEL)
		{
			ScreenService.ShowTip(
				LocalizationManager.GetTranslation("TIPS_THERD_TIP_LABAL"),
				LocalizationManager.GetTranslation("TIPS_THERD_TIP_TEXT"),
				TipsSKU.THERD_DEATH
			);
		}

		if (TipsService.CheckTip(TipsSKU.FOUTH_DEATH) && GameContext.Level == TipsService.FOUTH_DEATH_LEVEL)
		{
			ScreenService.ShowTip(
				LocalizationManager.GetTranslation("TIPS_FOUTH_TIP_LABAL"),
				LocalizationManager.GetTranslation("TIPS_FOUTH_TIP_TEXT"),
				TipsSKU.FOUTH_DEATH
			);
		}
	}

	private void OnEnable()
	{
		// Listeners are replaced, so each enable leaves exactly one restart listener.
		restartButton.onClick.RemoveAllListeners();
		restartButton.onClick.AddListener(() => OnRestart?.Invoke());
	}

	private IEnumerator dieTimerCoroutine()
	{
		bool isPrecentChanged = false;
		// Minutes, then seconds, two digits each; 75.4 seconds left shows as 01:15.
		timerText.text = String.Format("{0}{1:00}:{2:00}", "", Math.Floor(lastTimerTime / 60), Math.Floor(lastTimerTime) % 60);
		while (curveTime > 0)
		{
			// Rounding to two decimals lets the equality test below ignore tiny float differences.
			curveTime = (float)Math.Round(curveTime, 2);

			var timerPersent = Math.Floor(curveTime / timerTime * 100f);
			timerImage.fillAmount = curveTime / timerTime;

			if (lastTimerTime != curveTime)
			{
				// The label is rebuilt only when the whole-second value changes; going from 14.97
				// to 14.02 keeps 00:14.
				if (Math.Floor(lastTimerTime) % 60 != Math.Floor(curveTime) % 60)
				{
					timerText.text = String.Format("{0}{1:00}:{2:00}", "", Math.Floor(curveTime / 60), Math.Floor(curveTime) % 60);
				}
				lastTimerTime = (float)Math.Round(curveTime, 2);
			}

			// With timerTime 10, a remaining 2.0 gives 20 percent and switches the text; the flag
			// stops it from being set again.
			if (timerPersent <= 20 && !isPrecentChanged)
			{
				percentText.text = LocalizationManager.GetTranslation("DEADSCREEN_PERSENT");
				isPrecentChanged = true;
			}

			// Normally samples every 0.1 seconds; with the debug flag set it samples every frame.
			if (!debugService.debugData.isTimerStop)
				yield return new WaitForSeconds(0.1f);
			else
				yield return null;
		}
		Destroy(GetComponentInChildren<Canvas>().gameObject);
	}

	protected override void OnDestroy()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}

		restartButton.onClick.RemoveAllListeners();
		continueButton.onClick.RemoveAllListeners();
		DOTween.Kill(this);

		base.OnDestroy();
	}

	private void Continue()
	{
		// Further presses are ignored, and all three buttons stay disabled, until the fly-in
		// completes.
		if (!isFirstPress)
			return;

		isFirstPress = false;

		restartButton.enabled = false;
		continueButton.enabled = false;
		continueCircleButton.enabled = false;

		var levelDependableRewardParameters = EconomicParameters.Instance.GetTriggerParameter(EventTrigger.Reborn).LevelDependableReward;
		var coinsNeeded = levelDependableRewardParameters.GetCurrencyForLevel(GameContext.TriggerLevel, CurrencyType.Coin);

		var uiFlyParameters = new UiFlyParameters();
		uiFlyParameters.CurrencyType = CurrencyType.Coin;
		uiFlyParameters.Amount = coinsNeeded;
		uiFlyParameters.SourceType = ResourceSourceType.Reborn;
		uiFlyParameters.SourcePosition = anchor.position;
		uiFlyParameters.TargetType = ResourceTargetType.Balance;
		uiFlyParameters.TransitionDurationFactor = 1;

		// The callback re-enables the buttons and re-arms the guard before raising OnReborn.
		ScreenService.FlyUiElement(uiFlyParameters, () =>
		{
			restartButton.enabled = true;
			continueButton.enabled = true;
			isFirstPress = true;
			continueCircleButton.enabled = true;
			OnReborn?.Invoke();
		});
	}

	public override void Hide(Action onComplete = null)
	{
		base.Hide(onComplete);
		// A zero-length tween sets curveTime to 0, so the countdown loop exits and the canvas is
		// destroyed.
		DOTween.To(() => curveTime, x => curveTime = x, 0f, 0);
	}
}
