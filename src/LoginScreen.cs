/*
 * Lets up to four local players sign in, mark themselves ready and start a local multiplayer quiz.
 * Ready players are stored by gamertag in gamersReady, and each signed-in pad has an AvatarCard
 * matched by PlayerIndex. The static SignedIn and SignedOut events, subscribed in the constructor
 * and removed in UnloadContent, keep both lists in step as players come and go. Update chooses a
 * clap or yawn animation for each card, and Draw lays out each player's avatar, stats and prompts
 * in one of four screen quadrants. StartGame turns the ready players' stats into an AI count and
 * an AI accuracy target, then loads LocalMultiplayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;


namespace AvatarQuiz
{
    /// <summary>
    /// The login screen lets local players sign in and mark themselves ready
    /// before a multiplayer game is started.
    /// </summary>
    class LoginScreen : GameScreen
    {
        /// <summary>
        /// Draw shifts the stat text this many pixels to the right so that it sits beside an avatar
        /// frame.
        /// </summary>
        const int AVATARIMAGEWIDTH = 256;
        const int AVATARIMAGEHEIGHT = 144;

        /// <summary>
        /// The lowest accuracy percentage StartGame will pass on as the AI target.
        /// </summary>
        const float MINAI = 60.0f;

        #region Fields

        ContentManager content;
        SpriteFont gameFont;
        SpriteFont font;


        Texture2D backgroundTexture;

        /// <summary>
        /// The ready players, stored by gamertag. Each add first removes any existing copy of that
        /// tag, so a tag appears at most once; this lets the sign-out handler stop after its first
        /// match.
        /// </summary>
        List<string> gamersReady = new List<string>();

        int numQuestions;

        /// <summary>
        /// Holds the top-left corner of each player's area, indexed by (int)PlayerIndex.
        /// </summary>
        List<Vector2> playerPosition = new List<Vector2>();
        /// <summary>
        /// Draw reuses this field for each gamer in turn, and it may be null for a gamer who has no
        /// stats.
        /// </summary>
        Record currentPlayerStatRecord = new Record();

        /// <summary>
        /// Holds one card per signed-in pad. Cards are added on sign-in and removed on sign-out,
        /// and are always looked up by PlayerIndex rather than by list position.
        /// </summary>
        List<AvatarCard> AvatarCards = new List<AvatarCard>();
        Vector2 buttonVector = Vector2.Zero;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public LoginScreen(int numQuestions)
        {            
            this.numQuestions = numQuestions;

            // Static events subscribed here are unsubscribed in UnloadContent, when the screen
            // closes.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            // The quadrants are ordered by pad: pad one at top-left, pad two at top-right, pad
            // three at bottom-left and pad four at bottom-right.
            playerPosition.Add(new Vector2(85, 100));
            playerPosition.Add(new Vector2(559, 100));
            playerPosition.Add(new Vector2(85, 400));
            playerPosition.Add(new Vector2(559, 400));
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Removes the player from both the ready list and the cards, so that Update and Draw no
        /// longer refer to a pad that has left.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            //remove from readylist
            for (int i = 0; i < gamersReady.Count; i++)
            {
                if (e.Gamer.Gamertag == gamersReady[i])
                {
                    gamersReady.RemoveAt(i);
                    break;
                }
            }
            //remove from gamercards
            for(int i = 0; i < AvatarCards.Count; i++)
            {
                if (e.Gamer.PlayerIndex == AvatarCards[i].PlayerIndex)
                {
                    AvatarCards.RemoveAt(i);
                    break;
                }
            }

            
        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // Building a card needs ScreenManager's GraphicsDevice and the loaded content. Gamers
            // who are already signed in when content loads get their cards in LoadContent instead.
            if (ScreenManager != null)
                AddAvatarCard(e.Gamer);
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
            font = content.Load<SpriteFont>("Assets\\fonts\\calibri20");

            //backgrounds
            Random r = new Random();
            int randomBackground = r.Next(2);

            backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_2");


            //load in player stats from memory
            ScreenManager.PlayerStats = new PlayerStats();
            // Reloads the player stats from the save file so the lifetime figures drawn for each
            // gamer come from the saved data.
            ScreenManager.PlayerStats.ReadFile("playerstats.dat", ScreenManager.HighScoreComponent.Storage, "AvatarQuizCall");

            // Each gamer who is already signed in starts out not ready and gets an avatar card.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                for (int i = 0; i < gamersReady.Count; i++)
                {
                    if (gamersReady[i] == gamer.Gamertag)
                    {
                        gamersReady.RemoveAt(i);
                        i--;
                    }
                }

                AddAvatarCard(gamer);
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
            SignedInGamer.SignedIn -= SignedInGamer_SignedIn;
            SignedInGamer.SignedOut -= SignedInGamer_SignedOut;
            content.Unload();
        }
        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the login screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                foreach (AvatarCard card in AvatarCards)
                {
                    // The ready state decides both the animation chosen below and the animate flag
                    // passed to card.Update.
                    bool animate = IsReady(SignedInGamer.SignedInGamers[card.PlayerIndex].Gamertag);

                    //if ready clap, otherwise yawn
                    if (animate)
                    {
                        AvatarAnimationPreset astart = AvatarAnimationPreset.Clap;
                        // The animation is only replaced when the preset changes, so an animation
                        // that is already playing is not restarted every frame.
                        if (card.lastPreset != astart)
                        {
                            card.AvatarAnimation = new AvatarAnimation(astart);
                            card.lastPreset = astart;
                        }
                    }
                    else
                    {
                        AvatarAnimationPreset astart = AvatarAnimationPreset.MaleYawn;

                        // The yawn preset follows the avatar's body type: a male body gets the
                        // male yawn and any other body gets the female one.
                        if (card.AvatarDescription.BodyType == AvatarBodyType.Male) astart = AvatarAnimationPreset.MaleYawn;
                        else astart = AvatarAnimationPreset.FemaleYawn;

                        if (card.lastPreset != astart)
                        {
                            card.AvatarAnimation = new AvatarAnimation(astart);
                            card.lastPreset = astart;
                        }
                    }
                    card.Update(gameTime, ScreenManager.GraphicsDevice, animate, ScreenManager.SpriteBatch, font);
                }
            }
        }


        /// <summary>
        /// Handles user input for the login screen
        /// </summary>
        /// <param name="input">user input object</param>
        /// <param name="gameTime">Game time</param>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Polls all four pads rather than only a controlling player, so any local player can
            // ready up, sign in or start.
            for (int i = 0; i < 4; i++)
                HandlePlayerInput(input, (PlayerIndex)i);
        }

        /// <summary>
        /// Handles user input for a particular player
        /// </summary>
        /// <param name="input">PlayerInput object</param>
        /// <param name="playerIndex">Index of the player</param>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamepadState = input.CurrentGamePadStates[(int)playerIndex];


            PlayerIndex player;

            //ready the player
            if (input.IsMenuSelect(playerIndex, out player))
            {
                // On a signed-in pad, pressing the select button removes any existing copy of the
                // tag and then adds it once. On an empty pad it opens the sign-in Guide with one
                // pane and does not require an online profile, because the Guide cannot be shown
                // while it is already visible.
                if (SignedInGamer.SignedInGamers[playerIndex] != null)
                {
                    for (int i = 0; i < gamersReady.Count; i++)
                    {
                        if (gamersReady[i] == SignedInGamer.SignedInGamers[playerIndex].Gamertag)
                        {
                            gamersReady.RemoveAt(i);
                            i--;
                        }
                    }
                    gamersReady.Add(SignedInGamer.SignedInGamers[playerIndex].Gamertag);
                }
                else if (!Guide.IsVisible)
                    Guide.ShowSignIn(1, false);
            }

            //reject player
            if (input.IsNewButtonPress(Buttons.X, playerIndex, out player))
            {
                // The X button withdraws this pad's player from the ready list and leaves them
                // signed in.
                if (SignedInGamer.SignedInGamers[playerIndex] != null)
                    for (int i = 0; i < gamersReady.Count; i++)
                    {
                        if (gamersReady[i] == SignedInGamer.SignedInGamers[playerIndex].Gamertag)
                        {
                            gamersReady.RemoveAt(i);
                            i--;
                        }
                    }
            }

            if (input.IsStart(playerIndex, out player))
            {
                bool selectedsignedin = false;
                // Only a player who is signed in and ready can start the game.
                if (SignedInGamer.SignedInGamers[playerIndex] != null)
                {
                    for (int i = 0; i < gamersReady.Count; i++)
                    {
                        if (gamersReady[i] == SignedInGamer.SignedInGamers[playerIndex].Gamertag)
                        {
                            selectedsignedin = true;
                        }

                    }
                }

                if (selectedsignedin)
                {
                    //attempt to start
                    for (int i = 0; i < gamersReady.Count; i++)
                        if (gamersReady[i].Length == 0)
                        {
                            gamersReady.RemoveAt(i);
                            i--;
                        }

                    if (gamersReady.Count > 0)
                    {
                        // If only some signed-in players are ready, for example 2 out of 3, a
                        // Yes/No prompt is shown. Accepting it starts the game for the pad that
                        // accepted, through ConfirmPlayMessageBoxAccepted.
                        if (gamersReady.Count < SignedInGamer.SignedInGamers.Count)
                        {
                            MessageBoxScreen confirmPlayMessageBox = new MessageBoxScreen(Resources.NotAllPlayersReady, MessageBoxScreen.MsgBoxButtons.YesNo);
                            confirmPlayMessageBox.Accepted += ConfirmPlayMessageBoxAccepted;
                            ScreenManager.AddScreen(confirmPlayMessageBox, playerIndex);
                        }
                        else
                            StartGame(playerIndex);
                    }

                }
            }

            if (input.IsMenuCancel(playerIndex, out player))
            {
                // The cancel input closes this screen. This is the action shown in the Back
                // prompt.
                ExitScreen();
            }

            return true;
        }

        /// <summary>
        /// Draws the login screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0,0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;
            
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                bool isready = IsReady(gamer.Gamertag);

                string readyindicator = Resources.NotReady;

                if (isready)
                    readyindicator = Resources.Ready;

                // Each gamer's area comes from their pad index, so a player keeps the same
                // quadrant whatever order they signed in.
                Vector2 temp = playerPosition[(int)gamer.PlayerIndex];

                int ind = 0;

                for (int i = 0; i < AvatarCards.Count; i++)
                {
                    if (gamer.PlayerIndex == AvatarCards[i].PlayerIndex)
                    {
                        ind = i;
                        break;
                    }
                }

                // Until the card has rendered a frame, no avatar is drawn and the text starts at
                // the quadrant corner instead of 256 pixels to the right.
                if (AvatarCards[ind].CurrentFrame != null)
                {
                    spriteBatch.Draw(AvatarCards[ind].CurrentFrame, temp, Color.White);
                    temp.X += AVATARIMAGEWIDTH;
                }

                spriteBatch.DrawString(font, gamer.Gamertag + " " + readyindicator, temp, Color.Yellow);

                // The height of "X" in this font is used as the line spacing for every text row.
                temp += new Vector2(0, font.MeasureString("X").Y);

                currentPlayerStatRecord = ScreenManager.GetPlayerStats(gamer.Gamertag);

                if (currentPlayerStatRecord != null)
                {
                    spriteBatch.DrawString(font, String.Format(Resources.LifeTimeScore, currentPlayerStatRecord.LifeTimeScore.ToString()), temp, Color.Yellow);
                    temp += new Vector2(0, font.MeasureString("X").Y);
                    spriteBatch.DrawString(font, String.Format(Resources.QuestionsAnswered, ((currentPlayerStatRecord.Correct + currentPlayerStatRecord.Incorrect)).ToString()), temp, Color.Yellow);
                    temp += new Vector2(0, font.MeasureString("X").Y);
                    // The percentage is truncated, e.g. 7 correct and 3 incorrect gives 70.
                    // Math.Max keeps the divisor at least 1, so a player with no answers shows 0.
                    spriteBatch.DrawString(font, String.Format(Resources.PercentageCorrect, 
                                                               (int)(((float)currentPlayerStatRecord.Correct / 
                                                                      Math.Max(1f, (float)currentPlayerStatRecord.Correct + 
                                                                       (float)currentPlayerStatRecord.Incorrect))* 100)).ToString(),
                                                               temp, Color.Yellow);
                    temp += new Vector2(0, font.MeasureString("X").Y);
                    
                }
                // A ready player sees the X (not ready) and Start prompts, and a player who is not
                // ready sees the A (ready) prompt.
                if (isready)
                {
                    ButtonHelper.Draw(ScreenManager.SmallX, Resources.NotReady, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, temp, font, Color.Yellow, 0.5f);
                    temp += new Vector2(0, font.MeasureString("X").Y);

                    ButtonHelper.Draw(ScreenManager.SmallStart, Resources.Begin, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, temp, font, Color.Yellow, 0.25f);
                    temp += new Vector2(0, font.MeasureString("X").Y);
                }
                else
                {
                    ButtonHelper.Draw(ScreenManager.SmallA, Resources.Ready, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, temp, font, Color.Yellow, 0.5f);
                    temp += new Vector2(0, font.MeasureString("X").Y);
                }
            }

            foreach (int ind in NotSignedInIndexes())
            {
                // Each empty slot shows a join prompt 192 pixels to the right of its quadrant
                // corner.
                Vector2 temp = playerPosition[ind];
                temp.X += 192;
                ButtonHelper.Draw(ScreenManager.SmallA, Resources.PressToJoin, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, temp, font, Color.Yellow, 0.5f);

            }

            buttonVector = new Vector2(ScreenManager.OrigTileSafeArea.X + ScreenManager.OrigTileSafeArea.Width - (ScreenManager.SmallA.Width + ScreenManager.Font.MeasureString(Resources.Accept).X + 25), ScreenManager.OrigTileSafeArea.Y + ScreenManager.OrigTileSafeArea.Height - ScreenManager.SmallA.Height - ScreenManager.SmallB.Height - 25);
            // After this step the Back prompt sits one A-icon height plus 25 pixels above the
            // bottom of the safe area.
            buttonVector.Y += ScreenManager.SmallB.Height;
            ButtonHelper.Draw(ScreenManager.SmallB, Resources.Back, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonVector, ScreenManager.Font, Color.White);

            spriteBatch.End();

            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            
            
        }

        #endregion

        /// <summary>
        /// Handles confirming a start with partial players
        /// </summary>
        /// <param name="sender">Object that invoked the event</param>
        /// <param name="e">Event Parameters</param>
        private void ConfirmPlayMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            StartGame(e.PlayerIndex);
        }

        /// <summary>
        /// Starts the game after a successful login screen
        /// </summary>
        private void StartGame(PlayerIndex pIndex)
        {
            // AI opponents fill the seats up to four, e.g. one ready player gets three AI.
            int numAI = 4 - gamersReady.Count;

            float playerPercentage = 0f;
            foreach (string gamer in gamersReady)
            {
                Record currentPlayerStatRecord = ScreenManager.GetPlayerStats(gamer);
                if (currentPlayerStatRecord != null && currentPlayerStatRecord.Correct + currentPlayerStatRecord.Incorrect > 0)
                {
                    // Ready players with no stats record, or a record with no answers, add nothing
                    // to the total but still count in the divisor below, which pulls the average down.
                    playerPercentage += ((((float)currentPlayerStatRecord.Correct) / 
                                        ((float)(currentPlayerStatRecord.Correct + currentPlayerStatRecord.Incorrect)))*100);
                }
            }

            // Averages over every ready player, e.g. 90 and 70 percent give 80.
            playerPercentage /= gamersReady.Count;


            // Keeps the AI target between 60 and 100 percent, e.g. an average of 45 becomes 60.
            playerPercentage = MathHelper.Clamp(playerPercentage, MINAI, 100);


            // With AI turned off in the game settings, no AI seats are added, but the target
            // percentage is still calculated and passed on.
            if (!ScreenManager.GameSettings.AIActive)
                numAI = 0;


            //stop the menu music
            if (MediaPlayer.Queue.ActiveSong != null && MediaPlayer.Queue.ActiveSong.Name == "Assets\\Audio\\Wavs\\Malt Shop Bop")
            {
                MediaPlayer.Stop();
                ScreenManager.SoundBank.PlayCue("goal");
            }

            // Hands the ready gamertags, the question count, the AI count and the AI target to
            // LocalMultiplayer, which is loaded for the starting pad.
            LoadingScreen.Load(ScreenManager, true, pIndex, new LocalMultiplayer(numQuestions, gamersReady, numAI, playerPercentage));
        }


        /// <summary>
        /// Returns the pad numbers, from 0 to 3, of the gamers who are currently signed in.
        /// </summary>
        public List<int> SignedInIndexes()
        {
            List<int> ret = new List<int>();

            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                ret.Add((int)gamer.PlayerIndex);
            }

            return ret;
        }

        /// <summary>
        /// Returns the pad numbers from 0 to 3 that have no signed-in gamer, e.g. with pads 0 and 2
        /// signed in, the result is 1 and 3.
        /// </summary>
        public List<int> NotSignedInIndexes()
        {
            List<int> ret = new List<int>();

            ret = SignedInIndexes();

            List<int> retInv = new List<int>();

            retInv.Add(0);
            retInv.Add(1);
            retInv.Add(2);
            retInv.Add(3);
            
            for (int i = 0; i < retInv.Count; i++)
            {
                foreach (int num in ret)
                {
                    if (num == retInv[i])
                    {
                        retInv.RemoveAt(i);
                        i--;
                        // After removing element 0, i becomes -1. The break stops retInv[i] from
                        // being read at that index, and the outer loop's i++ brings it back to 0.
                        if (i < 0)
                            break;
                    }
                }
            }

            return retInv;
        }


        /// <summary>
        /// Does an exact, case-sensitive match of the gamertag against the ready list.
        /// </summary>
        public bool IsReady(string gamerTag)
        {

            foreach (string gamer in gamersReady)
            {
                if (gamerTag == gamer)
                    return true;
            }
            return false;
        }

        private void AddAvatarCard(SignedInGamer gamer)
        {
            AvatarCard temp = new AvatarCard();

            //Create avatar description
            temp.AvatarDescription = new AvatarDescription(gamer.Avatar.Description);
            
            //create avatar model
            temp.AvatarRenderer = new AvatarRenderer(temp.AvatarDescription);
            
            temp.Initialize(ScreenManager.GraphicsDevice, content);

            // The card is tagged with its pad so that Update, Draw and the sign-out handler can
            // find it by PlayerIndex.
            temp.PlayerIndex = gamer.PlayerIndex;
            temp.GamerTag = gamer.Gamertag;

            AvatarCards.Add(temp);
        }


    }
}
