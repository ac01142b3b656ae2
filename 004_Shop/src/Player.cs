using DG.Tweening;
using UnityEngine;

/// <summary>
/// Player figure. It holds the current HumanInfo and listens for skin updates by skin ID.
/// </summary>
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
	private void Awake()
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
}
