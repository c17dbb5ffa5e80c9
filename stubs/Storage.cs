// Stand-in for the XNA Framework 3.1 storage (Microsoft.Xna.Framework.Storage): one storage device, always
// connected, whose containers are folders under a root folder (by default SavedGames in the user's home).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The one storage device of the machine; the Guide's device selector hands it out.
    /// </summary>
    public sealed class StorageDevice
    {
        static string rootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames");

        internal StorageDevice()
        {
        }

        /// <summary>
        /// TEST HOOK: the folder that holds one folder per container.
        /// </summary>
        public static string RootFolder
        {
            get { return rootFolder; }
            set { rootFolder = value; }
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the container of a title, making its folder when it is missing.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (string.IsNullOrEmpty(titleName))
                throw new ArgumentNullException("titleName");
            string path = Path.Combine(rootFolder, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// A title's storage: a folder the game reads and writes files in.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Full path of the container's folder.
        /// </summary>
        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
