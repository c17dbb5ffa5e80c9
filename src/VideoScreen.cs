using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace AvatarQuiz
{
    /// <summary>
    /// More from BBQ: plays the trailers one after another, full screen, starting again from the
    /// first after the last. The music is paused meanwhile. B leaves the screen, as on the
    /// advert screen.
    /// </summary>
    class VideoScreen : AdScreen
    {
        #region Fields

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

            base.UnloadContent();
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

        #region Draw

        /// <summary>
        /// The playing trailer's frame; nothing between two trailers.
        /// </summary>
        protected override Texture2D Picture
        {
            get
            {
                if (videoPlayer.State == MediaState.Playing)
                    return videoPlayer.GetTexture();
                return null;
            }
        }

        #endregion
    }
}
