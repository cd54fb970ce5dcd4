// Replacement for Microsoft.Xna.Framework.Storage, the Xbox 360's storage device, which MonoGame
// does not have. It does real file I/O: a container is a folder of that name under the user's
// data folder (LocalApplicationData, so XDG_DATA_HOME moves it). The selector needs no player
// choice, so every IAsyncResult comes back completed.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    class CompletedResult : IAsyncResult
    {
        public object AsyncState { get; set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
        public object Value;

        public CompletedResult(object value, AsyncCallback callback, object state)
        {
            Value = value;
            AsyncState = state;
            // Unlike XNA, where a Begin call completes later and runs its callback afterwards,
            // this runs the callback inside the constructor, before the Begin method has returned.
            if (callback != null) callback(this);
        }
    }

    public class StorageDevice
    {
        string root;

        /// <summary>
        /// Always true in this stub; in XNA it turns false once the device is removed.
        /// </summary>
        public bool IsConnected { get { return true; } }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            return new CompletedResult(new StorageDevice { root = Path.Combine(data, "DalneTix") }, callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(root, displayName);
            Directory.CreateDirectory(folder);
            return new CompletedResult(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }
    }

    public class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file) { return File.Exists(Path.Combine(folder, file)); }
        public void DeleteFile(string file) { File.Delete(Path.Combine(folder, file)); }
        public Stream CreateFile(string file) { return File.Create(Path.Combine(folder, file)); }
        public Stream OpenFile(string file, FileMode mode) { return File.Open(Path.Combine(folder, file), mode); }
        public void Dispose() { }
    }
}
