// Stand-in for the XNA Framework 3.1 game loop (Microsoft.Xna.Framework): Game, game components,
// the service container, the graphics device manager and GameTime. Run() initializes the game and
// then runs fixed 1/60 s frames (Update, Draw, Present) paced to real time until Exit(); tests step
// the same frames without pacing through RunOneFrame().
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Gives access to the graphics device; the device manager registers itself under this type.
    /// </summary>
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }
}

namespace Microsoft.Xna.Framework
{
    #region Interfaces
    /// <summary>
    /// A component that is initialized by its game.
    /// </summary>
    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>
    /// Something the game updates every frame.
    /// </summary>
    public interface IUpdateable
    {
        bool Enabled { get; }
        void Update(GameTime gameTime);
    }

    /// <summary>
    /// Something the game draws every frame.
    /// </summary>
    public interface IDrawable
    {
        bool Visible { get; }
        void Draw(GameTime gameTime);
    }
    #endregion

    #region GameTime
    /// <summary>
    /// Snapshot of the timing values of one frame.
    /// </summary>
    public class GameTime
    {
        private TimeSpan totalRealTime;
        private TimeSpan totalGameTime;
        private TimeSpan elapsedGameTime;

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalRealTime = totalRealTime;
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get { return totalRealTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
    }
    #endregion

    #region Components
    /// <summary>
    /// Updateable part of a game.
    /// </summary>
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private readonly Game game;
        private bool enabled = true;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game
        {
            get { return game; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && game != null)
            {
                game.Components.Remove(this);
            }
        }
    }

    /// <summary>
    /// Component that also draws and owns graphics content. Initialize loads the content;
    /// disposing unloads it.
    /// </summary>
    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool visible = true;
        private bool contentLoaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (!contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && contentLoaded)
            {
                contentLoaded = false;
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The components of a game, in the order added. Adding tells the game, which initializes
    /// the component at once when the game is already initialized.
    /// </summary>
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        private readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            game.ComponentAdded(item);
        }
    }
    #endregion

    #region Services
    /// <summary>
    /// Services of a game, looked up by type.
    /// </summary>
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }

        public void RemoveService(Type type)
        {
            services.Remove(type);
        }
    }

    /// <summary>
    /// Owns the 1280x720 graphics device and registers itself with the game, so that
    /// Game.GraphicsDevice works.
    /// </summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService, IDisposable
    {
        private readonly GraphicsDevice graphicsDevice;

        public GraphicsDeviceManager(Game game)
        {
            graphicsDevice = new GraphicsDevice();
            PreferredBackBufferWidth = graphicsDevice.PresentationParameters.BackBufferWidth;
            PreferredBackBufferHeight = graphicsDevice.PresentationParameters.BackBufferHeight;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool PreferMultiSampling { get; set; }

        /// <summary>
        /// The back buffer stays 1280x720 whatever is preferred.
        /// </summary>
        public void ApplyChanges()
        {
        }

        public void Dispose()
        {
            graphicsDevice.Dispose();
        }
    }
    #endregion

    #region Game
    /// <summary>
    /// The game: components, services, content, and the fixed-step frame loop.
    /// </summary>
    public class Game : IDisposable
    {
        /// <summary>
        /// XNA's default target frame time, 1/60 s.
        /// </summary>
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(166667);

        private readonly GameComponentCollection components;
        private readonly GameServiceContainer services = new GameServiceContainer();
        private readonly ContentManager content;
        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private readonly Stopwatch realClock = new Stopwatch();
        private bool initialized;
        private bool exitRequested;
        private bool elapsedReset;
        private bool disposed;
        private TimeSpan totalGameTime;
        private TimeSpan lastFrameRealTime;

        public Game()
        {
            components = new GameComponentCollection(this);
            content = new ContentManager(services);
        }

        #region Properties
        public GameComponentCollection Components
        {
            get { return components; }
        }

        public GameServiceContainer Services
        {
            get { return services; }
        }

        public ContentManager Content
        {
            get { return content; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>
        /// The stand-in's window always has the focus.
        /// </summary>
        public bool IsActive
        {
            get { return true; }
        }
        #endregion

        #region Loop
        /// <summary>
        /// Initializes the game, reads pad presses from standard input, and runs paced frames
        /// until Exit is called.
        /// </summary>
        public void Run()
        {
            GamePad.StartConsoleInput();
            Stopwatch pace = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (RunOneFrame())
            {
                nextFrame += FrameTime;
                TimeSpan now = pace.Elapsed;
                if (elapsedReset || now > nextFrame + FrameTime)
                {
                    // Late frames (or a reset after a long load) are not caught up.
                    elapsedReset = false;
                    nextFrame = now;
                }
                else if (nextFrame > now)
                {
                    Thread.Sleep(nextFrame - now);
                }
            }
        }

        /// <summary>
        /// Runs one fixed 1/60 s frame without pacing, initializing the game first if needed.
        /// Returns false once Exit has been called; after that nothing runs.
        /// </summary>
        public bool RunOneFrame()
        {
            if (exitRequested)
            {
                return false;
            }
            if (!initialized)
            {
                realClock.Start();
                Initialize();
                initialized = true;
            }

            TimeSpan realNow = realClock.Elapsed;
            TimeSpan elapsedReal = realNow - lastFrameRealTime;
            lastFrameRealTime = realNow;
            totalGameTime += FrameTime;
            GameTime gameTime = new GameTime(realNow, elapsedReal, totalGameTime, FrameTime);

            GamePad.BeginFrame();
            try
            {
                Update(gameTime);
                GraphicsDevice device = GraphicsDevice;
                if (!exitRequested && device != null)
                {
                    Draw(gameTime);
                    device.Present();
                }
            }
            finally
            {
                GamePad.EndFrame();
            }
            return !exitRequested;
        }

        /// <summary>
        /// Asks the loop to end after the current frame.
        /// </summary>
        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>
        /// Tells the loop not to catch up on the time a long operation took.
        /// </summary>
        public void ResetElapsedTime()
        {
            elapsedReset = true;
            lastFrameRealTime = realClock.Elapsed;
        }
        #endregion

        #region Overridables
        /// <summary>
        /// Initializes every component added so far (and any they add meanwhile), in order, then
        /// loads content.
        /// </summary>
        protected virtual void Initialize()
        {
            while (notYetInitialized.Count > 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            if (GraphicsDevice != null)
            {
                LoadContent();
            }
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Updates the enabled components in the order they were added.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            IGameComponent[] current = new IGameComponent[components.Count];
            components.CopyTo(current, 0);
            foreach (IGameComponent component in current)
            {
                IUpdateable updateable = component as IUpdateable;
                if (updateable != null && updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Draws the visible components in the order they were added.
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            IGameComponent[] current = new IGameComponent[components.Count];
            components.CopyTo(current, 0);
            foreach (IGameComponent component in current)
            {
                IDrawable drawable = component as IDrawable;
                if (drawable != null && drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }
        #endregion

        #region Components and disposal
        internal void ComponentAdded(IGameComponent component)
        {
            if (initialized)
            {
                component.Initialize();
            }
            else
            {
                notYetInitialized.Add(component);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the components (unloading their content), the game's content and the
        /// graphics device.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed || !disposing)
            {
                return;
            }
            disposed = true;
            IGameComponent[] current = new IGameComponent[components.Count];
            components.CopyTo(current, 0);
            foreach (IGameComponent component in current)
            {
                IDisposable disposable = component as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (initialized)
            {
                UnloadContent();
            }
            content.Dispose();
            IDisposable deviceService = services.GetService(typeof(IGraphicsDeviceService)) as IDisposable;
            if (deviceService != null)
            {
                deviceService.Dispose();
            }
        }
        #endregion
    }
    #endregion
}
