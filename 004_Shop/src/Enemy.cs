using DG.Tweening;
using UnityEngine;

/// <summary>
/// Enemy figure. Emoji requests are forwarded to whichever HumanInfo is current.
/// </summary>
public class Enemy : MonoBehaviour
{
	[SerializeField]
	private bool isFlamingoAvailable;
	[SerializeField]
	private bool isCosmosHatAvailable;
	[SerializeField]
	private HumanInfo testHumanInfo;
	[SerializeField]
	private bool isForceFlamingo;
	[SerializeField]
	private bool isStageFlamingoAvailable;
	[SerializeField]
	private bool checkOnGround;
	[SerializeField]
	private Vector3 downHumanOffset;
	[SerializeField]
	private float downHumanRadius;
	private Ragdoll ragdoll;
	private EnemyAnimation enemyAnimation;
	private GoalKeeperAnimation goalKeeperAnimation;
	private HumanInfo currentHumanInfo;
	private Collider[] groundOverlapResults;
	private bool IsFlamingoAvailable => isForceFlamingo || (isFlamingoAvailable && isStageFlamingoAvailable);
	public Ragdoll Ragdoll => ragdoll;
	public EnemyAnimation EnemyAnimation => enemyAnimation;
	private IAnimation CurrentAnimation => goalKeeperAnimation != null ? (IAnimation)goalKeeperAnimation : enemyAnimation;
	private void Awake()
	{
		ragdoll = GetComponentInChildren<Ragdoll>();
		enemyAnimation = GetComponent<EnemyAnimation>();
		goalKeeperAnimation = GetComponent<GoalKeeperAnimation>();
		groundOverlapResults = new Collider[4];
		var profile = ProfilesFacade.Instance.Profile;
		if (profile != null)
			profile.OnHumanSkinUpdated += UserProfileModel_OnSkinUpdated;
	}
	/// <summary>
	/// A knocked-down enemy stops animating and shows its ragdoll emoji.
	/// </summary>
	private void RagdollOnRagdollEnable()
	{
		CurrentAnimation?.DisableAnimation();
		currentHumanInfo?.TryShowEmoji(EmojiShowType.OnRagdoll);
	}
	private void Start()
	{
		CreateHuman();
		if (ragdoll != null)
			ragdoll.OnRagdollEnable += RagdollOnRagdollEnable;
	}
	private void OnDestroy()
	{
		if (ragdoll != null)
			ragdoll.OnRagdollEnable -= RagdollOnRagdollEnable;
		var profile = ProfilesFacade.Instance.Profile;
		if (profile != null)
			profile.OnHumanSkinUpdated -= UserProfileModel_OnSkinUpdated;
	}
	/// <summary>
	/// Builds the enemy's human (the test one, else the content's) in enemy colours and lets its
	/// animator drive the enemy or goalkeeper animation. Without a human the animation stays off.
	/// </summary>
	private void CreateHuman()
	{
		if (currentHumanInfo != null)
			Destroy(currentHumanInfo.gameObject);
		var content = LevelManager.Instance != null ? LevelManager.Instance.Content : null;
		var humanPrefab = testHumanInfo != null ? testHumanInfo : (content != null ? content.GetHuman() : null);
		var animation = CurrentAnimation;
		if (humanPrefab == null)
		{
			animation?.DisableAnimation();
			return;
		}
		currentHumanInfo = Instantiate(humanPrefab, transform);
		currentHumanInfo.CreateHuman(false, IsFlamingoAvailable, isCosmosHatAvailable, true);
		if (animation == null || currentHumanInfo.animator == null)
		{
			animation?.DisableAnimation();
			return;
		}
		animation.SetAnimator(currentHumanInfo.animator);
		if (enemyAnimation != null && currentHumanInfo.enemyAnimationEvent != null)
			enemyAnimation.SetEnemyAnimationEvent(currentHumanInfo.enemyAnimationEvent);
		animation.EnableAnimation();
		animation.Play();
	}
	private void UserProfileModel_OnSkinUpdated(string skinID)
	{
		CreateHuman();
	}
	/// <summary>
	/// These three show the matching emoji type. They do nothing while no HumanInfo is assigned,
	/// because of the null-conditional call.
	/// </summary>
	public void ShowEmojiOnGoal()
	{
		currentHumanInfo?.TryShowEmoji(EmojiShowType.OnGoal);
	}
	public void ShowOnNewStage()
	{
		currentHumanInfo?.TryShowEmoji(EmojiShowType.OnNewStage);
	}
	public void ShowOnTarget()
	{
		currentHumanInfo?.TryShowEmoji(EmojiShowType.OnTarget);
	}
	/// <summary>
	/// A copy of this enemy's settings on a new object; its human is built on Start.
	/// </summary>
	public Enemy Copy()
	{
		return Instantiate(this, transform.parent);
	}
	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position + downHumanOffset, downHumanRadius);
	}
	/// <summary>
	/// An enemy that must stand on the ground falls limp once it drops below it.
	/// </summary>
	private void Update()
	{
		if (!checkOnGround || ragdoll == null || ragdoll.IsRagdollEnabled)
			return;
		if ((transform.position + downHumanOffset).y < -downHumanRadius)
			ragdoll.EnableRagdoll();
	}
}
