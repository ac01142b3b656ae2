/*
 * Checks missions on the running game: the first three missions in a fixed order, their progress
 * from coins, won levels and goals, claiming a completed one from the missions popup, and what
 * persists after Restart. Mission looks up the single current mission of a type. CustomDateTests
 * separately checks how a leap day converts eighteen years on.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class MissionsTests : UiGame
    {
        /// <summary>
        /// Single throws if no mission, or more than one, has the type.
        /// </summary>
        private static BaseMission Mission(MissionType type) => MissionManager.Instance.CurrentMissions.Single(m => m.Type == type);

        [Fact]
        public void MissionsAreMadeFromTheSequenceAndComeBackWithTheirProgressAfterARestart()
        {
            var missions = MissionManager.Instance.CurrentMissions;
            // The sequence gives these three types in this order, each with a goal and reward
            // above zero and no progress yet.
            Assert.Equal(new[] { MissionType.CompleteNLevels, MissionType.CollectNCoins, MissionType.ScoreNGoals }, missions.Select(m => m.Type));
            Assert.All(missions, m => Assert.True(m.GoalValue > 0 && m.CoinsReward > 0 && m.Progress == 0));
            var goals = missions.Select(m => (m.GoalValue, m.CoinsReward)).ToList();

            var coins = Mission(MissionType.CollectNCoins);
            // Half the goal in coins gives progress 0.5, e.g. 50 coins toward a goal of 100.
            Profile.Inst.AddCoins(coins.GoalValue / 2);
            Assert.Equal(0.5f, coins.Progress, 2);
            // A won level moves the saved level on, not the missions' roadmap.
            WinFromTheGameScreen();
            var levels = Mission(MissionType.CompleteNLevels).Progress;
            Assert.True(levels > 0);
            var coinsProgress = Mission(MissionType.CollectNCoins).Progress;

            // After the restart, goals and rewards are the same and progress comes back from the
            // save.
            Restart();
            Assert.Equal(goals, MissionManager.Instance.CurrentMissions.Select(m => (m.GoalValue, m.CoinsReward)));
            Assert.Equal(coinsProgress, Mission(MissionType.CollectNCoins).Progress, 3);
            Assert.Equal(levels, Mission(MissionType.CompleteNLevels).Progress, 3);
        }

        [Fact]
        public void ACompletedMissionIsClaimedOnceFromTheMissionsPopupForItsCoins()
        {
            var mission = Mission(MissionType.CollectNCoins);
            Profile.Inst.AddCoins(mission.GoalValue);
            Do("click " + Menu + "missionsButton", "wait 0.5");
            // panel1 holds the coin mission and is claimable; panel0 is not.
            const string claim = "UI/Popups/MissionPopup/panel1/missionButton";
            Assert.True(GameObject.Find(claim).GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(GameObject.Find("UI/Popups/MissionPopup/panel0/missionButton").GetComponent<UnityEngine.UI.Button>().interactable);
            int coins = Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);

            // A double click pays once: coins rise by CoinsReward only, progress resets to 0 and
            // the button is disabled.
            Do("click " + claim, "click " + claim);
            Assert.Equal(coins + mission.CoinsReward, Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin));
            Assert.Equal(0f, mission.Progress);
            Assert.False(GameObject.Find(claim).GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal(1, MissionManager.Instance.CompletedMissionsForGiftCount);
            Assert.Contains(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.Name == "play_mission" && (string)e.Parameters["mission"] == "mCollectNCoins");

            Restart();
            Assert.Equal(0f, Mission(MissionType.CollectNCoins).Progress);
            Assert.Equal(1, MissionManager.Instance.CompletedMissionsForGiftCount);
            Assert.Equal(coins + mission.CoinsReward, Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin));
        }

        [Fact]
        public void WonLevelsAndScoredGoalsProgressTheirMissions()
        {
            var levels = Mission(MissionType.CompleteNLevels);
            var goals = Mission(MissionType.ScoreNGoals);
            Do("wait 3");
            Score();
            // One scored level counts one of GoalValue for both missions, e.g. a goal of 5 gives
            // 0.2.
            Assert.Equal(1f / levels.GoalValue, levels.Progress, 3);
            Assert.Equal(1f / goals.GoalValue, goals.Progress, 3);
        }

        [Fact]
        public void ReachingTheGoalCompletesTheMissionOnceAndRaisesTheAlert()
        {
            var coins = Mission(MissionType.CollectNCoins);
            int completed = 0;
            System.Action<BaseMission> count = m => completed++;
            BaseMission.OnMissionCompleted += count;
            try
            {
                // Overshooting the goal and adding more still completes the mission once, with
                // progress capped at 1.
                Profile.Inst.AddCoins(coins.GoalValue * 2);
                Profile.Inst.AddCoins(5);
            }
            finally { BaseMission.OnMissionCompleted -= count; }
            Assert.Equal(1, completed);
            Assert.True(coins.IsCompleted);
            Assert.Equal(1f, coins.Progress);
            Assert.True(MissionManager.Instance.IsAlertForMissionCompletedAvailable);
        }
    }

    public class CustomDateTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ALeapDayEighteenYearsOnIsTheLastDayOfFebruary(bool roundInBig)
        {
            // 2000-02-29 moved eighteen years on has no 29 February, so it becomes 2018-02-28
            // whether roundInBig is false or true.
            Assert.Equal(new System.DateTime(2018, 2, 28), new CustomDate { year = 2000, month = 2, day = 29 }.ToDateTime(roundInBig));
        }
    }
}
