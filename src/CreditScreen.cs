/*
 * Runs a credits screen. LoadContent builds a CreditBlock, fills it with lines and picks one of
 * two backgrounds at random. Update scrolls the block only while the screen is active, and
 * HandleInput sets the block's scroll speed each call from the controlling player's gamepad and
 * returns to the main menu on B. Draw paints the fading background, the block and a Back button
 * hint in one sprite batch, then fades to black during transitions. LoadContent must run before
 * Update or Draw, since both use the block it creates.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AvatarQuiz
{
    /// <summary>
    /// The credits screen scrolls the list of contributors
    /// over a background image.
    /// </summary>
    internal class CreditScreen : GameScreen
    {
        ContentManager content;
        SpriteFont gameFont;

        CreditBlock creditBlock = null;
        float currentSpeed = 0;

        const float BASESPEED = 0.1f;

        Texture2D backgroundTexture;

        Vector2 buttonVector;

        private Boolean IsActive
        {
            get { return base.IsActive; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);

            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The content manager is created only once, so a repeated LoadContent reuses it
            // instead of replacing it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // The font must be loaded before the block is built, because the block measures every
            // line with it for both spacing and centring.
            gameFont = content.Load<SpriteFont>("Assets\\fonts\\calibri32");

            // X is half the back-buffer width, and the block offsets each line left by half its
            // measured width, so lines are centred. Y is the full height, so the first line starts
            // at the bottom edge and scrolls up. For a 1280x720 buffer the start is (640, 720).
            // The final true selects the layered 3D text style.
            creditBlock = new CreditBlock(gameFont, new Vector2(
                ScreenManager.GraphicsDevice.PresentationParameters.BackBufferWidth / 2,
                ScreenManager.GraphicsDevice.PresentationParameters.BackBufferHeight), true);

            // Lines are drawn in the order added, each placed one font height divided by 1.5 below
            // the previous; the "~o~" lines separate the sections.
            creditBlock.AddLine("Art & Graphic Design :");
            creditBlock.AddLine("Chris @ www.designhouse.example");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Game Design :");
            creditBlock.AddLine("Alex Carter");
            creditBlock.AddLine("Jordan Blake");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Marketing :");
            creditBlock.AddLine("Jordan Blake");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Music :");
            creditBlock.AddLine("Malt Shop Bop by");
            creditBlock.AddLine("Sam Rivers @ music.example");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Programming :");
            creditBlock.AddLine("Alex Carter");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Questions :");
            creditBlock.AddLine("Alex Carter");
            creditBlock.AddLine("Jordan Blake");
            creditBlock.AddLine("Quiet Falcon");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Sounds :");
            creditBlock.AddLine("soundsnap.com");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Voice Overs :");
            creditBlock.AddLine("Jordan Blake");
            creditBlock.AddLine("~o~");

            creditBlock.AddLine("Special Thanks to:");
            creditBlock.AddLine("Robin Hale from SampleStudio");
            creditBlock.AddLine("for his guidance in creating the crowd");
            creditBlock.AddLine("&");
            creditBlock.AddLine("invaluable help with Avatar animations.");

            // Next(2) returns only 0 or 1, so each background has an equal chance; the default
            // case repeats the first.
            Random _random = new Random();
            int rand = _random.Next(2);

            switch (rand)
            {
                case 0:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_1");
                    break;
                case 1:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_2");
                    break;
                default:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_1");
                    break;
            }

            // Resets the game clock so that the time spent loading is not treated as elapsed game
            // time on the next frame.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases everything loaded through this screen's content manager, including the font
            // and the chosen background.
            content.Unload();
        }



        /// <summary>
        /// Updates the credits.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first so that the transition state and IsActive are current
            // before the scroll decision.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // While IsActive is false the credits hold their position.
            if (IsActive)
            {
                creditBlock.Update(gameTime);
            }
        }


        /// <summary>
        /// Responds to user input, speeding up the scroll or
        /// returning to the main menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            if (ControllingPlayer != null)
            {
                // With no controlling player, input is ignored entirely, so neither speed-up nor
                // exit can happen; the cast index selects that player's slot in the state arrays.
                HandlePlayerInput(input, (PlayerIndex)ControllingPlayer);
            }
        }

        private Boolean HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            // Look up inputs for the active player profile.
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            currentSpeed = BASESPEED;

            // SpeedAdjust is set on every call, so the speed-up lasts only while held. Down on the
            // D-pad, or either thumbstick pushed below -0.5, adds 1.0 to the block's base 0.5,
            // moving it 1.5 pixels per update instead of 0.5.
            if (gamePadState.DPad.Down == ButtonState.Pressed ||
                gamePadState.ThumbSticks.Left.Y < -0.5f ||
                gamePadState.ThumbSticks.Right.Y < -0.5f)
            {
                creditBlock.SpeedAdjust = 1.0f;
            }
            else
            {
                creditBlock.SpeedAdjust = 0f;
            }


            // Holding B replaces this screen with the background and main menu screens through the
            // loading screen.
            if (gamePadState.IsButtonDown(Buttons.B))
            {
                LoadingScreen.Load(ScreenManager, false,
                            null, new BackgroundScreen(), new MainMenuScreen());
            }

            return true;
        }



        /// <summary>
        /// Draws the credits.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // Fade the popup alpha during transitions.
            byte fade = TransitionAlpha;

            // SaveStateMode.SaveState makes End restore the device state that Begin changed.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // The background is tinted with a grey of TransitionAlpha, so it darkens toward black
            // as the transition alpha falls.
            spriteBatch.Draw(backgroundTexture, fullscreen,
                new Color(fade, fade, fade));

            creditBlock.Draw(gameTime, spriteBatch);

            // The hint is anchored to the bottom-right of the safe area. X leaves room for the A
            // icon, the Accept text and a 25-pixel margin, and Y leaves room for both icon heights
            // plus 25.
            buttonVector = new Vector2(
                ScreenManager.OrigTileSafeArea.X +
                ScreenManager.OrigTileSafeArea.Width -
                (ScreenManager.SmallA.Width +
                ScreenManager.Font.MeasureString(Resources.Accept).X + 25),
                ScreenManager.OrigTileSafeArea.Y +
                ScreenManager.OrigTileSafeArea.Height -
                ScreenManager.SmallA.Height -
                ScreenManager.SmallB.Height - 25);

            // Moving down by the B icon height leaves Y at the safe-area bottom minus the A icon
            // height minus 25.
            buttonVector.Y += ScreenManager.SmallB.Height;

            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch,
              ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right,
              buttonVector, ScreenManager.Font, Color.White);

            // The batch ends before the fade, which draws over the finished frame. For example, an
            // alpha of 255 gives a fade of 0, and an alpha of 0 gives full black.
            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
