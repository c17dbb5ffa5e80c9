using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarQuiz
{
	/// <summary>
	/// One randomly generated avatar together with the target and texture it is drawn into each
	/// frame.
	/// </summary>
	public class CrowdAvatar
	{
		//Vector3 for the position of each avatar
		public Vector3 Position = Vector3.Zero;
		
		//Vector3 for the rotation of each avatar
		public Vector3 Rotation;
		
		//Assorted GamerServices objects for rendering each avatar
		public AvatarAnimation Animation;
		public AvatarDescription Description;
		public AvatarRenderer Renderer;
		public Texture2D RenderedTexture;
		public RenderTarget2D RenderTarget;
		public VertexDeclaration VertexDecl;
		
		//the minimum and maximum ticks for the duration of an animation
		private const int MINTICKS = 1000000;
		private const int MAXTICKS = 7500000;
		
		//the number generator for random things
		private Random random = new Random();
		
		/// <summary>
		/// This is a constructor for the CrowdAvatar
		/// </summary>
		/// <param name="graphics">a reference to the GraphicsDevice object</param>
		public CrowdAvatar(GraphicsDevice graphics)
		{
			PresentationParameters pp = graphics.PresentationParameters;
			// Sized to the back buffer; Audience.BuildAvatars later assigns a 256x144 target over
			// it.
			RenderTarget = new RenderTarget2D(graphics, pp.BackBufferWidth,
			                                          pp.BackBufferHeight, 1, graphics.DisplayMode.Format);	
		}
		
		/// <summary>
		/// set the current animation to a new animation, starting it
		/// at a randomly chosen point of its length
		/// </summary>
		public void SetAnimation(AvatarAnimation animation)
		{
			Animation = animation;
			// A random start offset keeps avatars with the same preset out of step. For a 3000 ms
			// animation the start falls between 0 and 2999 ms.
			TimeSpan length = TimeSpan.FromMilliseconds(random.Next((int)animation.Length.TotalMilliseconds));
	        animation.Update(length, true);
		}
	}
}
