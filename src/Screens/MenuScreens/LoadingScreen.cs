/*
 * Moves from one set of screens to another behind a loading screen. Load tells every current
 * screen to exit and adds a LoadingScreen. Its Draw notes when it is the only active screen left,
 * and the next Update removes it and adds the screens it was given. For a slow load, Update first
 * starts a worker thread that about every 33 ms redraws animated loading text and updates the
 * network session, drawing on the shared graphics device under Program.drawLock. Once the new
 * screens are added, an event stops the thread and it is joined.
 */
using HockeyAction.Networking;
using HockeyAction.ScreenManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using System;
using System.Diagnostics;
using System.Threading;

namespace HockeyAction.Screens.MenuScreens
{
    internal class LoadingScreen : GameScreen
    {
        bool loadingIsSlow;
        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        Thread backgroundThread;
        EventWaitHandle backgroundThreadExit;

        GraphicsDevice graphicsDevice;
        NetworkSession networkSession;
        IMessageDisplay messageDisplay;

        GameTime loadStartTime;
        TimeSpan loadAnimationTimer;

        /// <summary>
        /// The constructor is private, so screens reach it only through Load. The thread and exit
        /// event are created only for a slow load, and Update checks backgroundThread for null to
        /// choose that path.
        /// </summary>
        LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            if (loadingIsSlow)
            {
                backgroundThread = new Thread(BackgroundWorkerThread);
                backgroundThreadExit = new ManualResetEvent(false);

                graphicsDevice = screenManager.GraphicsDevice;

                IServiceProvider services = screenManager.Game.Services;

                networkSession = (NetworkSession)services.GetService(typeof(NetworkSession));
                messageDisplay = (IMessageDisplay)services.GetService(typeof(IMessageDisplay));
            }
        }

        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            //Tell all screens of the screen manager to exit
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            //Add the loading screen
            LoadingScreen loadingScreen = new LoadingScreen(screenManager, loadingIsSlow, screensToLoad);
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // otherScreensAreGone is set only in Draw, so loading happens in the first Update
            // after a Draw found this screen alone and active.
            if (otherScreensAreGone)
            {
                if (backgroundThread != null)
                {
                    // The worker thread reads loadStartTime in GetGameTime, so it has to be set
                    // before Start.
                    loadStartTime = gameTime;
                    backgroundThread.Start();
                }

                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in screensToLoad are skipped.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                if (backgroundThread != null)
                {
                    // Set makes WaitOne return true and ends the worker loop, and Join waits for
                    // its last pass, so the thread no longer draws once Update goes on.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }

                // Adding the screens can take a long time, and this keeps that time from showing
                // up as one huge elapsed frame.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // The old screens have finished exiting once this screen is active and the only one
            // the manager holds.
            if ((ScreenState == ScreenState.Active) && (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.spriteBatch;
                SpriteFont font = ScreenManager.font28Regular;
                string message = Resources.Loading;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2f;

                Color color = Color.White * TransitionAlpha;

                loadAnimationTimer += gameTime.ElapsedGameTime;

                // With the timer at 1.3 s this gives 6 dots, and the count cycles from 0 to 9
                // every two seconds.
                int dots = (int)(loadAnimationTimer.TotalSeconds * 5.0) % 10;

                message += new string('.', dots);

                spriteBatch.Begin();
                // A dark gray copy one pixel down and right is drawn first as a drop shadow under
                // the main text.
                spriteBatch.DrawString(font, message, new Vector2(textPosition.X + 1f, textPosition.Y + 1f), Color.DarkGray * TransitionAlpha);
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }

        void BackgroundWorkerThread()
        {
            long lastUpdateTime = Stopwatch.GetTimestamp();

            // WaitOne(33) returns false on timeout, so the loop runs about 30 times a second until
            // the exit event is set.
            while (!backgroundThreadExit.WaitOne(33))
            {
                GameTime gameTime = GetGameTime(ref lastUpdateTime);

                DrawLoadAnimation(gameTime);

                UpdateNetworkSession();
            }


        }

        private GameTime GetGameTime(ref long lastUpdateTime)
        {
            long timestamp = Stopwatch.GetTimestamp();
            long elapsedTicks = timestamp - lastUpdateTime;
            lastUpdateTime = timestamp;
            // Stopwatch ticks are scaled to TimeSpan ticks. For example, a Frequency of 10,000,000
            // equals TicksPerSecond and leaves the count unchanged.
            TimeSpan difference = TimeSpan.FromTicks(elapsedTicks * TimeSpan.TicksPerSecond / Stopwatch.Frequency);

            return new GameTime(loadStartTime.TotalGameTime + difference, difference);
        }

        private void DrawLoadAnimation(GameTime gameTime)
        {
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            try
            {
                // Clear, Draw and Present run under the lock so they cannot interleave with other
                // code that takes Program.drawLock.
                lock (Program.drawLock)
                {
                    graphicsDevice.Clear(Color.Black);

                    Draw(gameTime);

                    if (messageDisplay != null)
                    {
                        messageDisplay.Update(gameTime);
                        messageDisplay.Draw(gameTime);
                    }

                    graphicsDevice.Present();
                }
            }
            catch
            {
                // After any failure the device reference is dropped, so later calls return at the
                // null check and the animation stops.
                graphicsDevice = null;
            }
        }

        private void UpdateNetworkSession()
        {
            if (networkSession == null || networkSession.SessionState == NetworkSessionState.Ended)
                return;

            try
            {
                networkSession.Update();
            }
            catch
            {
                // After any failure the session reference is dropped, so later calls return early
                // without updating it again.
                networkSession = null;
            }
        }
    }
}
