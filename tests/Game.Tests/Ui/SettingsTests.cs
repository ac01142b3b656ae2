/*
 * Checks the menu's sound and vibration toggles, whose state has to survive a restart. The checks
 * also cover the message button's logged data deletion request, and that sounds and haptics only
 * play while their setting is on.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class SettingsTests : UiGame
    {
        /// <summary>
        /// The tests read this source's clip name to see which sound played last.
        /// </summary>
        private static AudioSource Channel => SoundManger.Instance.transform.Find("audioSource1").GetComponent<AudioSource>();

        [Fact]
        public void SoundAndVibrationButtonsToggleThemAndTheChoiceSurvivesARestart()
        {
            Assert.True(SoundManger.Instance.IsSoundOn);
            // Defaults: sound is on and vibration is off.
            Assert.False(Taptic.IsEnabled);
            Do("click " + Menu + "soundButton", "click " + Menu + "vibroButton");
            Assert.False(SoundManger.Instance.IsSoundOn);
            Assert.True(Taptic.IsEnabled);

            // Restart quits and starts again on the same data folder, so the toggled choices must
            // have been saved.
            Restart();
            Assert.False(SoundManger.Instance.IsSoundOn);
            Assert.True(Taptic.IsEnabled);
        }

        [Fact]
        public void TheMessageButtonSendsTheDataDeletionRequestWithTheUsersId()
        {
            var log = new System.IO.StringWriter();
            var console = System.Console.Out;
            // Console output is captured, then restored in finally, so a failing click does not
            // leave later tests writing into this log.
            System.Console.SetOut(log);
            try { Do("click " + Menu + "messageButton"); }
            finally { System.Console.SetOut(console); }
            Assert.Contains("Data deletion request (no mail) of user " + SystemInfo.deviceUniqueIdentifier + ": deleted all data", log.ToString());
        }

        [Fact]
        public void SoundsAndHapticsPlayOnlyWhileTheyAreOn()
        {
            // With sound on, Goal plays. With vibration off, TryPlay adds nothing to the haptic
            // count.
            SoundManger.Instance.Play(GameSoundType.Goal);
            Assert.Equal("Goal", Channel.clip.name);
            int haptics = MMVibrationManager.PlayedCount;
            Taptic.TryPlay(HapticTypes.Success);
            Assert.Equal(haptics, MMVibrationManager.PlayedCount);

            Do("click " + Menu + "soundButton", "click " + Menu + "vibroButton");
            // Now that sound is off, KeyCollect does not replace the Goal clip, while the enabled
            // vibration plays exactly one Success haptic.
            SoundManger.Instance.Play(GameSoundType.KeyCollect);
            Assert.Equal("Goal", Channel.clip.name);
            Taptic.TryPlay(HapticTypes.Success);
            Assert.Equal(haptics + 1, MMVibrationManager.PlayedCount);
            Assert.Equal(HapticTypes.Success, MMVibrationManager.LastHaptic);

            // A second click turns vibration off again, so the count stays the same.
            Do("click " + Menu + "vibroButton");
            Taptic.TryPlay(HapticTypes.Success);
            Assert.Equal(haptics + 1, MMVibrationManager.PlayedCount);
        }
    }
}
