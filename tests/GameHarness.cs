using System;
using System.IO;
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

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }
}
