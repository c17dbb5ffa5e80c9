/*
 * Animates a fixed-size population of ticker-tape pieces that fall through 3D space, each cycling
 * through five model frames in one of four colours. The constructor fills the population through
 * NewModelEntity, and LoadContent must fill the four frame arrays before Draw runs. IsRunning
 * gates both Update and Draw. Update advances each piece's frame, spin, fall and sideways drift,
 * then swaps any piece that drops below the end height for a fresh one at the top. Draw picks each
 * piece's model from its colour and frame index and renders it with that piece's transform.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    public class AnimatedModels
	{
        Random random;
        /// <summary>
        /// Each colour array holds five animation frames, indexed by ModelEntity.CurrentIndex;
        /// Update wraps that index using the white array's length, so all four arrays are kept the
        /// same size.
        /// </summary>
        Model[] whiteModels;
        Model[] greenModels;
        Model[] pinkModels;
        Model[] yellowModels;

        /// <summary>
        /// Pieces are replaced rather than dropped, so the list keeps the count passed to the
        /// constructor.
        /// </summary>
        List<ModelEntity> modelEntities = new List<ModelEntity>();

        const float MINSCALE = 0.01f;
        const float MAXSCALE = 0.05f;
        const float MINFPS = 4f;
        const float MAXFPS = 16f;
        const float MINGRAVITY = 2.5f;
        const float MAXGRAVITY = 5f;
        /// <summary>
        /// Scales the per-call spin and sideways drift; these steps are not multiplied by elapsed
        /// time, so they advance by a fixed amount each Update.
        /// </summary>
        const float MOVEMENTSPEED = 0.2f;
        const float STARTHEIGHT = 15.5f;
        /// <summary>
        /// A piece falls 20.4 units from start to end height; with MyGravity 4 that takes 5.1
        /// seconds.
        /// </summary>
        const float ENDHEIGHT = -4.9f;

        /// <summary>
        /// Must be set true for Update and Draw to do anything; while false, pieces neither move
        /// nor render.
        /// </summary>
        public bool IsRunning;

        public AnimatedModels(int numEntities)
        {
            whiteModels = new Model[5];
            greenModels = new Model[5];
            pinkModels = new Model[5];
            yellowModels = new Model[5];

            random = new Random();

            //Create all the Model Entities and add them to a list
            for (int i = 0; i < numEntities; i++)
            {
                modelEntities.Add(NewModelEntity());
            }
        }

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            for (int i = 0; i < 5; i++)
            {
                // Slot i is loaded from asset number i + 1, so slot 0 holds asset 1.
                whiteModels[i] = content.Load<Model>("Assets\\3DModels\\particles\\tickertape\\tickertape_" + (i + 1));
                greenModels[i] = content.Load<Model>("Assets\\3DModels\\particles\\tickertape\\tickertape_" + (i + 1) + "_green");
                pinkModels[i] = content.Load<Model>("Assets\\3DModels\\particles\\tickertape\\tickertape_" + (i + 1) + "_pink");
                yellowModels[i] = content.Load<Model>("Assets\\3DModels\\particles\\tickertape\\tickertape_" + (i + 1) + "_yellow");
            }
        }

        public void Update(GameTime gametime)
        {
            if (IsRunning)
            {
                float elapsedTime = (float)gametime.ElapsedGameTime.TotalSeconds;

                foreach (var modelEntity in modelEntities)
                {
                    modelEntity.ElapsedTime += elapsedTime;

                    // The frame period is 1/FPS, so at FPS 8 a frame lasts 0.125 s. Resetting
                    // ElapsedTime to zero drops any time past that period instead of carrying it
                    // over.
                    if (modelEntity.ElapsedTime > 1f / modelEntity.FPS)
                    {
                        modelEntity.CurrentIndex++;

                        if (modelEntity.CurrentIndex > whiteModels.Length - 1)
                            modelEntity.CurrentIndex = 0;

                        modelEntity.ElapsedTime = 0;
                    }

                    modelEntity.CurrentRotation += modelEntity.Rotation * MOVEMENTSPEED;
                    // Each piece falls at a constant speed of MyGravity units per second, not with
                    // acceleration.
                    modelEntity.CurrentPosition.Y -= modelEntity.MyGravity * elapsedTime;
                    modelEntity.CurrentPosition.X += modelEntity.XAxisFloatOffset * MOVEMENTSPEED;
                }

                //Check if Any Model is below the Ender Height
                for (int i = 0; i < modelEntities.Count; i++)
                {
                    if (modelEntities[i].CurrentPosition.Y < ENDHEIGHT)
                    {
                        modelEntities.RemoveAt(i);
                        // Removing at i shifts the next piece into slot i, so i is stepped back to
                        // check it. The replacement is appended with Y at STARTHEIGHT, so it is
                        // never removed in the same pass.
                        i--;
                        modelEntities.Add(NewModelEntity());
                    }
                }
            }
        }

        public void Draw(GameTime gametime, Matrix view, Matrix projection)
        {
            if (IsRunning)
            {
                foreach (ModelEntity modelEntity in modelEntities)
                {
                    Model currentModel = null;

                    switch (modelEntity.TapeColor)
                    {
                        case ModelEntity.TickerTapeColor.White:
                            currentModel = whiteModels[modelEntity.CurrentIndex];
                            break;
                        case ModelEntity.TickerTapeColor.Green:
                            currentModel = greenModels[modelEntity.CurrentIndex];
                            break;
                        case ModelEntity.TickerTapeColor.Pink:
                            currentModel = pinkModels[modelEntity.CurrentIndex];
                            break;
                        case ModelEntity.TickerTapeColor.Yellow:
                            currentModel = yellowModels[modelEntity.CurrentIndex];
                            break;
                    }

                    Matrix[] bones = new Matrix[currentModel.Bones.Count];

                    currentModel.CopyAbsoluteBoneTransformsTo(bones);

                    foreach (ModelMesh mesh in currentModel.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.EnableDefaultLighting();
                            // Order is scale, then rotate (yaw from Y, pitch from X, roll from Z),
                            // then translate, so the piece spins about its own origin before
                            // moving to its position.
                            effect.World = bones[mesh.ParentBone.Index] * Matrix.CreateScale(modelEntity.Scale) * Matrix.CreateFromYawPitchRoll(modelEntity.CurrentRotation.Y, modelEntity.CurrentRotation.X, modelEntity.CurrentRotation.Z) * Matrix.CreateTranslation(modelEntity.CurrentPosition);

                            effect.View = view;
                            effect.Projection = projection;
                        }

                        mesh.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Method to Create a new ModelEntity with all settings
        /// </summary>
        private ModelEntity NewModelEntity()
        {
            ModelEntity modelEntity = new ModelEntity();
            // Next(1, 6) gives 1 to 5, so the scale is 0.01, 0.02, 0.03, 0.04 or 0.05.
            modelEntity.Scale = (random.Next(1, 6) / 100f);
            // Next's upper bound is exclusive: gravity is 2.50 to 4.99, X is -5 to 4, Z is -15 to
            // 14 and FPS is 4.0 to 15.9.
            modelEntity.MyGravity = (random.Next(250, 500) / 100f);
            modelEntity.CurrentPosition.Y = STARTHEIGHT;
            modelEntity.CurrentPosition.X = random.Next(-5, 5);
            modelEntity.CurrentPosition.Z = random.Next(-15, 15);
            modelEntity.FPS = (random.Next(40, 160) / 10f);

            // A coin flip sets the drift direction. Its magnitude is below 0.5, giving under 0.1
            // units of sideways drift per Update after MOVEMENTSPEED.
            int XAxisFloatOffsetChosen = random.Next(2);

            switch (XAxisFloatOffsetChosen)
            {
                case 0:
                    modelEntity.XAxisFloatOffset = (float)random.NextDouble() / 2;
                    break;
                case 1:
                    modelEntity.XAxisFloatOffset = -(float)random.NextDouble() / 2;
                    break;
            }

            // Either tilts about X by -20 to 19 degrees and spins about Y, or tilts about Z by 45
            // to 134 degrees and spins about X; spin rates are below 1 before MOVEMENTSPEED.
            int rotationChosen = random.Next(2);

            switch (rotationChosen)
            {
                case 0:
                    modelEntity.CurrentRotation.X += MathHelper.ToRadians(random.Next(-20, 20));
                    modelEntity.Rotation.Y = (float)random.NextDouble();
                    break;
                case 1:
                    modelEntity.CurrentRotation.Z += MathHelper.ToRadians(random.Next(45, 135));
                    modelEntity.Rotation.X = (float)random.NextDouble();
                    break;
            }

            int tapeColorChosen = random.Next(4);

            switch (tapeColorChosen)
            {
                case 0:
                    modelEntity.TapeColor = ModelEntity.TickerTapeColor.White;
                    break;
                case 1:
                    modelEntity.TapeColor = ModelEntity.TickerTapeColor.Green;
                    break;
                case 2:
                    modelEntity.TapeColor = ModelEntity.TickerTapeColor.Pink;
                    break;
                case 3:
                    modelEntity.TapeColor = ModelEntity.TickerTapeColor.Yellow;
                    break;
            }

            return modelEntity;
        }
	}
}
