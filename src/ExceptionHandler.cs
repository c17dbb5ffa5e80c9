/*
 * Runs as a separate Game that shows one caught exception full screen and offers two actions:
 * press B on any of the four gamepads to exit, or press A to open the Guide's compose-message
 * dialog prefilled with the error. Each frame, Update polls the pads. An A press stores the pad in
 * pIndex, then CheckComms sets showCannotSend, then SendMessage reuses pIndex. Draw rebuilds and
 * lays out all the text every frame, reading the stored exception and the showCannotSend flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;


namespace AvatarQuiz
{
    /// <summary>
    /// Exception handler for Xbox 360,
    /// Call this class in the event of an exception one of your screens requiring the game to be closed
    /// For example a HTTP web timeout.
    /// </summary>
    public class ExceptionHandler : Game
    {
        #region Fields
        /// <summary>
        /// Passed as the width argument to every Text.WrapUsingEsc call, so all wrapped blocks
        /// share one width.
        /// </summary>
        const int TEXTWRAP = 125;
        SpriteBatch spriteBatch;
        SpriteFont font;
        /// <summary>
        /// Set once by the constructor; Draw and SendMessage both read it.
        /// </summary>
        readonly Exception exception;
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Holds the pad that most recently pressed A; CheckComms and SendMessage read it rather
        /// than taking a parameter.
        /// </summary>
        PlayerIndex pIndex;
        /// <summary>
        /// Written only by CheckComms and read by Draw, so the warning stays on screen until a
        /// later A press clears it.
        /// </summary>
        bool showCannotSend;
        Texture2D blank;
        #endregion

        #region Initilisation

        /// <summary>
        /// ExceptionHandler constructor, snag exception and notify user
        /// </summary>
        /// <param name="exception"></param>
        public ExceptionHandler(Exception exception)
        {
            this.exception = exception;

            // The manager has to be created in the constructor, before the game starts, for a
            // graphics device to exist; the preferred back buffer is 1280 by 720.
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;


            // The asset paths in LoadContent are resolved relative to this folder.
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Loads graphics content.
        /// </summary>
        protected override void LoadContent()
        {     
            font = Content.Load<SpriteFont>(@"Assets\fonts\Calibri10");
            // Used as a plain fill: Draw stretches it over rectangles tinted red and black.
            blank = Content.Load<Texture2D>(@"Assets\textures\blank");
            spriteBatch = new SpriteBatch(GraphicsDevice);      
        }
        #endregion

        #region Update
        /// <summary>
        /// Check for exit
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Update(GameTime gameTime)
        {
            // The four pads are checked independently, so B on any of them exits.
            if (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed)
                Exit();

            if (GamePad.GetState(PlayerIndex.Two).Buttons.B == ButtonState.Pressed)
                Exit();

            if (GamePad.GetState(PlayerIndex.Three).Buttons.B == ButtonState.Pressed)
                Exit();

            if (GamePad.GetState(PlayerIndex.Four).Buttons.B == ButtonState.Pressed)
                Exit();

            // A polled button stays Pressed on every frame it is held, so this branch repeats each
            // frame; SendMessage's Guide.IsVisible check keeps the dialog from being reopened. If
            // several pads hold A in the same frame, they are handled in order and pIndex ends on
            // the last one.
            if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.One;
                CheckComms();
                SendMessage();
            }

            if (GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.Two;
                CheckComms();
                SendMessage();
            }

            if (GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.Three;
                CheckComms();
                SendMessage();
            }

            if (GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed)
            {
                pIndex = PlayerIndex.Four;
                CheckComms();
                SendMessage();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Check whether the communications are allowed
        /// </summary>
        private void CheckComms()
        {
            // Only records the privilege for display; SendMessage queries the privilege again on
            // its own.
            if (PlayerExtensionMethods.CommunicationsAllowed(pIndex) == GamerPrivilegeSetting.Blocked)
            {
                showCannotSend = true;
                return;
            }
            showCannotSend = false; 
        }                 
        #endregion

        #region Draw
        /// <summary>
        /// Draw the button presses
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);              // Black Background
            spriteBatch.Begin();

            // Draw Red Background to denote errors
            spriteBatch.Draw(blank, new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height), null, Color.Red);
            // Draw rectangle to show max size
            spriteBatch.Draw(blank, new Rectangle(graphics.GraphicsDevice.Viewport.TitleSafeArea.X, graphics.GraphicsDevice.Viewport.TitleSafeArea.Y, graphics.GraphicsDevice.Viewport.TitleSafeArea.Width, graphics.GraphicsDevice.Viewport.TitleSafeArea.Height), null, Color.Black);

            // Text starts 10 pixels in from the left edge of the title safe area.
            Vector2 textPos = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.X + 10, graphics.GraphicsDevice.Viewport.TitleSafeArea.Y);
            Color fontColor = Color.Yellow;	      

            // Level info.
            string levelString = "Oops - this isn't supposed to happen!!!!!\n\n";
            levelString += Text.WrapUsingEsc("Whilst we at Northwind Studio have tried our best to get rid of all the bugs in this game, one has obviously slipped through.\n\n", TEXTWRAP);

            levelString += "Please help us by either:\n";
            levelString += Text.WrapUsingEsc("* Pressing A to compose a message and send it to either of the following gamer tags PlayerAlpha1 or PlayerBeta2 \n", TEXTWRAP);
            levelString += "\n";
            levelString += Text.WrapUsingEsc("* Take a photo(s) of the error text on this screen and email us at bugs@northwind.example and attach the photo(s).  Please ensure that all text is readable.\n\n", TEXTWRAP);
            levelString += "\n";

            spriteBatch.DrawString(font, levelString, textPos, fontColor);     
            // Each block moves the pen down by its measured height, so a block with more wrapped
            // lines pushes everything below it further down.
            textPos.Y += font.MeasureString(levelString).Y;      // Hop down
            
            levelString = "Press A to Compose a message";               
            spriteBatch.DrawString(font, levelString, textPos, fontColor);    // Level string
            textPos.Y += font.MeasureString(levelString).Y;      // Hop down
            
            levelString = "Press B to Exit\n";                 
            spriteBatch.DrawString(font, levelString, textPos, fontColor);    // Level string
            textPos.Y += font.MeasureString(levelString).Y;      // Hop down

            levelString = Text.WrapUsingEsc(string.Format("Exception: {0}", exception.Message), TEXTWRAP);
            spriteBatch.DrawString(font, levelString, textPos, fontColor);    // Level string
            // Adding the height of "X" leaves one blank line between the exception sections.
            textPos.Y += (font.MeasureString(levelString).Y + font.MeasureString("X").Y);      // Hop down
            
            levelString = Text.WrapUsingEsc(string.Format("Stack Trace:\n{0}", exception.StackTrace), TEXTWRAP);
            spriteBatch.DrawString(font, levelString, textPos, fontColor);    // Level string
            textPos.Y += (font.MeasureString(levelString).Y + font.MeasureString("X").Y);      // Hop down
            
            // string.Format turns a null InnerException into an empty string, so only the header
            // line appears.
            levelString = Text.WrapUsingEsc(string.Format("Inner Exception:\n{0}", exception.InnerException), TEXTWRAP);
            spriteBatch.DrawString(font, levelString, textPos, fontColor);    // Level string

            if (showCannotSend)
            {
                // Puts the warning three times the height of the inner-exception block below where
                // that block starts.
                textPos.Y += font.MeasureString(levelString).Y * 3;      // Hop down
                levelString = "This Gamer cannot send message.  Please use a gamer that is able to send messages";               
                spriteBatch.DrawString(font, levelString, textPos, Color.Red);    // Level string
            }

            textPos.Y += font.MeasureString(levelString).Y;      // Hop down

            spriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion

        #region Helper Methods
        
        /// <summary>
        /// Allow a message describing the error to be composed and sent
        /// </summary>
        private void SendMessage()
        {
            // No signed-in gamer on the pad gives null, and the press is then ignored.
            if (Gamer.SignedInGamers[pIndex] != null) 
            {
                if (Guide.IsVisible)
                {
                    // Do nothing
                }
                else
                {
                    // Compose a message from the error
                    if (PlayerExtensionMethods.CommunicationsAllowed(pIndex) != GamerPrivilegeSetting.Blocked)
                    {
                        string msg = string.Format("{0} -- {1} ", exception.Message, exception.StackTrace);
                        // Caps the prefill at 200 characters, for example a 350-character text
                        // becomes its first 200 characters and an 80-character text is kept whole.
                        msg = msg.Substring(0, Math.Min(msg.Length, 200));

                        Guide.ShowComposeMessage(pIndex, msg, null); 
                    }
                    else
                    {
                        // Reached when communication is blocked; shows a warning box instead of
                        // the compose dialog.
                        PlayerExtensionMethods.ShowMessage(pIndex, Resources.NotLoggedInToLive, Resources.NotLoggedInToLiveMessage,  MessageBoxIcon.Warning);
                    }
                }
            }
        }
        #endregion
    }
}
