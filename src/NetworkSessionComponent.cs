using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace AvatarQuiz
{
    /// <summary>
    /// Owns a joined network session for as long as it lasts: registers it as the NetworkSession
    /// service, updates it every frame, announces gamers joining and leaving, and returns to the
    /// main menu with a message when the session ends. Also handles accepted invites and leaving
    /// a session from the pause menu.
    /// </summary>
    class NetworkSessionComponent : GameComponent
    {
        #region Fields

        ScreenManager screenManager;
        NetworkSession networkSession;
        IMessageDisplay messageDisplay;

        /// <summary>
        /// Set by the SessionEnded handler; Update then leaves for the main menu, showing the
        /// message when there is one.
        /// </summary>
        bool sessionEnded;
        string sessionEndMessage;

        #endregion

        #region Initialization

        /// <summary>
        /// The constructor is private: sessions are taken over through InviteAccepted.
        /// </summary>
        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            // MessageDisplayComponent registers itself when the game is built, so it is there.
            messageDisplay = (IMessageDisplay)Game.Services.GetService(typeof(IMessageDisplay));

            networkSession.GamerJoined += GamerJoinedEventHandler;
            networkSession.GamerLeft += GamerLeftEventHandler;
            networkSession.SessionEnded += NetworkSessionEndedEventHandler;
        }

        #endregion

        #region Update

        /// <summary>
        /// Pumps the session, and goes back to the main menu once it has ended.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (networkSession == null)
                return;

            networkSession.Update();

            if (sessionEnded)
            {
                EndSession();

                // LoadingScreen skips a null screen, so the box is only shown when there is a
                // message.
                MessageBoxScreen messageBox = null;

                if (sessionEndMessage != null)
                    messageBox = new MessageBoxScreen(sessionEndMessage, MessageBoxScreen.MsgBoxButtons.Ok);

                LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new MainMenuScreen(), messageBox);
            }
        }

        /// <summary>
        /// Unhooks and disposes the session, withdraws the service and removes this component.
        /// </summary>
        void EndSession()
        {
            if (networkSession == null)
                return;

            networkSession.GamerJoined -= GamerJoinedEventHandler;
            networkSession.GamerLeft -= GamerLeftEventHandler;
            networkSession.SessionEnded -= NetworkSessionEndedEventHandler;

            Game.Services.RemoveService(typeof(NetworkSession));
            Game.Components.Remove(this);

            networkSession.Dispose();
            networkSession = null;
        }

        #endregion

        #region Session Events

        void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            if (messageDisplay != null)
                messageDisplay.ShowMessage(Resources.MessageGamerJoined, e.Gamer.Gamertag);
        }

        void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            if (messageDisplay != null)
                messageDisplay.ShowMessage(Resources.MessageGamerLeft, e.Gamer.Gamertag);
        }

        /// <summary>
        /// Picks the message for the reason the session ended. The session is disposed in Update,
        /// not here, because this runs inside the session's own Update call.
        /// </summary>
        void NetworkSessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            switch (e.EndReason)
            {
                case NetworkSessionEndReason.HostEndedSession:
                    sessionEndMessage = Resources.ErrorHostEndedSession;
                    break;

                case NetworkSessionEndReason.RemovedByHost:
                    sessionEndMessage = Resources.ErrorRemovedByHost;
                    break;

                case NetworkSessionEndReason.Disconnected:
                    sessionEndMessage = Resources.ErrorDisconnected;
                    break;

                default:
                    // The local gamer signed out: nothing to explain.
                    sessionEndMessage = null;
                    break;
            }

            sessionEnded = true;
        }

        #endregion

        #region Invites

        /// <summary>
        /// Handles an accepted invite: leaves any current session, joins the invited one with one
        /// local gamer and returns to the main menu (the game has no lobby). If joining fails (in
        /// trial mode it always does), the main menu comes up with the error explained over it.
        /// </summary>
        public static void InviteAccepted(ScreenManager screenManager, InviteAcceptedEventArgs e)
        {
            NetworkSessionComponent current = FindSessionComponent(screenManager.Game);

            if (current != null)
                current.EndSession();

            try
            {
                NetworkSession networkSession = NetworkSession.JoinInvited(1);

                NetworkSessionComponent component = new NetworkSessionComponent(screenManager, networkSession);

                // While the component lives, the session is a service (the loading screen pumps
                // it from there).
                screenManager.Game.Services.AddService(typeof(NetworkSession), networkSession);
                screenManager.Game.Components.Add(component);

                LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
            }
            catch (Exception exception)
            {
                LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new MainMenuScreen(),
                                   new NetworkErrorScreen(exception));
            }
        }

        #endregion

        #region Leaving

        /// <summary>
        /// Asks the player to confirm leaving (or, for the host, ending) the current session. Yes
        /// ends the session and loads the main menu.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            NetworkSessionComponent current = FindSessionComponent(screenManager.Game);

            if (current == null)
                return;

            string message;

            if (current.networkSession.IsHost)
                message = Resources.ConfirmEndSession;
            else
                message = Resources.ConfirmLeaveSession;

            MessageBoxScreen confirmMessageBox = new MessageBoxScreen(message, MessageBoxScreen.MsgBoxButtons.YesNo);

            confirmMessageBox.Accepted += current.ConfirmLeaveSessionAccepted;

            screenManager.AddScreen(confirmMessageBox, playerIndex);
        }

        /// <summary>
        /// The player confirmed: end the session and go back to the main menu.
        /// </summary>
        void ConfirmLeaveSessionAccepted(object sender, PlayerIndexEventArgs e)
        {
            EndSession();

            LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        /// <summary>
        /// Finds the component owning the current session, if there is one.
        /// </summary>
        static NetworkSessionComponent FindSessionComponent(Game game)
        {
            foreach (IGameComponent component in game.Components)
            {
                NetworkSessionComponent sessionComponent = component as NetworkSessionComponent;

                if (sessionComponent != null)
                    return sessionComponent;
            }

            return null;
        }

        #endregion
    }
}
