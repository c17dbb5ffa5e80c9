// Stand-in for the XNA Framework 3.1 avatars (Microsoft.Xna.Framework.GamerServices): avatar descriptions,
// the avatar renderer and the preset animations. Nothing is drawn; an animation is a fixed-length clock
// with a skeleton of 71 bones at rest.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male
    }

    /// <summary>
    /// The preset animations the game plays.
    /// </summary>
    public enum AvatarAnimationPreset
    {
        Celebrate,
        Clap,
        FemaleAngry,
        FemaleCry,
        FemaleIdleCheckNails,
        FemaleIdleLookAround,
        FemaleIdleShiftWeight,
        FemaleYawn,
        MaleAngry,
        MaleConfused,
        MaleCry,
        MaleIdleCheckHand,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleYawn,
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Wave
    }

    /// <summary>
    /// The face an avatar pulls at one moment of an animation (always the neutral one here).
    /// </summary>
    public struct AvatarExpression
    {
    }

    /// <summary>
    /// The bytes that describe how an avatar looks. Any byte array is taken; the body type comes
    /// from the low bit of the first byte (set = female) and the height from the second byte.
    /// </summary>
    public class AvatarDescription
    {
        /// <summary>
        /// Size of the description blob made by CreateRandom.
        /// </summary>
        const int DescriptionSize = 1021;

        static readonly Random random = new Random();

        byte[] description;

        public AvatarDescription(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            description = (byte[])data.Clone();
        }

        /// <summary>
        /// A copy of the description bytes.
        /// </summary>
        public byte[] Description
        {
            get { return (byte[])description.Clone(); }
        }

        public AvatarBodyType BodyType
        {
            get
            {
                if (description.Length > 0 && (description[0] & 1) == 1)
                    return AvatarBodyType.Female;
                return AvatarBodyType.Male;
            }
        }

        /// <summary>
        /// Height of the avatar in metres, from 1.4 to 1.8.
        /// </summary>
        public float Height
        {
            get
            {
                int value = description.Length > 1 ? description[1] : 0;
                return 1.4f + 0.4f * value / 255.0f;
            }
        }

        /// <summary>
        /// A description of random bytes.
        /// </summary>
        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[DescriptionSize];
            lock (random)
            {
                random.NextBytes(data);
            }
            return new AvatarDescription(data);
        }
    }

    /// <summary>
    /// Draws an avatar; here it keeps its matrices and draws nothing.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        /// <summary>
        /// Number of bones in an avatar skeleton.
        /// </summary>
        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            if (avatarDescription == null)
                throw new ArgumentNullException("avatarDescription");
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        /// <summary>
        /// The avatar's model is ready at once.
        /// </summary>
        public bool IsLoaded
        {
            get { return true; }
        }

        public bool IsDisposed { get; private set; }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("AvatarRenderer");
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// A preset animation: a clock running over a fixed length, looping or stopping at the end.
    /// </summary>
    public class AvatarAnimation
    {
        static readonly TimeSpan length = TimeSpan.FromSeconds(3);
        static readonly ReadOnlyCollection<Matrix> restPose = RestPose();

        TimeSpan currentPosition = TimeSpan.Zero;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
        }

        /// <summary>
        /// Every preset lasts three seconds.
        /// </summary>
        public TimeSpan Length
        {
            get { return length; }
        }

        /// <summary>
        /// The 71 bone transforms at the current position (the rest pose).
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return restPose; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        /// <summary>
        /// Moves the position on; past the end it wraps round when looping, else it stays at the end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
            if (currentPosition >= length)
            {
                if (loop)
                    currentPosition = TimeSpan.FromTicks(currentPosition.Ticks % length.Ticks);
                else
                    currentPosition = length;
            }
        }

        internal static ReadOnlyCollection<Matrix> RestPose()
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            return new ReadOnlyCollection<Matrix>(bones);
        }
    }
}
