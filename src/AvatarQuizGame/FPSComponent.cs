/*
 * Shows an average frame rate on screen. Draw counts each rendered frame, and Update divides that
 * running count by total game time, so the figure is an average since start rather than a recent
 * rate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuizGame
{
    public class FPSComponent:DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        
        int frames;
        double framesPerSecond;
        public FPSComponent(Game game) : base(game)
        {
            
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = Game.Content.Load<SpriteFont>("Assets\\Fonts\\spritefonts\\GhastlyPanic16");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // For example, 300 frames over 10 seconds gives 30. With zero elapsed seconds this
            // double division yields NaN or infinity rather than throwing.
            this.framesPerSecond = frames / gameTime.TotalGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            frames++;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.DrawString(spriteFont, string.Format("{0} fps", System.Math.Round(this.framesPerSecond)), new Vector2(GraphicsDevice.Viewport.TitleSafeArea.Width, GraphicsDevice.Viewport.TitleSafeArea.Height), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
