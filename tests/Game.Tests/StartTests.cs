using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: the scene as the host builds it brings up the menu and the first level,
    /// and a second start finds what the first one saved.</summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsMenuAndFirstLevelAndKeepsPrefsAcrossRestart()
        {
            var dir = Directory.CreateTempSubdirectory("start").FullName;
            EngineLoop.Reset();
            Program.Start(dir);

            var menu = Object.FindObjectsOfType<BaseScreen>().Single(s => s.gameObject.activeInHierarchy);
            Assert.IsType<MenuScreen>(menu);
            Assert.NotEmpty(Object.FindObjectsOfType<Stage>());

            PlayerPrefs.SetInt("start_test", 7);
            Program.Quit();
            EngineLoop.Reset();
            Program.Start(dir);
            Assert.Equal(7, PlayerPrefs.GetInt("start_test"));
        }
    }
}
