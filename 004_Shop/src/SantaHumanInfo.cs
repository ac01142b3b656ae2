/*
 * Adds a bag to the dressed figure: after the base materials, the bag's renderer gets a single
 * player or enemy material.
 */
using UnityEngine;

public class SantaHumanInfo : HumanInfo
{
	[SerializeField]
	private Material playerBagMaterial;
	[SerializeField]
	private Material enemyBagMaterial;
	[SerializeField]
	private MeshRenderer bagMeshRenderer;
	protected override void SetMaterials(bool isPlayer)
	{
		base.SetMaterials(isPlayer);
		Material[] materials = new Material[1]
		{
			isPlayer ? playerBagMaterial : enemyBagMaterial
		};
		bagMeshRenderer.materials = materials;
	}
}
