/*
 * Holds a human figure's renderers and attachments and dresses it for one side. CreateHuman puts
 * the player or enemy material set on the skinned mesh and on each listed renderer, toggles the
 * flamingo and the cosmos hat, stores the emoji flag and hands back the equipment list.
 * RendererMaterials pairs one extra renderer with its two material sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
internal class RendererMaterials
{
	[SerializeField]
	private Renderer renderer;
	[SerializeField]
	private Material[] playerMaterials;
	[SerializeField]
	private Material[] enemyMaterials;
	public void SetMaterials(bool isPlayer)
	{
		// The renderer's whole material array is replaced; false picks the enemy set.
		renderer.materials = ((!isPlayer) ? enemyMaterials : playerMaterials);
	}
}
public class HumanInfo : MonoBehaviour
{
	[SerializeField]
	private Material[] playerMaterials;
	[SerializeField]
	private Material[] enemyMaterials;
	[SerializeField]
	private SkinnedMeshRenderer skinnedMeshRenderer;
	[SerializeField]
	private Transform flamingoTransform;
	[SerializeField]
	private Transform cosmosHatTransform;
	[SerializeField]
	private List<Equipment> equipments;
	[SerializeField]
	private List<RendererMaterials> rendererMaterials;
	public List<Bone> bones;
	public Animator animator;
	public PlayerAnimationEvent playerAnimationEvent;
	public EnemyAnimationEvent enemyAnimationEvent;
	private Emoji emoji;
	private bool isEmoji = false;
	private void Awake()
	{
	}
	private void OnDestroy()
	{
	}
	private void InstanceOnInitialized()
	{
	}
	public void TryShowEmoji(EmojiShowType emojiShowType)
	{
	}
	/// <summary>
	/// Virtual so a subclass can dress extra parts after these sets are applied.
	/// </summary>
	protected virtual void SetMaterials(bool isPlayer)
	{
		if (skinnedMeshRenderer != null)
		{
			skinnedMeshRenderer.materials = isPlayer ? playerMaterials : enemyMaterials;
		}
		// An empty list just skips this step.
		foreach (RendererMaterials materials in rendererMaterials)
		{
			materials.SetMaterials(isPlayer);
		}
	}
	/// <summary>
	/// Dresses the figure as the player or an enemy, shows the flamingo and the hat when asked,
	/// and returns the equipment a ball can knock off.
	/// </summary>
	public List<Equipment> CreateHuman(bool isPlayer, bool isFlamingoAvailable = false, bool isHatAvailable = false, bool isEmoji = false)
	{
		SetMaterials(isPlayer);
		if (flamingoTransform != null)
		{
			flamingoTransform.gameObject.SetActive(isFlamingoAvailable);
		}
		if (cosmosHatTransform != null)
		{
			cosmosHatTransform.gameObject.SetActive(isHatAvailable);
		}
		this.isEmoji = isEmoji;
		// Returns the serialized list itself, so callers share it rather than a copy.
		return equipments;
	}
	public void FILL_BONES_DEBUG()
	{
	}
	public void FILL_INFO_DEBUG()
	{
	}
}
