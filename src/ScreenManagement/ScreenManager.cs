#region Using Statements
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace HockeyAction.ScreenManagement
{
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// The list is ordered bottom to top; the last screen is the topmost.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        public SpriteBatch spriteBatch;
        public SpriteFont font12Regular, font14Regular, font18Regular, font18Bold, font28Regular, font28Bold, font36Bold;
        public Texture2D blankTexture;
        bool isInitialized;
        public bool traceEnabled;
        #endregion

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // This is set after base.Initialize, which runs LoadContent. Screens added before that
            // point are loaded by LoadContent's loop, and screens added afterwards are loaded by
            // AddScreen.
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font12Regular = content.Load<SpriteFont>("Fonts/font12Normal");
            font14Regular = content.Load<SpriteFont>("Fonts/font14Normal");
            font18Regular = content.Load<SpriteFont>("Fonts/font18Normal");
            font18Bold = content.Load<SpriteFont>("Fonts/font18Bold");
            font28Regular = content.Load<SpriteFont>("Fonts/font28Normal");
            font28Bold = content.Load<SpriteFont>("Fonts/font28Bold");
            font36Bold = content.Load<SpriteFont>("Fonts/font36Bold");
            blankTexture = content.Load<Texture2D>("MenuTextures/blank");

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Input state is refreshed once per frame, before any screen reads it, so every
            // press-edge check compares consecutive frames.
            Program.inputState.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // While the game window is inactive this starts as true, so no screen handles input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;
            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Every screen is updated, including covered ones, so that their transitions keep
                // running.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        // Only the topmost screen that is transitioning on or active receives
                        // input in a frame.
                        screen.HandleInput();

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }


        /// <summary>
        /// Logs a text representation of the current screen list.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Debug.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        public override void Draw(GameTime gameTime)
        {
            // Screens are drawn bottom to top, so later screens paint over earlier ones.
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i].ScreenState == ScreenState.Hidden)
                    continue;

                screens[i].Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // A null controlling player lets any input slot drive the screen.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Resetting this lets a screen that previously exited be added again.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // ScreenManager is assigned before LoadContent, because screen content loading
                // reaches the game services through it.
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // This also drops the screen from the current frame's pending list, so a screen
            // removed during Update is not updated afterwards.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            // This is a copy, so changes the caller makes to the array do not reach the master
            // list.
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * alpha);

            spriteBatch.End();
        }
    }
}
