/*
 * Sets up the game window, graphics and components, then loads the shared audio, teams and storage
 * manager into Program's static fields. The constructor registers the screen, message and gamer
 * services components and the splash screen before the game runs. LoadContent fills the statics
 * once the graphics device exists. Update pumps the audio engine each frame before the components
 * update, and Draw clears the frame before they draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.Screens.MenuScreens;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.Networking;
using HockeyAction.ScreenManagement;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.DataStorage;

namespace HockeyAction
{
    public class GameEngine : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public GameEngine()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // A fixed 1280 by 720 back buffer; menu layouts use absolute pixel positions, such as
            // the columns at x 128 and 428 in EditLinesScreen.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            // MonoGame asks for 32 samples when multisampling is preferred, which most drivers
            // refuse; 4 is widely supported.
            graphics.PreparingDeviceSettings += delegate(object sender, PreparingDeviceSettingsEventArgs e)
            {
                e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount =
                    Math.Min(e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount, 4);
            };

            Window.Title = "Hockey Action";

            screenManager = new ScreenManager(this);

            Components.Add(screenManager);
            Components.Add(new MessageDisplayComponent(this));
            // GamerServicesComponent provides the Guide and storage selector that
            // DataStorageManager uses.
            Components.Add(new GamerServicesComponent(this));

            screenManager.AddScreen(new SplashScreen(), null);

            // Handles invitations at game level, so an accepted invite reaches
            // NetworkSessionComponent whichever screen is active.
            NetworkSession.InviteAccepted +=
                delegate(object sender, InviteAcceptedEventArgs e)
                {
                    NetworkSessionComponent.InviteAccepted(screenManager, e);
                };
        }


        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Team data comes from content here, before the storage manager exists; saved teams
            // replace it only after a device is selected and LoadTeamData runs.
            Program.teamManager = new HockeyTeamManager(this.Content);
            Program.graphicsDevice = GraphicsDevice;

            Program.audioEngine = new AudioEngine("Content/Audio/HockeyActionAudio.xgs");
            Program.waveBank = new WaveBank(Program.audioEngine, "Content/Audio/waveBank.xwb");
            Program.soundBank = new SoundBank(Program.audioEngine, "Content/Audio/soundBank.xsb");

            Program.menuMusic = Program.soundBank.GetCue("menuMusic");
            // Playing and then pausing leaves the menu cue created and paused rather than never
            // started.
            Program.menuMusic.Play();
            Program.menuMusic.Pause();

            Program.dataStorageManager = new DataStorageManager(screenManager);
        }

        protected override void UnloadContent()
        {
            Content.Unload();
        }

        protected override void Update(GameTime gameTime)
        {
            // The XACT audio engine needs this call every frame for its cues to play and change
            // state.
            Program.audioEngine.Update();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clears before base.Draw so the components draw onto a black frame.
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
