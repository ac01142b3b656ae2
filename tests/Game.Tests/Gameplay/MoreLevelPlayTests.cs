using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Gameplay
{
    /// <summary>
    /// More level play from the start: the map of levels, the figures and props of a stage, the
    /// level's coins in the wallet.
    /// </summary>
    public class MoreLevelPlayTests : PlayGame
    {
        /// <summary>
        /// Closing a challenge opens the map (level 6 here) and its UI, hidden until then: the levels
        /// around it are laid out at x -3000, the ball on the current level's stage, numbered from
        /// it on; the map ball moves and stops; a swipe scrolls the camera; Play clears the map,
        /// hides its UI and builds the level again.
        /// </summary>
        [Fact]
        public void Map_OpensWhenAChallengeCloses_SwipeScrolls_PlayBuildsTheLevel()
        {
            Start(6);
            Assert.Null(Active<MapUI>());
            // The map's hint moves for a second each way; the worn ball skin has a trail.
            ((AnimationInfo)Field(Object.FindObjectsOfType<MapUI>(true).Single(), "yOffsetAnimationInfo")).AnimationTime = 1;
            var skin = ((global::Shop.CoolShop.CoolShopGoods)Field(Object.FindObjectOfType<MapBall>(), "coolShopGoods")).Goods.First(g => g.InventoryType == Profile.InventoryType.Ball);
            new GameObject("Trail", typeof(EffectHandler)).transform.SetParent(skin.SkinPrefab.transform);
            ProfilesFacade.Instance.Profile.CurrentBallSkinId = skin.InventoryId;
            Do(Away, "wait 3", "click " + Screens + "GameScreen(Clone)/backChallegeButton", "wait 2");

            Assert.True(LevelManager.Instance.IsMap);
            Assert.NotNull(Active<MapUI>());
            Assert.Null(Level.Stages);
            var stages = Object.FindObjectsOfType<MapStage>();
            Assert.NotEmpty(stages);
            Assert.All(stages, s => Assert.Equal(-PlayerAnimation.X_POS, s.transform.position.x));
            Assert.NotEmpty(Object.FindObjectsOfType<MapNumber>());
            var ball = Map.GetInstance().GetComponent<Map>();
            Assert.Contains(stages, s => s.BallPosition == ((MapBall)Field(ball, "ball")).transform.position);
            Assert.NotNull(((MeshFilter)Field(Object.FindObjectOfType<MapGenerator>(), "groundMeshFilter")).mesh);
            // Levels 4 to 10, the ball on level 6 (the unlocked one, a challenge), numbered from it on.
            AssertMap(7, 6, 10);
            Assert.Equal(StageType.Special, stages.Single(s => !s.IsLocked).StageType);
            // The hint's tween runs once, however often the swipe became available.
            var hint = ((UnityEngine.UI.Image)Field(Active<MapUI>(), "cameraTutorialAnimation")).rectTransform;
            Assert.Equal(1, DG.Tweening.ShortcutExtensions.DOKill(hint));

            // The map ball resumes after a stop, facing its velocity.
            var mapBall = (MapBall)Field(ball, "ball");
            mapBall.StartMove();
            mapBall.GetComponent<Rigidbody>().velocity = Vector3.right * 5;
            Do("wait 0.1");
            Assert.Equal(1f, mapBall.transform.forward.x, 3);
            mapBall.StopMove();
            Do("wait 0.1");
            mapBall.StartMove();
            Assert.Equal(Vector3.right * 5, mapBall.GetComponent<Rigidbody>().velocity);
            // The worn ball skin's trail shows on the map ball, set on a stage again too.
            mapBall.SetOnNewStage(stages[0]);
            Assert.True(mapBall.GetComponentsInChildren<EffectHandler>(true).Single(e => e.name.StartsWith("Trail")).gameObject.activeSelf);

            var camera = Object.FindObjectOfType<MapCameraController>().transform;
            var z = camera.position.z;
            Do("drag UI/MapSwipeArea 0 -300", "wait 1");
            Assert.NotEqual(z, camera.position.z);

            Do("click UI/MapUI/playButton", "wait 2");
            Assert.False(LevelManager.Instance.IsMap);
            Assert.Null(Active<MapUI>());
            Assert.True(Assets.Code.Core.SceneManager.IsGameScene);
            Assert.Empty(Object.FindObjectsOfType<MapStage>());
            Assert.IsAssignableFrom<ChallengeStage>(Stage);
            Assert.Equal(StageType.Special, Stage.Type);
            Assert.True(ShotArmed);

            // The next challenge closed opens the map again; the stage bars don't pile up.
            int circles = Object.FindObjectsOfType<BaseStageImage>(true).Length;
            Do("click " + Screens + "GameScreen(Clone)/backChallegeButton", "wait 2");
            Assert.True(LevelManager.Instance.IsMap);
            Do("click UI/MapUI/playButton", "wait 2");
            Assert.Equal(circles, Object.FindObjectsOfType<BaseStageImage>(true).Length);
        }

        /// <summary>
        /// A challenge started from the menu on an early level and closed opens the map there: the
        /// window's levels before 1 are left out, the group's levels come in order before the
        /// generated ones, and the ball is on the level played; Play goes back to the game.
        /// </summary>
        [Theory]
        [InlineData(1, 5, 1, 5)]
        [InlineData(3, 7, 3, 7)]
        public void Map_AfterAChallengeOnAnEarlyLevel_ShowsTheLevelsAroundIt(int level, int stagesCount, int first, int last)
        {
            Start(level);
            Do("click " + Screens + "MenuScreen(Clone)/challengeButton", "wait 1", "click UI/Popups/ChallengeWelcomePopup/startButton", "wait 3",
                "click " + Screens + "GameScreen(Clone)/backChallegeButton", "wait 2");

            Assert.True(LevelManager.Instance.IsMap);
            AssertMap(stagesCount, first, last);
            Do("click UI/MapUI/playButton", "wait 2");
            Assert.False(LevelManager.Instance.IsMap);
        }

        /// <summary>The map's stages, the ball on the unlocked one and its level numbers, each
        /// number's digits under it.</summary>
        static void AssertMap(int stagesCount, int first, int last)
        {
            var stages = Object.FindObjectsOfType<MapStage>();
            Assert.Equal(stagesCount, stages.Length);
            Assert.Equal(((MapBall)Field(Map.GetInstance(), "ball")).transform.position, stages.Single(s => !s.IsLocked).BallPosition);
            var numbers = Object.FindObjectsOfType<MapNumber>();
            Assert.Equal(Enumerable.Range(first, last - first + 1).Select(n => n.ToString()), numbers.Select(n => n.name).OrderBy(int.Parse));
            Assert.All(numbers.SelectMany(n => n.GetComponentsInChildren<MeshFilter>().Where(d => d.transform.parent != n.transform)),
                d => Assert.InRange(d.transform.position.x, -PlayerAnimation.X_POS - 1, -PlayerAnimation.X_POS + 3));
        }

        /// <summary>
        /// The third level since the last key places a key beside the ball's path on the stage
        /// being played; the aimed kick collects it: one key more, and with two in before, the
        /// chest opens after the level.
        /// </summary>
        [Fact]
        public void Key_OnTheThirdLevel_TheAimedKickCollectsIt()
        {
            Start(3);
            PlayerPrefs.SetInt("games_without_key", 2);
            Profile.Inst.AddKeys(2);
            Restart();
            var key = Stage.GetComponentInChildren<GameKey>();
            Assert.NotNull(key);
            Assert.True(Stage.IsKeyOnStage);

            Do(Aimed, "wait 2");
            Assert.False(Stage.IsKeyOnStage);
            Assert.Equal(3, Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.GameKey));
            Do("wait 120", "click " + Screens + "EndScreen(Clone)/nextLevelButton", "wait 1");
            Assert.NotNull(Active<GameKeyPopupScreen>());
        }

        /// <summary>
        /// The menu's challenge button opens the challenge welcome popup; its Start builds the
        /// level and the game screen plays it.
        /// </summary>
        [Fact]
        public void ChallengeButton_WelcomePopupsStartBuildsTheLevel()
        {
            var before = Stage;
            Do("click " + Screens + "MenuScreen(Clone)/challengeButton", "wait 1");
            Assert.NotNull(Active<ChallengeWelcomePopup>());

            Do("click UI/Popups/ChallengeWelcomePopup/startButton", "wait 3");
            Assert.Null(Active<ChallengeWelcomePopup>());
            Assert.NotNull(Active<GameScreen>());
            Assert.NotSame(before, Stage);
            Assert.True(ShotArmed);
        }

        /// <summary>
        /// A plain stage holds its figures and props from the start: the goalkeeper runs across
        /// the goal and its animator's Speed follows; the defender's and a spectator's animators
        /// are driven; a crate beside the path stays whole on a straight kick.
        /// </summary>
        [Fact]
        public void StageFigures_AreAnimatedFromTheStart()
        {
            var keeper = Stage.GetComponentInChildren<GoalKeeperAnimation>();
            var x = keeper.transform.position.x;
            Do("wait 0.5");
            Assert.NotEqual(x, keeper.transform.position.x);
            Assert.NotEqual(0f, ((Animator)Field(keeper, "animator")).GetFloat("Speed"));
            var defender = Stage.GetComponentInChildren<EnemyAnimation>();
            Assert.True(defender.enabled);
            Assert.NotNull(Field(defender, "animator"));
            var fan = Object.FindObjectOfType<NpcAnimation>();
            Assert.True(fan.GetComponent<Animator>().GetFloat("Chance") > 0f);

            Do(Aimed, "wait 2");
            Assert.All(Stage.GetComponentsInChildren<BreakingObstaclePart>(), p => Assert.True(p.GetComponent<Rigidbody>().isKinematic));
        }

        /// <summary>
        /// The level's coins fly into the coin bar and each lands once in the wallet: the wallet
        /// ends with the end screen's coins.
        /// </summary>
        [Fact]
        public void LevelCoins_AreCreditedOnce()
        {
            Do(Aimed, "wait 120");
            var info = (EndScreenInfo)Field(Active<EndScreen>(), "endScreenInfo");
            Assert.Equal(info.coinsCount, Coins);
        }
    }
}
