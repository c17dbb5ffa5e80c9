/*
 * Holds the position, target, up vector and name of a 3D camera.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace AvatarQuiz
{
    public class Camera3D
    {
        #region Fields
        public Vector3 Position;
        public Vector3 Target;
        public Vector3 Up = Vector3.Up;
        public string Name;
        #endregion
    };
}
