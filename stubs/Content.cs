// Stand-in for the XNA Framework 3.1 content pipeline (Microsoft.Xna.Framework.Content): the
// ContentManager reads no files and hands out a blank placeholder per asset name, cached until
// Unload.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Thrown when an asset cannot be given.
    /// </summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Gives placeholders: Texture2D (blank 64x64), SpriteFont (size from the trailing number of
    /// the asset name), Model (one bone, one mesh, one BasicEffect with a blank texture), and any
    /// type with a constructor taking the asset name as its only argument (public or not).
    /// Anything else throws ContentLoadException.
    /// </summary>
    public class ContentManager : IDisposable
    {
        /// <summary>
        /// Width and height of every placeholder texture.
        /// </summary>
        private const int TextureSize = 64;

        /// <summary>
        /// Size used for a font whose name ends in no number.
        /// </summary>
        private const int DefaultFontSize = 24;

        private readonly IServiceProvider serviceProvider;
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();
        private string rootDirectory = string.Empty;

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, string.Empty)
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.serviceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                rootDirectory = value;
            }
        }

        /// <summary>
        /// Gives the placeholder for assetName, the same object on every call until Unload.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                throw new ArgumentNullException("assetName");
            }
            lock (loadedAssets)
            {
                object asset;
                if (!loadedAssets.TryGetValue(assetName, out asset))
                {
                    asset = CreatePlaceholder(typeof(T), assetName);
                    loadedAssets.Add(assetName, asset);
                }
                if (!(asset is T))
                {
                    throw new ContentLoadException(string.Format("Asset \"{0}\" was loaded as {1}, not {2}.", assetName, asset.GetType().Name, typeof(T).Name));
                }
                return (T)asset;
            }
        }

        /// <summary>
        /// Drops (and disposes) every asset given so far.
        /// </summary>
        public virtual void Unload()
        {
            lock (loadedAssets)
            {
                foreach (object asset in loadedAssets.Values)
                {
                    IDisposable disposable = asset as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                loadedAssets.Clear();
            }
        }

        public void Dispose()
        {
            Unload();
        }

        private object CreatePlaceholder(Type type, string assetName)
        {
            if (type == typeof(Texture2D))
            {
                return new Texture2D(GetGraphicsDevice(), TextureSize, TextureSize);
            }
            if (type == typeof(SpriteFont))
            {
                return new SpriteFont(FontSizeFromName(assetName));
            }
            if (type == typeof(Model))
            {
                GraphicsDevice device = GetGraphicsDevice();
                return new Model(device, new Texture2D(device, TextureSize, TextureSize));
            }
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                                              null, new Type[] { typeof(string) }, null);
            if (constructor != null && !type.IsAbstract)
            {
                return constructor.Invoke(new object[] { assetName });
            }
            throw new ContentLoadException(string.Format("Cannot load \"{0}\": no placeholder for type {1}.", assetName, type.FullName));
        }

        private GraphicsDevice GetGraphicsDevice()
        {
            IGraphicsDeviceService service = (IGraphicsDeviceService)serviceProvider.GetService(typeof(IGraphicsDeviceService));
            return service == null ? null : service.GraphicsDevice;
        }

        /// <summary>
        /// The number the asset name ends with, e.g. "Assets\fonts\calibri24" gives 24.
        /// </summary>
        private static int FontSizeFromName(string assetName)
        {
            int start = assetName.Length;
            while (start > 0 && char.IsDigit(assetName[start - 1]))
            {
                start--;
            }
            int size;
            if (start < assetName.Length &&
                int.TryParse(assetName.Substring(start), NumberStyles.None, CultureInfo.InvariantCulture, out size) && size > 0)
            {
                return size;
            }
            return DefaultFontSize;
        }
    }
}
