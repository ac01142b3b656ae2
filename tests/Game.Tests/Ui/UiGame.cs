using System;
using System.IO;
using System.Linq;
using Game.Tests.CrossPromo;
using UnityEngine;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    /// <summary>
    /// The game started as the host starts it, in a temp data folder; the settings point the
    /// geolocation and cross-promo lookups at a local server and remote config at a local file.
    /// </summary>
    public abstract class UiGame : IDisposable
    {
        protected readonly LocalServer Server = new LocalServer();
        protected readonly string Dir = Directory.CreateTempSubdirectory("ui").FullName;
        protected const string Menu = "UI/Screens/MenuScreen(Clone)/";

        /// <summary>The country the local analytics country lookup answers.</summary>
        protected virtual string Country => "US";

        protected UiGame()
        {
            Server.Set("/freegeoip/json/", "{\"country_code\":\"" + Country + "\"}");
            var remote = Path.Combine(Dir, "remote.json");
            File.WriteAllText(remote, "{\"MinGameBetweenAds\": 3, \"MinTimeBetweenAds\": 12.5, \"TestGroup\": \"B\", \"IsEmoji\": \"x\"}");
            Environment.SetEnvironmentVariable("PRINOMEX_GEOLOCATION_URL", Server.Url + "json/");
            Environment.SetEnvironmentVariable("ANALYTICS_COUNTRY_URL", Server.Url + "freegeoip/json/");
            Environment.SetEnvironmentVariable("CROSSPROMO_CONFIG_URL", Server.Url + "crosspromo.json");
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", remote);
            Start();
        }

        protected void Start()
        {
            EngineLoop.Reset();
            Program.Start(Dir);
        }

        /// <summary>Quit as the host does, then start again on the same data folder.</summary>
        protected void Restart()
        {
            Program.Quit();
            Start();
        }



        /// <summary>The ball put into the goal of its stage, then the coins' flight to the counter
        /// (the aim maths belong to the gameplay's tests).</summary>
        protected static void Score()
        {
            var ball = UnityEngine.Object.FindObjectOfType<Ball>();
            var goal = UnityEngine.Object.FindObjectsOfType<FootballGoal>().OrderBy(g => (g.transform.position - ball.transform.position).sqrMagnitude).First();
            ball.GetComponent<Rigidbody>().position = ball.transform.position = goal.transform.position;
            Do("wait 120");
        }

        /// <summary>A level won from the game screen: the first shot, from the dead screen a restart
        /// if it missed, then a goal.</summary>
        protected static void WinFromTheGameScreen()
        {
            Do("wait 3", "drag UI/DragArea 0 300", "wait 3");
            if (Active<DeadScreen>() != null) Do("click UI/Screens/DeadScreen(Clone)/restartButton", "wait 2");
            if (Active<GameScreen>() != null) Score();
        }

        protected static string Text(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        protected static T Active<T>() where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy);

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Dispose();
            LocalSettings.Restore();
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", null);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
