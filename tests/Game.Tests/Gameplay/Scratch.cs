using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests.Gameplay
{
    public class Scratch
    {
        readonly ITestOutputHelper o;
        public Scratch(ITestOutputHelper o) { this.o = o; }
        static object F(object x, string n) { for (var t = x.GetType(); t != null; t = t.BaseType) { var f = t.GetField(n, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public); if (f != null) return f.GetValue(x); } return "?"; }
        static void S(object x, string n, object v) { for (var t = x.GetType(); t != null; t = t.BaseType) { var f = t.GetField(n, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public); if (f != null) { f.SetValue(x, v); return; } } }
        public static void Tweak()
        {
            var bc1 = UnityEngine.Object.FindObjectOfType<BezieControll>();
            foreach (var c in bc1.GetComponents<BezieCurve>()) ((Transform)F(c, "stablePosition1")).localPosition = new Vector3(0, -2.5f, 127);
            foreach (var b in UnityEngine.Object.FindObjectsOfType<BallPhysics>(true)) { S(b, "movingAnimationCurve", AnimationCurve.Constant(0, 1, 1)); S(b, "speedCoefficient", 0.2f); }
            foreach (var gg in UnityEngine.Object.FindObjectsOfType<FootballGoal>(true)) { gg.transform.localPosition = new Vector3(0, 1.5f, 27); gg.GetComponent<BoxCollider>().size = new Vector3(6, 3, 1); }
        }
        [Fact]
        public void Explore()
        {
            var sw = new StringWriter(); Console.SetOut(sw);
            EngineLoop.Reset();
            Program.Start(Directory.CreateTempSubdirectory("play").FullName);
            foreach (var c in File.ReadAllLines("/tmp/play.cmds")) { Program.Command(c); if (c == "tweak") Tweak(); if (c.StartsWith("debug ")) { UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Debug); var ds = UnityEngine.Object.FindObjectOfType<DebugScreen>(); ((UnityEngine.UI.InputField)F(ds, "levelNomber")).text = c.Substring(6); EngineLoop.Run(0.1f); Program.Command("click " + Program.PathOf(((UnityEngine.UI.Button)F(ds, "setLevelBtn")).transform)); } if (c.StartsWith("coins")) CurrencyWalletModel.Instance.AddCoins(Currency.Hard, int.Parse(c.Substring(6))); if (c == "state") { var lv = LevelManager.Instance.CurrentLevel; Console.WriteLine("STATE level " + LevelManager.Instance.LastCompletedChallenge + " type " + LevelManager.Instance.CurrentLevelType + " stages " + lv.StagesCount + " shot " + F(lv, "isShotAvailable") + " coins " + CurrencyWalletModel.Instance.CoinsCount + " lvls " + UnityEngine.Object.FindObjectsOfType<Level>().Length); } }
            foreach (var l in sw.ToString().Split('\n')) if (!l.StartsWith("   at Xunit") && !l.StartsWith("   at System")&& !l.Contains("mission_progress") && !l.Contains("valueFrom")) o.WriteLine(l);
        }
    }
}
