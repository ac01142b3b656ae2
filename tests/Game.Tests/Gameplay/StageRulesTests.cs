using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Gameplay
{
    /// <summary>
    /// The rules the stages rest on: the bonus stage counts its shots, the challenges complete when
    /// every human is down, every target hit, or every shot of the sequence used.
    /// </summary>
    public class StageRulesTests : PlayGame
    {
        private readonly List<LevelType> completed = new List<LevelType>();

        public StageRulesTests()
        {
            LevelManager.OnLevelCompleted += completed.Add;
        }

        public override void Dispose()
        {
            LevelManager.OnLevelCompleted -= completed.Add;
            base.Dispose();
        }

        /// <summary>Level 6 is past the pregenerated levels: a random challenge, started again until it is a T.</summary>
        private T StartChallenge<T>() where T : ChallengeStage
        {
            while (true)
            {
                Start(6);
                if (Stage is T challenge)
                    return challenge;
            }
        }

        /// <summary>
        /// The bonus level (level 4, type Bonus, its own bar) gives all its shots: the ball laid on
        /// its spot is none; each kick, on the stage or off it, is one and a new ball waits on the
        /// spot; the last one resting on the stage ends the level.
        /// </summary>
        [Fact]
        public void BonusStage_GivesAllItsShots()
        {
            Start(4);
            var bonus = Assert.IsType<BonusStage>(Stage);
            Assert.Equal(LevelType.Bonus, LevelManager.Instance.CurrentLevelType);
            Assert.NotNull(Active<BonusLevelStages>());
            Assert.Equal(0, Field(bonus, "currentShotsCount"));

            Do(Aimed, "wait 3", Away, "wait 3");
            Assert.Equal(2, Field(bonus, "currentShotsCount"));
            Assert.Empty(completed);
            Assert.True(ShotArmed);

            Do(Aimed, "wait 3");
            Assert.Equal(new[] { LevelType.Bonus }, completed);
            Assert.Equal(5, PlayerPrefs.GetInt("LastCompletedChallenge"));
        }

        /// <summary>A breaking obstacle on the ball's path: the ball's hit breaks all its parts loose.</summary>
        [Fact]
        public void BreakingObstacle_TheBallsHitBreaksItApart()
        {
            var crate = new GameObject("Crate");
            crate.SetActive(false);
            crate.transform.SetParent(Stage.transform, false);
            crate.transform.localPosition = new Vector3(0, 0.5f, 10);
            var parts = new List<BreakingObstaclePart>();
            foreach (var x in new[] { -0.3f, 0.3f })
            {
                var part = new GameObject("Part");
                part.transform.SetParent(crate.transform, false);
                part.transform.localPosition = new Vector3(x, 0, 0);
                part.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1, 1);
                part.AddComponent<Rigidbody>().isKinematic = true;
                parts.Add(part.AddComponent<BreakingObstaclePart>());
            }
            var obstacle = crate.AddComponent<BreakingObstacle>();
            typeof(BreakingObstacle).GetField("breakingParts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(obstacle, parts);
            crate.SetActive(true);
            int breaks = 0;
            obstacle.OnBreak += at => breaks++;

            Do(Aimed, "wait 2");

            Assert.Equal(1, breaks);
            Assert.All(parts, p => Assert.False(p.GetComponent<Rigidbody>().isKinematic));
        }

        [Fact]
        public void HumanChallenge_EndsWhenEveryHumanIsDown()
        {
            var challenge = StartChallenge<HumanShootChallenge>();
            var humans = (List<Ragdoll>)Field(challenge, "humanList");
            // An arrow bobs over each human until it is knocked down.
            Assert.Equal(2, challenge.GetComponentsInChildren<Arrow>().Length);

            Do("drag UI/DragArea 774 1552", "wait 3");
            Assert.Equal(new[] { false, true }, humans.ConvertAll(h => h.IsRagdollEnabled));
            Assert.Single(challenge.GetComponentsInChildren<Arrow>());
            Assert.Empty(completed);
            Assert.True(ShotArmed);

            Do("drag UI/DragArea 306 1552", "wait 3");
            Assert.True(humans.TrueForAll(h => h.IsRagdollEnabled));
            Assert.Equal(new[] { LevelType.Challenge }, completed);
        }

        [Fact]
        public void AimChallenge_EndsWhenEveryTargetIsHit_ElseTheShotsLeftAreTheTargetsLeft()
        {
            var challenge = StartChallenge<AimShootChallenge>();

            Do("drag UI/DragArea 774 1552", "wait 3");
            Assert.Equal(1, challenge.ShotCount);
            Assert.Empty(completed);

            Do("drag UI/DragArea 306 1552", "wait 3");
            Assert.Equal(new[] { LevelType.Challenge }, completed);
        }

        /// <summary>
        /// Shots used up with humans standing or targets left: the challenge is lost (the dead
        /// screen), not won.
        /// </summary>
        [Fact]
        public void Challenge_ShotsRunOutWithHumansStandingOrTargetsLeft_IsLost()
        {
            StartChallenge<HumanShootChallenge>();
            Do(Away, "wait 3", Away, "wait 3", Away, "wait 3", Away, "wait 3", Away, "wait 5");
            Assert.Empty(completed);
            Assert.Equal(1, Level.LevelLoseCount);
            Assert.NotNull(Active<DeadScreen>());

            var aim = StartChallenge<AimShootChallenge>();
            Do(Away, "wait 3", Away, "wait 3");
            Assert.Equal(1, aim.ShotCount);
            Do(Away, "wait 5");
            Assert.Empty(completed);
            Assert.NotNull(Active<DeadScreen>());
        }

        [Fact]
        public void UsualSequenceChallenge_EndsWhenItsShotsAreUsed()
        {
            var challenge = StartChallenge<UsualSequenceChallenge>();
            var shots = challenge.ShotCount;

            for (int i = 1; i < shots; i++)
            {
                Do(Aimed, "wait 3");
                Assert.Equal(shots - i, challenge.ShotCount);
                Assert.True(ShotArmed);
            }
            Assert.Empty(completed);

            Do(Aimed, "wait 3");
            Assert.Equal(new[] { LevelType.Challenge }, completed);
        }
    }
}
