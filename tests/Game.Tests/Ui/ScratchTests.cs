using System;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests.Ui
{
    public class ScratchTests : UiGame
    {
        [Fact]
        public void Explore()
        {
            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Game);
            EngineLoop.Run(0.2f);
            Do("click UI/Screens/GameScreen(Clone)/backChallegeButton");
            EngineLoop.Run(0.5f);
            Do("show");
            Do("click UI/Screens/ChallengeEndScreen(Clone)/nextLevelButton");
            EngineLoop.Run(0.5f);
            Do("show");
        }
    }
}
