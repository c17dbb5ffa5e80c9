using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    /// <summary>
    /// Base class for screens holding a title and a list of entries. Up and down move the
    /// selection (wrapping at either end), select raises the chosen entry's Selected event, left
    /// and right raise its Decreased and Increased events, and cancel calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        #endregion

        #region Properties

        /// <summary>
        /// The entries of the menu, in the order they are drawn. Subclasses add to it.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting or cancelling the
        /// menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Move to the previous entry, wrapping round to the last.
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next entry, wrapping round to the first.
            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // The pad that pressed is handed on, so the entry's handler knows who chose it.
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
            else if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnDecreaseEntry(playerIndex);
            }
            else if (input.IsMenuRight(ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnIncreaseEntry(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu. By default the screen exits.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Helper overload so OnCancel can be hooked straight to an entry's Selected event.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the title and the entries, centred, the selected entry in yellow. The text fades
        /// and slides with the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.ViewPort;
            Rectangle safeArea = viewport.TitleSafeArea;

            // Every row is at least one line of the font high.
            float lineHeight = font.MeasureString("X").Y;

            // While transitioning the text slides in from the left and out to the right.
            float transitionOffset = TransitionPosition * TransitionPosition;
            float slide;

            if (ScreenState == ScreenState.TransitionOn)
                slide = -transitionOffset * 256;
            else
                slide = transitionOffset * 512;

            Color titleColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            Color entryColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            Color selectedColor = new Color(Color.Yellow.R, Color.Yellow.G, Color.Yellow.B, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // The title sits at the top of the title-safe area, the entries start two lines below.
            Vector2 titleSize = font.MeasureString(menuTitle);
            Vector2 titlePosition = new Vector2(viewport.Width / 2 - titleSize.X / 2 + slide, safeArea.Y);
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor);

            float y = safeArea.Y + lineHeight * 2;

            for (int i = 0; i < menuEntries.Count; i++)
            {
                string text = menuEntries[i].Text;
                Vector2 textSize = font.MeasureString(text);
                Vector2 position = new Vector2(viewport.Width / 2 - textSize.X / 2 + slide, y);

                if (i == selectedEntry)
                    spriteBatch.DrawString(font, text, position, selectedColor);
                else
                    spriteBatch.DrawString(font, text, position, entryColor);

                // An entry whose text runs over several lines pushes the next one down.
                y += Math.Max(lineHeight, textSize.Y);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
