/*
 * Each OnRagdollEnablePublic event adds 1/GoalValue; with GoalValue 4, four events complete the
 * mission.
 */
using UnityEngine;

public class KnockDownNHumans : BaseMission
{
    private void Start()
    {
        Ragdoll.OnRagdollEnablePublic += RagdollOnRagdollEnablePublic;
    }

    private void OnDestroy()
    {
        Ragdoll.OnRagdollEnablePublic -= RagdollOnRagdollEnablePublic;
    }

    private void RagdollOnRagdollEnablePublic()
    {
        Progress += 1f / GoalValue;
    }
}
