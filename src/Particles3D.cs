/*
 * Spawns and moves short-lived 3D particles that share one model. ReleaseParticles adds particles
 * at a point, each with a random upward direction. Each Update ages them, removes expired ones and
 * applies gravity to the rest.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    public class Particles3D
    {
        private const float GRAVITY = 0.981f;

        private const float SPEED = 20f;

        private const float TERMINALVELOCITY = 5.4f;

        public List<Object3D> Models = new List<Object3D>();

        private Random random = new Random();

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            for (int i = 0; i < Models.Count; i++)
            {
                Models[i].Life -= elapsed;

                if (Models[i].Life <= 0)
                {
                    // Removing at i shifts the next particle into slot i, so i is stepped back
                    // before continuing.
                    Models.RemoveAt(i);
                    i--;
                    continue;
                }

                Models[i].Velocity.Y -= GRAVITY * elapsed;
                // Gravity lowers velocity Y by 0.981 per second, and Y is held within plus or
                // minus 5.4. Velocity is multiplied by Speed when moving the particle.
                Models[i].Velocity.Y = MathHelper.Clamp(Models[i].Velocity.Y, -TERMINALVELOCITY, TERMINALVELOCITY);
                Models[i].Position += Models[i].Velocity * Models[i].Speed * elapsed;
                Models[i].Alpha--;

            }
        }

        public void ReleaseParticles(int amount, Vector3 startPosition, Model model)
        {
            for (int i = 0; i < amount; i++)
            {
                Object3D newModel = new Object3D();

                newModel.Position = startPosition;
                newModel.Model = model;
                newModel.Rotation = (float)random.NextDouble();
                // Next(1, 2) only returns 1, so the scale is always 1/45, and Life is 1 or 2
                // seconds.
                newModel.Scale = (float)(random.Next(1, 2) / 45f);
                newModel.Velocity = RandomVector3();
                newModel.Life = random.Next(1, 3);
                newModel.Speed = SPEED;

                this.Models.Add(newModel);
            }
        }

        private Vector3 RandomVector3()
        {
            Vector3 v = Vector3.Zero;

            v.X = random.Next(-100, 100);
            // Y is at least 50 while X and Z fall in -100 to 99, so after normalising, the
            // direction is a unit vector that always points upward; with SPEED it starts at 20
            // units per second.
            v.Y = random.Next(50, 100);
            v.Z = random.Next(-100, 100);
            v.Normalize();
            return v;
        }
    }

    public class Object3D
    {
        public Model Model;
        public Vector3 Position = Vector3.Zero;
        public float Rotation;
        public float Scale = 1f;
        public float Speed = 1f;
        public Vector3 Velocity;
        public float Life = 1f;
        public byte Alpha = 255;
    }
}
