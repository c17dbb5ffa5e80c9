/*
 * Two EventArgs types whose values are set once in the constructor and exposed read-only:
 * PlayerIndexEventArgs carries a PlayerIndex and a bool, and NullEventArgs carries only a bool.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarQuiz
{
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;
        private bool boolean;

        public PlayerIndexEventArgs(PlayerIndex playerIndex, bool boolean)
        {
            this.playerIndex = playerIndex;
            this.boolean = boolean;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public bool Boolean
        {
            get { return boolean; }
        }
    }

    class NullEventArgs : EventArgs
    {
        private bool boolean;


        public NullEventArgs(bool boolean)
        {
            this.boolean = boolean;
        }

        public bool Boolean
        {
            get { return boolean; }
        }
    }
}
