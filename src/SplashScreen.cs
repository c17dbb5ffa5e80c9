/*
 * Shows the splash image with a blinking "press Start" prompt until any of the four gamepads
 * presses Start. Update flips the prompt on or off every SWITCHTIME seconds while the screen is
 * active, and Draw shows the prompt only while it is on. HandleInput checks pads 0–3 and, on
 * Start, uses LoadingScreen to replace this screen with a new background and the main menu.
 * DrawText lays the prompt out one character at a time. It swaps the marker characters # * $ ~ |
 * for button icons from the screen manager and draws every other character in red with the small
 * font, advancing x by each piece's width.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace AvatarQuiz
{
    class SplashScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        SpriteFont smallFont;
        Texture2D splashImage;
        float elapsed = 0;
        /// <summary>
        /// Blink period in seconds: the prompt is visible for 0.5 s, then hidden for 0.5 s.
        /// </summary>
        const float SWITCHTIME = 0.5f;
        bool textOn = true;
        #endregion
 
        /// <summary>
        /// Constructor.
        /// </summary>
        public SplashScreen()
        {

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load content for splash screen
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            smallFont = content.Load<SpriteFont>("Assets\\fonts\\calibri28");
            splashImage = content.Load<Texture2D>("Assets\\Backgrounds\\splash_screen");
            // Resets the game clock after loading, so the time spent loading is not counted as one
            // long first frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Clean up resources
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Blinking pauses while another screen has focus or the screen is transitioning.
            if (IsActive)
            {
                elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (elapsed >= SWITCHTIME)
                {
                    // Reset to 0 rather than reduced by SWITCHTIME, so time beyond the threshold
                    // in that frame is dropped.
                    elapsed = 0;
                    if (textOn)
                        textOn = false;
                    else
                        textOn = true;
                }
            }
        }

        /// <summary>
        /// Handle input for splash screen. do not rely on inputState.PlayerIndex -- will only be set if someone hit start right now.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            // Checks every pad, so any of the four controllers can continue; the loop stops at the
            // first pad with Start held.
            for (int i = 0; i < 4; i++)
            {
                if (input.CurrentGamePadStates[i].IsButtonDown(Buttons.Start))
                {
                    LoadingScreen.Load(ScreenManager,true,null, new BackgroundScreen(), new MainMenuScreen());
                    break;
                }
            }
        }

        /// <summary>
        /// Draw splash screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Silver, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Centres the image using integer division, e.g. a 1280-wide viewport and an 800-wide
            // image give x = 640 - 400 = 240.
            spriteBatch.Draw(splashImage, new Vector2(ScreenManager.ViewPort.Width / 2 - splashImage.Width / 2, ScreenManager.ViewPort.Height / 2 - splashImage.Height / 2), Color.White);
            if (textOn)
            {
                // The "|" passed into the format becomes the marker that DrawText replaces with
                // the Start icon.
                string text = String.Format(Resources.PressToContinue,"|");
                Viewport viewport = ScreenManager.ViewPort;
                // Centres horizontally on the measured text width plus a quarter of the Start
                // icon's width; the top of the title-safe area is used as y.
                Vector2 position = new Vector2(viewport.Width / 2 - (smallFont.MeasureString(text).X+ScreenManager.SmallStart.Width/4) / 2, ScreenManager.ViewPort.TitleSafeArea.Y);
                DrawText(text,position,ref spriteBatch);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Position is advanced locally for each piece, so the caller's vector is not changed.
        /// </summary>
        void DrawText(string text,Vector2 position,ref SpriteBatch spriteBatch)
        {
            // Splits the text into one-character strings so each can be matched against the marker
            // cases.
            string[] charsInString = new string[text.Length];

            for (int i = 0; i < text.Length; i++)
            {
                charsInString[i] = text.Substring(i, 1);
            }
            foreach (string strChar in charsInString)
            {
                switch (strChar)
                {
                    case "#":
                        spriteBatch.Draw(ScreenManager.SmallA, position, Color.White);
                        position.X += ScreenManager.SmallA.Width;
                        break;
                    case "*":
                        spriteBatch.Draw(ScreenManager.SmallB, position, Color.White);
                        position.X += ScreenManager.SmallB.Width;
                        break;
                    case "$":
                        spriteBatch.Draw(ScreenManager.SmallX, position, Color.White);
                        position.X += ScreenManager.SmallX.Width;
                        break;
                    case "~":
                        spriteBatch.Draw(ScreenManager.SmallBack, position, Color.White);
                        position.X += ScreenManager.SmallBack.Width;
                        break;
                    case "|":
                        // The Start icon is drawn at quarter size and shifted down by an eighth of
                        // its height; e.g. a 64x64 icon is drawn 16x16, 8 pixels lower, and x then
                        // moves 16.
                        spriteBatch.Draw(ScreenManager.SmallStart, new Rectangle((int)position.X, (int)position.Y + ScreenManager.SmallStart.Height/8,
                            ScreenManager.SmallStart.Width/4, ScreenManager.SmallStart.Height/4), Color.White);
                        position.X += ScreenManager.SmallStart.Width / 4;
                        break;
                    default:
                        spriteBatch.DrawString(smallFont, strChar, position, Color.Red);
                        // Moves x by the measured width of this single character, so glyphs and
                        // icons follow one another without gaps.
                        position.X += smallFont.MeasureString(strChar).X;
                        break;
                }

            }
        }
    }
}
