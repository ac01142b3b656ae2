/*
 * Loses the first attempt with a short drag and checks that the dead screen's restart text reads
 * RESTART.
 */
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class LocalisationTests : UiGame
    {
        [Fact]
        public void TheDeadScreenShowsItsRestartTermInTheCurrentLanguage()
        {
            Do("wait 3", "drag UI/DragArea 0 300", "wait 3");
            Assert.Equal("RESTART", Text("UI/Screens/DeadScreen(Clone)/restartText"));
        }
    }
}
