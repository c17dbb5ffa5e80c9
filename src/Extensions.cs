using System;
using Microsoft.Xna.Framework;
using System.Text.RegularExpressions;

namespace AvatarQuiz
{
    public static class Extensions
    {
        /// <summary>
        /// Only non-empty pieces between '\n' are counted, so "a\n\nb\n" gives 2. A '\r' left by
        /// "\r\n" makes a piece non-empty.
        /// </summary>
        public static int LineCount(this string theString)
        {
            string[] lines = theString.Split(new char[] { '\n' });
            int length = 0;
            foreach (string theLine in lines)
            {
                if (theLine.Length > 0)
                {
                    length++;
                }
            }
            return length;

        }
        /// <summary>
        /// Returns the lines of a string from startline
        /// </summary>
        /// <param name="theString">The string to extract lines from</param>
        /// <param name="startLine">The startline</param>
        /// <returns>Numlines from start</returns>
        public static string GetString(this string theString, int startLine, int numLines)
        {
            // Blank lines count as lines here, unlike in LineCount, so the two can disagree on
            // indexes.
            string[] lines = theString.Split(new char[] { '\n' });
            string sections = "";
            for (int i = 0; i < numLines; i++)
            {
                // Running past either end stops the copy instead of throwing, so a negative
                // startLine returns an empty string.
                if (startLine + i >= lines.Length || startLine + i < 0)
                {
                    break;
                }
                sections += lines[startLine + i] + "\n";
            }

            // Get rid of any non-ascii characters
            return Regex.Replace(sections, @"[^\u0000-\u007F]", string.Empty);
        }
        /// <summary>
        /// Gradually moves a point towards another point
        /// </summary>
        /// <param name="currentPosition">The current position</param>
        /// <param name="targetPosition">The point to go to</param>
        /// <returns>A Vector3 - should be the next position to move to</returns>
        public static Vector3 SmoothMove(this Vector3 currentPosition, Vector3 targetPosition)
        {
            // The step is one unit long, whatever the distance: (0,0,0) towards (10,0,0) gives
            // (1,0,0). A target one unit away or nearer is reached in this step.
            Vector3 moveDirection = targetPosition - currentPosition;
            if (moveDirection.Length() <= 1)
                return targetPosition;
            moveDirection.Normalize();
            currentPosition += moveDirection;
            return currentPosition;
        }
        /// <summary>
        /// Same one-unit step as the Vector3 version.
        /// </summary>
        public static Vector2 SmoothMove(this Vector2 currentPosition, Vector2 targetPosition)
        {
            Vector2 moveDirection = targetPosition - currentPosition;
            if (moveDirection.Length() <= 1)
                return targetPosition;
            moveDirection.Normalize();
            currentPosition += moveDirection;
            return currentPosition;
        }
    }
}
