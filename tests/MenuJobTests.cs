/*
 * Plays the menu jobs through whole games on a GameHarness: pad presses go in, and assertions read
 * the text of the last rendered frame. Some tests seed the save folder before the first frame so
 * that stored settings, used questions and stats are loaded. Private fields are read by reflection
 * where the screen text does not show a value. The Rules region drives InputState and a small
 * MenuScreen directly with GamePad.SetState and fixed 30 ms frames. Those tests reset each pad in
 * finally, because GamePad state is static and would otherwise carry into other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AvatarQuiz.Tests
{
    /// <summary>
    /// The menu jobs of the plan (main menu, exit, play, login, pause, options) played through the
    /// whole game, then the input and menu rules they rest on.
    /// </summary>
    public class MenuJobTests
    {
        const PlayerIndex One = PlayerIndex.One;
        const PlayerIndex Two = PlayerIndex.Two;

        #region Jobs

        [Fact]
        public void MainMenuListsNineEntriesWrapsAndAppliesStoredSettingsAndUsedQuestions()
        {
            // Every job test builds its own harness, with its own temp save folder, and disposes
            // it at the end.
            using (GameHarness game = new GameHarness())
            {
                // Every shipped question but the last is marked used, so the trivia line can
                // only be the last question with its right answer.
                string data = Path.Combine(AppContext.BaseDirectory, "Content", "Assets", "Data");
                XElement[] questions = XDocument.Load(Path.Combine(data, "Questions", "questions.xml")).Descendants("Question").ToArray();
                XElement last = questions[questions.Length - 1];
                string lastId = last.Element("QuestionID").Value;
                string rightAnswer = XDocument.Load(Path.Combine(data, "Answers", "answers.xml")).Descendants("Answer")
                    .Single(a => a.Element("QuestionID").Value == lastId && a.Element("CorrectAnswer").Value == "true")
                    .Element("TheAnswer").Value;

                // Files are written into the container folder before ToMainMenu runs any frames,
                // so the game finds them when it starts.
                string container = Directory.CreateDirectory(Path.Combine(game.SaveFolder, "AvatarQuizCall-A2010")).FullName;
                Settings settings = new Settings();
                settings.MusicVolume = 35;
                // The trailing blank lines here and the empty last ID below check that the loaders
                // tolerate blank lines.
                File.WriteAllText(Path.Combine(container, "settings.dat"), settings.Encode() + "\n\n");
                File.WriteAllLines(Path.Combine(container, "usedquestions.dat"),
                    questions.Take(questions.Length - 1).Select(q => q.Element("QuestionID").Value).Concat(new[] { "" }));

                game.ToMainMenu();

                // The seeded music volume of 35 shows up as 0.35 on the MediaPlayer.
                Assert.Equal(0.35f, MediaPlayer.Volume, 3);
                // The selected entry is marked with " [Yellow]" in the screen text. A new menu
                // selects its first entry.
                AssertInOrder(game.Screen, Resources.MainMenu, Resources.Play + " [Yellow]", Resources.Options,
                    Resources.HighScores, Resources.Credits, Resources.TellAFriend, Resources.Help,
                    Resources.CoolStuff, Resources.MoreFromBBQ, Resources.Exit);
                Assert.Contains(last.Element("TheQuestion").Value + " - " + rightAnswer, game.Screen.Replace("\n", " "));

                // Up from the first entry wraps to the last, and Down from the last wraps back to
                // the first.
                game.Press(One, Buttons.DPadUp);
                Assert.Contains(Resources.Exit + " [Yellow]", game.Screen);
                game.Press(One, Buttons.DPadDown);
                Assert.Contains(Resources.Play + " [Yellow]", game.Screen);
            }
        }

        [Fact]
        public void ExitAsksToConfirmAndOnlyYesEndsTheGame()
        {
            using (GameHarness game = new GameHarness())
            {
                game.ToMainMenu();
                // B on the main menu asks to confirm the exit. B in that box closes it without
                // exiting.
                game.Press(One, Buttons.B);
                Assert.Contains(Resources.ConfirmExit, game.Screen);
                game.Press(One, Buttons.B);
                Assert.DoesNotContain(Resources.ConfirmExit, game.Screen);
                // Frames returns true, so the game is still running.
                Assert.True(game.Frames(1));

                game.Press(One, Buttons.DPadUp);
                game.Press(One, Buttons.A);
                Assert.Contains(Resources.ConfirmExit, game.Screen);
                game.Press(One, Buttons.A);
                // Confirming with A ends the game: the next RunOneFrame reports exit.
                Assert.False(game.Frames(1));
            }
        }

        [Fact]
        public void PlayOffersFourLengthsAndTrialModePlaysFiveQuestions()
        {
            using (GameHarness game = new GameHarness(true))
            {
                game.ToMainMenu();
                game.Press(One, Buttons.A);
                // The length entries offer 5, 10, 20 and 40 questions, with the shortest selected.
                AssertInOrder(game.Screen, Resources.GameLength, string.Format(Resources.ShortGame, 5) + " [Yellow]",
                    string.Format(Resources.MediumGame, 10), string.Format(Resources.LongGame, 20),
                    string.Format(Resources.ExtraLong, 40), Resources.Back);

                // Three Downs reach the 40-question entry. In trial mode, picking it shows the
                // trial box with 5, and Yes starts a 5-question quiz.
                Repeat(game, One, Buttons.DPadDown, 3);
                game.Press(One, Buttons.A);
                AssertInOrder(game.Screen, string.Format(Resources.TrialMessage, 5), Resources.Yes + "   " + Resources.No);
                game.Press(One, Buttons.A);
                Assert.Equal(5, StartQuiz(game));
            }
            using (GameHarness game = new GameHarness(false))
            {
                game.ToMainMenu();
                game.Press(One, Buttons.A);
                // Outside trial mode, two Downs reach the 20-question entry, and it plays in full
                // with no box.
                Repeat(game, One, Buttons.DPadDown, 2);
                game.Press(One, Buttons.A);
                Assert.Equal(20, StartQuiz(game));
            }
        }

        [Fact]
        public void LoginSignsInReadiesShowsStatsAndStartsTheQuiz()
        {
            using (GameHarness game = new GameHarness(false))
            {
                string container = Directory.CreateDirectory(Path.Combine(game.SaveFolder, "AvatarQuizCall")).FullName;
                // The seeded line is gamer, lifetime score, correct, incorrect. The login card
                // shows 1234 points, 30 + 10 = 40 answered and 30 of 40 = 75 percent.
                File.WriteAllText(Path.Combine(container, "playerstats.dat"), "Player1,1234,30,10\n");
                game.ToMainMenu();
                game.Press(One, Buttons.A);
                game.Press(One, Buttons.A);
                // The first login screen is kept so that, after it is left with B, its private
                // card list can be checked.
                LoginScreen left = game.Manager.GetScreens().OfType<LoginScreen>().Single();
                game.Press(One, Buttons.B);
                // Backing out returns to the length menu with the short game still selected. A
                // then opens a new login screen.
                Assert.Contains(string.Format(Resources.ShortGame, 5) + " [Yellow]", game.Screen);
                game.Press(One, Buttons.A);

                game.Press(One, Buttons.A);
                Assert.Contains("Player1 " + Resources.NotReady, game.Screen);
                // The login screen left with B builds no card for the new sign-in.
                Assert.Empty((System.Collections.IList)typeof(LoginScreen).GetField("AvatarCards", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(left));
                AssertInOrder(game.Screen, string.Format(Resources.LifeTimeScore, 1234),
                    string.Format(Resources.QuestionsAnswered, 40), string.Format(Resources.PercentageCorrect, 75));
                game.Press(One, Buttons.A);
                Assert.Contains("Player1 " + Resources.Ready, game.Screen);
                // X takes back a ready, and A readies again.
                game.Press(One, Buttons.X);
                Assert.Contains("Player1 " + Resources.NotReady, game.Screen);
                game.Press(One, Buttons.A);

                // A second player signs in but is not ready: only the ready one can start, and
                // then only through the Yes/No box.
                game.Press(Two, Buttons.A);
                Assert.Contains("Player2 " + Resources.NotReady, game.Screen);
                // Pads Two and Four sign in unready.
                game.Press(PlayerIndex.Four, Buttons.A);
                Assert.Contains("Player4 " + Resources.NotReady, game.Screen);
                // Start from an unready pad does nothing.
                game.Press(Two, Buttons.Start);
                Assert.DoesNotContain(Resources.NotAllPlayersReady, game.Screen);
                game.Press(One, Buttons.Start);
                // Start from the ready pad opens the Yes/No box, and B dismisses it without
                // starting.
                Assert.Contains(Resources.NotAllPlayersReady, game.Screen);
                game.Press(One, Buttons.B);
                Assert.DoesNotContain(Resources.NotAllPlayersReady, game.Screen);

                // Once every signed-in pad is ready, Start from any of them begins the quiz, which
                // reaches its Continue prompt.
                game.Press(Two, Buttons.A);
                game.Press(PlayerIndex.Four, Buttons.A);
                game.Press(Two, Buttons.Start);
                game.WaitFor(Resources.Continue);
            }
        }

        [Fact]
        public void PauseOffersResumeOptionsAndQuitBackToTheMainMenuAndTheNextGamesAIStillScore()
        {
            using (GameHarness game = new GameHarness(false))
            {
                game.ToMainMenu();
                game.Press(One, Buttons.A);
                game.Press(One, Buttons.A);
                // A short game is chosen on the length menu, and A gets past the Continue prompt.
                StartQuiz(game);
                game.Press(One, Buttons.A);

                // Start pauses with Resume selected, and A resumes.
                game.Press(One, Buttons.Start);
                AssertInOrder(game.Screen, Resources.Paused, Resources.ResumeGame + " [Yellow]", Resources.Options, Resources.QuitGame);
                game.Press(One, Buttons.A);
                Assert.DoesNotContain(Resources.Paused, game.Screen);

                // Back also brings up the pause menu. One Down from Resume reaches Options.
                game.Press(One, Buttons.Back);
                game.Press(One, Buttons.DPadDown);
                game.Press(One, Buttons.A);
                // Options opened in a game show the default button order and have no AI entry.
                Assert.Contains(string.Format(Resources.ButtonConfig, "X,Y,A,B"), game.Screen);
                Assert.DoesNotContain(Resources.AIActive, game.Screen);
                game.Press(One, Buttons.B);
                // Leaving Options with B writes settings.dat to the high score component's
                // container. The button order is one semicolon-bounded field.
                Assert.Contains(";X,Y,A,B;", File.ReadAllText(Path.Combine(game.SaveFolder, game.Manager.HighScoreComponent.TitleName, "settings.dat")));

                game.Press(One, Buttons.DPadDown);
                game.Press(One, Buttons.A);
                Assert.Contains(Resources.ConfirmQuitGame, game.Screen);
                // Confirming Quit returns to the main menu.
                game.Press(One, Buttons.A);
                game.WaitFor(Resources.MainMenu);

                // The quit game's record has no answers; the next game's AI contestants still score.
                Assert.Equal("Player1,0,0,0", File.ReadAllText(Path.Combine(game.SaveFolder, "AvatarQuizCall", "playerstats.dat")).Trim());
                game.StartQuiz(0);
                game.WaitFor(Resources.Continue);
                game.Press(One, Buttons.A);
                // All five questions are answered with A.
                for (int i = 0; i < 5; i++)
                {
                    game.NextQuestion();
                    GamePad.Press(One, Buttons.A);
                }
                game.WaitFor("Player1 - ", 3000);
                // The pattern matches a result row that does not start with Player1, has no color
                // marker, and ends in " - " and a positive score with no leading zero. So at least
                // one AI contestant scored.
                Assert.Contains(game.Screen.Split('\n'), row => Regex.IsMatch(row, @"^(?!Player1)[^\[]+ - [1-9]\d*$"));
            }
        }

        [Fact]
        public void OptionsStepClampSaveAndApplyOnTheNextStart()
        {
            using (GameHarness game = new GameHarness(false))
            {
                game.ToMainMenu();
                game.Press(One, Buttons.DPadDown);
                game.Press(One, Buttons.A);
                // The defaults are music 20, sound effects 50, button order X,Y,A,B and AI active,
                // with music selected.
                AssertInOrder(game.Screen, string.Format(Resources.MusicVolume, 20) + " [Yellow]", string.Format(Resources.SFXVolume, 50),
                    string.Format(Resources.ButtonConfig, "X,Y,A,B"), Resources.AIActive, Resources.Back);

                // Volumes move in steps of 5. Four Lefts take music from 20 to 0, and the fifth is
                // clamped at 0.
                Repeat(game, One, Buttons.DPadLeft, 5);
                Assert.Contains(string.Format(Resources.MusicVolume, 0) + " [Yellow]", game.Screen);
                game.Press(One, Buttons.DPadRight);
                // The change applies at once: music 5 sets the MediaPlayer volume to 0.05.
                Assert.Equal(0.05f, MediaPlayer.Volume, 3);
                game.Press(One, Buttons.DPadDown);
                // Ten Rights take sound effects from 50 to 100, and the eleventh is clamped at
                // 100.
                Repeat(game, One, Buttons.DPadRight, 11);
                game.Press(One, Buttons.DPadDown);
                // A on the button order entry switches it to A,B,X,Y, and A on the AI entry turns
                // the AI off.
                game.Press(One, Buttons.A);
                game.Press(One, Buttons.DPadDown);
                game.Press(One, Buttons.A);
                string[] chosen = { string.Format(Resources.MusicVolume, 5), string.Format(Resources.SFXVolume, 100),
                    string.Format(Resources.ButtonConfig, "A,B,X,Y"), Resources.AIInactive };
                AssertInOrder(game.Screen, chosen);
                // B leaves Options back to the main menu, which saves the chosen values.
                game.Press(One, Buttons.B);
                Assert.Contains(Resources.MainMenu, game.Screen);

                // A second game on the same save folder stands for a restart and must load and
                // apply the saved values.
                using (GameHarness again = new GameHarness(game.SaveFolder, false))
                {
                    again.ToMainMenu();
                    Assert.Equal(0.05f, MediaPlayer.Volume, 3);
                    again.Press(One, Buttons.DPadDown);
                    again.Press(One, Buttons.A);
                    AssertInOrder(again.Screen, chosen);
                }
            }
        }

        #endregion

        #region Rules

        [Fact]
        public void AHeldButtonIsOnePressNotOnePerFrame()
        {
            InputState input = new InputState();
            PlayerIndex pad;
            try
            {
                // Pad Three is used here, so the test does not touch the pads the job tests sign
                // in.
                GamePad.SetState(PlayerIndex.Three, Held(Buttons.DPadDown));
                input.Update(Frame);
                Assert.True(input.IsMenuDown(null));
                // On the second frame with the same state, IsMenuDown is false because nothing was
                // newly pressed. IsButtonPress still reports true, so it reads the button as
                // currently down.
                input.Update(Frame);
                Assert.False(input.IsMenuDown(null));
                Assert.True(input.IsButtonPress(Buttons.DPadDown, PlayerIndex.Three, out pad));

                // A frame with the button released is needed before pressing again counts as a new
                // press, here asked for pad Three specifically.
                GamePad.SetState(PlayerIndex.Three, new GamePadState());
                input.Update(Frame);
                GamePad.SetState(PlayerIndex.Three, Held(Buttons.DPadDown));
                input.Update(Frame);
                Assert.True(input.IsMenuDown(PlayerIndex.Three));
            }
            finally
            {
                GamePad.SetState(PlayerIndex.Three, new GamePadState());
            }
        }

        [Fact]
        public void AHeldStickMovesOnceAndThenOncePerRepeatDelay()
        {
            InputState input = new InputState();
            PlayerIndex pad;
            int moves = 0;
            try
            {
                // The left stick is pushed fully right and held for all 20 frames.
                GamePad.SetState(PlayerIndex.Three, new GamePadState(new Vector2(1f, 0f), Vector2.Zero, 0f, 0f));
                for (int frame = 0; frame < 20; frame++)
                {
                    input.Update(Frame);
                    if (input.ThumbPadMoveLeftDZ(InputState.Direction.Right, PlayerIndex.Three, false, true, out pad))
                        moves++;
                }
            }
            finally
            {
                GamePad.SetState(PlayerIndex.Three, new GamePadState());
            }
            // 20 frames of 30 ms: the first one, then each fourth once 0.1 s has passed.
            Assert.Equal(6, moves);
        }

        [Fact]
        public void AControllingPlayersPressCountsOnlyForItsPad()
        {
            InputState input = new InputState();
            PlayerIndex pad;
            try
            {
                GamePad.SetState(PlayerIndex.Four, Held(Buttons.A));
                input.Update(Frame);
                // A menu controlled by pad Three ignores a press on pad Four. Pad Four's own check
                // accepts it.
                Assert.False(input.IsMenuSelect(PlayerIndex.Three, out pad));
                Assert.True(input.IsMenuSelect(PlayerIndex.Four, out pad));
                // A null controlling player accepts a press on any pad, and the out parameter
                // names the pad that pressed.
                Assert.True(input.IsMenuSelect(null, out pad));
                Assert.Equal(PlayerIndex.Four, pad);
            }
            finally
            {
                GamePad.SetState(PlayerIndex.Four, new GamePadState());
            }
        }

        [Theory]
        [InlineData("Up", 2)]
        [InlineData("Up Up Up", 0)]
        [InlineData("Down Down", 2)]
        [InlineData("Down Down Down", 0)]
        public void MenuSelectionWrapsAtBothEnds(string moves, int selected)
        {
            // With entries 0, 1 and 2: Up from 0 gives 2. Three Ups give 2, 1, 0. Two Downs give
            // 2. Three Downs wrap back to 0.
            ThreeEntryMenu menu = new ThreeEntryMenu();
            // The taps go to pad Four, so the menu is controlled by that pad.
            menu.ControllingPlayer = PlayerIndex.Four;
            InputState input = new InputState();
            try
            {
                foreach (string move in moves.Split(' '))
                    Tap(menu, input, move == "Up" ? Buttons.DPadUp : Buttons.DPadDown);
                // A final A selects the current entry, and its Selected handler records the index.
                Tap(menu, input, Buttons.A);
                Assert.Equal(selected, menu.Chosen);
            }
            finally
            {
                GamePad.SetState(PlayerIndex.Four, new GamePadState());
            }
        }

        class ThreeEntryMenu : MenuScreen
        {
            /// <summary>
            /// This stays -1 until some entry is selected.
            /// </summary>
            public int Chosen = -1;

            public ThreeEntryMenu() : base("Menu")
            {
                for (int i = 0; i < 3; i++)
                {
                    // Each iteration copies the index, because a handler capturing the loop
                    // variable i would see 3 when it runs.
                    int index = i;
                    MenuEntry entry = new MenuEntry("Entry " + i);
                    entry.Selected += (sender, e) => Chosen = index;
                    MenuEntries.Add(entry);
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// One 30 ms frame.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(30), TimeSpan.Zero, TimeSpan.FromMilliseconds(30));

        static GamePadState Held(Buttons button)
        {
            // Only the given button is down; both sticks and both triggers are zero.
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0f, 0f, button);
        }

        /// <summary>
        /// One frame with the button down on pad Four, then one with it up.
        /// </summary>
        static void Tap(MenuScreen menu, InputState input, Buttons button)
        {
            // A down frame followed by an up frame, each passed to HandleInput, makes each tap
            // exactly one fresh press.
            GamePad.SetState(PlayerIndex.Four, Held(button));
            input.Update(Frame);
            menu.HandleInput(input, null);
            GamePad.SetState(PlayerIndex.Four, new GamePadState());
            input.Update(Frame);
            menu.HandleInput(input, null);
        }

        static void Repeat(GameHarness game, PlayerIndex pad, Buttons button, int count)
        {
            // Press is called count times before any frame runs. The frame count allows two frames
            // per press plus the 45 that GameHarness.Press uses to let the screen settle.
            for (int i = 0; i < count; i++)
                GamePad.Press(pad, button);
            game.Frames(2 * count + 45);
        }

        /// <summary>
        /// From the login screen: pad One signs in, readies and starts; gives the quiz's length.
        /// </summary>
        static int StartQuiz(GameHarness game)
        {
            // Pad One signs in, readies with A and starts with Start.
            game.Press(One, Buttons.A);
            game.Press(One, Buttons.A);
            game.Press(One, Buttons.Start);
            game.WaitFor(Resources.Continue);
            // Single throws unless exactly one quiz screen is open. numQuestions is a private
            // field, so it is read by reflection.
            LocalMultiplayer quiz = game.Manager.GetScreens().OfType<LocalMultiplayer>().Single();
            return (int)typeof(LocalMultiplayer).GetField("numQuestions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(quiz);
        }

        /// <summary>
        /// Each text (its first line) shows on the screen after the one before it.
        /// </summary>
        static void AssertInOrder(string screen, params string[] texts)
        {
            int at = 0;
            foreach (string text in texts)
            {
                // Only the first line of each text is trimmed and searched, because multi-line
                // resources may wrap differently on the screen.
                int found = screen.IndexOf(text.Split('\n')[0].Trim(), at, StringComparison.Ordinal);
                Assert.True(found >= 0, "\"" + text + "\" missing or out of order in:\n" + screen);
                // The next search starts one character past this match's start, so each text must
                // begin later than the one before it.
                at = found + 1;
            }
        }

        #endregion
    }
}
