/*
 * Builds the quiz's main menu and sends each entry to the screen it opens. The exit entry asks for
 * a yes/no confirmation first. On first load it restores saved settings, volumes, button layout
 * and the list of already-used question IDs, and moves those questions out of the question pool.
 * While shown, it picks one random question once and draws it with its correct answer, wrapped,
 * near the bottom of the title-safe area. Tell a Friend reads the gamer's lifetime score from the
 * stats file and sends it in a message.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarQuiz
{
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Stays null until the first Update fills it; nothing here resets it, so the same question
        /// is shown for the life of this screen instance.
        /// </summary>
        private Question question = null;
        private List<Answer> answers;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Text that Draw renders; it stays empty until Update finds a correct answer, so nothing
        /// visible is drawn before then.
        /// </summary>
        private string drawText = "";

        public MainMenuScreen() : base(Resources.MainMenu)
        {
            MenuEntry playGameMenuEntry = new MenuEntry(Resources.Play);
            MenuEntry optionsMenuEntry = new MenuEntry(Resources.Options);
            MenuEntry highScoresMenuEntry = new MenuEntry(Resources.HighScores); 
            MenuEntry creditsMenuEntry = new MenuEntry(Resources.Credits);
            MenuEntry tellAFriendMenuEntry = new MenuEntry(Resources.TellAFriend);
            MenuEntry whatsThisAllAboutMenuEntry = new MenuEntry(Resources.Help);
            MenuEntry coolStuffMenuEntry = new MenuEntry(Resources.CoolStuff);
            MenuEntry moreFromBBQMenuEntry = new MenuEntry(Resources.MoreFromBBQ);
            MenuEntry exitMenuEntry = new MenuEntry(Resources.Exit);
            
            // Each lambda passes the entry's sender and event args to the matching handler. The
            // exit entry goes to OnCancel instead, the same path as a back press, so it also asks
            // for confirmation.
            playGameMenuEntry.Selected += (sender, e) => PlayMenuEntrySelected(sender, e);
            optionsMenuEntry.Selected += (sender, e) => OptionsMenuEntrySelected(sender, e);
            highScoresMenuEntry.Selected += (sender, e) => HighScoresMenuEntrySelected(sender, e);
            creditsMenuEntry.Selected += (sender, e) => CreditsMenuEntrySelected(sender, e);
            tellAFriendMenuEntry.Selected += (sender, e) => TellAFriendMenuEntrySelected(sender, e);
            whatsThisAllAboutMenuEntry.Selected += (sender, e) => HelpMenuEntrySelected(sender, e);
            coolStuffMenuEntry.Selected += (sender, e) => AdMenuEntrySelected(sender, e);
            moreFromBBQMenuEntry.Selected += (sender, e) => VideoMenuEntrySelected(sender, e);
            exitMenuEntry.Selected += OnCancel;
            
            // MenuEntries receives the entries in this order, with Play first and Exit last.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(tellAFriendMenuEntry);
            MenuEntries.Add(whatsThisAllAboutMenuEntry);
            MenuEntries.Add(coolStuffMenuEntry);
            MenuEntries.Add(moreFromBBQMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        /// <summary>
        /// The restore below is guarded by IsSettingsLoaded, so coming back to this screen later
        /// neither reloads settings nor moves questions a second time.
        /// </summary>
        public override void LoadContent()
        {
            // Has the user configured the settings
            if (ScreenManager.IsSettingsLoaded == false)
            {
                ScreenManager.GameSettings = new Settings();
                // Settings must be loaded before the volume and button calls below, because they
                // read their values from it.
                ScreenManager.GameSettings.Load(ScreenManager.HighScoreComponent.Storage, ScreenManager.HighScoreComponent.TitleName);
                ScreenManager.SetSFXVolume(ScreenManager.GameSettings.SFXVolume);
                ScreenManager.SetMusicVolume(ScreenManager.GameSettings.MusicVolume);
                ScreenManager.ButtonConfig.SetButtonOrder(ScreenManager.GameSettings.ButtonConfig);
                ScreenManager.ButtonConfig.SetButtonPositions(ScreenManager.GameSettings.ButtonPositions);

                ScreenManager.UsedQuestionIDS.Load(ScreenManager.HighScoreComponent.Storage, ScreenManager.HighScoreComponent.TitleName);

                // Moves every question whose numeric ID is in the used-ID list into UsedQuestions.
                // After RemoveAt, the next question slides into index u, and u-- makes the loop
                // check it next. For example, with IDs 3, 7, 9 and 7 used, 7 is moved at u = 1 and
                // 9 is then checked at u = 1. A QuestionID that is not an integer makes int.Parse
                // throw.
                for (int u = 0; u < ScreenManager.Questions.TheQuestions.Count; u++)
                {
                    foreach (var t in ScreenManager.UsedQuestionIDS.QIDS)
                    {
                        if (int.Parse(ScreenManager.Questions.TheQuestions[u].QuestionID) == t)
                        {
                            ScreenManager.UsedQuestions.TheQuestions.Add(ScreenManager.Questions.TheQuestions[u]);
                            ScreenManager.Questions.TheQuestions.RemoveAt(u);
                            u--;
                            // Stops scanning the used IDs once this question has been moved.
                            break;
                        }
                    }
                }
                ScreenManager.IsSettingsLoaded = true;
            }
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Clears both scoring flags on every update in which this menu is the active screen.
            if (IsActive)
            {
                ScreenManager.ScoringExplained = false;
                ScreenManager.ScoringActive = false;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Runs only on the first Update after construction.
            if (question == null)
            {
                question = new Question();
                List<Answer> answers = new List<Answer>();
                question = ScreenManager.Questions.GetRandomQuestion();
                answers = ScreenManager.Answers.GetAnswers(question.QuestionID);
                // Each correct answer overwrites drawText, so when several are marked correct, the
                // last one is shown.
                foreach (Answer answer in answers)
                {
                    if (answer.CorrectAnswer)
                    {
                        drawText = question.TheQuestion + " - " + answer.TheAnswer;
                        // Wraps the combined question and answer to lines no wider than 850 pixels
                        // in the screen font.
                        drawText = Text.SplitText(drawText, 850f, ScreenManager.Font);
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            Vector2 bounds;
            Viewport viewPort = ScreenManager.ViewPort;
            // Places the text at the left edge of the title-safe area, three line heights above
            // its bottom, using the height of "X" as the line height. Three wrapped lines
            // therefore end at the bottom edge.
            bounds = new Vector2(viewPort.TitleSafeArea.X, ScreenManager.ViewPort.TitleSafeArea.Y + ScreenManager.ViewPort.TitleSafeArea.Height - ScreenManager.Font.MeasureString("X").Y * 3);
            // SaveState makes End restore the device render state, so this extra batch leaves the
            // state as the base menu drawing set it.
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, drawText, bounds, Color.White);
            ScreenManager.SpriteBatch.End();
        }

        void PlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GameLengthMenuScreen(), null);
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(ScreenManager.GameSettings, false), null);
        }
        
        void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // High scores and credits go through LoadingScreen.Load with the true flag; the other
            // entries push their screen on top of this menu with AddScreen.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new HighScoreScreen());
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new CreditScreen());
        }
                
        void HelpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);
        }
        
        void AdMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new AdScreen(), e.PlayerIndex);
        }
        
        void VideoMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new VideoScreen(), e.PlayerIndex);
        }
        
        /// <summary>
        /// Shows a yes/no box instead of leaving; the game exits only when the box raises Accepted.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox =
                new MessageBoxScreen(Resources.ConfirmExit, MessageBoxScreen.MsgBoxButtons.YesNo);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        void TellAFriendMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Sending needs a gamer signed in on the controller that chose the entry; otherwise an
            // OK box says no message can be sent.
            if (Gamer.SignedInGamers[e.PlayerIndex] != null)
            {
                // Rereads the comma-separated stats file on each selection, so the score comes
                // from what was last written there.
                ScreenManager.PlayerStats.ReadFile("playerstats.dat", ScreenManager.HighScoreComponent.Storage, "AvatarQuizCall");
                Record rec = ScreenManager.GetPlayerStats(Gamer.SignedInGamers[e.PlayerIndex].Gamertag);
                // A gamer with no record sends a score of 0.
                int highScore = 0;
                if (rec != null)
                {
                    highScore = rec.LifeTimeScore;
                }
                e.PlayerIndex.ShowSendMessage(String.Format(Resources.TellAFriendMessage, Resources.GameName, highScore));
            }
            else
            {
                MessageBoxScreen message = new MessageBoxScreen(Resources.CannotSendMessage, MessageBoxScreen.MsgBoxButtons.Ok);
                ScreenManager.AddScreen(message, e.PlayerIndex);
            }
        }
    }
    /// <summary>
    /// Handler signature for high-score changes, given the component that raises it and the highest
    /// score.
    /// </summary>
    public delegate void HighscoresChanged(HighScoreComponent sender, Highscore highestScore);

}
