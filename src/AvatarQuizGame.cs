/*
 * Sets up the quiz game, runs it, and keeps two high-score text lists up to date. The constructor
 * sets a 1280x720 multisampled back buffer and registers the screen manager, message display and
 * gamer services components. It queues the background and splash screens, builds session
 * properties for the high-score component, and wires up its change event and network invite
 * handling. Whenever the scores change, the handler rebuilds a global and a local ranking text and
 * stores both on the screen manager. Main runs the game, and if anything throws, it runs an
 * ExceptionHandler game with that exception instead.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
#endregion

namespace AvatarQuiz
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AvatarQuizGame : Game
    {
        #region Const Fields
        /// <summary>
        /// Size of the buffer that receives high scores each time the ranking text is rebuilt.
        /// </summary>
        public const int SCORESTODISPLAY = 200;
        #endregion

        #region Fields
        private GraphicsDeviceManager graphics;
        private ScreenManager screenManager;
        public float AspectRatio;
        //Highscore object handling and storage
        HighScoreComponent hscCorrect;
        #region Enums
        /// <summary>
        /// Each member is cast to int and used as a slot index in NetworkSessionProperties:
        /// GameMode is slot 0, SkillLevel slot 1 and ScoreToWin slot 2.
        /// </summary>
        enum SessionProperty
        {
            GameMode,
            SkillLevel,
            ScoreToWin
        }

        enum SkillLevel
        {
            Beginner,
            Intermediate,
            Advanced,
            Normal,
        }

        enum GameMode
        {
            /// <summary>
            /// Normal is the fourth member, so (int)GameMode.Normal is 3; SkillLevel.Normal is also
            /// 3.
            /// </summary>
            Practice, Timed, CaptureTheFlag, Normal
        }
        #endregion
        #endregion

        public AvatarQuizGame()
        {
            Content.RootDirectory = "Content";
            // These are only preferred settings; ApplyChanges asks the manager to use them right
            // away.
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            graphics.ApplyChanges();
            screenManager = new ScreenManager(this);
            this.Components.Add(screenManager);
            this.Components.Add(new MessageDisplayComponent(this));

            //Add Gamer services
            Components.Add(new GamerServicesComponent(this));

            // Screens are added in order, so the splash screen sits above the background screen.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new SplashScreen(), null);

            // Only the GameMode and SkillLevel slots are filled here; the ScoreToWin slot is left
            // unset.
            NetworkSessionProperties properties = new NetworkSessionProperties();
            properties[(int)SessionProperty.GameMode] = (int)GameMode.Normal;
            properties[(int)SessionProperty.SkillLevel] = (int)SkillLevel.Normal;

            //Correct Questions high scores
            hscCorrect = new HighScoreComponent(this, properties, "AvatarQuizCall-A2010");
            Components.Add(hscCorrect);
            // The screen manager keeps a reference so that screens can reach the same high-score
            // component.
            screenManager.HighScoreComponent = hscCorrect;
            hscCorrect.HighscoresChanged += new HighscoresChanged(hscCorrect_HighscoresChanged);

            // An accepted invite is handed to NetworkSessionComponent together with the screen
            // manager.
            NetworkSession.InviteAccepted += delegate(object sender, InviteAcceptedEventArgs e)
            {
                NetworkSessionComponent.InviteAccepted(screenManager, e);
            };
            screenManager.Graphics = graphics;
        }

        /// <summary>
        /// Formats up to SCORESTODISPLAY entries per list, one line each; the global list goes to
        /// HighScoresGlobal and the local list to HighScoresLocal.
        /// </summary>
        void hscCorrect_HighscoresChanged(HighScoreComponent sender, Highscore highestScore)
        {
            string txt = "";
            Highscore[] hs = new Highscore[SCORESTODISPLAY];
            // Fills hs from the start of the array and returns how many entries it wrote, so only
            // the first count slots are read.
            int count = hscCorrect.HighscoreLists.GetHighscores(hs);
            txt = "";
            for (int i = 0; i < count; i++)
            {
                // For example, i = 0 for a gamer scoring 1200 gives "1. <gamer> - 1200 (<percent>%
                // Correct)"; the percent comes from the entry's Message.
                txt += String.Format("{0}. {1} - {2} ({3}% Correct)\n", i + 1, hs[i].Gamer, hs[i].Score, hscCorrect.HighscoreLists.CalculatePercent(hs[i].Message));
            }
            screenManager.HighScoresGlobal = txt;

            //Local high scores
            hs = new Highscore[SCORESTODISPLAY];
            count = hscCorrect.HighscoreLists.GetLocalHighscores(hs);
            txt = "";
            for (int i = 0; i < count; i++)
            {
                txt += String.Format("{0}. {1} - {2} ({3}% Correct)\n", i + 1, hs[i].Gamer, hs[i].Score, hscCorrect.HighscoreLists.CalculatePercent(hs[i].Message));
            }
            screenManager.HighScoresLocal = txt;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clears to black before base.Draw lets the registered components draw.
            graphics.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            try
            {
                using (AvatarQuizGame game = new AvatarQuizGame())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                // Runs if building or running the game throws; the exception is passed to a
                // separate game that then runs.
                using (ExceptionHandler game = new ExceptionHandler(e))
                {
                    game.Run();
                }
            }
        }
    }
}
