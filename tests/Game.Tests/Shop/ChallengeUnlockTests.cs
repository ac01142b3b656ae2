/*
 * Checks, through typed commands, that a hero priced in challenge wins stays locked while no
 * challenge is won, then unlocks and stays saved once the challenge level is won. StartChallenge
 * restarts the host on a temp data folder until the first stage is a sequence challenge. The test
 * then tries to buy the hero in the shop, shoots all but the last shot, and shoots the last one.
 * It ends by quitting and restarting on the same folder.
 */
using System;
using System.IO;
using Profile;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Shop
{
    /// <summary>
    /// Unlock by challenges from the start: the challenge-priced hero waits while no challenge is
    /// won; winning the game's own challenge level counts the win and unlocks it, saved.
    /// </summary>
    public class ChallengeUnlockTests : IDisposable
    {
        private const string ShopScreen = "UI/Screens/ShopScreen(Clone)/";
        private readonly string dir = Directory.CreateTempSubdirectory("challenge").FullName;

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(dir, true);
        }


        private static bool OwnsWizard => StatisticsManager.Instance.UserProfileModel.InventoryItems.Exists(item => item.InventoryId == "Wizard");

        /// <summary>Level 6 is past the pregenerated levels: a random challenge, started again until it is a sequence one.</summary>
        private UsualSequenceChallenge StartChallenge()
        {
            while (true)
            {
                EngineLoop.Reset();
                Application.persistentDataPath = dir;
                // Written and saved before Program.Start so the start reads it.
                PlayerPrefs.SetInt("LastCompletedChallenge", 6);
                PlayerPrefs.Save();
                Program.Start(dir);
                if (LevelManager.Instance.CurrentLevel.Stages[0] is UsualSequenceChallenge challenge)
                    return challenge;
            }
        }

        [Fact]
        public void Wizard_WaitsForAWonChallenge_UnlocksWhenTheChallengeLevelIsWon()
        {
            var challenge = StartChallenge();
            Do("click UI/Screens/MenuScreen(Clone)/shopButton", "wait 2",
               "click " + ShopScreen + "shopPanelParentTransform/Legendary/elementsParentTransform/Wizard/selectButton",
               "click " + ShopScreen + "CoinsUnlockSkin", "wait 1", "click " + ShopScreen + "backButton", "wait 3");
            // The unlock click made with no wins must leave the hero unowned.
            Assert.False(OwnsWizard);
            Assert.Equal(0, Inst.WinsOvertimeChallenges.OverallWins);

            // Runs ShotCount - 1 drags, for example two drags for a ShotCount of 3, leaving the
            // final shot for the win.
            for (int shots = challenge.ShotCount; shots > 1; shots--)
                Do("drag UI/DragArea 540 960", "wait 3");
            Assert.False(OwnsWizard);

            Do("drag UI/DragArea 540 960", "wait 3");
            Assert.Equal(1, Inst.WinsOvertimeChallenges.OverallWins);
            Assert.True(OwnsWizard);

            Program.Quit();
            EngineLoop.Reset();
            // Starting on the same folder means ownership and the win count must come from saved
            // data.
            Program.Start(dir);
            Assert.True(OwnsWizard);
            Assert.Equal(1, Inst.WinsOvertimeChallenges.OverallWins);
        }
    }
}
