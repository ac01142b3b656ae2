using System; 
using System.Collections.Generic; 

using Gameplay;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Completes once every listed human has turned into a ragdoll, or through the base check once
/// enemiesCount reaches zero.
/// </summary>
public class HumanShootChallenge : ChallengeStage
{
    [SerializeField] private List<Ragdoll> humanList;
    private List<Arrow> arrowList;

    private int humansCount, currentHumansCount;

    protected override void Awake()
    {
        base.Awake();
        // Counts down once per ragdoll event. If a human fires twice, it is counted twice.
        humansCount = humanList.Count;
        currentHumansCount = humansCount;

        foreach (var human in humanList)
        {
            human.OnRagdollEnable.AddListener(Human_OnRagdollEnable);

            // Colliders and animators start off so the humans stay still until knocked over.
            human.GetComponentInChildren<BoxCollider>().enabled = false;
            human.GetComponentInChildren<Animator>().enabled = false;
        }
    }

    private void Human_OnRagdollEnable()
    {
        currentHumansCount -= 1;

        if (currentHumansCount <= 0)
        {
            ExplosionForce.instance.DoForce();
            // Zeroed so the base completion check sees no enemies left.
            enemiesCount = 0;
            StartCoroutine(OnComplete(false));
        }
    }

    protected override void CheckStageOnComplete()
    {
        base.CheckStageOnComplete();
        
        if (enemiesCount <= 0)
        {
            StartCoroutine(OnComplete(true));
        }
    }

    public override void FILL_LIST_DEBUG()
    {
        humanList = new List<Ragdoll>();
        
        var humans = transform.GetComponentsInChildren<Ragdoll>();

        foreach (var human in humans)
        {
            humanList.Add(human);
        }

        arrowList = new List<Arrow>();
        // Arrows are collected from the whole scene, not just this stage.
        var arrows = FindObjectsOfType<Arrow>();

        foreach (var arrow in arrows)
        {
            arrowList.Add(arrow);
        }
    }
}
