/*
 * Drives the running game through Do commands from PlayGame. It checks that input stays off until
 * every owner that turned it off turns it back on, and that PoolManager hands back a pushed object
 * after its delay.
 */
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Gameplay
{
    /// <summary>Input gating (TouchManager) and the object pool (PoolManager).</summary>
    public class InputAndPoolTests : PlayGame
    {
        [Fact]
        public void InputGating_CountsWhoTurnedItOff_ADragReachesNothingUntilAllTurnItOn()
        {
            // Two separate owners: input comes back only after both have called EnableInput.
            object popup = new object(), tutorial = new object();
            var ballSpot = Stage.BallPosition;

            TouchManager.DisableInput(popup);
            TouchManager.DisableInput(tutorial);
            Do(Aimed, "wait 2");
            Assert.Null(EventSystem.current);
            // While input is off there is no EventSystem, and the drag leaves the ball where the
            // stage put it.
            Assert.Equal(ballSpot, Object.FindObjectOfType<Ball>().transform.position);

            TouchManager.EnableInput(popup);
            Assert.Null(EventSystem.current);
            TouchManager.EnableInput(tutorial);
            Assert.NotNull(EventSystem.current);

            Do(Aimed, "wait 2");
            Assert.True(Level.IsLastStage);
        }

        [Fact]
        public void Pool_KeepsAPushedObjectAndGivesItBackOnPop()
        {
            var prefab = LevelManager.Instance.GameKeyPrefab;
            var pool = PoolManager.Instance;

            var key = pool.Pop(prefab, new Vector3(1, 2, 3));
            Assert.True(key.gameObject.activeInHierarchy);
            // A popped object keeps the prefab's name and is not in a pool while in use.
            Assert.Equal(prefab.name, key.name);
            Assert.False(pool.HasPools(key.gameObject));

            // Pushed with a 0.5-second delay, it is still active at 0.2 seconds and parked in the
            // pool after 0.7.
            pool.Push(key.gameObject, 0.5f);
            Do("wait 0.2");
            Assert.True(key.gameObject.activeSelf);
            Do("wait 0.5");
            Assert.False(key.gameObject.activeSelf);
            Assert.True(pool.HasPools(key.gameObject));

            var again = pool.Pop(prefab, new Vector3(4, 5, 6));
            // Pop returns the same parked instance, active again at the new position.
            Assert.Same(key, again);
            Assert.True(again.gameObject.activeInHierarchy);
            Assert.Equal(new Vector3(4, 5, 6), again.transform.position);
            Assert.False(pool.HasPools(key.gameObject));
        }

        [Fact]
        public void Pool_ASecondOneGoes_TheRunningTweensStay()
        {
            bool called = false;
            DG.Tweening.DOVirtual.DelayedCall(0.5f, () => called = true);
            // A second PoolManager is created while a DOTween delayed call is running; the call
            // still fires and Instance stays set.
            new GameObject("PoolManager").AddComponent<PoolManager>();
            Do("wait 1");
            Assert.True(called);
            Assert.NotNull(PoolManager.Instance);
        }
    }
}
