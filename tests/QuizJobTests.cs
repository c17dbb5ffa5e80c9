/*
 * Drives the game through GameHarness, pressing gamepad buttons and reading the drawn text from
 * game.Screen or ScreenText.LastFrame to check each main-menu job from start to end: a full quiz
 * and the records it saves, the high-score lists, credits, help pages, tell-a-friend, the ad and
 * video screens, the crash screen, and some drawing and file helpers. Most tests run inside a
 * fresh harness in a using block. The crash and drawing tests turn ScreenText.PrintFrames off and
 * drive their own game objects frame by frame. Private fields are read through the Field
 * reflection helper, and Probe gives helpers that need a graphics device a minimal Game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarQuiz.Tests
{
    public class QuizJobTests
    {
        [Fact]
        public void AQuizPlaysFromTheScoringExplanationToTheStandingsAndSavesItsRecords()
        {
            using (GameHarness game = new GameHarness())
            {
                game.ToMainMenu();
                game.StartQuiz(0);
                // Once the scoring explanation is up, 600 frames (10 s at the 60 frames a second
                // the FPS test expects) pass without a press, to show the screen does not move on
                // to the next-question prompt by itself.
                game.WaitFor(Resources.Continue);
                game.Frames(600);
                Assert.DoesNotContain("for Next Question", game.Screen);
                game.Press(PlayerIndex.One, Buttons.A);

                // Five questions, one per press, so every face button is used once and A twice;
                // the saved record later has to account for exactly five answers.
                Buttons[] presses = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.A };
                List<string> asked = new List<string>();
                foreach (Buttons button in presses)
                {
                    // NextQuestion returns the answers on the buttons, and four distinct texts
                    // means no answer is shown twice.
                    Assert.Equal(4, game.NextQuestion().Distinct().Count());
                    Question question = game.ShownQuestion();
                    asked.Add(question.QuestionID);
                    // The right answer is looked up in the loaded answer set rather than on
                    // screen, so the loop below can wait for that text to be highlighted.
                    string correct = game.Manager.Answers.TheAnswers.Single(a => a.QuestionID == question.QuestionID && a.CorrectAnswer).TheAnswer;
                    GamePad.Press(PlayerIndex.One, button);
                    // The AI contestants lock in within 7 s, so the question ends before its 12 s
                    // clock runs out and the right answer is shown 3 s later.
                    int frames = 0;
                    // The reveal is over once a row reads exactly the right answer tagged yellow
                    // and the question text is gone; 660 frames is 11 s, so the assert fails if
                    // the question ran close to its full clock.
                    while (!game.Screen.Split('\n').Contains(correct + " [Yellow]") || game.Screen.Contains(question.TheQuestion))
                    {
                        Assert.True(++frames < 660, "The question ran on:\n" + game.Screen);
                        game.Frames(1);
                    }
                }

                game.WaitFor("Player1 - ", 3000);
                // Standing rows have the form "name - number" with no colour tag before the dash,
                // which leaves out tagged answer rows; four rows means one per contestant.
                string[] standings = game.Screen.Split('\n').Where(row => System.Text.RegularExpressions.Regex.IsMatch(row, @"^[^\[]+ - \d+$")).ToArray();
                Assert.Equal(4, standings.Length);
                // The score is kept as text so it can be matched verbatim in the saved files.
                string score = standings.Single(row => row.StartsWith("Player1 - ")).Substring("Player1 - ".Length);
                game.WaitFor("to continue", 3000);
                game.Press(PlayerIndex.One, Buttons.A);
                game.WaitFor(Resources.MainMenu);

                // Single makes the test fail unless playerstats.dat holds exactly one line, which
                // is split into name, score and two counts.
                string[] record = File.ReadAllLines(Path.Combine(game.SaveFolder, "AvatarQuizCall", "playerstats.dat")).Single().Split(',');
                Assert.Equal(new string[] { "Player1", score }, record.Take(2));
                // The two counts after the score add up to the five questions answered, however
                // many were right.
                Assert.Equal(5, int.Parse(record[2]) + int.Parse(record[3]));
                string title = Path.Combine(game.SaveFolder, game.Manager.HighScoreComponent.TitleName);
                // usedquestions.dat holds the asked IDs in the order they were asked, one per
                // line; blank lines are skipped.
                Assert.Equal(asked, File.ReadAllLines(Path.Combine(title, "usedquestions.dat")).Where(line => line != ""));
                // Semicolons on both sides keep the score from matching only part of a longer
                // number.
                Assert.Contains(";Player1;" + score + ";", File.ReadAllText(Path.Combine(title, "local scores.dat")));
            }
        }

        [Fact]
        public void HighScoresListTheLocalRecordsAndSwitchToTheGlobalList()
        {
            using (GameHarness game = new GameHarness())
            {
                // The stats and remote score files are written before the menu loads, so the
                // high-score screen reads them.
                Directory.CreateDirectory(Path.Combine(game.SaveFolder, "AvatarQuizCall"));
                File.WriteAllText(Path.Combine(game.SaveFolder, "AvatarQuizCall", "playerstats.dat"), "Alice,420,3,1\nBob,300,1,1\n");
                Directory.CreateDirectory(Path.Combine(game.SaveFolder, "AvatarQuizCall-A2010"));
                File.WriteAllText(Path.Combine(game.SaveFolder, "AvatarQuizCall-A2010", "remote scores.dat"), "0;Carol;900;9,1;Normal\n\n");
                game.ToMainMenu();
                game.Choose(2);
                // Percent correct is the first count over both counts: 3 of 3+1 gives 75%, and 1
                // of 1+1 gives 50%; rows are numbered by score, highest first.
                game.WaitFor("1. Alice - 420 (75% Correct)");
                Assert.Contains("2. Bob - 300 (50% Correct)", game.Screen);
                Assert.Contains(Resources.LifeTimeScores + " (Local)", game.Screen);

                // A swaps the local list for the global one, which shows only the remote file's
                // entries, so 9 of 9+1 gives 90%.
                game.Press(PlayerIndex.One, Buttons.A);
                Assert.Contains(Resources.LifeTimeScores + " (Global)", game.Screen);
                Assert.Contains("1. Carol - 900 (90% Correct)", game.Screen);
                Assert.DoesNotContain("Alice", game.Screen);

                game.Press(PlayerIndex.One, Buttons.B);
                game.WaitFor(Resources.MainMenu);
            }
        }

        [Fact]
        public void CreditsScrollFasterWithDownAndBGoesBack()
        {
            using (GameHarness game = new GameHarness())
            {
                const string first = "Art & Graphic Design :";
                const string last = "invaluable help with Avatar animations.";
                game.ToMainMenu();
                game.Choose(3);
                game.WaitFor(first);
                Assert.DoesNotContain(last, game.Screen);

                // At the base speed the last line would take about 1800 frames to scroll in.
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0f, 0f, Buttons.DPadDown));
                try
                {
                    // 700 frames is well under the roughly 1800 the base speed needs, so reaching
                    // the last line shows the faster scroll.
                    game.WaitFor(last, 700);
                }
                finally
                {
                    GamePad.SetState(PlayerIndex.One, new GamePadState());
                }
                // By then the first line has scrolled off.
                Assert.DoesNotContain(first, game.Screen);

                game.Press(PlayerIndex.One, Buttons.B);
                game.WaitFor(Resources.MainMenu);
            }
        }

        [Fact]
        public void HowToPlaySwapsItsTwoPagesWithAAndBGoesBack()
        {
            using (GameHarness game = new GameHarness())
            {
                game.ToMainMenu();
                game.Choose(5);
                game.WaitFor(Resources.Next);
                // The page textures are private, so Field reads them by reflection, and they are
                // compared by reference.
                HelpScreen help = game.Manager.GetScreens().OfType<HelpScreen>().Single();
                object firstPage = Field(help, "topTex");

                // Each A swaps the top and bottom pages, so after one press the first page is at
                // the bottom and after two it is back on top.
                game.Press(PlayerIndex.One, Buttons.A);
                Assert.NotSame(firstPage, Field(help, "topTex"));
                Assert.Same(firstPage, Field(help, "bottomTex"));
                game.Press(PlayerIndex.One, Buttons.A);
                Assert.Same(firstPage, Field(help, "topTex"));

                game.Press(PlayerIndex.One, Buttons.B);
                game.WaitFor(Resources.MainMenu);
                // B removes the help screen instead of just hiding it.
                Assert.Empty(game.Manager.GetScreens().OfType<HelpScreen>());
            }
        }

        [Fact]
        public void TellAFriendComposesTheHighScoreOrSaysItCannotSend()
        {
            using (GameHarness game = new GameHarness())
            {
                Directory.CreateDirectory(Path.Combine(game.SaveFolder, "AvatarQuizCall"));
                File.WriteAllText(Path.Combine(game.SaveFolder, "AvatarQuizCall", "playerstats.dat"), "Player1,420,3,1\n");
                // Player One is signed in before the menu, and the count of composed messages is
                // taken before choosing, so messages from earlier tests don't change the result.
                Guide.SignIn(PlayerIndex.One);
                game.ToMainMenu();
                int composed = Guide.ComposedMessages.Count;
                // Choosing this item composes at once, filling the message with the game name and
                // the 420 score from playerstats.dat.
                game.Choose(4);
                Assert.Equal(composed + 1, Guide.ComposedMessages.Count);
                Assert.Equal(string.Format(Resources.TellAFriendMessage, Resources.GameName, 420), Guide.ComposedMessages.Last());

                // Player Two, whom this test never signs in, gets the cannot-send text, and
                // nothing new is composed.
                game.Press(PlayerIndex.Two, Buttons.A);
                game.WaitFor(Resources.CannotSendMessage);
                Assert.Equal(composed + 1, Guide.ComposedMessages.Count);
            }
        }

        [Fact]
        public void CoolStuffAndMoreFromBBQOpenAndBGoesBack()
        {
            using (GameHarness game = new GameHarness())
            {
                game.ToMainMenu();
                game.Choose(6);
                // The newest screen is last in the list and covers the menu, so the menu text is
                // not drawn.
                Assert.IsType<AdScreen>(game.Manager.GetScreens().Last());
                Assert.DoesNotContain(Resources.MainMenu, game.Screen);
                game.Press(PlayerIndex.One, Buttons.B);
                game.WaitFor(Resources.MainMenu);
                Assert.Empty(game.Manager.GetScreens().OfType<AdScreen>());

                // Moving down one item from the restored menu and pressing A opens the video
                // screen instead.
                game.Press(PlayerIndex.One, Buttons.DPadDown);
                game.Press(PlayerIndex.One, Buttons.A);
                Assert.IsType<VideoScreen>(game.Manager.GetScreens().Last());
                Assert.DoesNotContain(Resources.MainMenu, game.Screen);
                game.Press(PlayerIndex.One, Buttons.B);
                game.WaitFor(Resources.MainMenu);
                Assert.Empty(game.Manager.GetScreens().OfType<VideoScreen>());
            }
        }

        [Fact]
        public void ACrashShowsTheErrorComposesAReportOnAAndExitsOnB()
        {
            // RunOneFrame returns true while the handler keeps running and false once it has been
            // told to exit.
            ScreenText.PrintFrames = false;
            Guide.SignIn(PlayerIndex.One);
            Exception crash;
            try
            {
                // The exception is thrown and caught rather than just constructed, so it carries a
                // real stack trace like a crash would.
                throw new InvalidOperationException("The quiz broke");
            }
            catch (InvalidOperationException e)
            {
                crash = e;
            }
            try
            {
                using (ExceptionHandler handler = new ExceptionHandler(crash))
                {
                    Assert.True(handler.RunOneFrame());
                    Assert.Contains("Exception: The quiz broke", ScreenText.LastFrame);

                    int composed = Guide.ComposedMessages.Count;
                    // A composes a report whose text starts with the exception message and a
                    // separator.
                    GamePad.Press(PlayerIndex.One, Buttons.A);
                    Assert.True(handler.RunOneFrame());
                    Assert.Equal(composed + 1, Guide.ComposedMessages.Count);
                    Assert.StartsWith("The quiz broke -- ", Guide.ComposedMessages.Last());

                    // A frame with no press keeps the handler running; a B press from Player Two
                    // then makes it exit.
                    Assert.True(handler.RunOneFrame());
                    GamePad.Press(PlayerIndex.Two, Buttons.B);
                    Assert.False(handler.RunOneFrame());
                }
            }
            finally
            {
                // Sign-in state outlives the test, so Player One is signed out even if an assert
                // fails.
                Guide.SignOut(PlayerIndex.One);
            }
        }

        [Fact]
        public void FPSComponentAndDrawingHelperDrawAndCompute()
        {
            ScreenText.PrintFrames = false;
            using (Probe probe = new Probe())
            {
                // Added as a component, the FPS counter is drawn by Probe's base.Draw after the
                // test's text.
                probe.Components.Add(new global::AvatarQuizGame.FPSComponent(probe));
                SpriteFont font = probe.Content.Load<SpriteFont>("calibri20");
                probe.Drawing = delegate(SpriteBatch batch)
                {
                    DrawingHelper.Draw3DText("Quiz", ref font, ref batch, new Vector2(100, 100), Color.Yellow);
                };
                // 600 frames gives the counter ten seconds of samples at 60 frames a second.
                for (int i = 0; i < 600; i++)
                    probe.RunOneFrame();
                Assert.Contains("60 fps", ScreenText.LastFrame);
                // The face is drawn last, over its grey depth.
                Assert.Contains("Quiz [Yellow]", ScreenText.LastFrame);
            }

            // FadeColor keeps red, green and blue and sets alpha to the given value.
            Assert.Equal(new Color(255, 0, 0, 128), DrawingHelper.FadeColor(Color.Red, 128));
            Vector2 star = new Vector2(100, 100);
            float angle = 0f;
            // Starting from angle 0 with 10 as its last argument, the point ends at (90, 100) and
            // the angle at -0.1, as asserted below.
            new DrawingHelper().MoveInCircle(ref star, ref angle, 10);
            Assert.Equal(new Vector2(90, 100), star);
            Assert.Equal(-0.1f, angle);
        }

        [Fact]
        public void FileControlSavesAndLoadsQuestionsAndAnswers()
        {
            // A unique temporary folder keeps parallel or repeated runs apart; the finally deletes
            // it with its contents.
            string folder = Path.Combine(Path.GetTempPath(), "avatarquiz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                FileControl files = new FileControl();
                Questions questions = new Questions();
                questions.TheQuestions.Add(new Question { QuestionID = "7", TheQuestion = "Which planet is red?", TheCategory = "Space" });
                Answers answers = new Answers();
                answers.TheAnswers.Add(new Answer { QuestionID = "7", TheAnswer = "Mars", CorrectAnswer = true });
                answers.TheAnswers.Add(new Answer { QuestionID = "7", TheAnswer = "Venus" });

                // The game's own path style, with backslashes.
                files.SaveQuestions(folder + "\\questions", questions);
                files.SaveAnswers(folder + "\\answers", answers);
                // The saves add an .xml extension to the path they are given.
                Assert.True(File.Exists(Path.Combine(folder, "questions.xml")));
                Assert.True(File.Exists(Path.Combine(folder, "answers.xml")));

                Question question = files.LoadQuestions(folder + "\\questions").TheQuestions.Single();
                Assert.Equal(new string[] { "7", "Which planet is red?", "Space" }, new string[] { question.QuestionID, question.TheQuestion, question.TheCategory });
                List<Answer> loaded = files.LoadAnswers(folder + "\\answers").TheAnswers;
                // Answers load back in the order they were saved, each with its correct flag.
                Assert.Equal(new string[] { "7:Mars:True", "7:Venus:False" }, loaded.Select(a => a.QuestionID + ":" + a.TheAnswer + ":" + a.CorrectAnswer));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null, so the
        /// call fails with a NullReferenceException.
        /// </summary>
        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// A bare game that draws text given by the test, then its components.
        /// </summary>
        class Probe : Game
        {
            /// <summary>
            /// Draw calls this every frame between Begin and End, so it has to be set before any
            /// frame runs.
            /// </summary>
            public Action<SpriteBatch> Drawing;
            SpriteBatch batch;

            public Probe()
            {
                // Creating a GraphicsDeviceManager registers it with the game, which is what gives
                // Probe a graphics device, so no reference needs to be kept.
                new GraphicsDeviceManager(this);
            }

            protected override void LoadContent()
            {
                batch = new SpriteBatch(GraphicsDevice);
            }

            protected override void Draw(GameTime gameTime)
            {
                batch.Begin();
                Drawing(batch);
                batch.End();
                // Components draw here, after End, so their text comes after the test's own
                // drawing.
                base.Draw(gameTime);
            }
        }
    }
}
