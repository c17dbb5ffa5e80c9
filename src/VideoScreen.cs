using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarQuiz
{
    /// <summary>
    /// More from BBQ: plays the trailers one after another, full screen, starting again from the
    /// first after the last. The music is paused meanwhile. B leaves the screen.
    /// </summary>
    class VideoScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        Video[] videoFiles = new Video[4];
        VideoPlayer videoPlayer;

        /// <summary>
        /// The video to play once the current one has stopped.
        /// </summary>
        int nextVideo;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public VideoScreen()
        {
            videoPlayer = new VideoPlayer();

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load Graphics Content
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // The same trailers the quiz shows on its studio screen.
            videoFiles[0] = content.Load<Video>(@"Assets\movies\Spiders");
            videoFiles[1] = content.Load<Video>(@"Assets\movies\SimplyHangMan");
            videoFiles[2] = content.Load<Video>(@"Assets\movies\Butterfly");
            videoFiles[3] = content.Load<Video>(@"Assets\movies\AQC");

            // The trailers have their own sound, so the music waits until the screen is left.
            MediaPlayer.Pause();
        }

        /// <summary>
        /// Unload Graphics Content
        /// </summary>
        public override void UnloadContent()
        {
            // Disposing the player stops the trailer it is playing.
            videoPlayer.Dispose();
            MediaPlayer.Resume();

            content.Unload();
        }

        #endregion

        #region Update

        /// <summary>
        /// Starts the next trailer whenever none is playing, while the screen is active.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive && videoPlayer.State == MediaState.Stopped)
            {
                videoPlayer.Play(videoFiles[nextVideo]);
                nextVideo = (nextVideo + 1) % videoFiles.Length;
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// B leaves the screen.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            PlayerIndex player;

            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out player))
            {
                ExitScreen();
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            ScreenManager.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            if (videoPlayer.State == MediaState.Playing)
            {
                spriteBatch.Draw(videoPlayer.GetTexture(), fullscreen, Color.White);
            }

            // The B prompt sits in the bottom-right corner of the original safe area.
            Rectangle originalTitleArea = ScreenManager.OrigTileSafeArea;
            Vector2 buttonVector = new Vector2(originalTitleArea.X + originalTitleArea.Width - (ScreenManager.SmallB.Width + ScreenManager.Font.MeasureString(Resources.Back).X + 25), originalTitleArea.Y + originalTitleArea.Height - ScreenManager.SmallB.Height - 25);
            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();

            // If the screen is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        #endregion
    }
}
