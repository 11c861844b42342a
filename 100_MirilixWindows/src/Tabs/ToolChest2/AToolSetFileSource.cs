using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2.BTA;
using Mirilix.Windows.Tabs.ToolChest2.BTX;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// Where a tool set model is read from and written to: its load state and times, the dirty
    /// flag, saving, the time stamp check against the stored copy, and the lock a shared tool
    /// set is edited under. The file forms derive from it (ToolSetFileSourceBTX for .btx files).
    /// </summary>
    public abstract class AToolSetFileSource
    {
        /// <summary>
        /// The extension a new tool set file gets when its model has no file source yet.
        /// </summary>
        public static string DefaultExtation => ".btx";

        /// <summary>
        /// The model of a tool set by its path: a cloud (BTA) set is named by its document id, any
        /// other path is a .btx file's.
        /// </summary>
        public static AToolSetModel CreateToolSet(ToolSetManager pToolSetManager, string pTitle, string pPath, ToolSetParams pParams)
        {
            if (Guid.TryParse(pPath, out _))
            {
                return new ToolSetModelBTA(pToolSetManager, pTitle, pPath, pParams);
            }
            return new ToolSetModelBTX(pToolSetManager, pTitle, pPath, pParams);
        }

        /// <summary>
        /// The file source a tool set model loads and saves through, made new when
        /// <paramref name="pNewToolset"/> is set (the set has never been written).
        /// </summary>
        public static AToolSetFileSource Create(AToolSetModel pToolSet, bool pNewToolset)
        {
            if (pToolSet is ToolSetModelBTA)
            {
                return new ToolSetFileSourceBTA(pToolSet, pNewToolset);
            }
            return new ToolSetFileSourceBTX(pToolSet, pNewToolset);
        }

        /// <summary>
        /// A tool set kept on a network share: a UNC path, or a path on a mapped network drive.
        /// </summary>
        public static bool IsNetworkToolset(string pPath)
        {
            if (string.IsNullOrEmpty(pPath))
            {
                return false;
            }
            if (pPath.StartsWith(@"\\") || pPath.StartsWith("//"))
            {
                return true;
            }
            try
            {
                string root = Path.GetPathRoot(pPath);
                return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public abstract TimeSpan LoadTime { get; }

        public abstract TimeSpan FileOpenTime { get; }

        public abstract bool IsDirty { get; }

        public abstract void SetDirty();

        public abstract void ResetDirty();

        public abstract string Extension { get; }

        public abstract ToolChestView.ToolSetLoadStatus LoadStatus { get; }

        public abstract Task Load(bool pForceReload = false);

        public abstract bool Save(bool pUnlock, bool pPromptUser, string pSaveAsName = null);

        public abstract bool UpdateTimeStamp(bool pAsyncLoad = true);

        public abstract bool IsCached { get; }

        public abstract bool AskForLock();

        public abstract bool IsLockable { get; }

        public abstract bool IsLockedByMe { get; set; }
    }
}
