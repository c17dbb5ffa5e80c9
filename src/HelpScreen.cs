using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarQuiz
{
    /// <summary>
    /// Two scoring images are drawn overlapping. A swaps which one is on top, and B leaves the
    /// screen.
    /// </summary>
    class HelpScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// The help images are drawn at this fixed size whatever the viewport size.
        /// </summary>
        const int IMAGEWIDTH = 960;
        const int IMAGEHEIGHT = 540;

        #endregion

        #region Fields

        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture;
        Texture2D help1Tex;
        Texture2D help2Tex;

        Texture2D topTex;
        Texture2D bottomTex;
        /// <summary>
        /// 0 puts the Scoring image on top and 1 puts BonusScoring on top. Input only increments
        /// this value, and Update wraps it back into 0..1.
        /// </summary>
        int topTexIndex;
        
        Vector2 buttonVector;

        Rectangle topImageRect;
        Rectangle bottomImageRect;

        #endregion

        #region Properties

        private new bool IsActive
        {
            get { return base.IsActive; }
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Constructor
        /// </summary>
        public HelpScreen()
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
                // The content manager is created once and belongs to this screen, so UnloadContent
                // releases only this screen's assets.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            gameFont = content.Load<SpriteFont>(@"Assets\fonts\calibri32");

            Random rand = new Random();

            // Next(2) returns 0 or 1, so the default branch is never taken with this range.
            int ran = rand.Next(2);

            switch (ran)
            {
                case 0:
                    backgroundTexture = content.Load<Texture2D>(@"Assets\backgrounds\menu_screen_1");
                    break;
                case 1:
                    backgroundTexture = content.Load<Texture2D>(@"Assets\backgrounds\menu_screen_2");
                    break;
                default:
                    backgroundTexture = content.Load<Texture2D>(@"Assets\backgrounds\menu_screen_1");
                    break;
            }

            help1Tex = content.Load<Texture2D>(@"Assets\other\Scoring");
            help2Tex = content.Load<Texture2D>(@"Assets\other\BonusScoring");

            topTex = help1Tex;
            bottomTex = help2Tex;

            // The top image sits in the bottom-left corner of the title safe area, and the bottom
            // image in the top-right. For a safe area at (64,36) sized 1152x648, the top image
            // lands at (64,144) and the bottom one at (256,36), so they overlap.
            topImageRect = new Rectangle(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height - IMAGEHEIGHT, IMAGEWIDTH, IMAGEHEIGHT);
            bottomImageRect = new Rectangle(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width - IMAGEWIDTH, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y, IMAGEWIDTH, IMAGEHEIGHT);

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }
      

        /// <summary>
        /// Unload Graphics Content
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }


        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Pages are only swapped while the screen is active. A press recorded meanwhile takes
            // effect on the next active update.
            if (IsActive)
            {
                // Wraps the index in both directions, so repeated A presses alternate between the
                // two pages.
                if (topTexIndex < 0)
                {
                    topTexIndex = 1;
                }

                if (topTexIndex > 1)
                {
                    topTexIndex = 0;
                }

                // Only 0 and 1 can reach this switch, after the wrapping above.
                switch (topTexIndex)
                {
                    case 0:
                        topTex = help1Tex;
                        bottomTex = help2Tex;
                        break;
                    case 1:
                        topTex = help2Tex;
                        bottomTex = help1Tex;
                        break;
                }
            }
        }


        /// <summary>
        /// Lets the game respond to user input, such as switching the help
        /// pages or leaving the screen.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // A null input state is rejected before any player input is read.
            if (input == null)
                throw new ArgumentNullException("input");

            // Input is only handled when a specific player controls this screen.
            if (ControllingPlayer.HasValue)
            {
                // Handle the input for this gamer.
                HandlePlayerInput(input, (PlayerIndex)ControllingPlayer);
            }
        }

        #endregion

        #region Handle Input

        bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            // handle menu navigation
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            PlayerIndex player;
            if (input.IsNewButtonPress(Buttons.A, playerIndex, out player))
            {
                // The index may pass 1 here. Update wraps it before it is used.
                topTexIndex++;
            }

            // Let the player back out of the help screen
            if (input.IsNewButtonPress(Buttons.B, playerIndex, out player))
            {
                ExitScreen();
            }

            return true;
        }
        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // Only the background fades with the transition. The help images and button prompts
            // are drawn at full colour.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            // With deferred sorting, sprites draw in call order, so the bottom image must be drawn
            // first for the top one to cover it where they overlap.
            spriteBatch.Draw(bottomTex, bottomImageRect, Color.White);

            spriteBatch.Draw(topTex, topImageRect, Color.White);

            Rectangle originalTitleArea = ScreenManager.OrigTileSafeArea;
            // Anchored to the bottom-right of the original safe area. The x offset leaves room for
            // the A icon, the measured Accept text and 25 px. The y offset leaves room for both
            // icons stacked, plus 25 px.
            buttonVector = new Vector2(originalTitleArea.X + originalTitleArea.Width - (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25), originalTitleArea.Y + originalTitleArea.Height - ScreenManager.SmallA.Height - ScreenManager.SmallB.Height - 25);
            ButtonHelper.Draw(ScreenManager.SmallA, Resources.Next, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);
            // The B prompt goes directly below the A prompt.
            buttonVector.Y += ScreenManager.SmallB.Height;
            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        #endregion

    }

} // AvatarQuiz
