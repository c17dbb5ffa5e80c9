using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarQuiz
{
    /// <summary>
    /// Plays an avatar animation, moving into it from the pose the avatar had before. For the
    /// first BLENDTIME seconds each bone is interpolated from its old transform to the one the
    /// new animation gives; after that the new animation plays on its own.
    /// </summary>
    public class AvatarBlendedAnimation
    {
        #region Constants

        /// <summary>
        /// Seconds taken to move from the old pose into the new animation.
        /// </summary>
        const float BLENDTIME = 0.25f;

        #endregion

        #region Fields

        AvatarAnimation animation;

        /// <summary>
        /// A copy of the pose blended from, or null when there is none to blend from.
        /// </summary>
        Matrix[] startPose;
        float blendElapsed;

        Matrix[] bones;
        ReadOnlyCollection<Matrix> boneTransforms;

        #endregion

        #region Properties

        /// <summary>
        /// The animation being moved into and then played.
        /// </summary>
        public AvatarAnimation Animation
        {
            get { return animation; }
        }

        /// <summary>
        /// The current pose, one transform per bone: blended while the blend lasts, the
        /// animation's own afterwards.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        #endregion

        #region Initialization

        public AvatarBlendedAnimation(AvatarAnimation animation)
        {
            this.animation = animation;

            IList<Matrix> pose = animation.BoneTransforms;
            bones = new Matrix[pose.Count];
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
            CopyAnimationPose();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the pose to blend from and restarts the blend. The pose is copied, so it may
        /// change afterwards.
        /// </summary>
        public void BlendFrom(IList<Matrix> pose)
        {
            startPose = new Matrix[pose.Count];
            pose.CopyTo(startPose, 0);
            blendElapsed = 0f;

            Blend();
        }

        /// <summary>
        /// Advances the animation and the blend by the elapsed time.
        /// </summary>
        public void Update(TimeSpan elapsedTime, bool loop)
        {
            animation.Update(elapsedTime, loop);

            if (startPose != null)
            {
                blendElapsed += (float)elapsedTime.TotalSeconds;

                if (blendElapsed >= BLENDTIME)
                {
                    // The blend is over and the old pose is no longer needed.
                    startPose = null;
                }
            }

            if (startPose != null)
            {
                Blend();
            }
            else
            {
                CopyAnimationPose();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Interpolates each bone from the start pose toward the animation by the share of the
        /// blend time elapsed. Bones missing from the start pose take the animation's transform.
        /// </summary>
        void Blend()
        {
            float amount = MathHelper.Clamp(blendElapsed / BLENDTIME, 0f, 1f);
            IList<Matrix> target = animation.BoneTransforms;

            for (int i = 0; i < bones.Length; i++)
            {
                if (i < startPose.Length)
                {
                    bones[i] = Matrix.Lerp(startPose[i], target[i], amount);
                }
                else
                {
                    bones[i] = target[i];
                }
            }
        }

        void CopyAnimationPose()
        {
            IList<Matrix> pose = animation.BoneTransforms;
            pose.CopyTo(bones, 0);
        }

        #endregion
    }
}
