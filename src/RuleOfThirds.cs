#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AvatarQuiz
{
    /// <summary>
    /// The rule of thirds.
    /// Informal guideline that one should imagine the frame divided into a grid of nine equal parts by two equally-spaced horizontal lines and two equally-spaced vertical lines. According to this rule, the four points defined by the intersections of these lines (three equally spaced lines on each axes) are strong focal points for visually appealing compositions. If an element is centered on one of these four intersections it will immediately draw the viewer’s eye unless something in the scene is more eye-catching.
    /// Ref: http://en.wikipedia.org/ and several blogs.
    /// </summary>
    public class RuleOfThirds
    {
        PrimitiveBatch primitiveBatch;

        public RuleOfThirds(GraphicsDevice graphics)
        {
            primitiveBatch= new PrimitiveBatch(graphics);
        }

        /// <summary>
        /// Draws two horizontal and two vertical red lines that split the area into thirds. Each
        /// pair of vertices forms one segment of the line list. For example, 1280x720 gives lines
        /// at y = 240 and 480 and at x ≈ 426.7 and 853.3.
        /// </summary>
        public void Draw(float totalWidth, float totalHeight)
        {
            float rowHeight = totalHeight / 3;
            float colWidth = totalWidth / 3;
            primitiveBatch.Begin(PrimitiveType.LineList);
            for (int i = 1; i < 3; i++)
            {
                primitiveBatch.AddVertex(new Vector2(0, rowHeight * i), Color.Red);
                primitiveBatch.AddVertex(new Vector2(totalWidth, rowHeight * i), Color.Red);
                primitiveBatch.AddVertex(new Vector2(colWidth * i, 0), Color.Red);
                primitiveBatch.AddVertex(new Vector2(colWidth * i, totalHeight), Color.Red);
            }
            primitiveBatch.End();
        }
    }
}
