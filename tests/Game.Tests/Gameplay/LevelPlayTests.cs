using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Gameplay
{
    /// <summary>
    /// Level play from the start: aim, kick, goal, stage and level complete, the end screen, the
    /// next level, and the level number kept over a restart of the host.
    /// </summary>
    public class LevelPlayTests : PlayGame
    {
        [Fact]
        public void AimedDragScores_EndScreenShowsTheLevelsCoins_NextLevelStarts_AndSurvivesARestart()
        {
            // The level is laid out under the menu, the camera reached its stage: the kicker stands.
            Assert.NotNull(Active<MenuScreen>());
            Assert.Equal("Stages_Stage_1(Clone)", Stage.name);
            Assert.True(ShotArmed);
            Assert.NotNull(Active<PlayerAnimation>());

            Do(Aimed, "wait 2");

            // The ball passed the coin and entered the goal: the only stage is complete; the
            // first shot's hint was shown, an announcer and an emoji cheer the goal.
            Assert.True(ProfilesFacade.Instance.CurrentUser.IsShotCompletedTutorialSeen);
            Assert.NotNull(Active<WinAnnouncer>());
            Assert.NotNull(Active<Emoji>());
            Assert.NotNull(Active<GameScreen>());
            Assert.True(Level.IsLastStage);
            Assert.False(Stage.gameObject.activeSelf);
            Assert.Equal(2, PlayerPrefs.GetInt("LastCompletedChallenge"));
            Assert.Equal(0, StatisticsManager.Instance.LastCompletedLevel); // the cross-promo level filter reads the level won, not its progress
            // Analytics name the level just won.
            Assert.Equal("level_finish_1", Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Last(e => e.Name.StartsWith("level_finish_")).Name);
            // The coin passed on the way is counted once (with the two extra a collection adds).
            Assert.Equal(1 + 2, Field(Level, "rewardedCoinsCount"));

            // The coins fly, then the end screen: the level's reward.
            Do("wait 120");
            var end = Active<EndScreen>();
            Assert.NotNull(end);
            var info = (EndScreenInfo)Field(end, "endScreenInfo");
            Assert.Equal(Field(Level, "specialLevelCoinsReward"), info.coinsCount);

            Do("click " + Screens + "EndScreen(Clone)/nextLevelButton", "wait 2");
            Assert.NotNull(Active<GameScreen>());
            Assert.Equal("Stages_Stage_2(Clone)", Stage.name);
            Assert.True(ShotArmed);
            Assert.Equal("2", GameObject.Find("UI/StageBar/UsualLevelBar(Clone)/currentLevelText").GetComponent<UnityEngine.UI.Text>().text);
            // One kicker: the last level's went, and the next level's object holds no copy of it.
            Assert.Single(Level.GetComponentsInChildren<PlayerAnimation>(true));

            Restart();
            Assert.Equal(2, LevelManager.Instance.LastCompletedChallenge);
            Assert.Equal("Stages_Stage_2(Clone)", Stage.name);
        }

        [Fact]
        public void DragAwayMisses_DeadScreen_RestartBuildsTheLevelAgain()
        {
            var ballSpot = Stage.BallPosition;
            Do(Away, "wait 3");

            Assert.NotNull(Active<DeadScreen>());
            Assert.Equal(1, Level.LevelLoseCount);
            Assert.Equal(1, PlayerPrefs.GetInt("LastCompletedChallenge", 1));

            // The continue countdown runs out: its circle goes, the restart stays.
            Do("wait 10");
            Assert.True((Object)Field(Active<DeadScreen>(), "continueCircleButton") == null);

            Do("click " + Screens + "DeadScreen(Clone)/restartButton", "wait 2");
            Assert.NotNull(Active<GameScreen>());
            Assert.Equal("Stages_Stage_1(Clone)", Stage.name);
            Assert.NotEqual(ballSpot, Stage.BallPosition);
            Assert.Equal(Stage.BallPosition, Object.FindObjectOfType<Ball>().transform.position);
            Assert.True(ShotArmed);
        }

        /// <summary>
        /// A miss with 200 coins or more offers the peek shot (restart for 200 coins) once; with
        /// fewer the level is lost.
        /// </summary>
        [Theory]
        [InlineData(500, true)]
        [InlineData(199, false)]
        public void Miss_OffersThePeekShotOnlyWith200Coins(int coins, bool offered)
        {
            CurrencyWalletModel.Instance.AddCoins(Currency.Hard, coins);
            Do(Away, "wait 3");

            Assert.Equal(offered, Active<RestartScreen>() != null);
            Assert.Equal(!offered, Active<DeadScreen>() != null);
            if (!offered)
                return;

            Do("click " + Screens + "RestartScreen(Clone)/restartButton", "wait 2");
            Assert.Equal(coins - 200, Coins);
            Assert.Equal(0, Level.LevelLoseCount);
            Assert.True(ShotArmed);

            // The offer was taken, so the next miss may offer it again.
            Do(Away, "wait 3");
            Assert.NotNull(Active<RestartScreen>());
        }

        [Fact]
        public void Reborn_RebuildsTheLostLevelAsAReborn()
        {
            Do(Away, "wait 3", "click " + Screens + "DeadScreen(Clone)/continueButton", "wait 5");

            Assert.Equal(LevelType.Reborn, LevelManager.Instance.CurrentLevelType);
            Assert.NotNull(Active<GameScreen>());
            Assert.Equal("Stages_Stage_1(Clone)", Stage.name);
            Assert.True(ShotArmed);

            // A reborn level is played as usual: the goal completes it.
            Do(Aimed, "wait 2");
            Assert.True(Level.IsLastStage);
        }

        [Fact]
        public void Skip_GivesTheLevelUpAndBuildsItAgain()
        {
            var generator = Object.FindObjectOfType<Generator>();
            Do(Away, "wait 3", "click UI/UiManager/skipButton", "wait 2");

            Assert.Equal(1, generator.RebornLevelIndex);
            Assert.Equal(1, LevelManager.Instance.LastCompletedChallenge);
            Assert.NotNull(Active<GameScreen>());
            Assert.Equal("Stages_Stage_1(Clone)", Stage.name);
            Assert.True(ShotArmed);
        }

        [Fact]
        public void DebugSetLevel_BuildsThatLevel()
        {
            Do("click UI/DebugPanel", "type " + Screens + "DebugScreen(Clone)/levelNomber 4", "click " + Screens + "DebugScreen(Clone)/setLevelBtn", "click " + Screens + "DebugScreen(Clone)/closeBtn", "wait 2");

            Assert.Equal(4, LevelManager.Instance.LastCompletedChallenge);
            Assert.IsType<BonusStage>(Stage);
            Assert.True(ShotArmed);
        }

        [Fact]
        public void ChallengeFromTheMenu_ReplacesTheMenusKicker()
        {
            Do("click " + Screens + "MenuScreen(Clone)/challengeButton", "wait 1", "click UI/Popups/ChallengeWelcomePopup/startButton", "wait 3");
            Assert.Single(Object.FindObjectsOfType<PlayerAnimation>());
        }

        /// <summary>
        /// The hero offer (due as after five won levels) ramps the time scale back to 1 in half a
        /// second.
        /// </summary>
        [Fact]
        public void BuyHumanOffer_TimeScaleIsBackToOneInHalfASecond()
        {
            Set(LevelManager.Instance, ("leftLevelsCountForHumanPopup", 1));
            Do(Aimed, "wait 120", "click " + Screens + "EndScreen(Clone)/nextLevelButton", "wait 0.6");
            Assert.NotNull(Active<BuyHumanPopup>());
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// A key added on the (paused) debug screen shows the key bar: its back fades in over
        /// frames once play goes on, up to full.
        /// </summary>
        [Fact]
        public void KeyGained_TheKeyBarFadesIn()
        {
            const string addKey = "click UI/DebugPanel|wait 1|click " + Screens + "DebugScreen(Clone)/addKeyButton|click " + Screens + "DebugScreen(Clone)/closeBtn";
            Do(addKey, "wait 4", addKey, "wait 0.2");
            var back = (UnityEngine.UI.Image)Field(Active<KeyBar>(), "backImage");
            Assert.InRange(back.color.a, 0.1f, 0.9f);
            Do("wait 1");
            Assert.Equal(1f, back.color.a);
        }
    }
}
