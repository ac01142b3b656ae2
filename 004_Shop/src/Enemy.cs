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
	private bool IsFlamingoAvailable => false;
	public Ragdoll Ragdoll => null;
	public EnemyAnimation EnemyAnimation => null;
	private void Awake()
	{
	}
	private void RagdollOnRagdollEnable()
	{
	}
	private void Start()
	{
	}
	private void OnDestroy()
	{
	}
	private void CreateHuman()
	{
	}
	private void UserProfileModel_OnSkinUpdated(string skinID)
	{
	}
	/// <summary>
	/// These three show the matching emoji type. They do nothing while no HumanInfo is assigned,
	/// because of the null-conditional call.
	/// </summary>
	public void ShowEmojiOnGoal()
	{
		currentHumanInfo?.TryShowEmoji(EmojiShowType.Goal);
	}
	public void ShowOnNewStage()
	{
		currentHumanInfo?.TryShowEmoji(EmojiShowType.NewStage);
	}
	public void ShowOnTarget()
	{
		currentHumanInfo?.TryShowEmoji(EmojiShowType.Target);
	}
	private void OnDrawGizmos()
	{
	}
	private void Update()
	{
	}
}
