using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace AvatarQuiz
{
    /// <summary>
    /// Additional functions that I'm adding for drawing and position
    /// These are all public
    /// </summary>
    public class DrawingHelper
    {
        /// <summary>
        /// Procudes a faded Color from a base color
        /// </summary>
        /// <param name="baseColor"></param>
        /// <param name="FadeValue"></param>
        /// <returns></returns>
        public static Color FadeColor(Color baseColor, float FadeValue)
        {
            // The fade value is cast straight to a byte and used as the alpha, so it is expected
            // in the 0 to 255 range. The RGB channels are kept from the base colour.
            Color workingColor = new Color(baseColor.R, baseColor.G, baseColor.B, (byte)FadeValue);

            return workingColor;
        }

        #region 3D Vectors

        /// <summary>
        /// Starts an object going around a circle
        /// </summary>
        /// <param name="starPos"></param>
        /// <param name="angle"></param>
        /// <param name="radius"></param>
        public void MoveInCircle(ref Vector2 starPos, ref float angle, int radius)
        {

            // Calculates the next position for the star
            starPos.X -= (float)(radius * Math.Cos(angle));
            starPos.Y += (float)(radius * Math.Sin(angle));
            // The angle is in radians and drops by 0.1 on each call. That makes about 63 calls (2π
            // / 0.1 ≈ 62.8) turn the step direction once round. The caller keeps the state through
            // the ref parameters.
            angle -= 0.1f;
        }        
        #endregion

        /// <summary>
        /// Draws text in 3D
        /// </summary>
        /// <param name="theText"></param>
        /// <param name="font"></param>
        /// <param name="spriteBatch"></param>
        /// <param name="position"></param>
        public static void Draw3DText(String theText, ref SpriteFont font, ref SpriteBatch spriteBatch, Vector2 position, Color fontColor)
        {
            // Draw the 3D text
            const int depthX = 20;
            const int depthY = 1;

            // Draw the outline
            // Black first
            Color blackColor = new Color(0, 0, 0, depthX);

            // There are depthX / 2 = 10 black passes at alpha 20. Each pass moves one pixel down
            // and right, so the overlapping copies build up a darker shadow.
            for (int i = 0; i < depthX / 2; i++)
            {
                spriteBatch.DrawString(font, theText, position, blackColor);
                position.X += depthY;
                position.Y += depthY;
            }

            // Back to gray
            Color grayedOutColor = Color.Gray;

            // Five gray passes continue the same diagonal.
            for (int i = 0; i < 5; i++)
            {
                spriteBatch.DrawString(font, theText, position, grayedOutColor);
                position.X += depthY;
                position.Y += depthY;
            }

            // The face is drawn last so it sits on top. It ends up 15 pixels right and down of the
            // given position (10 + 5). The position is passed by value, so the caller's vector
            // does not change.
            spriteBatch.DrawString(font, theText, position, fontColor);   // Actual Text
        }
    }
}
