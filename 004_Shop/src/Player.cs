/*
 * Builds the player's kicker from the assigned content's human on Start and rebuilds it whenever
 * the profile reports a skin change. Each rebuild wires the new model's animator, optional
 * controller and animation events into PlayerAnimation and turns its ball-hit event into the
 * static OnHit.
 */
using DG.Tweening;
using UnityEngine;

public class Player : MonoBehaviour
{
	[SerializeField]
	private Conten content;
	[SerializeField]
	private RuntimeAnimatorController controller;
	[SerializeField]
	private int playerLayer;
	private PlayerAnimation playerAnimation;
	private HumanInfo currentHumanInfo;
	public static event System.Action OnHit;
	public static event System.Action OnPlayerDied;
	public static event System.Action OnPlayerJumpStart;
	private void Awake()
	{
		playerAnimation = GetComponent<PlayerAnimation>();
		var profile = ProfilesFacade.Instance.Profile;
		if (profile != null)
			profile.OnHumanSkinUpdated += UserProfileModel_OnSkinUpdated;
	}
	private void Start()
	{
		CreateHuman();
	}
	private void OnDestroy()
	{
		var profile = ProfilesFacade.Instance.Profile;
		if (profile != null)
			profile.OnHumanSkinUpdated -= UserProfileModel_OnSkinUpdated;
	}
	/// <summary>
	/// Dresses the kicker in the worn skin: the human model is built under this object and its
	/// animator and animation events drive PlayerAnimation; the ball hit raises OnHit.
	/// </summary>
	private void CreateHuman()
	{
		if (currentHumanInfo != null)
			Destroy(currentHumanInfo.gameObject);
		var humanPrefab = content != null ? content.GetHuman() : null;
		// Without content or a human prefab the player is left with no model, though any old one
		// is still removed.
		if (humanPrefab == null)
			return;
		currentHumanInfo = Instantiate(humanPrefab, transform);
		currentHumanInfo.CreateHuman(true);
		// Only the model's root object gets playerLayer; its children keep their own layers.
		currentHumanInfo.gameObject.layer = playerLayer;
		if (currentHumanInfo.animator != null)
		{
			if (controller != null)
				currentHumanInfo.animator.runtimeAnimatorController = controller;
			playerAnimation?.SetAnimator(currentHumanInfo.animator);
		}
		if (currentHumanInfo.playerAnimationEvent != null)
		{
			playerAnimation?.SetPlayerAnimationEvents(currentHumanInfo.playerAnimationEvent);
			// The handler hangs on the fresh model's event object, which is destroyed with the
			// model on a rebuild, so OnHit is not raised twice per hit.
			currentHumanInfo.playerAnimationEvent.OnBallHit += () => OnHit?.Invoke();
		}
	}
	private void UserProfileModel_OnSkinUpdated(string skinID)
	{
		CreateHuman();
	}
}
