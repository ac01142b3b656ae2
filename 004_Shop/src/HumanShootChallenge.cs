using System; 
using System.Collections; 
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

    private int humansCount, currentHumansCount, enemiesCount;

    /// <summary>
    /// Raised each time one more human is knocked down.
    /// </summary>
    public event Action HumanCountChanged;

    protected override void Awake()
    {
        base.Awake();
        // Counts down once per ragdoll event. If a human fires twice, it is counted twice.
        humansCount = humanList.Count;
        currentHumansCount = humansCount;
        enemiesCount = humansCount;
        arrowList = new List<Arrow>();
        var content = LevelManager.Instance != null ? LevelManager.Instance.Content : null;

        foreach (var human in humanList)
        {
            human.OnRagdollEnable += Human_OnRagdollEnable;

            // Colliders and animators start off so the humans stay still until knocked over.
            human.GetComponentInChildren<BoxCollider>().enabled = false;
            human.GetComponentInChildren<Animator>().enabled = false;

            // An arrow over each human brings it in; the human stands up when the arrow lands.
            if (content != null && content.ArrowPrefab != null)
            {
                var arrow = Instantiate(content.ArrowPrefab, human.transform).GetComponent<Arrow>();
                if (arrow != null)
                {
                    arrow.Ragdoll = human;
                    arrowList.Add(arrow);
                }
            }
        }
    }

    private void Human_OnRagdollEnable()
    {
        currentHumansCount -= 1;
        HumanCountChanged?.Invoke();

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
        // Humans still standing when the shots run out: no win (ChallengeStage loses the stage).
        if (shotCount == 0 && enemiesCount > 0)
            return;
        base.CheckStageOnComplete();
        
        if (enemiesCount <= 0)
        {
            StartCoroutine(OnComplete(true));
        }
    }

    /// <summary>
    /// Ends the challenge as won: right away when the last shot ends it, after a short pause when
    /// the last human has just fallen.
    /// </summary>
    private IEnumerator OnComplete(bool isShotEnded)
    {
        if (!isShotEnded)
            yield return new WaitForSeconds(1f);

        if (!isStageEnd)
            StageCompleted();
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
