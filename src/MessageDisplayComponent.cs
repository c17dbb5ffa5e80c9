using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    /// <summary>
    /// Shows short notifications (for example a gamer joining or leaving a session) for a few
    /// seconds in the title-safe area, over whatever screens are up. It registers itself as the
    /// IMessageDisplay service, so the loading screen's worker thread can keep drawing it too.
    /// </summary>
    class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        #region Fields

        /// <summary>
        /// How long each message stays on screen.
        /// </summary>
        static readonly TimeSpan MessageDuration = TimeSpan.FromSeconds(3);

        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// Messages on screen, oldest first. Locked, because the loading screen's worker thread
        /// updates and draws this component while the main thread may add messages.
        /// </summary>
        List<NotificationMessage> messages = new List<NotificationMessage>();
        object syncObject = new object();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the component and registers it as the IMessageDisplay service.
        /// </summary>
        public MessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }

        /// <summary>
        /// Loads the font the screen manager uses.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Assets\\fonts\\calibri24");
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Ages the messages and drops those whose time is up.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            lock (syncObject)
            {
                for (int i = messages.Count - 1; i >= 0; i--)
                {
                    messages[i].TimeLeft -= gameTime.ElapsedGameTime;

                    if (messages[i].TimeLeft <= TimeSpan.Zero)
                        messages.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Draws the messages stacked up from the bottom of the title-safe area, newest lowest.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            lock (syncObject)
            {
                if (messages.Count == 0)
                    return;

                Rectangle safeArea = GraphicsDevice.Viewport.TitleSafeArea;
                float lineHeight = font.MeasureString("X").Y;
                Vector2 position = new Vector2(safeArea.X, safeArea.Y + safeArea.Height - lineHeight * messages.Count);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                foreach (NotificationMessage message in messages)
                {
                    spriteBatch.DrawString(font, message.Text, position, Color.White);
                    position.Y += lineHeight;
                }

                spriteBatch.End();
            }
        }

        #endregion

        #region Implement IMessageDisplay

        /// <summary>
        /// Shows the message built from the format string and its parameters.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            string formattedMessage = string.Format(message, parameters);

            lock (syncObject)
            {
                messages.Add(new NotificationMessage(formattedMessage, MessageDuration));
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// One message and the time it has left on screen.
        /// </summary>
        class NotificationMessage
        {
            public string Text;
            public TimeSpan TimeLeft;

            public NotificationMessage(string text, TimeSpan timeLeft)
            {
                Text = text;
                TimeLeft = timeLeft;
            }
        }

        #endregion
    }
}
