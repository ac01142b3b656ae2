using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Game.Tests.Commands;

namespace Game.Tests.Gameplay
{
    /// <summary>
    /// The game started as the host starts it (Program.Start on a temp data folder) and played with
    /// the host's typed commands. A drag of 540 960 on the drag area aims straight at the goal; a
    /// drag of 1000 960 sends the ball off the side of the field.
    /// </summary>
    public abstract class PlayGame : IDisposable
    {
        protected const string Aimed = "drag UI/DragArea 540 960";
        protected const string Away = "drag UI/DragArea 1000 960";
        protected const string Screens = "UI/Screens/";
        protected readonly string Dir = Directory.CreateTempSubdirectory("play").FullName;

        protected PlayGame()
        {
            Start();
        }

        /// <summary>Starts on the data folder; a saved level number picks the level built.</summary>
        protected void Start(int level = 0)
        {
            EngineLoop.Reset();
            if (level > 0)
            {
                Application.persistentDataPath = Dir;
                PlayerPrefs.SetInt("LastCompletedChallenge", level);
                PlayerPrefs.Save();
            }
            Program.Start(Dir);
            Do("wait 2");
        }

        protected void Restart()
        {
            Program.Quit();
            EngineLoop.Reset();
            Program.Start(Dir);
            Do("wait 2");
        }


        protected static T Active<T>() where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy);

        protected static Level Level => LevelManager.Instance.CurrentLevel;

        protected static Stage Stage => Level.Stages[0];

        protected static int Coins => CurrencyWalletModel.Instance.CoinsCount;

        protected static object Field(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>Sets fields by name, private and inherited ones too, as the inspector does.</summary>
        protected static T Set<T>(T o, params (string name, object value)[] fields)
        {
            foreach (var (name, value) in fields)
                for (var t = o.GetType(); t != null; t = t.BaseType)
                    t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.SetValue(o, value);
            return o;
        }

        /// <summary>The kick is armed: the camera reached the stage.</summary>
        protected static bool ShotArmed => (bool)Field(Level, "isShotAvailable");

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
