using System;
using Microsoft.Xna.Framework;

namespace AvatarQuiz
{
    /// <summary>
    /// One entry of a MenuScreen: a line of text and the events raised when the entry is chosen,
    /// or its value is stepped down or up.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        string text;

        #endregion

        #region Properties

        /// <summary>
        /// The text drawn for this entry; menus such as Options rewrite it when a value changes.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raised when the entry's value is stepped up (menu right).
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Increased;

        /// <summary>
        /// Raised when the entry's value is stepped down (menu left).
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Decreased;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        #endregion

        #region Event Raisers

        /// <summary>
        /// Raises the Selected event for the given player.
        /// </summary>
        internal void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex, false));
        }

        /// <summary>
        /// Raises the Increased event for the given player.
        /// </summary>
        internal void OnIncreaseEntry(PlayerIndex playerIndex)
        {
            if (Increased != null)
                Increased(this, new PlayerIndexEventArgs(playerIndex, false));
        }

        /// <summary>
        /// Raises the Decreased event for the given player.
        /// </summary>
        internal void OnDecreaseEntry(PlayerIndex playerIndex)
        {
            if (Decreased != null)
                Decreased(this, new PlayerIndexEventArgs(playerIndex, false));
        }

        #endregion
    }
}
