/*
 * Holds the state of one falling ticker-tape piece: frame index and timer, drift, colour,
 * position, rotation, spin rate, scale, frame rate and fall speed, all public fields that
 * AnimatedModels changes.
 */
using Microsoft.Xna.Framework;

namespace AvatarQuiz
{
    public class ModelEntity
	{
        public int CurrentIndex;
        public float ElapsedTime;
        public float XAxisFloatOffset;
        public TickerTapeColor TapeColor;

        public Vector3 CurrentPosition = Vector3.Zero;
        public Vector3 CurrentRotation = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public float Scale = 1;
        public float FPS = 1;
        public float MyGravity = 9.81f;

        public enum TickerTapeColor
        {
            White,
            Green,
            Pink,
            Yellow
        }
    }
}
