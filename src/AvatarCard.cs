/*
 * Renders one player's avatar, plus a spinning tick or cross model that shows whether the player
 * is ready, into a 295 by 166 offscreen texture that the caller can draw as a card.
 * AvatarDescription and AvatarRenderer must be assigned before Initialize runs. Initialize picks
 * the animation, sets up the camera, loads both status models and creates the render target.
 * Update then runs each frame: it advances the animation, redraws into the render target and
 * leaves the finished image in CurrentFrame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace AvatarQuiz
{
    class AvatarCard
    {
        private const int AVATARIMAGEWIDTH = 295;
        private const int AVATARIMAGEHEIGHT = 166;
        public AvatarDescription AvatarDescription;
        public AvatarRenderer AvatarRenderer;
        public AvatarAnimation AvatarAnimation;
        public RenderTarget2D RenderTarget;
        public PlayerIndex PlayerIndex;
        public Texture2D CurrentFrame;
        public AvatarAnimationPreset lastPreset;
        public string GamerTag;
        public Vector3 Rotation = Vector3.Zero;
        public Vector3 Position = Vector3.Zero;
        private Model tick;
        private Model cross;
        private Model status;
        private float statusYRotations;

        /// <summary>
        /// Initializes a new instance of the AvatarCard class.
        /// </summary>
        public AvatarCard()
        {
        }

        public void Initialize(GraphicsDevice graphics, ContentManager content)
        {
            // Picks the yawn preset that matches the avatar's body type and keeps it in
            // lastPreset.
            if ( AvatarDescription.BodyType == AvatarBodyType.Male)
		    {
                lastPreset = AvatarAnimationPreset.MaleYawn;
            }
            else
            {
                lastPreset = AvatarAnimationPreset.FemaleYawn;
            }
            AvatarAnimation = new AvatarAnimation(lastPreset);

            Rotation = new Vector3(0, MathHelper.ToRadians(180), 0);
            AvatarRenderer.World =	Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateScale(1.4f);
			
            AvatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView( MathHelper.ToRadians(45), graphics.Viewport.AspectRatio, 0.01f, 200);
		    float cameraHeight = 1.2f;
		    // The camera sits 3 units along Z at height 1.2 and looks level toward the Y axis at
		    // that same height.
		    AvatarRenderer.View = Matrix.CreateLookAt(	new Vector3(0, cameraHeight, 3), new Vector3(0, cameraHeight, 0), Vector3.Up);

            tick = content.Load<Model>("Assets\\3DModels\\status\\tick");
            cross = content.Load<Model>("Assets\\3DModels\\status\\cross");
            // status starts as the cross, and Update replaces it every frame according to the
            // ready flag.
            status = cross;
 
            PresentationParameters pp = graphics.PresentationParameters;
            // The render target copies the back buffer's multisample settings and has a single mip
            // level.
            RenderTarget = new RenderTarget2D(graphics, AVATARIMAGEWIDTH, AVATARIMAGEHEIGHT,1, SurfaceFormat.Color, pp.MultiSampleType, pp.MultiSampleQuality);
        }

        public void Update(GameTime gameTime, GraphicsDevice graphics, bool ready, SpriteBatch spriteBatch, SpriteFont font)
		{
			// The true argument makes the animation loop when it reaches its end.
			AvatarAnimation.Update(gameTime.ElapsedGameTime,true);
            // need rendertarget so avatar can be displayed on the screen
		    graphics.RenderState.AlphaBlendEnable = true;
			graphics.RenderState.SourceBlend = Blend.SourceAlpha;
			graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
			
			// Everything drawn until the target is unset goes into RenderTarget. Clearing to
			// transparent black leaves the card's background see-through when it is alpha-blended
			// over the screen.
			graphics.SetRenderTarget(0,RenderTarget);
			graphics.Clear(Color.TransparentBlack);
			
			AvatarRenderer.Draw(AvatarAnimation.BoneTransforms, AvatarAnimation.Expression);

            spriteBatch.Begin(  SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);

            string tag = GamerTag;
            if (ready)
            {
                tag += " Ready";
            }
            else
            {
                tag += " Not Ready";
            }
            spriteBatch.End();

            // The model turns 0.02 radians on each Update call, so at 60 calls per second it turns
            // about 1.2 radians per second.
            statusYRotations += 0.02f;

            if (ready)
            {
                status = tick;
            }
            else
            {
                status = cross;
            }


            Matrix[] boneTransforms = new Matrix[status.Bones.Count];
            status.CopyAbsoluteBoneTransformsTo(boneTransforms); // store current pose
            foreach (ModelMesh mesh in status.Meshes)
            {
                foreach( BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // The scale comes last, so it also shrinks the translation. (25, 70, 10) times
                    // 0.025 places the model at (0.625, 1.75, 0.25), and the earlier Y rotation
                    // spins it about its own vertical axis.
                    effect.World = boneTransforms[mesh.ParentBone.Index] *
                                    Matrix.CreateRotationY(statusYRotations) *
                                    Matrix.CreateTranslation(new Vector3(25, 70, 10)) *
                                    Matrix.CreateScale(0.025f);
                    effect.View = AvatarRenderer.View;
                    effect.Projection = AvatarRenderer.Projection;
                }
                mesh.Draw();
            }
			// Stop rendering to the RenderTarget
            graphics.SetRenderTarget(0, null);
			// The texture is read only after the target is unset, because XNA resolves a render
			// target's contents when rendering switches away from it.
			CurrentFrame = RenderTarget.GetTexture();
		}   
       
    }

   
}
