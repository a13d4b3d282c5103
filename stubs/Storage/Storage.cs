// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame lacks.
// The one storage device is a folder on disk (HOCKEYACTION_SAVE_DIR, else the user's local
// application data folder); a container is a sub-folder of it. The selector completes at once,
// and every callback runs on the calling thread.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>The folder that holds the containers.</summary>
        public static string RootDirectory
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("HOCKEYACTION_SAVE_DIR");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "HockeyAction");
                return root;
            }
        }

        public bool IsConnected { get { return true; } }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(RootDirectory, displayName);
            return CompletedResult.Complete(folder, callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            string folder = (string)((CompletedResult)result).Value;
            Directory.CreateDirectory(folder);
            return new StorageContainer(folder);
        }
    }

    public sealed class StorageContainer : IDisposable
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

    /// <summary>An operation that finished when it began; the callback runs before Begin returns.</summary>
    sealed class CompletedResult : IAsyncResult
    {
        public object Value;
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        public static CompletedResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult { Value = value, AsyncState = state };
            if (callback != null)
                callback(result);
            return result;
        }
    }
}
