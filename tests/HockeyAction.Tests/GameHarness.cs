using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using HockeyAction.GameLogic;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.MenuScreens;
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

        /// <summary>Runs the splash through to the main menu and waits until it takes input.</summary>
        public MainMenuScreen ToMainMenu()
        {
            return WaitForActive<MainMenuScreen>(1500);
        }

        /// <summary>True once the topmost screen of this type is fully on.</summary>
        public bool IsActive<T>() where T : GameScreen
        {
            T screen = Top<T>();
            return screen != null && screen.ScreenState == ScreenState.Active;
        }

        /// <summary>Runs until the topmost screen of this type is fully on, and returns it.</summary>
        public T WaitForActive<T>(int maxFrames = 2000) where T : GameScreen
        {
            RunUntil(IsActive<T>, maxFrames);
            return Top<T>();
        }

        /// <summary>The rules of the match that the topmost gameplay screen runs.</summary>
        public GamePlayLogic MatchLogic()
        {
            FieldInfo gameLogic = typeof(GameplayScreen).GetField("gameLogic", BindingFlags.NonPublic | BindingFlags.Instance);
            return (GamePlayLogic)gameLogic.GetValue(Top<GameplayScreen>());
        }

        /// <summary>Moves the selection of the top menu to the entry with this text and picks it.</summary>
        public void Choose(string text)
        {
            MenuScreen menu = ScreenManager.GetScreens().OfType<MenuScreen>().Last();
            int index = menu.menuEntries.FindIndex(entry => entry.Text == text);
            Assert.True(index >= 0, "no entry " + text);
            while (menu.selectedEntry != index)
                Press(Keys.Down);
            Press(Keys.Enter);
        }

        public void Press(Keys key)
        {
            Hold(2, key);
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            Frames(2);
        }

        /// <summary>Holds the keys down for this many frames.</summary>
        public void Hold(int frames, params Keys[] keys)
        {
            setKeys.Invoke(null, new object[] { new List<Keys>(keys) });
            Frames(frames);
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
