using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarQuiz
{
    /// <summary>
    /// Draws coloured points, lines and triangles given in screen pixels. Vertices are collected
    /// between Begin and End and drawn in one call at End.
    /// </summary>
    public class PrimitiveBatch
    {
        #region Fields

        GraphicsDevice device;
        VertexDeclaration vertexDeclaration;
        BasicEffect basicEffect;

        List<VertexPositionColor> vertices = new List<VertexPositionColor>();
        PrimitiveType primitiveType;

        #endregion

        #region Initialization

        public PrimitiveBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
            vertexDeclaration = new VertexDeclaration(device, VertexPositionColor.VertexElements);

            basicEffect = new BasicEffect(device, null);
            basicEffect.VertexColorEnabled = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts a batch of the given primitive type.
        /// </summary>
        public void Begin(PrimitiveType primitiveType)
        {
            this.primitiveType = primitiveType;
            vertices.Clear();
        }

        /// <summary>
        /// Adds a vertex at a screen position, in pixels from the top-left corner.
        /// </summary>
        public void AddVertex(Vector2 position, Color color)
        {
            vertices.Add(new VertexPositionColor(new Vector3(position.X, position.Y, 0), color));
        }

        /// <summary>
        /// Draws the vertices added since Begin.
        /// </summary>
        public void End()
        {
            int primitiveCount = PrimitiveCount(vertices.Count);

            if (primitiveCount <= 0)
                return;

            // Pixel coordinates: (0,0) is the top-left corner of the viewport and y grows
            // downward.
            basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, device.Viewport.Width, device.Viewport.Height, 0, 0, 1);

            VertexDeclaration original = device.VertexDeclaration;
            device.VertexDeclaration = vertexDeclaration;

            basicEffect.Begin();

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(primitiveType, vertices.ToArray(), 0, primitiveCount);
                pass.End();
            }

            basicEffect.End();

            device.VertexDeclaration = original;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The number of whole lines or triangles that the given vertices make; any other type
        /// counts one primitive per vertex.
        /// </summary>
        int PrimitiveCount(int vertexCount)
        {
            switch (primitiveType)
            {
                case PrimitiveType.LineList:
                    return vertexCount / 2;
                case PrimitiveType.TriangleList:
                    return vertexCount / 3;
                default:
                    return vertexCount;
            }
        }

        #endregion
    }
}
