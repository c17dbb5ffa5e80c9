/*
 * Draws a button texture at a position and places a caption beside it. The caption's spot is
 * worked out in two passes: TextPosition picks a side of the button, then TextAlignment overrides
 * X, Y or both. The button is scaled, but the caption is drawn at font size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    public static class ButtonHelper
    {
        public enum TextPosition
        {
            Right,
            Left,
            Top,
            Bottom
        }

        public enum TextAlignment
        {
            Right,
            Left,
            Middle,
            MiddleTop
        }

        /// <summary>
        /// Draws at scale 1 by delegating to the full overload.
        /// </summary>
        public static void Draw(Texture2D buttonTexture, string buttonText, 
            SpriteBatch spriteBatch, TextAlignment txtAlignment, TextPosition txtPosition, 
            Vector2 drawPosition, SpriteFont spriteFont, Color textColor)
        {
            Draw(buttonTexture, buttonText, spriteBatch, txtAlignment, txtPosition, drawPosition, spriteFont, textColor, 1f);
        }

        public static void Draw(Texture2D buttonTexture, string buttonText, SpriteBatch spriteBatch, TextAlignment txtAlignment, TextPosition txtPosition, Vector2 drawPosition, SpriteFont spriteFont, Color textColor, float scale)
        {
            Vector2 vector2 = drawPosition;
            TextPosition textPosition = txtPosition;
            switch (textPosition)
            {
                case TextPosition.Right:
                    {
                        // Right puts the caption just past the scaled button's right edge. Left
                        // ends the caption at the button's left edge, using the caption's measured
                        // width.
                        vector2 = new Vector2(drawPosition.X + buttonTexture.Width * scale, drawPosition.Y);
                        break;
                    }
                case TextPosition.Left:
                    {
                        vector2 = new Vector2(drawPosition.X - spriteFont.MeasureString(buttonText).X, drawPosition.Y);
                        break;
                    }
                case TextPosition.Top:
                    {
                        // Top lifts the caption by half the scaled button height plus half its own
                        // height. With Middle alignment the net Y is drawPosition.Y minus the
                        // caption height, so for a 40 px button and 20 px text: -20 - 10 + 10 =
                        // -20.
                        vector2 = new Vector2(drawPosition.X, drawPosition.Y - (buttonTexture.Height * scale) / 2f - spriteFont.MeasureString(buttonText).Y / 2f);
                        break;
                    }
                case TextPosition.Bottom:
                    {
                        vector2 = new Vector2(drawPosition.X, drawPosition.Y + buttonTexture.Height * scale);
                        break;
                    }
            }
            TextAlignment textAlignment = txtAlignment;
            switch (textAlignment)
            {
                case TextAlignment.Right:
                    {
                        // Right alignment measures from drawPosition, not from the first pass, so
                        // its X ignores TextPosition and the caption ends one scaled button width
                        // left of the button.
                        vector2 = new Vector2(drawPosition.X - buttonTexture.Width * scale - spriteFont.MeasureString(buttonText).X, vector2.Y);
                        break;
                    }
                case TextAlignment.Left:
                    {
                        vector2 = new Vector2(drawPosition.X, vector2.Y);
                        break;
                    }
                case TextAlignment.Middle:
                    {
                        // Middle keeps X and centres the caption vertically on the button: for a
                        // 40 px button and 20 px text, Y moves down 10.
                        vector2 = new Vector2(vector2.X, vector2.Y + (buttonTexture.Height * scale - spriteFont.MeasureString(buttonText).Y) / 2f);
                        break;
                    }
                case TextAlignment.MiddleTop:
                    {
                        // Centres the caption over the scaled button. For a 40 px wide button at
                        // scale 1 and a 60 px caption, X moves by -30 + 20 = -10.
                        vector2 = new Vector2(vector2.X - spriteFont.MeasureString(buttonText).X / 2f + buttonTexture.Width * scale / 2, vector2.Y + (buttonTexture.Height * scale - spriteFont.MeasureString(buttonText).Y) / 2f);
                        break;
                    }
            }
            // The button is drawn untinted at the given scale; the caption uses textColor and no
            // scale.
            spriteBatch.Draw(buttonTexture, drawPosition, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(spriteFont, buttonText, vector2, textColor);
        }
    }
}
