/*
 * Wraps an UpdateInfo together with the local path the installer is written to. The update's
 * fields are exposed as read-only pass-through properties, so the downloader reads a single
 * object.
 */
using System;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class DownloadInfo
    {
        private readonly UpdateInfo _updateInfo;

        public DownloadInfo(UpdateInfo updateInfo, string installerFilePath)
        {
            // Both arguments are required and a null one throws at construction, so no later
            // property read meets a null wrapped object.
            _updateInfo = updateInfo ?? throw new ArgumentNullException(nameof(updateInfo));
            InstallerFilePath = installerFilePath ?? throw new ArgumentNullException(nameof(installerFilePath));
        }

        public string Version => _updateInfo.Version;

        public string Url => _updateInfo.Url;

        public int FileSize => _updateInfo.FileSize;

        public string Hash => _updateInfo.Hash;

        public string ProductName => _updateInfo.ProductName;

        public string ReleaseNote => _updateInfo.ReleaseNote;

        public string InstallerFilePath { get; }
    }
}
