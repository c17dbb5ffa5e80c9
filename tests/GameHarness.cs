using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AvatarQuiz.Tests
{
    /// <summary>
    /// The game as Program.Main builds it, on the stand-ins, with its storage in a temp folder of
    /// its own, stepped frame by frame and read through the text of the last frame.
    /// </summary>
    class GameHarness : IDisposable
    {
        public readonly string SaveFolder;
        public AvatarQuizGame Game;

        public GameHarness(bool trialMode = true)
            : this(Path.Combine(Path.GetTempPath(), "avatarquiz-" + Guid.NewGuid().ToString("N")), trialMode)
        {
        }

        /// <summary>
        /// A game on an existing save folder, as a restart finds it.
        /// </summary>
        public GameHarness(string saveFolder, bool trialMode)
        {
            ScreenText.PrintFrames = false;
            SaveFolder = saveFolder;
            StorageDevice.RootFolder = saveFolder;
            Guide.SimulateTrialMode = trialMode;
            for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Four; pad++)
                Guide.SignOut(pad);
            Game = new AvatarQuizGame();
        }

        public string Screen
        {
            get { return ScreenText.LastFrame ?? ""; }
        }

        /// <summary>
        /// Runs frames; false once the game has exited.
        /// </summary>
        public bool Frames(int count)
        {
            for (int i = 0; i < count; i++)
                if (!Game.RunOneFrame())
                    return false;
            return true;
        }

        /// <summary>
        /// Presses a button for one frame and lets the game settle.
        /// </summary>
        public void Press(PlayerIndex pad, Buttons button)
        {
            GamePad.Press(pad, button);
            Frames(45);
        }

        /// <summary>
        /// Runs frames until the screen shows the text; fails after maxFrames.
        /// </summary>
        public void WaitFor(string text, int maxFrames = 1200)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (Screen.Contains(text))
                    return;
                if (!Game.RunOneFrame())
                    break;
            }
            throw new Xunit.Sdk.XunitException("\"" + text + "\" never showed; last frame:\n" + Screen);
        }

        /// <summary>
        /// From the splash screen to the main menu.
        /// </summary>
        public void ToMainMenu()
        {
            WaitFor("to continue");
            GamePad.Press(PlayerIndex.One, Buttons.Start);
            WaitFor(Resources.MainMenu);
            Frames(30);
        }

        /// <summary>
        /// The game's screen manager.
        /// </summary>
        public ScreenManager Manager
        {
            get { return Game.Components.OfType<ScreenManager>().First(); }
        }

        /// <summary>
        /// From the main menu to a started quiz for Player1 on pad one: Play, the game length entry
        /// (0 is 5 questions), Yes to the trial box when in trial mode, sign in, ready, Start.
        /// </summary>
        public void StartQuiz(int lengthEntry)
        {
            Choose(0);
            Choose(lengthEntry);
            if (Guide.IsTrialMode)
                Press(PlayerIndex.One, Buttons.A);
            Press(PlayerIndex.One, Buttons.A);
            Press(PlayerIndex.One, Buttons.A);
            Press(PlayerIndex.One, Buttons.Start);
        }

        /// <summary>
        /// On pad One, moves down a menu from its first entry by the given count and selects.
        /// </summary>
        public void Choose(int entry)
        {
            for (int i = 0; i < entry; i++)
                Press(PlayerIndex.One, Buttons.DPadDown);
            Press(PlayerIndex.One, Buttons.A);
        }

        /// <summary>
        /// Waits for the "Next Question" prompt, presses A and runs until the question's answers
        /// show; gives them in button order A, B, X, Y (X and Y are the upper row, A and B the lower).
        /// </summary>
        public string[] NextQuestion()
        {
            WaitFor("for Next Question", 2400);
            GamePad.Press(PlayerIndex.One, Buttons.A);
            for (int i = 0; i < 600 && Frames(1); i++)
            {
                string[] rows = Screen.Split('\n');
                if (rows.Length < 3 || (rows[rows.Length - 2] + rows[rows.Length - 1]).Contains("["))
                    continue;
                string[] upper = rows[rows.Length - 2].Split(new string[] { "   " }, StringSplitOptions.None);
                string[] lower = rows[rows.Length - 1].Split(new string[] { "   " }, StringSplitOptions.None);
                if (upper.Length == 2 && lower.Length == 2)
                    return new string[] { lower[0], lower[1], upper[0], upper[1] };
            }
            throw new Xunit.Sdk.XunitException("no answers showed; last frame:\n" + Screen);
        }

        /// <summary>
        /// The question whose text the screen shows.
        /// </summary>
        public Question ShownQuestion()
        {
            string shown = Screen.Replace('\n', ' ');
            return Manager.Questions.TheQuestions.Concat(Manager.UsedQuestions.TheQuestions).Single(q => shown.Contains(q.TheQuestion));
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }
}
