/*
 * Presents a menu of four game lengths plus Back, and starts a LoginScreen with the chosen length
 * for the player who selected it. In trial mode, every length entry opens a Yes/No prompt instead.
 * Only accepting that prompt starts a game, and that game always uses the trial length. Back and
 * the menu cancel input both close this screen through DoExit.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    class GameLengthMenuScreen : MenuScreen
    {
        

        #region Fields
        /// <summary>
        /// Each length is used twice: it is formatted into its entry's label and passed to
        /// LoginScreen. Changing a value here therefore changes both what is shown and what is
        /// started.
        /// </summary>
        int shortLength = 5;
        int mediumLength = 10;
        int longLength = 20;
        int extraLongLength = 40;
        /// <summary>
        /// Used for the number in the trial prompt text and for the length of the game started when
        /// that prompt is accepted, so the two always agree.
        /// </summary>
        int trialModeLength=5;

        MenuEntry shortEntry;
        MenuEntry mediumEntry;
        MenuEntry longEntry;
        MenuEntry extraLongEntry;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameLengthMenuScreen()
            : base(Resources.GameLength)
        {
            // Create our menu entries.

            shortEntry = new MenuEntry(string.Format(Resources.ShortGame, shortLength));
            mediumEntry = new MenuEntry(string.Format(Resources.MediumGame, mediumLength));
            longEntry = new MenuEntry(string.Format(Resources.LongGame, longLength));
            extraLongEntry = new MenuEntry(string.Format(Resources.ExtraLong, extraLongLength));
            MenuEntry back = new MenuEntry(Resources.Back);

            // Hook up menu event handlers.
            shortEntry.Selected += shortEntrySelected;
            mediumEntry.Selected += mediumEntrySelected;
            longEntry.Selected += longEntrySelected;
            extraLongEntry.Selected += extraLongEntrySelected;
            // Back is wired to the (sender, e) overload, which just forwards to the parameterless
            // DoExit.
            back.Selected += DoExit;

            // Add entries to the menu.
            MenuEntries.Add(shortEntry);
            MenuEntries.Add(mediumEntry);
            MenuEntries.Add(longEntry);
            MenuEntries.Add(extraLongEntry);
            MenuEntries.Add(back);
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // We cancel the menu in response to the menu cancel input.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                DoExit();
            }

            base.HandleInput(input, gameTime);
        }

        private void DoExit(object sender, PlayerIndexEventArgs e)
        {
            DoExit();
        }

        private void DoExit()
        {
            ExitScreen();
        }
        #endregion


        #region event handlers for menu selections

        /// <summary>
        /// Short game selected
        /// </summary>
        void shortEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In trial mode the chosen length is ignored. Picking the 40-length entry, for
            // example, only shows the prompt, and accepting it gives a game of length 5.
            if (Guide.IsTrialMode)
            {
                TrialMessage(e);
            }
            else
            {
                // e.PlayerIndex makes the player who chose the entry the controlling player of the
                // login screen.
                ScreenManager.AddScreen(new LoginScreen(shortLength), e.PlayerIndex);

            }
        }

        private void TrialMessage(PlayerIndexEventArgs e)
        {

            // Only Accepted is handled, so declining closes the box without starting a game and
            // leaves this menu as it was.
            MessageBoxScreen messageBox = new MessageBoxScreen(string.Format(Resources.TrialMessage, trialModeLength), MessageBoxScreen.MsgBoxButtons.YesNo);

            messageBox.Accepted += ConfirmTrialModeMessageBoxAccepted;

            // The box is pushed on top of this menu, which stays in the screen stack underneath
            // it.
            ScreenManager.AddScreen(messageBox, e.PlayerIndex);
        }

        /// <summary>
        /// Medium game selected
        /// </summary>
        void mediumEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                TrialMessage(e);
            }
            else
            {
                ScreenManager.AddScreen(new LoginScreen(mediumLength), e.PlayerIndex);
            }
        }

        /// <summary>
        /// Long game selected
        /// </summary>
        void longEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                TrialMessage(e);
            }
            else
            {
                ScreenManager.AddScreen(new LoginScreen(longLength), e.PlayerIndex);
            }
        }

        /// <summary>
        /// Extra long game selected
        /// </summary>
        void extraLongEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                TrialMessage(e);
            }
            else
            {
                ScreenManager.AddScreen(new LoginScreen(extraLongLength), e.PlayerIndex);
            }
        }

        /// <summary>
        /// This handler is shared by all four length entries, and nothing records which one raised
        /// the prompt.
        /// </summary>
        void ConfirmTrialModeMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Start a trial mode length quiz
            ScreenManager.AddScreen(new LoginScreen(trialModeLength), e.PlayerIndex);
        }
        #endregion
    }
}
