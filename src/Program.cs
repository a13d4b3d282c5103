using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using HockeyAction.ScreenManagement;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.DataStorage;

namespace HockeyAction
{
    /// <summary>
    /// The main class for the game
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The global input state
        /// </summary>
        public static InputState inputState = new InputState();

        public static HockeyTeamManager teamManager;

        #region HockeyAction settings

        /// <summary>
        /// Controls the length of each period
        /// </summary>
        public static float periodLengthMultiplier = 4;

        /// <summary>
        /// Turns offsides checking on or off
        /// </summary>
        public static bool offsideOn = true;

        /// <summary>
        /// Turns icing checking on or off
        /// </summary>
        public static bool icingOn = true;

        /// <summary>
        /// Percent setting for penalties, from 0 to 100.
        /// </summary>
        public static int penaltiesInPercent = 50;

        /// <summary>
        /// Stores the strings for the different difficulties for the goalies
        /// </summary>
        public static string[] goalieSkillString = { "JUNIOR", "ROOKIE", "PRO", "SUPERSTAR", "ALL-STAR" };

        /// <summary>
        /// Stores all the possible speeds for the goalies when the puck is loose
        /// </summary>
        public static float[] goalieSpeeds = { 1f, 2f, 3f, 3.5f, 4f };

        /// <summary>
        /// The current skill level for the goalies
        /// </summary>
        public static byte currentSkill = 2;

        /// <summary>
        /// Stores the strings for the different camera views
        /// </summary>
        public static string[] cameraViews = { "DEFAULT", "ACTION", "TOP" };

        /// <summary>
        /// Index into cameraViews; 0 selects "DEFAULT".
        /// </summary>
        public static byte currentCamera = 0;

        #endregion

        /// <summary>
        /// Thread lock
        /// </summary>
        public static readonly object drawLock = new object();

        // Used if the player doesn't want music playing on the menu
        public static bool menuMusicOff = false;

        //Used to check if vibration is off
        public static bool vibrationOff = false;

        // Audio objects that are used to play sound
        public static AudioEngine audioEngine;
        public static WaveBank waveBank;
        public static SoundBank soundBank;

        //Menu music
        public static Cue menuMusic;

        /// <summary>
        /// Manages data like options and accomplishments
        /// </summary>
        public static DataStorageManager dataStorageManager;

        public static GraphicsDevice graphicsDevice;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game after Run returns releases its graphics and audio resources.
            using (GameEngine game = new GameEngine())
            {
                game.Run();
            }
        }
    }
}
