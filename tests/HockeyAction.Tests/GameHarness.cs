using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HockeyAction.Tests
{
    /// <summary>
    /// Runs the real game frame by frame (under Xvfb) and presses keys the way SDL reports them.
    /// Saves go to a fresh folder, never the player's.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);

        public readonly GameEngine Game;
        public readonly ScreenManager ScreenManager;
        public readonly string SaveFolder;

        public GameHarness(string saveFolder = null)
        {
            SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "hockey-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOCKEYACTION_SAVE_DIR", SaveFolder);

            Game = new GameEngine();
            Game.Exiting += delegate { Exited = true; };
            Game.RunOneFrame();
            ScreenManager = Game.Components.OfType<ScreenManager>().Single();
        }

        public bool Exited { get; private set; }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Exited; i++)
                Game.RunOneFrame();
        }

        /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
        public void RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return;
                Frames(1);
            }
            Assert.Fail("condition not reached; screens: " + string.Join(", ", ScreenManager.GetScreens().Select(s => s.GetType().Name)));
        }

        public void Press(Keys key)
        {
            setKeys.Invoke(null, new object[] { new List<Keys> { key } });
            Frames(2);
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            Frames(2);
        }

        public T Top<T>() where T : GameScreen
        {
            return ScreenManager.GetScreens().OfType<T>().LastOrDefault();
        }

        public void Dispose()
        {
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            Game.Dispose();
        }
    }
}
