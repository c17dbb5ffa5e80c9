using System.Text;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    /// <summary>
    /// Line breaking for text drawn with DrawString, which only breaks lines at '\n'.
    /// </summary>
    public static class Text
    {
        #region Public Methods

        /// <summary>
        /// Breaks the text between words so that no line measures wider than maxWidth in the
        /// given font. Line breaks already in the text are kept. A single word wider than maxWidth
        /// is left whole on a line of its own.
        /// </summary>
        public static string SplitText(string text, float maxWidth, SpriteFont font)
        {
            StringBuilder result = new StringBuilder();
            string[] lines = text.Split('\n');

            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    result.Append('\n');
                }

                string[] words = lines[i].Split(' ');
                string currentLine = "";

                foreach (string word in words)
                {
                    if (currentLine.Length == 0)
                    {
                        currentLine = word;
                    }
                    else if (font.MeasureString(currentLine + " " + word).X > maxWidth)
                    {
                        // The word does not fit, so the line so far is closed and the word starts
                        // the next one.
                        result.Append(currentLine);
                        result.Append('\n');
                        currentLine = word;
                    }
                    else
                    {
                        currentLine += " " + word;
                    }
                }

                result.Append(currentLine);
            }

            return result.ToString();
        }

        /// <summary>
        /// Breaks every line longer than maxChars characters with '\n', at the last space that
        /// keeps the line within maxChars, or at maxChars itself when the line has no such space.
        /// Line breaks already in the text are kept.
        /// </summary>
        public static string WrapUsingEsc(string text, int maxChars)
        {
            StringBuilder result = new StringBuilder();
            string[] lines = text.Split('\n');

            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    result.Append('\n');
                }

                string line = lines[i];

                while (line.Length > maxChars)
                {
                    // The space itself may sit just past the limit, because it is dropped at the
                    // break.
                    int breakAt = line.LastIndexOf(' ', maxChars);

                    if (breakAt > 0)
                    {
                        result.Append(line.Substring(0, breakAt));
                        line = line.Substring(breakAt + 1);
                    }
                    else
                    {
                        result.Append(line.Substring(0, maxChars));
                        line = line.Substring(maxChars);
                    }

                    result.Append('\n');
                }

                result.Append(line);
            }

            return result.ToString();
        }

        #endregion
    }
}
