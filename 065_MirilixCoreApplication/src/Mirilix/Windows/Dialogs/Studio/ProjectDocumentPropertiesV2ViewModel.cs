/*
 * View model for a properties dialog that shows one Studio project file or folder. The constructor
 * reads the info from the node carried by the args and records an analytics event when the dialog
 * opens; the other info stays null. Each display property rebuilds its value from that info on
 * every get and stores it in a backing field. When its source is absent, a property returns its
 * last stored value, which starts as a default. The threat-scan properties depend on the file's
 * scan result, and visibility also depends on a feature flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.FeatureFlags.Core;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Windows.Dialogs.Studio
{
    public class ProjectDocumentPropertiesV2ViewModel : WindowViewModel
    {
        /// <summary>
        /// Any args that are not FolderPropertiesArgs are treated as a file, so the args' node must
        /// be a ProjectFolderNode or a ProjectFileNode to match; otherwise the null-forgiving
        /// member access throws.
        /// </summary>
        public ProjectDocumentPropertiesV2ViewModel(StudioViewModel pViewModel, PropertiesArgs pArgs)
        {
            PropertiesArgs = pArgs;
            FolderInfo = null;
            FileInfo = null;

            // pArgs could generically be a folder or a file

            if (pArgs is FolderPropertiesArgs)
                FolderInfo = (PropertiesArgs.Node as Mirilix.Revu.ViewModel.Core.Studio.ProjectFolderNode)!.ProjectFolder.Info;
            else
                FileInfo = (PropertiesArgs.Node as Mirilix.Revu.ViewModel.Core.Studio.ProjectFileNode)!.ProjectFile.Info;

            _analytics = UtilitiesFactory.Worker.GetAnalytics();
            var analyticsProperties = new List<System.Collections.Generic.KeyValuePair<string, string>>()
            {
                new System.Collections.Generic.KeyValuePair<string, string>("studioProjectPropertiesDialog", "userOpenedDialog")
            };
            // One event is tracked per construction, so one per dialog opened, with a single
            // key/value pair.
            _analytics.EventTrack(AnalyticsCategory.STUDIO_PROJECT_PROPERTIES_DIALOG, analyticsProperties);
        }

        public PropertiesArgs PropertiesArgs { get; private set; }

        public StudioProjectFileInfo? FileInfo { get; private set; }
        public StudioProjectFolderInfo? FolderInfo { get; private set; }

        /// <summary>
        /// Maps a file state to localized text. LockedToSession appends a space and the owner's
        /// email to the locked-by text. Any unlisted state yields an empty string. Status is the
        /// only caller, and it calls only when FileInfo is set, so the email access has a file to
        /// read.
        /// </summary>
        private string GetStatus(ProjectFileState pState)
        {
            if (pState == ProjectFileState.CheckedOut)
                return CoreLoc.Translated.StrCheckedOut;
            else if (pState == ProjectFileState.Available)
                return CoreLoc.Translated.StrAvailable;
            else if (pState == ProjectFileState.LockedToSession)
                return CoreLoc.Translated.StrLockedBy + " " + FileInfo!.SessionOwnerEmail;
            else if (pState == ProjectFileState.InSession)
                return CoreLoc.Translated.StrInSession;
            return string.Empty;
        }

        public override string Title
        {
            get
            {
                // A folder is the only other case, so a null FileInfo means folder properties.
                if (FileInfo is not null)
                    return CoreLoc.Translated.StrDocumentProperties;
                else
                    return CoreLoc.Translated.StrFolderProperties;
            }
        }
        private bool _isDebugPropertiesVisible = false;
        public bool IsDebugPropertiesVisible { get => _isDebugPropertiesVisible; }


        public bool IsFile { get => FileInfo is not null; }
        public bool IsFolder { get => FolderInfo is not null; }

        /// <summary>
        /// Requires both the feature flag and a scan result on the file; folders and unscanned
        /// files always give false.
        /// </summary>
        public bool IsThreatDetectionContentVisible
        {
            get
            {
                var isVisible = false;
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuStudioThreatDetection])
                {
                    if (FileInfo?.ScanResult is not null)
                    {
                        isVisible = true;
                    }
                }
                return isVisible;
            }
        }

        private bool _isThreatDetected = false;
        public bool IsThreatDetected
        {
            get
            {
                // Latches: once a scan reports a threat the field stays true, and a null or false
                // result leaves the earlier value.
                if (FileInfo?.ScanResult?.IsThreatDetected is true)
                {
                    _isThreatDetected = true;
                }
                return _isThreatDetected;
            }
        }

        private bool _isCleanScan = false;
        public bool IsCleanScan
        {
            get
            {
                // Latches like IsThreatDetected, but on an explicit false result; with no scan
                // result both stay false.
                if (FileInfo?.ScanResult?.IsThreatDetected is false)
                {
                    _isCleanScan = true;
                }
                return _isCleanScan;
            }
        }



        private string _dateOfLastThreatScan = string.Empty;
        public string DateOfLastThreatScan
        {
            get
            {
                // The UTC timestamp is converted to local time and formatted in the UI culture as
                // abbreviated month, two-digit day, four-digit year and 12-hour time, with the
                // AM/PM designator directly after the minutes. With no scan it keeps the earlier
                // text, initially empty.
                var utcTime = FileInfo?.ScanResult?.Timestamp;
                if (utcTime.HasValue)
                {
                    _dateOfLastThreatScan = utcTime?.ToLocalTime().ToString("MMM dd, yyyy, hh:mmtt", CultureInfo.CurrentUICulture);
                }
                return _dateOfLastThreatScan;
            }
        }

        private string _name = string.Empty;
        public string Name
        {
            get
            {
                // A null FileInfo is taken to mean a folder, so FolderInfo must then be set.
                if (FileInfo is not null)
                    _name = FileInfo.Name;
                else
                    _name = FolderInfo!.Name;
                return _name;
            }
        }

        private string _projectPath = string.Empty;
        public string ProjectPath
        {
            get
            {
                if (FileInfo is not null)
                {
                    // Drops the first character of Path and prefixes the project id. For example,
                    // a project id P and the path "/A/b.pdf" give P followed by "A/b.pdf". Path
                    // must hold at least one character, or Substring throws.
                    _projectPath = FileInfo.ParentFolderId.ProjectId + FileInfo.Path.Substring(1);
                }
                else if (FolderInfo is not null)
                {
                    _projectPath = FolderInfo.ParentId.ProjectId + FolderInfo.Path.Substring(1);
                }

                return _projectPath;
            }
        }

        private string _status = string.Empty;
        public string Status
        {
            get
            {
                // Only files have a status; a folder keeps the empty string.
                if (FileInfo is not null)
                    _status = GetStatus(FileInfo.Status);
                return _status;
            }
        }

        private string _createdDate = string.Empty;
        public string CreatedDate
        {
            get
            {
                // File dates use the UI culture, while folder dates use the parameterless
                // ToString, which formats with the current culture; the two can differ.
                if (FileInfo is not null)
                    _createdDate = FileInfo.Created.ToLocalTime().ToString(CultureInfo.CurrentUICulture);
                else if (FolderInfo is not null)
                    _createdDate = FolderInfo.Created.ToLocalTime().ToString();
                return _createdDate;
            }
        }

        private string _fileSize = string.Empty;
        public string FileSize
        {
            get
            {
                // The lifted comparison is false when FileInfo is null. As a result, folders and
                // zero-size files both show the localized zero-bytes text.
                if (FileInfo?.Size > 0)
                    _fileSize = PDFUtil.FormatSizeOfBytes(FileInfo.Size, false, false);
                else
                    _fileSize = CoreLoc.Translated.StrZeroBytes;

                return _fileSize;
            }
        }

        private string _crc = string.Empty;
        public string CRC
        {
            get
            {
                if (FileInfo is not null)
                    _crc = string.Format("{0:X}", FileInfo.CRC.AsString);

                return _crc;
            }
        }

        private int _id = 0;
        public int ID
        {
            get
            {
                // A file takes precedence; if neither info is set, the ID stays 0.
                if (FileInfo is not null)
                    _id = FileInfo.Id.Value;
                else if (FolderInfo is not null)
                    _id = FolderInfo.Id.Value;

                return _id;
            }
        }

        private int? _parentFolderId = null;
        public int? ParentFolderId
        {
            get
            {
                // Stays null for folders and for files whose parent id is null.
                if (FileInfo is not null)
                    _parentFolderId = FileInfo.ParentFolderId?.Value;

                return _parentFolderId;
            }
        }

        private string _storageLocation = string.Empty;
        public string StorageLocation
        {
            get
            {
                if (FileInfo is not null)
                    _storageLocation = FileInfo.StorageLocation;

                return _storageLocation;
            }
        }

        private string _objId = string.Empty;
        public string ObjId
        {
            get
            {
                // Shows the info object's hash code as text, and checks the folder first.
                if (FolderInfo is not null)
                    _objId = FolderInfo.GetHashCode().ToString();
                else if (FileInfo is not null)
                    _objId = FileInfo.GetHashCode().ToString();

                return _objId;
            }
        }

        private string _folderGUID = string.Empty;
        public string FolderGUID
        {
            get
            {
                if(FolderInfo is not null)
                {
                    // Set only for folders; files keep the empty string.
                    _folderGUID = FolderInfo.Guid.ToString();
                }
                
                return _folderGUID;
            }
        }

        /// <summary>
        /// Assigned once in the constructor and used there for the open event.
        /// </summary>
        protected readonly IAnalytics _analytics;
    }
}
