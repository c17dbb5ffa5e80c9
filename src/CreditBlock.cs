using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    public class CreditBlock {

        /// <summary>
        /// Added to the base speed on every update; the caller sets it each frame.
        /// </summary>
        public float SpeedAdjust = 0;

        #region attributes

        /// <summary>
        /// Pixels moved per Update call, not scaled by elapsed time.
        /// </summary>
        public const float BASESCROLLSPEED = 0.5f;

        SpriteFont font = null;
        bool is3D = false;

        Vector2 startPosition = Vector2.Zero;
        Vector2 currentPosition = Vector2.Zero;

        public List<CreditLine> Lines = new List<CreditLine>();

        #endregion

        #region Properties

        /// <summary>
        /// Compares character counts, not drawn widths; ties keep the first line, and an empty list
        /// gives 0.
        /// </summary>
        public int LongestLineIndex
        {
            get
            {
                int retIndex = 0;
                int longestLength = 0;

                for (int i = 0; i < Lines.Count; i++)
                {
                    if (Lines[i].Text.Length > longestLength)
                    {
                        longestLength = Lines[i].Text.Length;
                        retIndex = i;
                    }
                }

                return retIndex;
            }
        }

        // Returns the total height (in pixels) of the credit block
        public float TotalHeight
        {
            get
            {
                float height = 0;

                foreach (CreditLine line in Lines)
                {
                    height += font.MeasureString(line.Text).Y / 1.5f;
                }

                return height * -1;
            }
        }

        #endregion

        // Constructor creates object and sets position
        public CreditBlock(SpriteFont font, Vector2 startPosition)
            : this(font, startPosition, false)
        {
        }

        public CreditBlock(SpriteFont font, Vector2 startPosition, bool is3D)
        {
            // Set up the object
            this.font = font;
            this.startPosition = startPosition;
            this.currentPosition = startPosition;
            this.is3D = is3D;
        }

        // Updates the credit block (this one has to scroll)
        public void Update(GameTime gameTime)
        {
            // Update the position of the credit block (SCROLL it)
            currentPosition.Y -= (BASESCROLLSPEED + SpeedAdjust);

            // If all lines have scrolled, put them back to start
            if (currentPosition.Y < TotalHeight)
            {
                currentPosition.Y = startPosition.Y;
            }

            // Update each line's position so that the whole block moves
            for (int i = 0; i < Lines.Count; i++)
            {
                // Store the line's X position (ensure it is centralised)
                Lines[i].Position.X = currentPosition.X + SetX(Lines[i]).X;

                // Single-line text measures to the font's line height, so the lines are spaced
                // evenly at two thirds of that height.
                Lines[i].Position.Y = currentPosition.Y +
                    ((font.MeasureString(Lines[i].Text).Y / 1.5f) * i);
            }
        }

        /// <summary>
        /// With deferred sorting, later draws land on top, so the yellow face covers the gray
        /// depth, which covers the black edge.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // For each line in the credit block...
            foreach (CreditLine line in Lines)
            {
                // Check if the credit block is 3D
                if (is3D)
                {
                    // Create a vector2 for the position of the 3D line
                    Vector2 lineVector = line.Position;

                    // Draw the front of the 3D string in Black
                    spriteBatch.DrawString(font, line.Text, lineVector, Color.Black);

                    // Draw the depth of the 3D string in Gray
                    for (int j = 0; j < 20; j++)
                    {
                        // Move the vector each time to make the Z Axis appear
                        lineVector -= new Vector2(0.1f, 0.1f);

                        // Draw the line at the new position
                        spriteBatch.DrawString(font, line.Text, lineVector, Color.Gray);
                    }

                    // Vector on step more for the yellow text
                    lineVector -= new Vector2(0.1f, 0.1f);

                    // Paint it yellow!
                    spriteBatch.DrawString(font, line.Text, lineVector, Color.Yellow);
                }

                // Else draw the line normally
                else
                {
                    spriteBatch.DrawString(font, line.Text, line.Position, Color.Yellow);
                }
            }
        }

        // Positions each line in the middle (x-axis)
        private Vector2 SetX(CreditLine line)
        {
            float difference = font.MeasureString(line.Text).X / 2f;

            return new Vector2(-difference, 0f);
        }

        // Convenient method for adding a new line.
        // Just pass a string to this method and it'll be
        // added as a new entry in the blocks entries list
        public void AddLine(String text)
        {
            // The line's position is only set on the next Update.
            CreditLine line = new CreditLine();

            line.Text = text;

            Lines.Add(line);
        }

    }
}
