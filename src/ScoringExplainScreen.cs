using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarQuiz
{
    /// <summary>
    /// Shown over the quiz before its first question: the two scoring images side by side with an
    /// A "Continue" prompt. A press of A on any pad marks the scoring as explained, which lets the
    /// quiz start, and closes the screen.
    /// </summary>
    class ScoringExplainScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Each image is drawn at this size, half the size of the How to Play pages.
        /// </summary>
        const int IMAGEWIDTH = 560;
        const int IMAGEHEIGHT = 315;

        #endregion

        #region Fields

        ContentManager content;
        Texture2D scoringTex;
        Texture2D bonusScoringTex;

        Rectangle scoringRect;
        Rectangle bonusScoringRect;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public ScoringExplainScreen()
        {
            // A pop-up, so the studio stays drawn, darkened, behind the images.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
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

            scoringTex = content.Load<Texture2D>(@"Assets\other\Scoring");
            bonusScoringTex = content.Load<Texture2D>(@"Assets\other\BonusScoring");

            // The two images sit side by side, centred in the title safe area with a 32 px gap.
            // For a safe area at (64,36) sized 1152x648 they land at (64,202) and (656,202).
            Rectangle safeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            int left = safeArea.X + (safeArea.Width - IMAGEWIDTH * 2 - 32) / 2;
            int top = safeArea.Y + (safeArea.Height - IMAGEHEIGHT) / 2;

            scoringRect = new Rectangle(left, top, IMAGEWIDTH, IMAGEHEIGHT);
            bonusScoringRect = new Rectangle(left + IMAGEWIDTH + 32, top, IMAGEWIDTH, IMAGEHEIGHT);
        }

        /// <summary>
        /// Unload Graphics Content
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// A marks the scoring as explained and closes the screen.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            PlayerIndex player;

            // The quiz adds this screen with no controlling player, so A on any pad counts.
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out player))
            {
                ScreenManager.ScoringExplained = true;
                ExitScreen();
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken the quiz drawn beneath the pop-up.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            spriteBatch.Draw(scoringTex, scoringRect, color);
            spriteBatch.Draw(bonusScoringTex, bonusScoringRect, color);

            // The prompt sits in the bottom-right corner of the original safe area, as on the How
            // to Play screen.
            Rectangle originalTitleArea = ScreenManager.OrigTileSafeArea;
            Vector2 buttonVector = new Vector2(originalTitleArea.X + originalTitleArea.Width - (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Continue).X + 25), originalTitleArea.Y + originalTitleArea.Height - ScreenManager.SmallA.Height - 25);
            ButtonHelper.Draw(ScreenManager.SmallA, Resources.Continue, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();
        }

        #endregion
    }
}
