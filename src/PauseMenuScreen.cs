using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
namespace AvatarQuiz
{
    /// <summary>
    /// Pause menu, with extras for network games.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// A null session means a single-player game. The constructor checks it to pick the menu
        /// entries.
        /// </summary>
        private readonly NetworkSession networkSession;

        #endregion

        #region Initialisation

        public PauseMenuScreen(NetworkSession networkSession) : base(Resources.Paused)
        {
            this.networkSession = networkSession;
            // This is a popup, so Draw darkens the screens beneath instead of replacing them.
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.ResumeGame);
            MenuEntry optionsMenuEntry = new MenuEntry(Resources.Options);

            // Resume reuses the cancel handler, so picking it behaves like backing out of the
            // menu.
            resumeGameMenuEntry.Selected += OnCancel;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;

            // Resume and Options are always the first two entries. The session-dependent entries
            // are appended after them.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);


            // Add appropriate menu entries depending on whether this is a single
            // or multiplayer game.
            if (networkSession == null)
            {
                MenuEntry quitGameMenuEntry = new MenuEntry(Resources.QuitGame);
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);
            }
            else
            {
                // Only the host gets Return to Lobby. The host sees Resume, Options, Return to
                // Lobby, End Session. A client sees Resume, Options, Leave Session.
                if (networkSession.IsHost)
                {
                    // Have an option to return the online game to the lobby, add only if hosting
                    MenuEntry returnToLobbyMenuEntry = new MenuEntry(Resources.ReturnToLobby);
                    returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                    MenuEntries.Add(returnToLobbyMenuEntry);
                }
                // Host and client share one handler. Only the label differs.
                string leaveSessionMenuText = networkSession.IsHost ? Resources.EndSession : Resources.LeaveSession;

                MenuEntry leaveSessionMenuEntry = new MenuEntry(leaveSessionMenuText);
                leaveSessionMenuEntry.Selected += LeaveSessionMenuEntrySelected;
                MenuEntries.Add(leaveSessionMenuEntry);
            }
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            var confirmQuitMessage = new MessageBoxScreen(Resources.ConfirmQuitGame, MessageBoxScreen.MsgBoxButtons.YesNo);

            confirmQuitMessage.Accepted += ConfirmQuitMessageBoxAccepted;

            // Only Accepted is subscribed on the confirmation box.
            ScreenManager.AddScreen(confirmQuitMessage, ControllingPlayer);
        }

        private void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Options opens for the player who picked the entry, not for ControllingPlayer.
            ScreenManager.AddScreen(new OptionsMenuScreen(ScreenManager.GameSettings, true), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for the confirm quit game message box.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Data</param>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Replaces the current screens with the background and main menu screens.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        /// <summary>
        /// Event handler for when the Return to Lobby menu entry is selected.
        /// Only available in online games, only available to host.
        /// </summary>
        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // EndGame is only called while the session is Playing. In any other state, selecting
            // the entry does nothing. The session is non-null here because this entry is only
            // added for a host.
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                networkSession.EndGame();
            }
        }

        /// <summary>
        /// Event handler for when the Leave Session menu entry is selected.
        /// Only available in online games.
        /// </summary>
        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }

        #endregion  

        #region Draw

        /// <summary>
        /// Draws the pause menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down the screens beneath this pop-up.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The fade runs before the base draw, so the menu entries stay on top of the
            // darkening. At a full TransitionAlpha of 255, the dim value is 255 * 2 / 3 = 170.
            base.Draw(gameTime);
        }

        #endregion
    }
}
