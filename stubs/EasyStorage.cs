// Replacement for the EasyStorage library (save devices for XNA games), which no registry serves.
// On a PC the only device is the local disk: one folder per container under the user's
// local application data folder, one file per file name.
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum SaveDeviceEventResponse
    {
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
    }

    /// <summary>
    /// A save device on the local disk, picked on the update after it is asked for.
    /// </summary>
    public class SaveDevice : IGameComponent, IUpdateable, IAsyncSaveDevice
    {
        protected bool mPrompting;

        /// <summary>
        /// Raised with the device as sender once it is picked.
        /// </summary>
        public event EventHandler<EventArgs> DeviceSelected;

        //A disk is never cancelled nor pulled out, so these are never raised.
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled { add { } remove { } }
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected { add { } remove { } }

        public bool IsReady { get; protected set; }

        public void PromptForDevice()
        {
            mPrompting = true;
        }

        public void Initialize()
        {
        }

        public bool Enabled { get { return true; } }
        public int UpdateOrder { get { return 0; } }
        public event EventHandler<EventArgs> EnabledChanged { add { } remove { } }
        public event EventHandler<EventArgs> UpdateOrderChanged { add { } remove { } }

        public void Update(GameTime gameTime)
        {
            if (mPrompting)
            {
                mPrompting = false;
                IsReady = true;
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
        }

        protected string GetPath(string pContainer, string pFile)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), pContainer, pFile);
        }

        /// <summary>
        /// Writes the file through the action, off the game's thread.
        /// </summary>
        public void SaveAsync(string pContainer, string pFile, Action<Stream> pSave)
        {
            string tPath = GetPath(pContainer, pFile);
            ThreadPool.QueueUserWorkItem(s =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(tPath));
                using (FileStream tStream = File.Create(tPath))
                    pSave(tStream);
            });
        }

        public bool FileExists(string pContainer, string pFile)
        {
            return File.Exists(GetPath(pContainer, pFile));
        }

        public void Load(string pContainer, string pFile, Action<Stream> pLoad)
        {
            using (FileStream tStream = File.OpenRead(GetPath(pContainer, pFile)))
                pLoad(tStream);
        }
    }

    /// <summary>
    /// The device that every player shares.
    /// </summary>
    public class SharedSaveDevice : SaveDevice
    {
    }
}
