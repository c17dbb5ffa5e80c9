using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    /// <summary>
    /// A flat rectangle of four vertices and two triangles, facing along its normal and textured
    /// edge to edge. Each crowd quad shows the rendered image of one avatar.
    /// </summary>
    public class Quad
    {
        #region Fields

        public VertexPositionNormalTexture[] Vertices;
        public short[] Indexes;

        /// <summary>
        /// The crowd avatar whose rendered image this quad shows.
        /// </summary>
        public int AvatarIndex;

        /// <summary>
        /// The effect this quad is drawn with. It carries the quad's own texture.
        /// </summary>
        public BasicEffect BasicEffect;

        #endregion

        #region Initialization

        /// <summary>
        /// Builds a width x height quad centred on origin, in the plane facing normal, with up
        /// pointing to its top edge.
        /// </summary>
        public Quad(Vector3 origin, Vector3 normal, Vector3 up, float width, float height, int avatarIndex, BasicEffect basicEffect)
        {
            AvatarIndex = avatarIndex;
            BasicEffect = basicEffect;

            // Seen from the side the normal points to, left is normal x up. For a normal of
            // Vector3.Backward and an up of Vector3.Up this is Vector3.Left.
            Vector3 left = Vector3.Cross(normal, up);
            Vector3 halfWidth = left * (width / 2);
            Vector3 halfHeight = up * (height / 2);

            Vector3 upperLeft = origin + halfHeight + halfWidth;
            Vector3 upperRight = origin + halfHeight - halfWidth;
            Vector3 lowerLeft = origin - halfHeight + halfWidth;
            Vector3 lowerRight = origin - halfHeight - halfWidth;

            // The texture's top-left corner (0,0) goes to the upper left and (1,1) to the lower
            // right, so the image is upright when viewed from the front.
            Vertices = new VertexPositionNormalTexture[4];
            Vertices[0] = new VertexPositionNormalTexture(upperLeft, normal, new Vector2(0, 0));
            Vertices[1] = new VertexPositionNormalTexture(upperRight, normal, new Vector2(1, 0));
            Vertices[2] = new VertexPositionNormalTexture(lowerLeft, normal, new Vector2(0, 1));
            Vertices[3] = new VertexPositionNormalTexture(lowerRight, normal, new Vector2(1, 1));

            // Both triangles wind clockwise seen from the front, so the default culling keeps
            // them.
            Indexes = new short[6];
            Indexes[0] = 0;
            Indexes[1] = 1;
            Indexes[2] = 2;
            Indexes[3] = 1;
            Indexes[4] = 3;
            Indexes[5] = 2;
        }

        #endregion
    }
}
