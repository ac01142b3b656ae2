/*
 * Builds the player's current missions at startup and counts completed missions toward gifts.
 * Missions are either restored from PlayerPrefs or created from the configured sequence. Saved
 * slots are found through progress keys that embed the current chapter and level, so a new chapter
 * or level finds no slots and gets a fresh set, which is then saved. A mission panel's completion
 * event drives CompleteMission, which advances the per-level counter and the global gift count,
 * reports tracking and analytics, and resets the mission's progress. The class also decides
 * whether missions and a date-bounded special prize are available.
 */
namespace Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common;
    using Shop.CoolShop;
    using static Shop.CoolShop.CoolShopGoods;
    using UnityEngine;

    public class MissionManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first MissionManager to wake; a later one leaves it unchanged but still
        /// subscribes to the mission events in Awake.
        /// </summary>
        public static MissionManager Instance { get; private set; }

        /// <summary>
        /// Strictly greater: with minLevelsForMissions 5, missions open once MaxLevel reaches 6.
        /// </summary>
        public bool IsMissionsAvailable
        {
            get { return StateController.MaxLevel > minLevelsForMissions; }
        }

        public bool IsSpecialEventAvailable
        {
            get
            {
                // The bounds are built in Awake from the inspector dates and compared with the UTC
                // clock. The begin day counts from its 00:00:00 and the end day runs through its
                // 23:59:59, both inclusive.
                var currentDate = DateTime.UtcNow;
                return enableSpecialPrize && beginDateForSpecialPrize <= currentDate && currentDate <= endDateForSpecialPrize;
            }
        }

        /// <summary>
        /// Stored as 1 or 0 in PlayerPrefs so the alert survives restarts; this class only ever
        /// sets it to true, when any mission raises its completion event.
        /// </summary>
        public bool IsAlertForMissionCompletedAvailable
        {
            get { return PlayerPrefs.GetInt(IS_MISSION_COMPLETED_AVAILABLE, 0) == 1; }
            set { PlayerPrefs.SetInt(IS_MISSION_COMPLETED_AVAILABLE, value ? 1 : 0); }
        }

        /// <summary>
        /// CURRENT_MISSIONS holds the array of saved slot keys; MISSION_PROGRESS is a suffix of
        /// those keys, and the rest name counters and the alert flag.
        /// </summary>
        private const string CURRENT_MISSIONS = "current_missions";
        private const string MISSION_PROGRESS = "_mission_progress";
        private const string COMPLETED_MISSIONS_COUNT = "completed_missions_count";
        private const string COMPLETED_MISSIONS_IN_CURRENT_ROADMAP_COUNT = "completed_missions_for_roadmap_count";
        private const string IS_MISSION_COMPLETED_AVAILABLE = "is_mission_completed_available";

        /// <summary>
        /// Special prize window and the shop good type offered while it is open; the dates become
        /// DateTime values in Awake.
        /// </summary>
        [SerializeField] private bool enableSpecialPrize;
        [SerializeField] private CustomDate beginCustomDateForSpecialPrize;
        [SerializeField] private CustomDate endCustomDateForSpecialPrize;
        [SerializeField] private CoolShopGoods.GoodType goodTypeForSpecialPrize;

        /// <summary>
        /// Matched by Type; the first prefab with a given type is the one instantiated.
        /// </summary>
        [SerializeField] private List<BaseMission> baseMissionsPrefabs;
        [SerializeField] private MissionsSettings missionsSettings;

        /// <summary>
        /// Also the number of mission slots LoadMissions probes and SaveCurrentMissions writes.
        /// </summary>
        [SerializeField] private int missionCountForGift;

        [SerializeField] private int minLevelsForMissions;

        /// <summary>
        /// Null until Start has run CreateMissionsProcess.
        /// </summary>
        private List<BaseMission> currentMissions;
        private int missionsCount;

        /* Event preferences */
        private DateTime beginDateForSpecialPrize;
        private DateTime endDateForSpecialPrize;

        public List<BaseMission> CurrentMissions
        {
            get { return currentMissions; }
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            // Both are static events, so they are removed again in OnDestroy; otherwise the
            // destroyed manager would stay subscribed.
            UiMissionPanel.OnMissionCompleted += UiMissionPanelOnMissionCompleted;
            BaseMission.OnMissionCompleted += BaseMissionOnMissionCompleted;

            // The DateTime constructor throws if an inspector date is not a valid calendar day,
            // which would stop Awake before the end date is set.
            beginDateForSpecialPrize = new DateTime(
                beginCustomDateForSpecialPrize.year,
                beginCustomDateForSpecialPrize.month,
                beginCustomDateForSpecialPrize.day,
                0, 0, 0);

            endDateForSpecialPrize = new DateTime(
                endCustomDateForSpecialPrize.year,
                endCustomDateForSpecialPrize.month,
                endCustomDateForSpecialPrize.day,
                23, 59, 59);
        }

        private void Start()
        {
            // Runs after every Awake, so CurrentMissions is null before this point.
            CreateMissionsProcess();
        }

        private void OnDestroy()
        {
            UiMissionPanel.OnMissionCompleted -= UiMissionPanelOnMissionCompleted;
            BaseMission.OnMissionCompleted -= BaseMissionOnMissionCompleted;
        }

        private void BaseMissionOnMissionCompleted(BaseMission mission)
        {
            // A mission reaching its goal only raises the alert flag; counting and reset wait for
            // its panel's completion event.
            IsAlertForMissionCompletedAvailable = true;
        }

        private void UiMissionPanelOnMissionCompleted(UiMissionPanel panel)
        {
            // The panel carries the mission it shows, which is the one counted and reset.
            CompleteMission(panel.ConnectedBaseMission);
        }

        private void CreateMissionsProcess()
        {
            // Restores the saved slots or, if none exist for the current chapter and level,
            // instantiates one mission per sequence entry under this object. Only a newly created
            // set is written back.
            var sequence = missionsSettings.Sequence;
            var loadedMissionInfos = LoadMissions();

            currentMissions = new List<BaseMission>();

            bool needSaveMissions = false;

            // if we load missions from preferences
            if (loadedMissionInfos.Length > 0)
            {
                foreach (var info in loadedMissionInfos)
                {
                    BaseMission mission = Instantiate(
                        baseMissionsPrefabs.Find(item => item.Type == info.missionType),
                        transform);

                    // Goal and reward come from the saved values, while the text is looked up from
                    // the settings by type, so text changes reach missions that were already
                    // saved.
                    var missionSettingsInfo = new MissionInfo()
                    {
                        GoalValue   = info.goalValue,
                        CoinsReward = info.coinsRewrad,
                        MissionText = missionsSettings.GetMissionText(info.missionType),
                    };

                    SetupMission(mission, info.missionProgressKey, missionSettingsInfo);

                    currentMissions.Add(mission);
                }
            }
            else // we need create new missions
            {
                needSaveMissions = true;

                // With nothing to build, the saved mission keys and counters are wiped and the
                // list stays empty.
                if (sequence == null || sequence.Length == 0)
                {
                    Debug.LogError("Mission sequence is null or empty(does not work)");
                    ClearMissions(false);
                    return;
                }

                for (int i = 0; i < sequence.Length; ++i)
                {
                    BaseMission missionPrefab =
                        baseMissionsPrefabs.Find(item => item.Type == sequence[i]);

                    BaseMission mission = Instantiate(missionPrefab, transform);

                    // Slot i gets progress key i, the same index LoadMissions probes, so sequence
                    // order decides which saved slot each mission is restored into.
                    SetupMission(mission, GetKeyForMissionProgress(i), missionsSettings.GetValueForMission(sequence[i]));

                    currentMissions.Add(mission);
                }
            }

            missionsCount = currentMissions.Count;

            if (needSaveMissions)
                SaveCurrentMissions();
        }

        private BaseMission CreateRandomMission(int index)
        {
            return null;
        }

        private void SetupMission(BaseMission mission, string missionProgressKey, MissionInfo missionInfo)
        {
            // The first ProgressScops entry of the mission's type gives a range by list position.
            // An entry at index 2 with MaxCount 3 yields Init(key, info, 2, 5). A type with no
            // entry leaves the mission without Init.
            var bounds = missionsSettings.ProgressScops.Find(item => item.Type == mission.Type);

            if (bounds != null)
            {
                var minIndex = missionsSettings.ProgressScops.IndexOf(bounds);
                var maxIndex = minIndex + bounds.MaxCount;

                mission.Init(missionProgressKey, missionInfo, minIndex, maxIndex);
            }
        }

        /// <summary>
        /// Order is count, track, log, then reset, so the mission starts again in its slot instead
        /// of being replaced.
        /// </summary>
        public void CompleteMission(BaseMission mission)
        {
            int newCompletedMissionsForGiftCount = CompletedMissionsForGiftCount + 1;

            // The counter is per roadmap level and wraps on reaching missionCountForGift, adding one
            // to the global gift count. For example, with missionCountForGift 3 and a stored 2, the
            // sum 3 triggers the wrap: 2 - 3 + 1 = 0 is stored and the gift count goes up by one.
            if (newCompletedMissionsForGiftCount >= missionCountForGift)
            {
                newCompletedMissionsForGiftCount = CompletedMissionsForGiftCount - missionCountForGift + 1;

                CompletedMissionsForGift++;
            }

            CompletedMissionsForGiftCount = newCompletedMissionsForGiftCount;

            // This tracking runs on every call, unlike the analytics event below.
            AdjustManager.Instance.TrackMissionCompletedEvent(MissionCompletedEvent.GetTypeName(mission.Type));

            // Sent only when SceneController.GotDataMain is set; the type name is rewritten first,
            // so BALLS_DROP is logged as mBALLS-DROP.
            if (SceneController.GotDataMain)
            {
                string missionTypeString = mission.Type.ToString();
                if (missionTypeString.Contains("_"))
                {
                    missionTypeString = missionTypeString.Replace("_", "-");
                }
                string missionTypeName = "m" + missionTypeString;
                AnalyticsManager.LogEvent(AnalyticsCatalog.EVENT_PLAY_MISSION, new List<CustomParameter> { new CustomParameter("mission", missionTypeName) });
            }

            AdjustManager.Instance.TrackMissionCompletedEventEveryTime(mission.Type);
            mission.ResetProgress();
        }

        public void ResetCompletedMissionsForGift()
        {
            // The gift count is zeroed first, so the counter of the first roadmap level is zeroed.
            // Other roadmap levels keep theirs.
            CompletedMissionsForGiftCount = CompletedMissionsForGift = 0;
        }

        public int CompletedMissionsForGiftCount
        {
            get
            {
                // The key is prefixed with the roadmap level, so each roadmap level has its own
                // count, starting at 0.
                return PlayerPrefs.GetInt(
                    StateController.GetCurrentLevel(LevelType.Main) + COMPLETED_MISSIONS_IN_CURRENT_ROADMAP_COUNT, 0);
            }
            // Private: only CompleteMission and ResetCompletedMissionsForGift change it, each
            // writing to the key of whatever level is current at that moment.
            private set
            {
                PlayerPrefs.SetInt(
                    StateController.GetCurrentLevel(LevelType.Main) + COMPLETED_MISSIONS_IN_CURRENT_ROADMAP_COUNT,
                    value);
            }
        }

        /// <summary>
        /// Global count of wraps of the per-level counter; its key has no level prefix, so it
        /// carries across levels.
        /// </summary>
        public int CompletedMissionsForGift
        {
            get { return PlayerPrefs.GetInt(COMPLETED_MISSIONS_COUNT, 0); }
            set { PlayerPrefs.SetInt(COMPLETED_MISSIONS_COUNT, value); }
        }

        public bool IsGiftReady
        {
            // Reads the counter of the current level only; counters stored for other levels have
            // no effect.
            get { return CompletedMissionsForGiftCount >= missionCountForGift; }
        }

        private LoadedMissionInfo[] LoadMissions()
        {
            // Probes slots 0 to missionCountForGift - 1 and stops at the first whose bare progress
            // key is absent, so only a leading run of slots is restored. This class writes only
            // suffixed forms of that key, so the check passes only once something else has stored
            // it.
            List<LoadedMissionInfo> loadedCurrentMissions = new List<LoadedMissionInfo>();

            for (int i = 0; i < missionCountForGift; ++i)
            {
                // Slot 1 in chapter 2, level 7 gives 1_2_7_mission_progress.
                var missionProgressKey = GetKeyForMissionProgress(i);

                if (PlayerPrefs.HasKey(missionProgressKey))
                {
                    // The saved array lists the same progress keys in slot order, so
                    // missionData[i] is the prefix under which this slot's type, goal and reward
                    // were stored.
                    var missionData = PlayerPrefsX.GetStringArray(CURRENT_MISSIONS);

                    var missionInfo = new LoadedMissionInfo()
                    {
                        missionProgressKey = missionProgressKey,
                        missionType        = (MissionType) PlayerPrefs.GetInt(missionData[i] + "_type"),
                        goalValue          = PlayerPrefs.GetInt(missionData[i] + "_goal_value"),
                        coinsRewrad        = PlayerPrefs.GetInt(missionData[i] + "_coins_reward"),
                    };

                    loadedCurrentMissions.Add(missionInfo);
                }
                else
                {
                    break;
                }
            }

            return loadedCurrentMissions.ToArray();
        }

        private void SaveCurrentMissions()
        {
            // Writes type, goal and reward as ints under each slot's key plus a suffix, then
            // stores the key array; LoadMissions reads them back with the same suffixes.
            string[] currentMissionsProgressKeys = new string[missionCountForGift];

            for (int i = 0; i < missionCountForGift; ++i)
            {
                // Known types read goal and reward from their concrete mission class; any other
                // type uses the BaseMission values.
                switch (currentMissions[i].Type)
                {
                    case MissionType.BALLS_DROP:
                        LoadedMissionInfo missionInfo0 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission0).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission0).CoinsReward,
                        };

                        currentMissionsProgressKeys[i] = missionInfo0.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo0.missionProgressKey + "_type", (int) missionInfo0.missionType);
                        PlayerPrefs.SetInt(missionInfo0.missionProgressKey + "_goal_value",
                            missionInfo0.goalValue);
                        PlayerPrefs.SetInt(missionInfo0.missionProgressKey + "_coins_reward",
                            missionInfo0.coinsRewrad);
                        break;
                    case MissionType.RUSH:
                        LoadedMissionInfo missionInfo1 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission1).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission1).CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo1.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo1.missionProgressKey + "_type", (int) missionInfo1.missionType);
                        PlayerPrefs.SetInt(missionInfo1.missionProgressKey + "_goal_value",
                            missionInfo1.goalValue);
                        PlayerPrefs.SetInt(missionInfo1.missionProgressKey + "_coins_reward",
                            missionInfo1.coinsRewrad);
                        break;
                    case MissionType.ECONOMY:
                        LoadedMissionInfo missionInfo2 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission2).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission2).CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo2.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo2.missionProgressKey + "_type", (int) missionInfo2.missionType);
                        PlayerPrefs.SetInt(missionInfo2.missionProgressKey + "_goal_value",
                            missionInfo2.goalValue);
                        PlayerPrefs.SetInt(missionInfo2.missionProgressKey + "_coins_reward",
                            missionInfo2.coinsRewrad);
                        break;
                    case MissionType.ACHIEVEMENTS:
                        LoadedMissionInfo missionInfo3 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission3).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission3).CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo3.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo3.missionProgressKey + "_type", (int) missionInfo3.missionType);
                        PlayerPrefs.SetInt(missionInfo3.missionProgressKey + "_goal_value",
                            missionInfo3.goalValue);
                        PlayerPrefs.SetInt(missionInfo3.missionProgressKey + "_coins_reward",
                            missionInfo3.coinsRewrad);
                        break;
                    case MissionType.USE_BOOST:
                        LoadedMissionInfo missionInfo4 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission4).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission4).CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo4.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo4.missionProgressKey + "_type", (int) missionInfo4.missionType);
                        PlayerPrefs.SetInt(missionInfo4.missionProgressKey + "_goal_value",
                            missionInfo4.goalValue);
                        PlayerPrefs.SetInt(missionInfo4.missionProgressKey + "_coins_reward",
                            missionInfo4.coinsRewrad);
                        break;
                    case MissionType.RATE_UP:
                        LoadedMissionInfo missionInfo5 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission5).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission5).CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo5.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo5.missionProgressKey + "_type", (int) missionInfo5.missionType);
                        PlayerPrefs.SetInt(missionInfo5.missionProgressKey + "_goal_value",
                            missionInfo5.goalValue);
                        PlayerPrefs.SetInt(missionInfo5.missionProgressKey + "_coins_reward",
                            missionInfo5.coinsRewrad);
                        break;
                    case MissionType.EXPERIENCE:
                        LoadedMissionInfo missionInfo6 = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = (currentMissions[i] as Mission6).MissionGoal,
                            coinsRewrad        = (currentMissions[i] as Mission6).CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo6.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo6.missionProgressKey + "_type", (int) missionInfo6.missionType);
                        PlayerPrefs.SetInt(missionInfo6.missionProgressKey + "_goal_value",
                            missionInfo6.goalValue);
                        PlayerPrefs.SetInt(missionInfo6.missionProgressKey + "_coins_reward",
                            missionInfo6.coinsRewrad);
                        break;
                    default:
                        LoadedMissionInfo missionInfo = new LoadedMissionInfo()
                        {
                            missionProgressKey = GetKeyForMissionProgress(i),
                            missionType        = currentMissions[i].Type,
                            goalValue          = currentMissions[i].GoalValue,
                            coinsRewrad        = currentMissions[i].CoinsReward,
                        };
                        currentMissionsProgressKeys[i] = missionInfo.missionProgressKey;
                        PlayerPrefs.SetInt(missionInfo.missionProgressKey + "_type", (int) missionInfo.missionType);
                        PlayerPrefs.SetInt(missionInfo.missionProgressKey + "_goal_value",
                            missionInfo.goalValue);
                        PlayerPrefs.SetInt(missionInfo.missionProgressKey + "_coins_reward",
                            missionInfo.coinsRewrad);
                        break;
                }
            }

            // Stored after every slot's values and read back by LoadMissions as the list of slot
            // prefixes.
            PlayerPrefsX.SetStringArray(CURRENT_MISSIONS, currentMissionsProgressKeys);
        }

        private void ClearMissions(bool onlySequence)
        {
            // Progress keys for slots 0 to 2 are deleted only when onlySequence is false. The
            // saved key array, the global gift count and the current level's counter go in both
            // cases, while other levels' counters stay.
            if (!onlySequence)
            {
                var missionProgressKey0 = GetKeyForMissionProgress(0);
                var missionProgressKey1 = GetKeyForMissionProgress(1);
                var missionProgressKey2 = GetKeyForMissionProgress(2);

                if (PlayerPrefs.HasKey(missionProgressKey0))
                    PlayerPrefs.DeleteKey(missionProgressKey0);
                if (PlayerPrefs.HasKey(missionProgressKey1))
                    PlayerPrefs.DeleteKey(missionProgressKey1);
                if (PlayerPrefs.HasKey(missionProgressKey2))
                    PlayerPrefs.DeleteKey(missionProgressKey2);
            }

            if (PlayerPrefs.HasKey(CURRENT_MISSIONS))
                PlayerPrefs.DeleteKey(CURRENT_MISSIONS);
            if (PlayerPrefs.HasKey(COMPLETED_MISSIONS_COUNT))
                PlayerPrefs.DeleteKey(COMPLETED_MISSIONS_COUNT);
            if (PlayerPrefs.HasKey(StateController.GetCurrentLevel(LevelType.Main) + COMPLETED_MISSIONS_IN_CURRENT_ROADMAP_COUNT))
                PlayerPrefs.DeleteKey(StateController.GetCurrentLevel(LevelType.Main) + COMPLETED_MISSIONS_IN_CURRENT_ROADMAP_COUNT);
        }

        private string GetKeyForMissionProgress(int missionIndex)
        {
            // Index, chapter and level joined by underscores plus the suffix, so keys differ per
            // chapter and level; each built key is also logged.
            string result = missionIndex + "_" + StateController.GetCurrentChapter(LevelType.Main) + "_" + StateController.GetCurrentLevel(LevelType.Main) + MISSION_PROGRESS;
            Debug.Log(result);
            return result;
        }

        public void ShowPrize(Action callback)
        {
            // No prize info is passed; the callback runs once the popup has closed.
            PopupManager.Instance.ShowGiftPopup(callback, null);
        }

        public MissionRewardInfo GetMissionRewardInfo()
        {
            // A custom reward needs the special prize window to be open and a shop good of the
            // configured type in the Default state. The first such good supplies type, count, mark
            // and postfix; otherwise only wasCustomReward false is set.
            if (false == IsSpecialEventAvailable)
            {
                return new MissionRewardInfo() {
                    wasCustomReward = false,
                };
            }

            var goods = ShopContainer.Instance.GetGoodsByTypes(new List<GoodType>() { goodTypeForSpecialPrize })
                .Where(good => good.State == ShopItemState.Default);

            if (goods.Count() > 0)
            {
                CoolShopGood good = goods.First();

                return new MissionRewardInfo() {
                    wasCustomReward = true,
                    goodType = good.GoodType,
                    itemCount = good.Count,
                    markOnForm = good.MarkOnForm,
                    postfix = good.additionalInfo,
                };
            }

            return new MissionRewardInfo() {
                wasCustomReward = false,
            };
        }

        /// <summary>
        /// One slot's record as written to or read back from PlayerPrefs.
        /// </summary>
        private class LoadedMissionInfo
        {
            public string missionProgressKey;
            public MissionType missionType;
            public int goalValue;
            public int coinsRewrad;
        }
    }
}
