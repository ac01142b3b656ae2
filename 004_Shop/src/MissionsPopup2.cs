/*
 * Fills its serialized panels by index from the mission manager's current missions, then clears
 * the mission-completed alert once the popup is set up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The missions popup: one panel per current mission.
/// </summary>
public class MissionsPopup2 : BasePopup
{
    [SerializeField] private List<UiMissionPanel> missionPanels = new List<UiMissionPanel>();

    public override void Init(object info)
    {
        base.Init(info);

        var missions = Common.MissionManager.Instance.CurrentMissions;
        for (int i = 0; i < missionPanels.Count; i++)
        {
            // Panels past the mission count, or all panels when the list is null, are hidden.
            bool hasMission = missions != null && i < missions.Count;
            missionPanels[i].gameObject.SetActive(hasMission);
            if (hasMission)
            {
                missionPanels[i].UpdateMission(missions[i]);
            }
        }

        Common.MissionManager.Instance.IsAlertForMissionCompletedAvailable = false;
    }
}
