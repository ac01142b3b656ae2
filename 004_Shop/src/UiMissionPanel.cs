/*
 * Displays one mission in a panel: its text, its coin reward, a progress bar scaled to the
 * mission's progress, and a completed state. UpdateMission binds the mission and installs itself
 * as the mission's OnChangedAction, so the panel refreshes each time the mission reports a change.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiMissionPanel : MonoBehaviour
{
	private const string MISSION_COMPLETE_TERM = "MISSION COMPLETED!";

	[SerializeField]
	private CoinAnimationInfo coinAnimationInfo;

	[SerializeField]
	private float progressUpdateTime;

	[SerializeField]
	private Button missionButton;

	[SerializeField]
	private Text missionText;

	[SerializeField]
	private Text rewardText;

	[SerializeField]
	private Image progressImage;

	[SerializeField]
	private Image completeMissionImage;

	[SerializeField]
	private GameObject progressBar;

	public BaseMission ConnectedBaseMission { get; private set; }

	public static event Action<UiMissionPanel> OnMissionCompleted;

	private void Awake()
	{
		// Pays the mission's coin reward, then raises the static event. The button is
		// interactable only while the mission is completed.
		missionButton.onClick.AddListener(delegate
		{
			Profile.Inst.AddCoins(ConnectedBaseMission.BoosterCount);
			OnMissionCompleted?.Invoke(this);
		});
	}

	public void UpdateMission(BaseMission baseMission)
	{
		ConnectedBaseMission = baseMission;
		// Assigning the handler instead of adding it replaces any previous one, so only the panel
		// bound last to a mission is refreshed.
		baseMission.OnChangedAction = UpdateMission;
		missionText.text = baseMission.Text;
		rewardText.text = ConnectedBaseMission.BoosterCount.ToString();
		// The button follows IsCompleted, while the visual swap below follows IsComplete().
		missionButton.interactable = ConnectedBaseMission.IsCompleted;
		// Float division gives the fill fraction. For example, 3 of 5 scales the bar to 0.6 in x.
		// A NeedValue of zero yields infinity or NaN under float rules.
		float value = (float)baseMission.CurrentValue / (float)baseMission.NeedValue;
		progressImage.transform.DOScaleX(value, progressUpdateTime).SetUpdate(isIndependentUpdate: true);
		// The completed look replaces the bar and the text. Nothing here restores them if a later
		// update is not complete.
		if (baseMission.IsComplete())
		{
			completeMissionImage.gameObject.SetActive(value: true);
			progressBar.SetActive(value: false);
			missionText.text = MISSION_COMPLETE_TERM;
		}
	}
}
