/*
 * Answers questions about the gamer signed in at a controller slot: Live sign-in, purchase rights
 * and communication privileges. An empty slot counts as not signed in, or as Blocked.
 * ShowSendMessage builds on CommunicationsAllowed: it opens the Guide's compose-message screen for
 * that player's friends or, when communication is blocked, shows a warning through ShowMessage.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarQuiz
{
    public static class PlayerExtensionMethods
    {
        /// <summary>
        /// Each check returns false as soon as it fails, so true needs a signed-in gamer who is on
        /// Live and may buy content.
        /// </summary>
        public static bool PlayerCanBuy(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            if (gamer == null) { return false; }
            if (!gamer.IsSignedInToLive) { return false; }
            if (!gamer.Privileges.AllowPurchaseContent) { return false; }
            return true;
        }

        public static bool SignedIntoLive(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            if (gamer == null) { return false; }
            if (!gamer.IsSignedInToLive) { return false; }
            return true;
        }

        public static GamerPrivilegeSetting CommunicationsAllowed(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            if (gamer != null)
            {
                // Any setting other than Blocked, such as FriendsOnly, is returned unchanged and
                // counts as allowed in ShowSendMessage.
                return gamer.Privileges.AllowCommunication;
            }
            return GamerPrivilegeSetting.Blocked;
        }

        /// <summary>
        /// displays friends list and allows for a message send, loads a message box if communication not allowed
        /// </summary>
        /// <param name="playerIndex">The gamer playing the game</param>
        /// <param name="message">The message to send to friends</param>
        public static void ShowSendMessage(this PlayerIndex playerIndex, string message)
        {
            if ( !Guide.IsVisible)
            {
                if (playerIndex.CommunicationsAllowed() !=  GamerPrivilegeSetting.Blocked)
                {
                    
                    // The gamer cannot be null here, because CommunicationsAllowed gives Blocked
                    // for an empty slot.
                    IEnumerable<Gamer> friends = Gamer.SignedInGamers[playerIndex].GetFriends();
                    Guide.ShowComposeMessage(playerIndex, message, friends);
                }
                else
                {
                    playerIndex.ShowMessage(Resources.NotLoggedInToLive, Resources.NotLoggedInToLiveMessage, MessageBoxIcon.Warning);
                }
            }
        }
        public static int? ShowMessage(this PlayerIndex playerIndex, string title, string message, MessageBoxIcon icon)
        {
            
            // Shows a single OK button, selected by default, and returns the box's result
            // unchanged.
            int? result = SimpleMessageBox.ShowMessageBox(title, message, new string[] {"OK"}, 0, icon);
            return result;
        }
    }
}
