/*
 * Holds a position-normal-texture vertex declaration created for the given graphics device,
 * together with a list of Quad objects for avatars.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    public class Crowd
    {
        public VertexDeclaration VertexDecl;
        public List<Quad> AvatarQuads = new List<Quad>();

        public Crowd(GraphicsDevice graphics)
        {
            VertexDecl = new VertexDeclaration(graphics, VertexPositionNormalTexture.VertexElements);
        }
    }
}
