using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarQuiz
{
    /// <summary>
    /// Cool Stuff: the sponsor's advert, the same image the quiz shows on the studio screen,
    /// drawn full screen. B leaves the screen.
    /// </summary>
    class AdScreen : GameScreen
    {
        #region Fields

        protected ContentManager content;
        Texture2D advertTexture;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public AdScreen()
        {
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

            advertTexture = content.Load<Texture2D>(@"Assets\backgrounds\AQ_maths_ad_v2");
        }

        /// <summary>
        /// Unload Graphics Content
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// The picture drawn full screen, or null for none.
        /// </summary>
        protected virtual Texture2D Picture
        {
            get { return advertTexture; }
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

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Texture2D picture = Picture;
            if (picture != null)
            {
                spriteBatch.Draw(picture, fullscreen, Color.White);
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
