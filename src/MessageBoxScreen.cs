using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace AvatarQuiz
{
    /// <summary>
    /// Pop-up with an OK/Yes and/or Cancel/No choice. It raises Accepted or Cancelled and then
    /// closes. In trial mode the X button offers a purchase.
    /// </summary>
    internal class MessageBoxScreen : GameScreen
    {
        #region Fields

        private const int BUTTONADJUST = 10;

        private string message;
        private string okButtonText;
        private string cancelButtonText;

        private Texture2D gradientTexture;

        private MessageBoxScreen.MsgBoxButtons buttons;

        #endregion

        #region Events


        public event EventHandler<PlayerIndexEventArgs> Accepted;


        public event EventHandler<PlayerIndexEventArgs> Cancelled;


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor using the given message and button layout.
        /// </summary>
        public MessageBoxScreen(string message, MsgBoxButtons buttons)
            : this(message, true, buttons)
        { }


        /// <summary>
        /// Constructor using the given message and button layout; the button captions
        /// follow the chosen layout.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText, MsgBoxButtons buttons)
        {
            // The trailing blank lines add to the measured text height, which leaves room inside
            // the background for the button row.
            this.message = message + "\n\n\n\n";
            this.buttons = buttons;

            // The Yes, No and YesNo layouts use Yes/No captions. Every other layout uses
            // OK/Cancel.
            switch (buttons)
            {
                case MsgBoxButtons.YesNo:
                case MsgBoxButtons.No:
                case MsgBoxButtons.Yes:
                    okButtonText = Resources.Yes;
                    cancelButtonText = Resources.No;
                    break;
                default:
                    okButtonText = Resources.Ok;
                    cancelButtonText = Resources.Cancel;
                    break;
            }

            // Marked as a pop-up. Draw dims whatever is drawn beneath it.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("Assets\\textures\\textbox");
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) )
            {
                // A select press on a layout with no OK option is ignored, and the box stays open.
                if (IncludeOk())
                {
                    // Raise the accepted event, then exit the message box.
                    if (Accepted != null)
                        Accepted(this, new PlayerIndexEventArgs(playerIndex, false));

                    ExitScreen();
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // A cancel press on a layout with no Cancel option is ignored in the same way.
                if (IncludeCancel())
                {
                    // Raise the cancelled event, then exit the message box.
                    if (Cancelled != null)
                        Cancelled(this, new PlayerIndexEventArgs(playerIndex, false));

                    ExitScreen();
                }
            }
            else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) && Guide.IsTrialMode)
            {
                // X does nothing outside trial mode or without a controlling player. If that
                // player cannot buy, a one-pane online sign-in is shown and the box stays open.
                if (ControllingPlayer != null && ControllingPlayer.Value.PlayerCanBuy())
                {
                    Guide.ShowMarketplace(ControllingPlayer.Value);
                    ExitScreen();
                }
                else if (ControllingPlayer != null)
                    Guide.ShowSignIn(1, true);
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the view.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // For a 1280x720 viewport and 400x200 text, the text starts at (440, 260).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // The background extends 32 px past the text on each side and 16 px above and below.
            // The example text gives a 464x232 box at (408, 244).
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                            (int)textPosition.Y - vPad,
                                                            (int)textSize.X + hPad * 2,
                                                            (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            // Draw the background rectangle.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            // Begin with SaveState restores the device render state at End, so 3D drawing on other
            // screens keeps its settings.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);

            // The A button sits 20 px in from the left edge, with its bottom 10 px above the
            // bottom edge.
            Vector2 buttonPosition = new Vector2(backgroundRectangle.X + BUTTONADJUST + BUTTONADJUST, backgroundRectangle.Y + backgroundRectangle.Height - ScreenManager.SmallA.Height - BUTTONADJUST);

            if (IncludeOk())
            {
                ButtonHelper.Draw(ScreenManager.SmallA, okButtonText, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Right, buttonPosition, ScreenManager.Font, Color.White);
            }

            // The B button's caption is drawn to its left. The button is set in from the right
            // edge by the width of the No caption, so the caption stays inside the box.
            Vector2 buttonPositionTwo = (new Vector2(backgroundRectangle.X + backgroundRectangle.Width - ScreenManager.SmallB.Width - ScreenManager.Font.MeasureString(Resources.No).X + 10, backgroundRectangle.Y + backgroundRectangle.Height - ScreenManager.SmallB.Height - BUTTONADJUST));

            if (IncludeCancel())
            {
                ButtonHelper.Draw(ScreenManager.SmallB, cancelButtonText, spriteBatch, ButtonHelper.TextAlignment.Middle, ButtonHelper.TextPosition.Left, buttonPositionTwo, ScreenManager.Font, Color.White);
            }

            if (Guide.IsTrialMode)
            {
                // The X button is centred horizontally with its caption above. It uses the B
                // button's height so it lines up on the same row.
                Vector2 buttonPositionThree = new Vector2(backgroundRectangle.X + backgroundRectangle.Width / 2 - ScreenManager.SmallX.Width / 2, backgroundRectangle.Y + backgroundRectangle.Height - ScreenManager.SmallB.Height - BUTTONADJUST);
                ButtonHelper.Draw(ScreenManager.SmallX, Resources.Buy, spriteBatch, ButtonHelper.TextAlignment.MiddleTop, ButtonHelper.TextPosition.Top, buttonPositionThree, ScreenManager.Font, Color.White);
            }

            spriteBatch.End();
        }


        /// <summary>
        /// Returns whether or not the usage of the given mode should include a cancel option or not.
        /// </summary>
        /// <returns>A boolean value.</returns>
        private bool IncludeCancel()
        {
            // Only these layouts accept a cancel press and draw the B button.
            switch (buttons)
            {
                case MsgBoxButtons.Cancel:
                case MsgBoxButtons.OkCancel:
                case MsgBoxButtons.No:
                case MsgBoxButtons.YesNo:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Returns whether or not the usage of the given mode should include the ok option or not.
        /// </summary>
        /// <returns>A boolean value.</returns>
        private bool IncludeOk()
        {
            // Only these layouts accept a select press and draw the A button.
            switch (buttons)
            {
                case MsgBoxButtons.Ok:
                case MsgBoxButtons.OkCancel:
                case MsgBoxButtons.Yes:
                case MsgBoxButtons.YesNo:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Various different layouts for the messagebox.
        /// </summary>
        public enum MsgBoxButtons
        {
            Yes,
            No,
            YesNo,
            Ok,
            Cancel,
            OkCancel
        }


        #endregion
    }
}
