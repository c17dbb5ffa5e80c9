/*
 * Draws a full-screen menu background under other screens. When content loads, one of two
 * background textures is picked at random. Update reports the screen as never covered, so it keeps
 * updating its transitions while other screens are on top. Draw stretches the texture over the
 * whole viewport and tints it grey by TransitionAlpha, so it fades in from black and out to black.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace AvatarQuiz
{
    class BackgroundScreen : GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The ContentManager is made only once, even if LoadContent runs again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            Random Select = new Random();
            // Next(2) returns 0 or 1, so only the first two cases can run.
            int Background = Select.Next(2);
            switch (Background)
            {
                case 0:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_1");
                    break;
                case 1:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_2");
                    break;
                default:
                    backgroundTexture = content.Load<Texture2D>("Assets\\backgrounds\\menu_screen_1");
                    break;
            }

        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps this screen from transitioning off when
            // menus are drawn over it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            // Used for all three colour channels, so 0 draws black and 255 draws the texture
            // unchanged.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            spriteBatch.End();
        }
    }
}
