// Stand-in for XNA's Storage, the save device, which MonoGame does not have: a container is a
// folder under the user's local data folder (XDG_DATA_HOME on Linux), made when it is opened.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "SavedGames", titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public void Dispose()
        {
        }
    }
}
