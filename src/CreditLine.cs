/*
 * Holds one line of credits text and where it is drawn.
 */
using Microsoft.Xna.Framework;

namespace AvatarQuiz
{
    public class CreditLine
    {
        public string Text;
        public Vector2 Position;
    }

}
