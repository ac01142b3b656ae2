using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: the scene as the host builds it brings up the menu and the first level.</summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsMenuAndFirstLevel()
        {
            var dir = Directory.CreateTempSubdirectory("start").FullName;
            EngineLoop.Reset();
            Program.Start(dir);

            var menu = Object.FindObjectsOfType<BaseScreen>().Single(s => s.gameObject.activeInHierarchy);
            Assert.IsType<MenuScreen>(menu);
            Assert.NotEmpty(Object.FindObjectsOfType<Stage>());
        }
    }
}
