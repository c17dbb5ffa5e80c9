/*
 * Shows a camera operator on the quiz set by pairing an avatar with a TV camera model. LoadContent
 * must run before Update or Draw, because it sets the avatar's Description and Renderer and loads
 * the camera model they use. Update only advances the avatar, while Draw renders the camera model
 * with the caller's view and aspect ratio and then the avatar.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    public class CameraDude
    {
        public AvatarDude Avatar = new AvatarDude("ShowHost", Vector3.Zero);
        public Object3D Camera = new Object3D();


        public void LoadContent(ContentManager content, int randomNum)
        {
            int VariationOfAvatar = randomNum;

            // Values 0 to 8 each pick a different camera-operator description. Any other value,
            // negative ones included, falls back to the same description as 7.
            switch (VariationOfAvatar)
            {
                case 0:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManFrance());
                    break;
                case 1:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManGermany());
                    break;
                case 2:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManNetherlands());
                    break;
                case 3:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManDenmark());
                    break;
                case 4:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManItaly());
                    break;
                case 5:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManPortugal());
                    break;
                case 6:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManSpain());
                    break;
                case 7:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManSwitzerland());
                    break;
                case 8:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManEngland());
                    break;
                default:
                    Avatar.Description = new AvatarDescription(Avatar.GetCameraManSwitzerland());
                    break;
            }
            // The renderer is built from the description chosen above, so it has to follow the
            // switch.
            Avatar.Renderer = new AvatarRenderer(Avatar.Description);
            Camera.Model = content.Load<Model>("Assets\\3DModels\\tv_camera_v2");
        }

        public void Update(GameTime gameTime, Camera3D currentCamera, float aspectRatio, bool useAnimationBlending)
        {

            // The avatar is always updated with animation blending off.
            Avatar.Update(gameTime, currentCamera, aspectRatio, false);
        }

        public void Draw(GameTime gameTime, Camera3D currentCamera, float aspectRatio, bool useAnimationBlending)
        {
            DrawModel(Camera, currentCamera, aspectRatio);
            Avatar.Draw(gameTime, false);

        }
        #region Draw methods

        /// <summary>
        /// Each mesh is placed by its absolute bone transform, then the object's scale, Y rotation
        /// and position, in that order, since XNA multiplies row vectors left to right.
        /// </summary>
        private void DrawModel(Object3D theObject, Camera3D currentCamera, float aspectRatio)
        {
            Matrix[] boneTransforms = new Matrix[theObject.Model.Bones.Count];
            theObject.Model.CopyAbsoluteBoneTransformsTo(boneTransforms);
            foreach (ModelMesh currentMesh in theObject.Model.Meshes)
            {
                // Every effect is assumed to be a BasicEffect, and the foreach cast throws if a
                // mesh uses another effect type.
                foreach (BasicEffect currentEffect in currentMesh.Effects)
                {
                    currentEffect.EnableDefaultLighting();
                    currentEffect.World = boneTransforms[currentMesh.ParentBone.Index] *
                                            Matrix.CreateScale(theObject.Scale) * Matrix.CreateRotationY(theObject.Rotation) * Matrix.CreateTranslation(theObject.Position);

                    currentEffect.View = Matrix.CreateLookAt(currentCamera.Position, currentCamera.Target, currentCamera.Up);
                    // The projection uses a 45-degree field of view with near and far planes at 1
                    // and 10000 units, so geometry outside that depth range is clipped.
                    currentEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio,
                        1, 10000);
                }
                currentMesh.Draw();
            }
        }


        #endregion

    }
}
