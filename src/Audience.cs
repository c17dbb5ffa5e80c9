using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarQuiz
{
		/// <summary>
		/// A class that contains all the information and methods necessary to 
		/// draw an audience.
		/// </summary>
		public class Audience
		{
				private Model stands;
				private Model theatre;

				//the position of the stands in 3D space
				private Vector3 standsPosition = Vector3.Zero;

				//the position of the theatre in 3D space
				private Vector3 theatrePosition = Vector3.Zero;

				//the position of the camera in 3D space
				private Vector3 cameraPosition = new Vector3(0.2185824f, 4.34654f, 50f);

				//the position that the camera should be targeting
				private Vector3 cameraTarget = new Vector3(0, -10, 0);

				private float aspectRatio;
				private float modelRotation;

				//the number of unique avatars to choose from
				private const int NUMAVATARS = 15;

				//the number of columns of free space before it begins repeating
				//which avatars it chooses
				private const int GRIDWIDTH = 11;

				//the number of rows of free space before it begins repeating
				//which avatars it chooses
				private const int GRIDHEIGHT = 8;

				//how many times should an avatar be reused before being eligible to be 
				//reused again
				private const int REUSEAFTER = 7;

				//the maximum number of animations used for players who got correct answers
				private const int MAXHAPPYANIMATIONS = 3;

				//the maximum number of animations used for players who got incorrect answers
				private const int MAXSADANIMATIONS = 4;

				//the maximum number of animations used during the answering phase
				private const int MAXWAITINGANIMATIONS = 6;

				//the maximum number of animations used for the rest of the time
				private const int MAXJUSCHILLINANIMATIONS = 8;

				//how long should the same animation be played for, min and max
				private const int MINMILLISECONDS = 1000;
				private const int MAXMILLISECONDS = 7500;

				//instance of the Crowd class to use
				private Crowd crowd;

				private List<CrowdAvatar> avatars = new List<CrowdAvatar>();
				private List<AvatarReuse> avatarReuse = new List<AvatarReuse>();

				private BasicEffect be;

				//a simple random number generator
				private Random random = new Random();

				//the graphics device for rendering
				private GraphicsDevice graphics;

				//the number of times that it has updated
				private int updatePasses;

				//a public property to access the avatars
				public List<CrowdAvatar> Avatars
				{
						get {
								return avatars;
						}
				}

				//should the audience be visible at a given time
				public bool Active = true;

				/// <summary>
				/// A constructor for the class
				/// </summary>
				public Audience(GraphicsDevice graphics)
				{
						this.graphics = graphics;
				}

				/// <summary>
				/// Creates a crowd object, making a grid of quads and UVs that are used to draw the
				/// avatars into a 3D scene
				/// </summary>
				public void Initialize()
				{
						// Builds two seat grids totalling 187 quads: 92 in the left-hand block and
						// 95 in the right-hand block, each of 8 rows.
						crowd = new Crowd(graphics);
						int count;
			
						//make 15 avatar reuse spaces 
						for (count = 0; count < NUMAVATARS; count++) {
								avatarReuse.Add(new AvatarReuse());
						}

						//set the initial starting points for the quads
						float y = 0.8f;
						float z = 0.5f;
						float x;

						//build the quads for the theater background
						for (int j = 0; j < GRIDHEIGHT; j++) {
								// Each row starts 0.05 further left, so the left-hand block widens
								// outward as it descends.
								x = -3.05f - (j * 0.05f);
								// Integer division adds one seat every four rows: rows 0-3 get 11
								// quads and rows 4-7 get 12, 92 in total.
								for (int i = 0; i < (GRIDWIDTH + (j / 4)); i++) {
										// Every quad needs its own effect, because
										// RenderAvatarsToQuads sets a different texture on each
										// one.
										be = new BasicEffect(graphics, null);

										// Width 1.7777778 to height 1 is 16:9, the same shape as
										// the 256x144 targets the avatars are drawn into.
										crowd.AvatarQuads.Add(new Quad(
												new Vector3(x, y, z),
												Vector3.Backward,
												Vector3.Up,
												1.7777778f,
												1.0f,
												NextAvatar(),
												be));

										//space the quads apart by 0.25f
										x += 0.25f;
								}
								
								//gradually offset the quads from the base plane so that
								//they fit into the theater a bit better
								y -= 0.175f;
								z += 0.175f;
						}

						//reset the avatar reuse space counting
						avatarReuse = new List<AvatarReuse>();
			
						// A fresh set of reuse entries, so the right-hand block's picks don't
						// depend on the blocking left over from the left-hand block.
						for (count = 0; count < NUMAVATARS; count++) {
								avatarReuse.Add(new AvatarReuse());
						}


						//build the quads for the rest of the stands
						y = 0.8f;
						z = 0.5f;
						
						for (int j = 0; j < GRIDHEIGHT; j++) {
								// The right-hand block starts at x 0.5 and shifts only 0.01 to the
								// right per row.
								x = 0.5f + (j * 0.01f);
								// One extra seat every three rows: 11, 11, 11, 12, 12, 12, 13, 13,
								// giving 95 quads.
								for (int i = 0; i < (GRIDWIDTH + (j / 3)); i++) {
										be = new BasicEffect(graphics, null);

										crowd.AvatarQuads.Add(new Quad(
												new Vector3(x, y, z),
												Vector3.Backward,
												Vector3.Up,
												1.7777778f,
												1.0f,
												NextAvatar(),
												be));

										//space the quads apart by 0.25f
										x += 0.25f;
								}
								
								//gradually offset the quads from the base plane so that
								//they fit into the theater a bit better
								y -= 0.175f;
								z += 0.175f;
						}
				}

				/// <summary>
				/// Loads the models and sets the aspect ratio
				/// </summary>
				/// <param name="content">The content manager</param>
				public void LoadContent(ContentManager content)
				{
						//load models
						stands = content.Load<Model>(@"Assets\3DModels\audience_stands_SA");
						theatre = content.Load<Model>(@"Assets\3DModels\audience_theatre_v2");

						// Captured once here; DrawModel and the quad effects use this value rather
						// than reading the viewport each frame.
						aspectRatio = graphics.Viewport.AspectRatio;

						//Loading the avatars
						BuildAvatars();
				}

				/// <summary>
				/// Updates the animations of each of the avatars
				/// </summary>
				/// <param name="gameTime">Timing info</param>
				public void Update(GameTime gameTime)
				{
						updatePasses++;

						// While inactive the animations are not advanced, so they resume from
						// where they stopped.
						if (Active) {
								int i = 0;

								foreach (CrowdAvatar crowdAvatar in avatars) {
										// Passing true makes each animation loop when it reaches
										// its end.
										crowdAvatar.Animation.Update(gameTime.ElapsedGameTime, true);
										i++;
								}
						}
				}

				/// <summary>
				/// Draws the avatars into their quads and then draws the background quads in 3D
				/// </summary>
				/// <param name="gameTime">Timing info</param>
				public void Draw(GameTime gameTime)
				{
						if (Active) {
								// The render-target passes run before the back buffer is cleared
								// and drawn, so switching targets cannot wipe this frame's scene.
								RenderAvatarsToQuads();

								graphics.Clear(Color.CornflowerBlue);

								DrawModel(theatre, theatrePosition);
								DrawModel(stands, standsPosition);

								// Quads go last so they cover the models, and the alpha blending
								// turned on in RenderAvatarsToQuads is still on, letting the
								// theatre show through the transparent parts of each avatar image.
								RenderQuadsToScreen();
						}
				}

				/// <summary>
				/// This method uses a grid-style system to select avatars non-randomly, but
				/// without noticing their repetition or not having enough avatars for it to
				/// be noticeable. 
				/// </summary>
				private int NextAvatar()
				{
						//this is the default selection, which if there are any problems
						//will constantly return an avatar ID of 0
			
						int nextAvatar = 0;
			
						//loop for each position in the grid
						for (int j = 0; j < GRIDHEIGHT; j++) {
								// Each call makes 88 picks (8 x 11) and returns only the last, so
								// the reuse state moves on 88 steps between seats.
								for (int i = 0; i < GRIDWIDTH; i++) {
										//a check to see if the avatar selected has been used recently
				
										bool safeToUse = false;
				
										//while the avatar is not considered safe to use, select randomly,
										//check if it has been used recently, and if not
										while (!safeToUse) {
												//generate a random value within the total avatars range
												int newAvatar = random.Next(0, avatarReuse.Count);
					
												//if the selected avatar has not been used recently
												//set up the variables, reset its counter, and mark
												//it to not be used again
												if (avatarReuse[newAvatar].TimeToReuse) {
														// The picked entry is blocked, and the pass below
														// raises its count to 1 straight away, so it stays
														// blocked for the next 7 picks and is free again on
														// the 8th.
														avatarReuse[newAvatar].TimeToReuse = false;
														avatarReuse[newAvatar].ReuseCount = 0;
							
														nextAvatar = newAvatar;
														safeToUse = true;
												}
										}
				
										//for each avatar reuse count, if the avatar currently being
										//checked for isn't marked as safe to use, increment its counter.
										//Once above the threshold, reset its counter and mark it as safe
										//to use again. 
										for (int index = 0; index < avatarReuse.Count; index++) {
												if (!avatarReuse[index].TimeToReuse) {
														avatarReuse[index].ReuseCount++;
				
														// The count passes REUSEAFTER after 8 increments. At
														// most 7 entries are blocked when a pick is made,
														// leaving 8 of the 15 to choose from. REUSEAFTER
														// must stay below NUMAVATARS, or the retry loop
														// above could find nothing free.
														if (avatarReuse[index].ReuseCount > REUSEAFTER) {
																avatarReuse[index].ReuseCount = 0;
																avatarReuse[index].TimeToReuse = true;
														}
												}
										}
								}
						}
			
						return nextAvatar;
				}

				/// <summary>
				/// returns an avatar animation associated with a "waiting" state
				/// meaning that they're unsure of the right answer
				/// </summary>
				public AvatarAnimation SetWaitingAnimation()
				{
						AvatarAnimation animation;

						// random.Next(n) returns 0 to n-1, so each MAX constant must equal its
						// number of cases. The default branch is reached only if a constant is
						// raised without adding cases.
						switch (random.Next(MAXWAITINGANIMATIONS)) {
								case 0:
										animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleCheckNails);
										break;
                        case 1:
										animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleCheckHand);
										break;
                        case 2:
										animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleLookAround);
										break;
                        case 3:
										animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround);
										break;
                        case 4:
										animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight);
										break;
                        case 5:
										animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleShiftWeight);
										break;
                        default:
										animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleCheckNails);
										break;
						}

						return animation;
				}

				/// <summary>
				/// returns an avatar animation associated with players waiting for the
				/// results to be revealed
				/// </summary>
				public AvatarAnimation SetJusChillinAnimation()
				{
						AvatarAnimation animation;

						switch (random.Next(MAXJUSCHILLINANIMATIONS)) {
								case 0:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
										break;
                        case 1:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand1);
										break;
                        case 2:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand2);
										break;
                        case 3:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand3);
										break;
                        case 4:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand4);
										break;
                        case 5:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand5);
										break;
                        case 6:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand6);
										break;
                        case 7:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand7);
										break;
                        default:
										animation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
										break;
						}

						return animation;
				}

				/// <summary>
				/// Returns a happy avatar - either celebrating or applauding
				/// </summary>
				public AvatarAnimation SetHappyAnimation()
				{
						AvatarAnimation animation;

						// Cases 0 and 2 both pick Celebrate, so it comes up two times in three and
						// Clap one time in three.
						switch (random.Next(MAXHAPPYANIMATIONS)) {
								case 0:
										animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
										break;
								case 1:
										animation = new AvatarAnimation(AvatarAnimationPreset.Clap);
										break;
								case 2:
										animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
										break;
								default:
										animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
										break;
						}

						return animation;
				}

				/// <summary>
				/// Returns a sad avatar animation - either angry or crying
				/// </summary>
				public AvatarAnimation SetSadAnimation()
				{
						AvatarAnimation animation;

						switch (random.Next(MAXSADANIMATIONS)) {
								case 0:
										animation = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
										break;
								case 1:
										animation = new AvatarAnimation(AvatarAnimationPreset.FemaleAngry);
										break;
								case 2:
										animation = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
										break;
								case 3:
										animation = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
										break;
								default:
										animation = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
										break;
						}

						return animation;
				}

				/// <summary>
				/// Given numCorrect, the number of players who got it right, go through
				/// all of the avatars and split them up into correct sections and incorrect
				/// sections
				/// </summary>
				public void SetEmotions(int numCorrect, int numPlayers)
				{
						// numPlayers must be above zero. The avatars are split into equal
						// consecutive blocks, one per player; the first numCorrect blocks cheer
						// and the rest sulk. With 15 avatars and 4 players each block holds 3, and
						// avatars 12 to 14 keep their current animation. With more than 15 players
						// the block size is 0 and nothing changes.
						int gridIndex = avatars.Count / numPlayers;

						for (int i = 0; i < numPlayers; i++) {
								for (int j = 0; j < gridIndex; j++) {
										if (numCorrect > 0) {
												avatars[j + (i * gridIndex)].SetAnimation(SetHappyAnimation());
												continue;
										} else {
												avatars[j + (i * gridIndex)].SetAnimation(SetSadAnimation());
												continue;
										}
								}

								// Counting down per block means only the number of correct players
								// matters, not which players they were.
								numCorrect--;
						}
				}

				/// <summary>
				/// Methodology for building random creatures
				/// </summary>
				private void BuildAvatars()
				{
						for (int index = 0; index < NUMAVATARS; index++) {
								CrowdAvatar crowdAvatar = new CrowdAvatar(graphics);
								crowdAvatar.Description = AvatarDescription.CreateRandom();
								crowdAvatar.Renderer = new AvatarRenderer(crowdAvatar.Description);

								crowdAvatar.SetAnimation(SetJusChillinAnimation());

								// Half a turn about Y; only Rotation.Y reaches the renderer's
								// World matrix below.
								Vector3 rotation = new Vector3(0, MathHelper.ToRadians(180.0f), 0);

								crowdAvatar.Rotation = rotation;

								avatars.Add(crowdAvatar);
						}


						foreach (CrowdAvatar ca in avatars) {

								ca.Renderer.World = Matrix.CreateRotationY(ca.Rotation.Y);
								ca.Renderer.Projection = Matrix.CreatePerspectiveFieldOfView(
										MathHelper.ToRadians(45.0f), graphics.Viewport.AspectRatio ,0.01f, 200.0f);
								// Each avatar is viewed from 3 units out along Z, level at height
								// 1.
								ca.Renderer.View = Matrix.CreateLookAt(new Vector3(0, 1,3),
										new Vector3(0, 1,0), Vector3.Up);

								PresentationParameters pp = graphics.PresentationParameters;

								// 256x144 is 16:9, matching the quad proportions. This target
								// replaces the back-buffer-sized one made in the CrowdAvatar
								// constructor.
								ca.RenderTarget = new RenderTarget2D(graphics, 256, 144, 1,
										SurfaceFormat.Color, pp.MultiSampleType, pp.MultiSampleQuality);
						}

				}

				/// <summary>
				/// This is the important render that draws the avatars into the quads and applies
				/// the appropriate texture to their respective quads
				/// </summary>
				private void RenderAvatarsToQuads()
				{
						graphics.RenderState.AlphaBlendEnable = true;
						graphics.RenderState.SourceBlend = Blend.SourceAlpha;
						graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
						int currentAvatar = 0;

						foreach (CrowdAvatar ca in avatars) {
								graphics.SetRenderTarget(0, ca.RenderTarget);
								// Cleared to transparent so that only the avatar's own pixels
								// cover what lies behind its quad.
								graphics.Clear(Color.TransparentBlack);

								ca.Renderer.Draw(ca.Animation.BoneTransforms, ca.Animation.Expression);

								// The target must be unset before GetTexture can read what was
								// drawn into it.
								graphics.SetRenderTarget(0, null);
								// Every quad with this avatar's index shares this one texture, so
								// all of them show the same pose.
								ca.RenderedTexture = ca.RenderTarget.GetTexture();

								// Matching is by list position, and each avatar scans every quad:
								// 15 x 187 checks per frame.
								foreach (Quad quad in crowd.AvatarQuads) {
										if (currentAvatar == quad.AvatarIndex) {
												quad.BasicEffect.Texture = ca.RenderedTexture;
												quad.BasicEffect.TextureEnabled = true;
												quad.BasicEffect.World = Matrix.CreateScale(7);

												quad.BasicEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), 
														aspectRatio, 1, 10000);
						
												quad.BasicEffect.View = Matrix.CreateLookAt(new Vector3(0, 0, 50), Vector3.Zero, Vector3.Up);
										}
								}
								currentAvatar++;
						}
				}

				/// <summary>
				/// Renders the grid of quads with the textures overlaid on top of them
				/// </summary>
				private void RenderQuadsToScreen()
				{
						// Saved here and restored at the end, so drawing after this keeps its own
						// vertex layout.
						VertexDeclaration original = graphics.VertexDeclaration;

						graphics.VertexDeclaration = crowd.VertexDecl;

						foreach (Quad quad in crowd.AvatarQuads) {
								quad.BasicEffect.Begin();

								foreach (EffectPass pass in quad.BasicEffect.CurrentTechnique.Passes) {
										pass.Begin();
										// Each quad is 4 vertices and 2 triangles.
										graphics.DrawUserIndexedPrimitives
												(PrimitiveType.TriangleList, quad.Vertices, 0, 4, quad.Indexes, 0, 2);
										pass.End();
								}
						
								quad.BasicEffect.End();
						}
						graphics.VertexDeclaration = original;
				}

				/// <summary>
				/// Renders a model to the screen
				/// </summary>
				private void DrawModel(Model myModel, Vector3 position)
				{
						Matrix[] transforms = new Matrix[myModel.Bones.Count];

						// Absolute transforms place each mesh relative to the model root rather
						// than to its parent bone.
						myModel.CopyAbsoluteBoneTransformsTo(transforms);

						foreach (ModelMesh mesh in myModel.Meshes) {
								// The cast expects every mesh effect to be a BasicEffect; any
								// other effect type throws here.
								foreach (BasicEffect effect in mesh.Effects) {
										effect.EnableDefaultLighting();
										// Bone transform first, then rotation, then translation,
										// so the model turns about its own origin before it moves
										// to position.
										effect.World = transforms[mesh.ParentBone.Index] *
												Matrix.CreateRotationY(modelRotation) * Matrix.CreateTranslation(position);

										effect.View = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);

										effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45),
												aspectRatio, 1, 10000);
								}
								
								mesh.Draw();
						}
				}
		}
}
