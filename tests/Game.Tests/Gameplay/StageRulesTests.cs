using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Gameplay
{
    /// <summary>
    /// The rules the stages rest on: the bonus stage counts its shots, the challenges complete when
    /// every human is down, every target hit, or every shot of the sequence used; the kicker's run,
    /// the stage props, the tutorial hint and the aim points.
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
            Set(obstacle, ("breakingParts", parts));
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

        private static T Prop<T>(string name, Vector3 at, params (string name, object value)[] fields) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            go.transform.position = at;
            return Set(go.AddComponent<T>(), fields);
        }

        /// <summary>
        /// Every kick: the kicker runs up to the ball's end-offset place (the offset taken once), then
        /// takes the whole curve (moveTime) before the hit plays.
        /// </summary>
        [Fact]
        public void Kicker_RunsUpToTheBallsEndOffset_ThenTheWholeCurve_OnEveryKick()
        {
            var kicker = Set(Active<PlayerAnimation>(), ("endZOffset", 1f));
            kicker.PlayAnimationForBeginning();
            var ballZ = LevelManager.Instance.Ball.transform.position.z;
            var animator = Field(kicker, "animator");
            for (int kick = 0; kick < 2; kick++)
            {
                kicker.PlayBeginningAnimation();
                var maxZ = float.MinValue;
                for (int frame = 0; frame < 66; frame++)
                {
                    EngineLoop.Step();
                    maxZ = Mathf.Max(maxZ, kicker.transform.position.z);
                }
                Assert.InRange(maxZ, ballZ + 0.9f, ballZ + 1.01f);
                Assert.NotEqual("Hit", Field(animator, "m_State"));
                Do("wait 1");
                Assert.Equal("Hit", Field(animator, "m_State"));
            }
        }

        /// <summary>
        /// Stage props: an obstacle's hit bounces the goal's scale back to its own; a hydrant's water
        /// springs where the ball hit it; a circling obstacle that stops after a hit stops.
        /// </summary>
        [Fact]
        public void Props_GoalBounces_HydrantSpraysAtTheHit_CirclingObstacleStops()
        {
            var goal = Prop<FootballGoal>("Goal", new Vector3(20, 0, 0));
            goal.gameObject.AddComponent<BoxCollider>();
            var water = Prop<EffectHandler>("Water", Vector3.zero);
            var hydrant = Prop<Hydrant>("Hydrant", new Vector3(40, 0, 0), ("waterEffectPrefab", water));
            hydrant.gameObject.AddComponent<BoxCollider>();
            water.transform.SetParent(hydrant.transform, false);
            water.transform.localPosition = new Vector3(0, 2, 0);
            var center = new GameObject("Center").transform;
            center.position = new Vector3(60, 0, 0);
            var mover = Prop<Rigidbody>("Mover", new Vector3(62, 0, 0));
            mover.isKinematic = true;
            mover.gameObject.AddComponent<BoxCollider>();
            Set(mover.gameObject.AddComponent<CircularMovement>(), ("center", center), ("radius", 2f), ("angleDuration", 4f),
                ("angleCurve", AnimationCurve.Linear(0, 0, 1, 1)), ("isStopAfterCollision", true));
            foreach (var go in new[] { goal.gameObject, water.gameObject, hydrant.gameObject, mover.gameObject })
                go.SetActive(true);
            Do("wait 0.5");

            // Bodies touching the goal (an obstacle), the hydrant and the circling obstacle, then leaving.
            foreach (var (at, obstacle) in new[] { (new Vector3(20, 0, -0.9f), true), (new Vector3(40, 0.5f, -0.9f), false),
                (mover.position, false) })
            {
                var body = new GameObject("Body") { layer = 8 };
                body.transform.position = at;
                body.AddComponent<SphereCollider>().radius = 0.5f;
                body.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, -5);
                if (obstacle) body.AddComponent<CollisionObstracle>();
            }
            var minScale = float.MaxValue;
            for (int frame = 0; frame < 60; frame++)
            {
                EngineLoop.Step();
                minScale = Mathf.Min(minScale, goal.transform.localScale.y);
            }
            Assert.True(minScale > 0.5f);
            Assert.Equal(Vector3.one, goal.transform.localScale);
            Assert.True(Vector3.Distance(water.transform.position, new Vector3(40, 0.5f, -0.9f)) < 1f);
            var stoppedAt = mover.position;
            Do("wait 1");
            Assert.Equal(stoppedAt, mover.position);
        }

        /// <summary>The tutorial hint over the ball shrinks to its down scale as it fades in.</summary>
        [Fact]
        public void TutorialHint_ShrinksToItsDownScale()
        {
            var hint = Prop<TutorialAnimation>("Hint", Vector3.zero, ("downScale", 0.5f), ("delayBetweenAnimations", 5f),
                ("downScaleAnimationInfo", new AnimationInfo { AnimationTime = 0.5f }),
                ("distanceAnimationInfo", new AnimationInfo { AnimationTime = 0.5f }),
                ("endScaleAnimationInfo", new AnimationInfo { AnimationTime = 0.5f }));
            var image = Set(hint, ("tutorialImage", hint.gameObject.AddComponent<Image>())).GetComponent<Image>();
            hint.gameObject.SetActive(true);
            Do("wait 1");
            Assert.Equal(0.5f, image.rectTransform.localScale.x, 3);
        }

        /// <summary>
        /// A drag step redraws the aim points from the curve's far end (time 1: the begin z, 19 past
        /// the ball, less the end z 0 plus 35) to 10 past the begin.
        /// </summary>
        [Fact]
        public void AimPoints_TheFirstIsTheCurvesFarEnd()
        {
            var points = new Transform[5];
            for (int i = 0; i < points.Length; i++)
                points[i] = new GameObject("Point" + i).transform;
            var control = Prop<BallControll>("BallControll", Vector3.zero, ("points", points), ("maxValue", 1000f),
                ("angleCoefficient", 0.7f),
                ("aimCurve", AnimationCurve.Linear(0, 0, 1, 1)), ("movingTransform", new GameObject("Moving").transform));
            control.gameObject.SetActive(true);
            control.movingTransform.position = new Vector3(0, 0, 50);
            var drag = new PointerEventData(EventSystem.current) { delta = new Vector2(60, 0) };
            control.OnBeginDrag(drag);
            control.OnDrag(drag);
            Assert.Equal(69f + 35f, points[0].position.z, 3);
            Assert.Equal(79f, points[4].position.z, 3);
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
