/*
 * Shows a scrollable list of lifetime high scores that the player can switch between a local set
 * and a global set. LoadContent reads the saved player stats once and builds the local list as a
 * single newline-separated string, while the global list is read from
 * ScreenManager.HighScoresGlobal. Each active Update copies whichever set is selected into
 * currentScores. HandlePlayerInput toggles the set, moves a wrapping line offset and can return to
 * the main menu. Draw renders a page of currentScores from that offset, together with the button
 * prompts.
 */
using System;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;

namespace AvatarQuiz
{
    class HighScoreScreen : GameScreen
    {
        public const int SCORESTODISPLAY = 200;
        /// <summary>
        /// Pressing the select button flips between these two values, and each flip sends the view
        /// back to the first line.
        /// </summary>
        enum ScoresType { Local, Global }
        ScoresType currentScoreType = ScoresType.Local;
        #region Fields
        ContentManager content;
        SpriteFont gameFont;

        //explanation rectangles
        Vector2 startPosition;
        Vector2 buttonVector;

        /// <summary>
        /// The index of the first score line drawn. HandlePlayerInput keeps it between 0 and
        /// currentScores.LineCount() - 1 by wrapping it around at either end.
        /// </summary>
        int currentScoreOffset;

        /// <summary>
        /// The text that is actually drawn. Update refreshes it every active frame from whichever
        /// set is selected, so changes to the global string show up without reloading the screen.
        /// </summary>
        string currentScores = "";
        /// <summary>
        /// The local ranking, built once in LoadContent with one line per record. For example, a
        /// record with tag Tag, score 1200, 3 correct and 1 incorrect becomes "1. Tag - 1200 (75%
        /// Correct)".
        /// </summary>
        string localHighScores = "";


        Texture2D backgroundTexture;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoreScreen()
        {
            // The screen fades in over 1.5 seconds and out over 0.5 seconds. Draw reads the fade
            // through TransitionAlpha and TransitionPosition.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // content used by screen only
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            //fonts
            gameFont = content.Load<SpriteFont>("Assets\\fonts\\calibri32");

            //backgrounds
            Random r = new Random();
            // Next(2) returns 0 or 1, so each visit shows one of the two menu backgrounds.
            int randomBackground = r.Next(2);

            switch (randomBackground)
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

            //explanation rectangles
            startPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

            //load in player stats to display what local high scores are
            ScreenManager.PlayerStats = new PlayerStats();
            // Replaces the shared PlayerStats with a new instance loaded from the save file before
            // the ranking text is built from it.
            ScreenManager.PlayerStats.ReadFile("playerstats.dat", ScreenManager.HighScoreComponent.Storage, "AvatarQuizCall");
            for (int i = 0; i < ScreenManager.PlayerStats.Records.Count; i++)
            {
                // The rank number is the record's position in Records plus one. No sorting is done
                // here, so the stored order is the order shown.
                localHighScores += string.Format("{0}. {1} - {2} ({3}% Correct)\n", i + 1, ScreenManager.PlayerStats.Records[i].GamerTag, ScreenManager.PlayerStats.Records[i].LifeTimeScore, CalculatePercent(ScreenManager.PlayerStats.Records[i]));
            }

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();

        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Frees the font and background loaded through this screen's own ContentManager.
            content.Unload();
        }

        /// <summary>
        /// Updates the state of the high score screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                if (currentScoreType == ScoresType.Local)
                    currentScores = localHighScores;

                // The global text is taken straight from ScreenManager each frame and is never
                // copied into a field of this screen.
                if (currentScoreType == ScoresType.Global)
                    currentScores = ScreenManager.HighScoresGlobal;

            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Only the controlling player's pad is read. If no controlling player is set, every
            // input is ignored.
            PlayerIndex? controllingPlayer = ControllingPlayer;

            if (controllingPlayer != null)
                HandlePlayerInput(input, ControllingPlayer.Value);
        }

        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamepadState = input.CurrentGamePadStates[(int)playerIndex];

            PlayerIndex player;

            if (input.IsMenuSelect(playerIndex, out player))
            {
                if (currentScoreType == ScoresType.Local)
                    currentScoreType = ScoresType.Global;
                else
                    currentScoreType = ScoresType.Local;

                currentScoreOffset = 0;
            }

            // This is a held-button check rather than a new-press check. It replaces the screen
            // stack with a background and the main menu through the loading screen.
            if (gamepadState.IsButtonDown(Buttons.B))
            {
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
            }

            // Up and down move one line at a time and the shoulder buttons move ten. Going past
            // either end wraps around through the checks below.
            if (input.IsMenuDown(playerIndex))
                currentScoreOffset += 1;

            if (input.IsMenuUp(playerIndex))
                currentScoreOffset -= 1;

            if (input.IsNewButtonPress(Buttons.RightShoulder, playerIndex, out player))
                currentScoreOffset += 10;

            if (input.IsNewButtonPress(Buttons.LeftShoulder, playerIndex, out player))
                currentScoreOffset -= 10;

            // Wraps to the last line, e.g. with 25 lines, a left-shoulder press at offset 3 gives
            // -7, which becomes 24.
            if (currentScoreOffset < 0)
                currentScoreOffset = currentScores.LineCount()-1;

            // Wraps to the top, e.g. with 25 lines, a right-shoulder press at offset 20 gives 30,
            // which exceeds 24 and so becomes 0.
            if (currentScoreOffset > currentScores.LineCount() - 1)
                currentScoreOffset = 0;


            return true;
        }


        /// <summary>
        /// Draws the high score screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0,0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;
            
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Tinting the background with an equal gray of TransitionAlpha darkens it toward black
            // while the screen transitions.
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            string set = Resources.LifeTimeScores;

            if (currentScoreType == ScoresType.Local)
                set += " (Local)";
            else
                set += " (Global)";

            spriteBatch.DrawString(gameFont, set, startPosition, Color.White);

            Vector2 sHighScores = startPosition;
            // The list starts 1.5 title-heights below the title, and the height is measured on the
            // title text without its suffix.
            sHighScores.Y += gameFont.MeasureString(Resources.LifeTimeScores).Y * 1.5f;

            // The page shown is selected by the scroll offset, with a size argument of 10 that
            // matches the shoulder buttons' ten-line step.
            spriteBatch.DrawString(gameFont, currentScores.GetString(currentScoreOffset, 10), sHighScores, Color.White);

            string switchLocalGlobal = "";

            if (currentScoreType == ScoresType.Local)
                switchLocalGlobal = Resources.GlobalScores;
            else
                switchLocalGlobal = Resources.LocalScores;

            // Anchors the prompts to the bottom-right of OrigTileSafeArea. X leaves room for the A
            // icon plus the width of the Accept text plus 25, and Y starts high enough above the
            // bottom edge to fit the four stacked icons plus 25.
            buttonVector = new Vector2(ScreenManager.OrigTileSafeArea.X + ScreenManager.OrigTileSafeArea.Width - (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25), ScreenManager.OrigTileSafeArea.Y + ScreenManager.OrigTileSafeArea.Height - ScreenManager.SmallA.Height - ScreenManager.SmallB.Height - ScreenManager.SmallRB.Height - ScreenManager.SmallLB.Height - 25);
            ButtonHelper.Draw(ScreenManager.SmallRB, Resources.PageDown, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);
            // Each prompt is placed one icon-height below the previous one, in the order RB, LB,
            // A, B.
            buttonVector.Y += ScreenManager.SmallLB.Height;
            ButtonHelper.Draw(ScreenManager.SmallLB, Resources.PageUp, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);
            buttonVector.Y += ScreenManager.SmallA.Height;
            ButtonHelper.Draw(ScreenManager.SmallA, switchLocalGlobal, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);
            buttonVector.Y += ScreenManager.SmallB.Height;
            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();

            // While transitioning, the back buffer is also faded toward black by the inverse of
            // TransitionAlpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            
            
        }

        /// <summary>
        /// Percent correct, truncated toward zero, e.g. 3 correct and 1 incorrect gives 75. A
        /// record with no answers gives 0.
        /// </summary>
        private int CalculatePercent(Record rec)
        {
            return (int)((float.Parse(rec.Correct.ToString())) / Math.Max(1f, (float.Parse(rec.Correct.ToString()))
                            + (float.Parse(rec.Incorrect.ToString()))) * 100);
        }
    }
}
