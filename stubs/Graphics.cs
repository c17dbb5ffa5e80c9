// Stand-in for the XNA Framework 3.1 graphics API (Microsoft.Xna.Framework.Graphics): a 1280x720
// device, sprite batches, fonts, textures, render targets, models and effects, vertex types and
// render states. Nothing is rendered: values set are kept, and the text drawn through SpriteBatch
// is recorded by ScreenText, which prints each presented frame whose text changed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    #region Enums
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0
    }

    [Flags]
    public enum ClearOptions
    {
        Target = 1
    }

    public enum SurfaceFormat
    {
        Color = 1
    }

    public enum DepthFormat
    {
        Depth24Stencil8 = 48
    }

    public enum MultiSampleType
    {
        None = 0
    }

    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceAlpha = 16,
        InverseSourceAlpha = 32
    }

    public enum PrimitiveType
    {
        LineList = 2,
        TriangleList = 4
    }

    public enum VertexElementFormat
    {
        Vector2 = 1,
        Vector3 = 2,
        Color = 4
    }

    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        TextureCoordinate = 5,
        Color = 10
    }
    #endregion

    #region Device
    /// <summary>
    /// Rectangle of the render target that is drawn to.
    /// </summary>
    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public float AspectRatio
        {
            get { return Height == 0 ? 0f : (float)Width / (float)Height; }
        }

        /// <summary>
        /// The central 90%: 1280x720 gives (64,36,1152,648).
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get
            {
                int marginX = (int)(Width * 0.05f);
                int marginY = (int)(Height * 0.05f);
                return new Rectangle(X + marginX, Y + marginY, Width - 2 * marginX, Height - 2 * marginY);
            }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    public class DisplayMode
    {
        internal DisplayMode(SurfaceFormat format)
        {
            Format = format;
        }

        public SurfaceFormat Format { get; private set; }
    }

    /// <summary>
    /// Device render states; only kept.
    /// </summary>
    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
    }

    /// <summary>
    /// Base of everything made on a device.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        protected GraphicsResource(GraphicsDevice graphicsDevice)
        {
        }

        /// <summary>
        /// Does nothing in this stub, whereas in XNA disposing a graphics resource releases what it
        /// holds on the device.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The 1280x720 device. Present() hands the frame's recorded text to ScreenText.
    /// </summary>
    public class GraphicsDevice : IDisposable
    {
        private const int BackBufferWidth = 1280;
        private const int BackBufferHeight = 720;

        private readonly PresentationParameters presentationParameters = new PresentationParameters();
        private readonly DisplayMode displayMode = new DisplayMode(SurfaceFormat.Color);
        private readonly RenderState renderState = new RenderState();
        private Viewport viewport;
        private bool isDisposed;

        internal GraphicsDevice()
        {
            // The back buffer and viewport are fixed at 1280x720 in this stub, whereas an XNA
            // device takes these sizes from the presentation parameters it is created with.
            presentationParameters.BackBufferWidth = BackBufferWidth;
            presentationParameters.BackBufferHeight = BackBufferHeight;
            viewport.Width = BackBufferWidth;
            viewport.Height = BackBufferHeight;
            DepthStencilBuffer = new DepthStencilBuffer(this, BackBufferWidth, BackBufferHeight, DepthFormat.Depth24Stencil8, MultiSampleType.None, 0);
            renderState.SourceBlend = Blend.One;
            renderState.DestinationBlend = Blend.Zero;
        }

        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        public DisplayMode DisplayMode
        {
            get { return displayMode; }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Clears nothing here, while XNA fills the render target with the colour; the overload
        /// below is the same and also ignores depth and stencil.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        /// <summary>
        /// Ignored in this stub, so drawing never moves to the render target, unlike XNA, which
        /// sends later drawing into it.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }

        /// <summary>
        /// Draws nothing here, and neither does the indexed overload below, whereas XNA renders the
        /// primitives with the device's current vertex declaration and render states.
        /// </summary>
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
                                                 short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }

        /// <summary>
        /// Shows the frame: its text goes to ScreenText and is cleared for the next frame.
        /// </summary>
        public void Present()
        {
            // Nothing reaches a screen: this stub only ends ScreenText's frame, while XNA shows
            // the back buffer's contents.
            ScreenText.Present();
        }

        public void Dispose()
        {
            // Only sets the flag here, whereas the XNA device also releases its device resources.
            isDisposed = true;
        }
    }

    public class DepthStencilBuffer : IDisposable
    {
        /// <summary>
        /// Width, height and format are ignored here, whereas an XNA depth buffer keeps them and
        /// exposes them as properties.
        /// </summary>
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format,
                                  MultiSampleType multiSampleType, int multiSampleQuality)
        {
            MultiSampleType = multiSampleType;
            MultiSampleQuality = multiSampleQuality;
        }

        public MultiSampleType MultiSampleType { get; private set; }
        public int MultiSampleQuality { get; private set; }

        public void Dispose()
        {
        }
    }
    #endregion

    #region Textures
    /// <summary>
    /// A blank texture of a given size.
    /// </summary>
    public class Texture2D : GraphicsResource
    {
        private readonly int width;
        private readonly int height;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }
    }

    /// <summary>
    /// Render target; GetTexture gives its (blank) texture.
    /// </summary>
    public class RenderTarget2D : GraphicsResource
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : this(graphicsDevice, width, height, numberLevels, format, MultiSampleType.None, 0)
        {
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
                              MultiSampleType multiSampleType, int multiSampleQuality)
            : base(graphicsDevice)
        {
            Width = width;
            Height = height;
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Always the same blank texture made in the constructor, while XNA gives a texture holding
        /// what was drawn into the target.
        /// </summary>
        public Texture2D GetTexture()
        {
            return texture;
        }
    }
    #endregion

    #region Fonts and sprites
    /// <summary>
    /// Font metrics from its point size: every character is size/2 wide, and a line is size*1.2
    /// (rounded) high.
    /// </summary>
    public class SpriteFont
    {
        private readonly int size;

        internal SpriteFont(int size)
        {
            this.size = size;
            LineSpacing = (int)Math.Round(size * 1.2);
        }

        public int LineSpacing { get; set; }
        public float Spacing { get; set; }

        internal float CharacterWidth
        {
            get { return size / 2f; }
        }

        /// <summary>
        /// Width of the longest line, height of all lines ("a\nbb" is two lines).
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (text.Length == 0)
            {
                return Vector2.Zero;
            }
            // Every character is measured alike here, whereas XNA throws ArgumentException for a
            // character the font lacks when the font has no default character.
            string[] lines = text.Split('\n');
            float widest = 0f;
            foreach (string line in lines)
            {
                widest = Math.Max(widest, LineWidth(line));
            }
            return new Vector2(widest, lines.Length * LineSpacing);
        }

        /// <summary>
        /// Width of one line; a carriage return takes no room.
        /// </summary>
        internal float LineWidth(string line)
        {
            int characters = line.Replace("\r", string.Empty).Length;
            if (characters == 0)
            {
                return 0f;
            }
            return characters * CharacterWidth + (characters - 1) * Spacing;
        }
    }

    /// <summary>
    /// Draws nothing; DrawString records the text with ScreenText.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        #region Begin and End
        /// <summary>
        /// These Begin and End overloads do nothing and track no state, so calling Draw outside
        /// Begin/End, or Begin twice, raises no error here, unlike XNA, which throws
        /// InvalidOperationException.
        /// </summary>
        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }
        #endregion

        #region Draw
        /// <summary>
        /// Every Draw overload discards its texture and arguments, whereas XNA queues the sprite
        /// for drawing.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
                         Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }
        #endregion

        #region DrawString
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            // Instead of drawing glyphs, the text goes to ScreenText at unit scale, and unlike XNA
            // no character is rejected for being missing from the font.
            ScreenText.Record(spriteFont, text, position, color, Vector2.One);
        }
        #endregion
    }

    /// <summary>
    /// The text drawn in each frame. Every line of a drawn string becomes a piece on its screen
    /// row (its top Y rounded). At Present the rows are put together top to bottom: the pieces of
    /// a row left to right, a piece that starts where the one before ends (same colour) joined
    /// directly and others three spaces apart, with the colour named after any run not drawn
    /// White, e.g. "Play [Yellow]". Text drawn fully transparent is not kept, and a string drawn
    /// again over itself (within half its width and a line's height) replaces the earlier one, so
    /// shadowed and 3D text shows once. Thread-safe: a worker thread may draw and present too.
    /// </summary>
    public static class ScreenText
    {
        #region Piece
        private class Piece
        {
            public string Text;
            public float X;
            public float Y;
            public float Width;
            public Color Color;
        }
        #endregion

        private static readonly object sync = new object();
        private static readonly List<Piece> pieces = new List<Piece>();
        private static string lastFrame = string.Empty;
        private static string lastPrinted;
        private static bool printFrames = true;

        /// <summary>
        /// Text of the last presented frame, rows joined with "\n".
        /// </summary>
        public static string LastFrame
        {
            get
            {
                lock (sync)
                {
                    return lastFrame;
                }
            }
        }

        /// <summary>
        /// Whether a presented frame whose text differs from the last printed one is written to
        /// Console.Out (default true).
        /// </summary>
        public static bool PrintFrames
        {
            get
            {
                lock (sync)
                {
                    return printFrames;
                }
            }
            set
            {
                lock (sync)
                {
                    printFrames = value;
                }
            }
        }

        internal static void Record(SpriteFont font, string text, Vector2 topLeft, Color color, Vector2 scale)
        {
            if (font == null)
            {
                throw new ArgumentNullException("spriteFont");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (color.A == 0)
            {
                return;
            }
            string[] lines = text.Split('\n');
            float lineHeight = font.LineSpacing * scale.Y;
            lock (sync)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Replace("\r", string.Empty);
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    Piece piece = new Piece();
                    piece.Text = line;
                    piece.X = topLeft.X;
                    piece.Y = topLeft.Y + i * lineHeight;
                    piece.Width = font.LineWidth(line) * scale.X;
                    piece.Color = color;
                    // Text wholly outside the 1280x720 back buffer is not seen.
                    if (piece.Y >= 720 || piece.Y + lineHeight <= 0 || piece.X >= 1280 || piece.X + piece.Width <= 0)
                    {
                        continue;
                    }
                    pieces.RemoveAll(delegate(Piece old)
                    {
                        return old.Text == piece.Text &&
                               Math.Abs(old.X - piece.X) < piece.Width / 2 &&
                               Math.Abs(old.Y - piece.Y) < lineHeight;
                    });
                    pieces.Add(piece);
                }
            }
        }

        /// <summary>
        /// Ends the frame: builds its text, prints it when it changed, clears the record.
        /// </summary>
        internal static void Present()
        {
            string frame;
            bool print;
            lock (sync)
            {
                frame = BuildFrame();
                pieces.Clear();
                lastFrame = frame;
                print = printFrames && frame != lastPrinted;
                if (print)
                {
                    lastPrinted = frame;
                    Console.Out.WriteLine("----------------------------------------");
                    if (frame.Length > 0)
                    {
                        Console.Out.WriteLine(frame);
                    }
                    Console.Out.Flush();
                }
            }
        }

        private static string BuildFrame()
        {
            // Stable sort: by row, then by X, keeping drawing order for equal places.
            List<Piece> ordered = new List<Piece>(pieces);
            List<int> order = new List<int>();
            for (int i = 0; i < ordered.Count; i++)
            {
                order.Add(i);
            }
            order.Sort(delegate(int a, int b)
            {
                int rowA = (int)Math.Round(ordered[a].Y);
                int rowB = (int)Math.Round(ordered[b].Y);
                if (rowA != rowB)
                {
                    return rowA.CompareTo(rowB);
                }
                if (ordered[a].X != ordered[b].X)
                {
                    return ordered[a].X.CompareTo(ordered[b].X);
                }
                return a.CompareTo(b);
            });

            List<string> rows = new List<string>();
            List<string> runs = new List<string>();
            StringBuilder run = new StringBuilder();
            Piece previous = null;
            foreach (int index in order)
            {
                Piece piece = ordered[index];
                bool sameRow = previous != null && (int)Math.Round(piece.Y) == (int)Math.Round(previous.Y);
                if (sameRow && piece.Color == previous.Color && Math.Abs(piece.X - (previous.X + previous.Width)) <= 1f)
                {
                    // Continues the run of the piece before, e.g. text drawn one letter at a time.
                    run.Append(piece.Text);
                    previous = piece;
                    continue;
                }
                if (previous != null)
                {
                    EndRun(runs, run, previous.Color);
                    if (!sameRow)
                    {
                        EndRow(rows, runs);
                    }
                }
                run.Append(piece.Text);
                previous = piece;
            }
            if (previous != null)
            {
                EndRun(runs, run, previous.Color);
                EndRow(rows, runs);
            }
            return string.Join("\n", rows.ToArray());
        }

        /// <summary>
        /// Keeps a run that holds more than spaces, trimmed, with its colour named unless it is
        /// White; then empties the builder.
        /// </summary>
        private static void EndRun(List<string> runs, StringBuilder run, Color color)
        {
            string text = run.ToString().Trim();
            run.Length = 0;
            if (text.Length == 0)
            {
                return;
            }
            if (color.R != 255 || color.G != 255 || color.B != 255)
            {
                text += " [" + color.Name + "]";
            }
            runs.Add(text);
        }

        /// <summary>
        /// Joins the runs of a row three spaces apart; then empties the list.
        /// </summary>
        private static void EndRow(List<string> rows, List<string> runs)
        {
            if (runs.Count > 0)
            {
                rows.Add(string.Join("   ", runs.ToArray()));
            }
            runs.Clear();
        }
    }
    #endregion

    #region Effects
    /// <summary>
    /// Pool of shared effect parameters; only passed along.
    /// </summary>
    public class EffectPool
    {
    }

    public class EffectPass
    {
        public string Name { get; internal set; }

        /// <summary>
        /// Applies nothing here, whereas in XNA beginning a pass sets up the device states and
        /// shaders of that pass.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection(IList<EffectPass> passes)
            : base(passes)
        {
        }
    }

    public class EffectTechnique
    {
        private readonly EffectPassCollection passes;

        /// <summary>
        /// Every technique built here has exactly one pass, named "P0", whatever the technique's
        /// name, while an XNA technique has the passes its compiled effect defines.
        /// </summary>
        internal EffectTechnique(string name)
        {
            Name = name;
            EffectPass pass = new EffectPass();
            pass.Name = "P0";
            passes = new EffectPassCollection(new EffectPass[] { pass });
        }

        public string Name { get; private set; }

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    /// <summary>
    /// An effect with one technique of one pass.
    /// </summary>
    public class Effect : GraphicsResource
    {
        private EffectTechnique currentTechnique = new EffectTechnique("Default");

        protected Effect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
            set { currentTechnique = value; }
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    /// <summary>
    /// The fixed-function effect; its matrices, texture and switches are kept.
    /// </summary>
    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }

        /// <summary>
        /// Turns no lights on here, whereas XNA sets up its standard three-light rig and enables
        /// lighting.
        /// </summary>
        public void EnableDefaultLighting()
        {
        }
    }
    #endregion

    #region Models
    public class ModelBone
    {
        internal ModelBone(string name, int index, Matrix transform, ModelBone parent)
        {
            Name = name;
            Index = index;
            Transform = transform;
            Parent = parent;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public Matrix Transform { get; set; }
        public ModelBone Parent { get; private set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones)
            : base(bones)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }

    public class ModelMesh
    {
        private readonly ModelEffectCollection effects;

        internal ModelMesh(string name, ModelBone parentBone, BoundingSphere boundingSphere, Effect[] effects)
        {
            Name = name;
            ParentBone = parentBone;
            BoundingSphere = boundingSphere;
            this.effects = new ModelEffectCollection(effects);
        }

        public string Name { get; private set; }
        public ModelBone ParentBone { get; private set; }
        public BoundingSphere BoundingSphere { get; private set; }

        public ModelEffectCollection Effects
        {
            get { return effects; }
        }

        /// <summary>
        /// Draws nothing, whereas XNA draws each part of the mesh with its effect.
        /// </summary>
        public void Draw()
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    /// <summary>
    /// The placeholder model: one root bone, one mesh of unit radius with one BasicEffect.
    /// </summary>
    public class Model
    {
        private readonly ModelBoneCollection bones;
        private readonly ModelMeshCollection meshes;

        internal Model(GraphicsDevice graphicsDevice, Texture2D texture)
        {
            ModelBone root = new ModelBone("Root", 0, Matrix.Identity, null);
            bones = new ModelBoneCollection(new ModelBone[] { root });
            BasicEffect effect = new BasicEffect(graphicsDevice, null);
            effect.Texture = texture;
            effect.TextureEnabled = true;
            ModelMesh mesh = new ModelMesh("Mesh", root, new BoundingSphere(Vector3.Zero, 1f), new Effect[] { effect });
            meshes = new ModelMeshCollection(new ModelMesh[] { mesh });
        }

        public ModelBoneCollection Bones
        {
            get { return bones; }
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }

        /// <summary>
        /// Each bone's transform times the absolute transforms of its parents.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            if (destinationBoneTransforms == null)
            {
                throw new ArgumentNullException("destinationBoneTransforms");
            }
            if (destinationBoneTransforms.Length < bones.Count)
            {
                throw new ArgumentOutOfRangeException("destinationBoneTransforms");
            }
            for (int i = 0; i < bones.Count; i++)
            {
                ModelBone bone = bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }
    #endregion

    #region Vertices
    /// <summary>
    /// One element of a vertex layout.
    /// </summary>
    public struct VertexElement
    {
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementUsage VertexElementUsage;

        public VertexElement(short offset, VertexElementFormat elementFormat, VertexElementUsage elementUsage)
        {
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementUsage = elementUsage;
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// The elements are ignored here, whereas XNA builds the device's vertex layout from them.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
            : base(graphicsDevice)
        {
        }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color)
        };
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal),
            new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate)
        };
    }
    #endregion
}
