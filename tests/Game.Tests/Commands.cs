using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The host's typed commands and frames, as the tests drive the game.</summary>
    public static class Commands
    {
        /// <summary>Runs each typed command through the host; "a|b" runs a, then b.</summary>
        public static void Do(params string[] commands)
        {
            foreach (var command in commands.SelectMany(c => c.Split('|'))) Program.Command(command);
        }

        /// <summary>Frames until the condition holds (work done off the main thread, e.g. HTTP),
        /// for at most that many seconds of wall time.</summary>
        public static bool Until(Func<bool> condition, double seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Step();
                Thread.Sleep(5);
            }
            return condition();
        }
    }
}
