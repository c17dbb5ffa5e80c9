/*
 * Checks the quiz rules and the small helpers they use. The two game tests drive a GameHarness by
 * frames and presses like the job tests: one traces points against the clock and the streak bonus,
 * the other follows the pool of unasked questions through a quiz and the save that follows. The
 * rest call Answers.GetAnswers, the Text wrapping methods and the SmoothMove extensions directly,
 * with small hand-built inputs and exact expected results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarQuiz.Tests
{
    public class QuizRuleTests
    {
        [Fact]
        public void PointsFollowTheTimeLeftAndFiveRightInARowEarnTheBonus()
        {
            using (GameHarness game = new GameHarness(false))
            {
                game.ToMainMenu();
                game.StartQuiz(1);
                game.WaitFor(Resources.Continue);
                game.Press(PlayerIndex.One, Buttons.A);

                Buttons[] buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y };
                int expected = 0;
                // Waiting 30 frames times the question number before answering gives each question
                // a different time left and so a different score.
                for (int question = 1; question <= 10; question++)
                {
                    string[] answers = game.NextQuestion();
                    string questionID = game.ShownQuestion().QuestionID;
                    int right = Array.IndexOf(answers, game.Manager.Answers.TheAnswers.Single(a => a.QuestionID == questionID && a.CorrectAnswer).TheAnswer);
                    // Question 5 is answered wrong, which ends the streak of four.
                    bool answerRight = question != 5;
                    int wait = 30 * question;
                    game.Frames(wait);
                    // (right + 1) % 4 picks the next button round, which is always a wrong answer.
                    GamePad.Press(PlayerIndex.One, buttons[answerRight ? right : (right + 1) % 4]);
                    game.Frames(1);

                    // 100 points with all 12 s left, falling evenly with the clock.
                    int points = int.Parse(Regex.Match(game.Screen, @"^(\d+) \[Yellow\]$", RegexOptions.Multiline).Groups[1].Value);
                    // The press lands on frame wait + 1; for question 1 that is 31/60 ≈ 0.517 s,
                    // leaving 11.483 s, times 100/12 gives 95.69, truncated to 95; for question
                    // 10, 301 frames leave 6.983 s, which gives 58.
                    Assert.Equal((int)(100.0 / 12 * (12 - (wait + 1) / 60.0)), points);
                    if (answerRight)
                        expected += points;
                }

                // One bonus of 100: questions 6 to 10 are the only five right in a row.
                game.WaitFor("Player1 - ", 3000);
                Assert.Contains("Player1 - " + (expected + 100), game.Screen.Split('\n'));
            }
        }

        [Fact]
        public void AskedQuestionsAreNotAskedAgainAndComeBackWhenFewAreLeft()
        {
            using (GameHarness game = new GameHarness())
            {
                // One frame lets the game load its question set before it is read.
                game.Frames(1);
                List<Question> all = game.Manager.Questions.TheQuestions.ToList();
                List<Question> unasked = all.Take(5).ToList();
                UsedQuestions used = new UsedQuestions();
                // Every question but the first five is marked used and saved, so only five remain
                // unasked.
                used.QIDS = all.Skip(5).Select(q => int.Parse(q.QuestionID)).ToList();
                used.Save(game.Manager.HighScoreComponent.Storage, game.Manager.HighScoreComponent.TitleName);

                game.ToMainMenu();
                // The trivia fact comes from the questions not asked yet.
                string menu = game.Screen.Replace('\n', ' ');
                Assert.Contains(unasked, q => menu.Contains(q.TheQuestion + " - "));

                game.StartQuiz(0);
                game.WaitFor(Resources.Continue);
                game.Press(PlayerIndex.One, Buttons.A);
                List<Question> asked = new List<Question>();
                for (int question = 0; question < 5; question++)
                {
                    game.NextQuestion();
                    asked.Add(game.ShownQuestion());
                    GamePad.Press(PlayerIndex.One, Buttons.A);
                }
                // Sorting compares only which questions were asked, not the order they came in.
                Assert.Equal(unasked.Select(q => q.QuestionID).OrderBy(id => id), asked.Select(q => q.QuestionID).OrderBy(id => id));

                game.WaitFor("to continue", 3000);
                game.Press(PlayerIndex.One, Buttons.A);
                game.WaitFor(Resources.MainMenu);
                // Fewer than 50 were left, so every asked question went back into the pool.
                Assert.Equal(all.Count, game.Manager.Questions.TheQuestions.Count);
                UsedQuestions saved = new UsedQuestions();
                saved.Load(game.Manager.HighScoreComponent.Storage, game.Manager.HighScoreComponent.TitleName);
                // Loaded being true with an empty list shows that the file was rewritten empty,
                // not that it was missing.
                Assert.True(saved.Loaded);
                Assert.Empty(saved.QIDS);
            }
        }

        [Fact]
        public void GetAnswersGivesTheFourAnswersOfTheQuestion()
        {
            Answers answers = new Answers();
            // The three questions' answers are interleaved, so GetAnswers has to filter by ID;
            // answer 2 of each question is the correct one.
            for (int answer = 1; answer <= 4; answer++)
                for (int question = 1; question <= 3; question++)
                    answers.TheAnswers.Add(new Answer { QuestionID = question.ToString(), TheAnswer = question + "." + answer, CorrectAnswer = answer == 2 });

            List<Answer> given = answers.GetAnswers("2");
            // The answers are sorted first because only which four come back is checked, not their
            // order.
            Assert.Equal(new string[] { "2.1", "2.2", "2.3", "2.4" }, given.Select(a => a.TheAnswer).OrderBy(text => text));
            Assert.Equal("2.2", given.Single(a => a.CorrectAnswer).TheAnswer);
        }

        [Theory]
        // Characters of a 20-point stand-in font are 10 wide: a 200 limit holds 20 characters.
        [InlineData("What is the capital city of Australia? - Canberra", 200f, "What is the capital\ncity of Australia? -\nCanberra")]
        [InlineData("Name the year\nthe war ended", 1000f, "Name the year\nthe war ended")]
        [InlineData("a Supercalifragilistic word", 100f, "a\nSupercalifragilistic\nword")]
        public void SplitTextBreaksBetweenWordsWithinTheWidth(string text, float width, string expected)
        {
            SpriteFont font = new ContentManager(new GameServiceContainer()).Load<SpriteFont>("calibri20");
            // Lines break only between words, so a word wider than the limit gets a line to
            // itself, as the third case shows.
            Assert.Equal(expected, Text.SplitText(text, width, font));
        }

        [Theory]
        [InlineData("Whilst we at Northwind Studio have tried", 20, "Whilst we at\nNorthwind Studio\nhave tried")]
        [InlineData("Exception:\nThe quiz broke down badly", 10, "Exception:\nThe quiz\nbroke down\nbadly")]
        [InlineData("abcdefghijklmnopqrstuvwxyz", 10, "abcdefghij\nklmnopqrst\nuvwxyz")]
        public void WrapUsingEscBreaksLongLinesAndKeepsTheirBreaks(string text, int maxChars, string expected)
        {
            // Existing line breaks are kept, long lines break at spaces, and a word longer than
            // the limit is cut every maxChars characters, as the alphabet case shows.
            Assert.Equal(expected, Text.WrapUsingEsc(text, maxChars));
        }

        [Fact]
        public void SmoothMoveStepsOneUnitAndStopsAtTheTarget()
        {
            // SmoothMove moves at most one unit toward the target, and from under a unit away it
            // lands exactly on the target.
            Assert.Equal(new Vector3(1, 0, 0), Vector3.Zero.SmoothMove(new Vector3(10, 0, 0)));
            Assert.Equal(new Vector3(0.5f, 0, 0), Vector3.Zero.SmoothMove(new Vector3(0.5f, 0, 0)));
            Assert.Equal(new Vector3(2, 2, 2), new Vector3(2, 2, 2).SmoothMove(new Vector3(2, 2, 2)));
            Assert.Equal(new Vector2(3, 0.5f), new Vector2(3, 0).SmoothMove(new Vector2(3, 0.5f)));
            Assert.Equal(new Vector2(3, 3), new Vector2(3, 3).SmoothMove(new Vector2(3, 3)));
        }
    }
}
