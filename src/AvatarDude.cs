using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    /// <summary>
    /// One avatar in the studio: a contestant, an AI contestant, the host or a camera man. It
    /// holds the avatar's place, look and animation, and the contestant's answer and scores.
    /// </summary>
    public class AvatarDude
    {
        #region Constants

        /// <summary>
        /// The size in bytes of an avatar description.
        /// </summary>
        const int DESCRIPTIONSIZE = 1021;

        #endregion

        #region Fields

        public string GamerTag;

        public Vector3 Position;
        public Vector3 Rotation = Vector3.Zero;
        public float Scale = 1f;

        public AvatarDescription Description;
        public AvatarRenderer Renderer;

        /// <summary>
        /// Points banked so far.
        /// </summary>
        public int Score;

        /// <summary>
        /// Points the locked-in answer earns if it proves right.
        /// </summary>
        public int PotentialScore;

        /// <summary>
        /// The text of the locked-in answer, or "" while none is given.
        /// </summary>
        public string CurrentAnswer = "";

        public int CurrentStreakCount;
        public int NumCorrectAnswers;
        public int NumIncorrectAnswers;

        /// <summary>
        /// How many times the current animation has played through since this was last reset.
        /// </summary>
        public int AnimationIndex;

        /// <summary>
        /// An AI contestant answers this many seconds into the question.
        /// </summary>
        public float AnswerIn;

        /// <summary>
        /// An AI contestant's chance of answering right, in percent.
        /// </summary>
        public float AILevel;

        /// <summary>
        /// The model shown above the contestant (question mark, padlock, tick or cross), or null.
        /// </summary>
        public Model StatusModel;

        /// <summary>
        /// The model of the button the contestant pressed, shown when the question ends, or null.
        /// </summary>
        public Model ButtonModel;

        bool isAI;

        AvatarAnimation animation;
        AvatarBlendedAnimation blendedAnimation;

        /// <summary>
        /// Time into the current animation, used to count its play-throughs.
        /// </summary>
        TimeSpan animationTime = TimeSpan.Zero;

        Random random = new Random();

        #endregion

        #region Initialization

        /// <summary>
        /// An avatar whose Description and Renderer are set later.
        /// </summary>
        public AvatarDude(string name, Vector3 position)
        {
            GamerTag = name;
            Position = position;
        }

        public AvatarDude(string name, Vector3 position, AvatarDescription description)
            : this(name, position, description, false, 0f)
        {
        }

        public AvatarDude(string name, Vector3 position, AvatarDescription description, bool isAI, float aiLevel)
            : this(name, position)
        {
            Description = description;
            Renderer = new AvatarRenderer(description);
            this.isAI = isAI;
            AILevel = aiLevel;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Advances the current animation and places the avatar in front of the camera. With
        /// useBlending, a blend set by SetBlendedAnimation is played; otherwise the animation
        /// plays without it. AI contestants never blend.
        /// </summary>
        public void Update(GameTime gameTime, Camera3D camera, float aspectRatio, bool useBlending)
        {
            // An avatar never given an animation, such as a camera man, stands idle.
            if (animation == null)
            {
                SetNoBlendingAnimation(SetJusChillinAnimation());
            }

            if (useBlending && !isAI && blendedAnimation != null)
            {
                blendedAnimation.Update(gameTime.ElapsedGameTime, true);
            }
            else
            {
                animation.Update(gameTime.ElapsedGameTime, true);
            }

            // The animation loops, so each time its length passes it has played through once
            // more.
            animationTime += gameTime.ElapsedGameTime;
            if (animation.Length > TimeSpan.Zero)
            {
                while (animationTime >= animation.Length)
                {
                    animationTime -= animation.Length;
                    AnimationIndex++;
                }
            }

            // Scale, then turn about the avatar's own origin, then move into place.
            Renderer.World = Matrix.CreateScale(Scale) *
                             Matrix.CreateRotationY(Rotation.Y) *
                             Matrix.CreateRotationX(Rotation.X) *
                             Matrix.CreateRotationZ(Rotation.Z) *
                             Matrix.CreateTranslation(Position);

            Renderer.View = Matrix.CreateLookAt(camera.Position, camera.Target, camera.Up);

            // The same projection as the studio models, so the avatars sit among them.
            Renderer.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, 1f, 10000.0f);
        }

        /// <summary>
        /// Draws the avatar in its current pose: the blended one with useBlending, if a blend was
        /// set, otherwise the animation's own.
        /// </summary>
        public void Draw(GameTime gameTime, bool useBlending)
        {
            if (animation == null)
                return;

            if (useBlending && !isAI && blendedAnimation != null)
            {
                Renderer.Draw(blendedAnimation.BoneTransforms, animation.Expression);
            }
            else
            {
                Renderer.Draw(animation.BoneTransforms, animation.Expression);
            }
        }

        #endregion

        #region Animation

        /// <summary>
        /// Moves from the avatar's present pose into the blended animation's animation.
        /// </summary>
        public void SetBlendedAnimation(AvatarBlendedAnimation newAnimation)
        {
            IList<Matrix> currentPose = CurrentPose();

            if (currentPose != null)
            {
                newAnimation.BlendFrom(currentPose);
            }

            blendedAnimation = newAnimation;
            animation = newAnimation.Animation;
            animationTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Switches straight to the animation, with no blend.
        /// </summary>
        public void SetNoBlendingAnimation(AvatarAnimation newAnimation)
        {
            blendedAnimation = null;
            animation = newAnimation;
            animationTime = TimeSpan.Zero;
        }

        /// <summary>
        /// A celebrating or clapping animation, picked at random.
        /// </summary>
        public AvatarAnimation SetHappyAnimation()
        {
            switch (random.Next(2))
            {
                case 0:
                    return new AvatarAnimation(AvatarAnimationPreset.Celebrate);
                default:
                    return new AvatarAnimation(AvatarAnimationPreset.Clap);
            }
        }

        /// <summary>
        /// A crying or angry animation, picked at random.
        /// </summary>
        public AvatarAnimation SetSadAnimation()
        {
            switch (random.Next(2))
            {
                case 0:
                    return new AvatarAnimation(IsFemale() ? AvatarAnimationPreset.FemaleCry : AvatarAnimationPreset.MaleCry);
                default:
                    return new AvatarAnimation(IsFemale() ? AvatarAnimationPreset.FemaleAngry : AvatarAnimationPreset.MaleAngry);
            }
        }

        /// <summary>
        /// A fidgeting animation for waiting on the result, picked at random.
        /// </summary>
        public AvatarAnimation SetWaitingAnimation()
        {
            switch (random.Next(4))
            {
                case 0:
                    return new AvatarAnimation(IsFemale() ? AvatarAnimationPreset.FemaleIdleLookAround : AvatarAnimationPreset.MaleIdleLookAround);
                case 1:
                    return new AvatarAnimation(IsFemale() ? AvatarAnimationPreset.FemaleIdleCheckNails : AvatarAnimationPreset.MaleIdleCheckHand);
                case 2:
                    return new AvatarAnimation(IsFemale() ? AvatarAnimationPreset.FemaleIdleShiftWeight : AvatarAnimationPreset.MaleIdleShiftWeight);
                default:
                    return new AvatarAnimation(IsFemale() ? AvatarAnimationPreset.FemaleYawn : AvatarAnimationPreset.MaleYawn);
            }
        }

        /// <summary>
        /// One of the eight standing animations, picked at random.
        /// </summary>
        public AvatarAnimation SetJusChillinAnimation()
        {
            switch (random.Next(8))
            {
                case 0:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand0);
                case 1:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand1);
                case 2:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand2);
                case 3:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand3);
                case 4:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand4);
                case 5:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand5);
                case 6:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand6);
                default:
                    return new AvatarAnimation(AvatarAnimationPreset.Stand7);
            }
        }

        /// <summary>
        /// The pose the avatar shows now, or null before it has an animation.
        /// </summary>
        IList<Matrix> CurrentPose()
        {
            if (blendedAnimation != null)
                return blendedAnimation.BoneTransforms;

            if (animation != null)
                return animation.BoneTransforms;

            return null;
        }

        /// <summary>
        /// Animations with a male and a female form use the female one for a female body.
        /// </summary>
        bool IsFemale()
        {
            return Description != null && Description.BodyType == AvatarBodyType.Female;
        }

        #endregion

        #region Avatar Descriptions

        // Real avatar data is not available, so every outfit is a blank description of the
        // right size.

        public byte[] GetCameraManFrance()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManGermany()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManNetherlands()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManDenmark()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManItaly()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManPortugal()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManSpain()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManSwitzerland()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetCameraManEngland()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        public byte[] GetHostReferee()
        {
            return new byte[DESCRIPTIONSIZE];
        }

        #endregion
    }
}
