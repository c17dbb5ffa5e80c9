using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

using System.Diagnostics;




namespace AvatarQuiz
{
    /// <summary>
    /// Removes every current screen, waits until this is the only screen left, then adds the queued
    /// screens. On slow loads a worker thread keeps a spinning model and text on screen meanwhile.
    /// </summary>
    class LoadingScreen : GameScreen
    {

        #region Fields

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

        #endregion

        #region Initialization


        /// <summary>
        /// The constructor is private: loading screens should be
        /// activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            // Only slow loads get a worker thread, device and services. Fast loads leave these
            // null, and Draw then shows nothing.
            if (loadingIsSlow)
            {
                backgroundThread = new Thread(BackgroundWorkerThread);
                // A manual-reset event stays signalled, so the worker loop ends at its next wait
                // whenever Set happens.
                backgroundThreadExit = new ManualResetEvent(false);

                this.graphicsDevice = screenManager.GraphicsDevice;

                IServiceProvider services = screenManager.Game.Services;

                // GetService returns null when nothing is registered, which UpdateNetworkSession
                // tolerates.
                networkSession = (NetworkSession)services.GetService(typeof(NetworkSession));

                messageDisplay = (IMessageDisplay)services.GetService(typeof(IMessageDisplay));

            }

        }

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager, loadingIsSlow, screensToLoad);
            screenManager.AddScreen(loadingScreen, controllingPlayer);

        }


        #endregion

        #region Update and Draw



        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                //if slow start the background thread
                if (backgroundThread != null)
                {
                    // Set before Start, because the worker builds its GameTime values from this.
                    loadStartTime = gameTime;
                    // The worker animates while the AddScreen calls below run on this thread,
                    // which is where the slow loading happens.
                    backgroundThread.Start();
                }

                //Remove the loadingscreen
                ScreenManager.RemoveScreen(this);


                //Then add the new screens in their place.
                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries are skipped, so callers can pass optional screens.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // If we created a background thread, wake it up so it
                // can terminate. If we werent using a background thread,
                // the loading happened synchronously and we are already
                // finished.
                if (backgroundThread != null)
                {
                    // Set must come before Join: the worker only leaves its loop when signalled,
                    // so Join alone would block forever.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }

                // Some of the screen load operations will have been timeconsuming
                // so reset the clock ready for the next frame.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //loading screen draws nothing, the background thread instead
            //draws an animation by calling our DrawloadAnimation method
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
            {
                // The flag is raised in Draw, so the load starts only after a frame has been drawn
                // with this as the sole active screen.
                otherScreensAreGone = true;
            }
            // This block runs both in the normal draw and from the worker thread through
            // DrawLoadAnimation.
            if (loadingIsSlow)
            {

                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                string message = Resources.Loading;
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;

                //color for text
                Color color = new Color(Color.Yellow.R, Color.Yellow.G, Color.Yellow.B, TransitionAlpha);

                loadAnimationTimer += gameTime.ElapsedGameTime;

                // Pad the text out to a fixed size.
                int shortTime = (int)(loadAnimationTimer.TotalSeconds * 5) % 10;
                // Adds 0 to 9 dots, five more per second, wrapping every 2 s. For example, 1.4 s
                // gives 7 dots. The position was centred on the undotted text, so the dots extend
                // to the right.
                message += new string('.', shortTime);

                //Draw 3d model
                DrawModel(ScreenManager.FootballModel);

                // Saving state restores the device's render states after the text, so the 3D model
                // is not drawn with sprite states next frame.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }


        private void DrawModel(Object3D theObject)
        {
            Matrix[] boneTransforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in theObject.Model.Meshes)
            {
                foreach (BasicEffect currenteffect in mesh.Effects)
                {
                    currenteffect.EnableDefaultLighting();
                    // Order matters: bone, then scale, then spin about Y, then move. Putting the
                    // translation before the rotation would swing the model around the origin
                    // instead of spinning it in place.
                    currenteffect.World = boneTransforms[mesh.ParentBone.Index] *
                                                Matrix.CreateScale(theObject.Scale) * Matrix.CreateRotationY(theObject.Rotation) * Matrix.CreateTranslation(theObject.Position);

                    // Fixed view 10 units out on +Z looking at the origin, independent of any game
                    // camera.
                    currenteffect.View = Matrix.CreateLookAt(new Vector3(0.0f, 0, 10), Vector3.Zero, Vector3.Up);
                    currenteffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), (float)graphicsDevice.Viewport.AspectRatio,
                        1, 10000);
                }
                mesh.Draw();
            }
        }

        #region function for loading images in background thread

        /// <summary>
        /// Each pass waits 1000 / 30 = 33 ms (integer division), giving at most about 30 frames a
        /// second. WaitOne returns true once the exit event is set, which ends the loop.
        /// </summary>
        void BackgroundWorkerThread()
        {
            // Take the starting timestamp.
            long tikCount = Stopwatch.GetTimestamp();

            // Keep animating until we are signalled to stop.
            while (!backgroundThreadExit.WaitOne((1000 / 30), false))
            {
                GameTime gameTime = GetGameTime(ref tikCount);

                // 0.1 rad per second, so a full turn takes about 63 s. The rotation is changed
                // from this worker thread.
                ScreenManager.FootballModel.Rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.1f;
                DrawLoadAnimation(gameTime);
                UpdateNetworkSession();
            }
        }

        #region GameTime extension
        GameTime GetGameTime(ref long lastTime)
        {
            // Calculate the updated game time.
            long curTime = Stopwatch.GetTimestamp();
            long elapsedTime = curTime - lastTime;

            lastTime = curTime;

            // Converts Stopwatch ticks to 100 ns TimeSpan ticks. For example, at Frequency
            // 3,000,000 an elapsed 100,000 gives 333,333 ticks, about 33 ms. Multiplying first
            // keeps the fraction.
            TimeSpan elapsedSpan = TimeSpan.FromTicks(elapsedTime * TimeSpan.TicksPerSecond / Stopwatch.Frequency);

            return new GameTime(loadStartTime.TotalRealTime + elapsedSpan, elapsedSpan,
                                loadStartTime.TotalGameTime + elapsedSpan, elapsedSpan);


        }
        #endregion

        /// <summary>
        /// Does the drawing part of the loading animation.
        /// This is called by the background thread so we cant directly
        /// use any of the screen manager or game drawing properties, but
        /// have to make up our own drawing code instead.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Can't draw if the graphics device is busy setting up a new screen.
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            // Any failure nulls the device, so every later pass returns at the check above and the
            // animation stops for the rest of this load, while the loop still waits for the exit
            // signal.
            try
            {
                // Clear the back buffer.
                graphicsDevice.Clear(Color.Black);

                // Draw the animation.
                Draw(gameTime);

                // Draw the message box, if any.
                if (messageDisplay != null)
                {
                    messageDisplay.Update(gameTime);
                    messageDisplay.Draw(gameTime);
                }

                // Show the updated frame.
                graphicsDevice.Present();
            }
            catch
            {
                // If anything went wrong (for instance the graphics
                // device was lost while we were drawing), abort.
                graphicsDevice = null;
            }
        }

        // If the background thread is loading a networked screen, it
        // will need to send and receive network packets while the
        // main thread is busy loading graphics. This method is called
        // repeatedly during the loading process, to make sure both
        // threads can progress at the same time.
        void UpdateNetworkSession()
        {
            if (networkSession == null)
                return;
            // After one failure the field is null and pumping stops for the rest of the load.
            if (networkSession.SessionState == NetworkSessionState.Ended)
                return;

            try
            {
                // Pump the underlying session object.
                networkSession.Update();
            }
            catch
            {
                // If anything went wrong (eg. the network connection
                // was lost), silently end the session.
                networkSession = null;
            }
        }

        #endregion
        #endregion



    }
}
