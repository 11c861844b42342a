/*
 * Declares a project file on top of the common item members: its state, storage location, CRC,
 * size, lock owner, session details and conflict flag. UpdatePropertiesFrom also takes the current
 * user's e-mail, and DownloadRequired answers for a given target path.
 */
using System;

using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client
{
    public interface IStudioProjectFile : IStudioProjectItem
    {
        ProjectFileState State { get; }
        SDK.Projects.StorageLocationType StorageLocation { get; }

        Boolean IsPDF { get; }
        Boolean IsSet { get; }

        Int32 CRC { get; }
        Int64 Size { get; }
        String LockOwner { get; }



        void UpdatePropertiesFrom(ProjectFile source, String currentUserEmail);
        Boolean DownloadRequired(String pTargetPath);

        String SessionName { get; }
        String SessionID { get; }
        String SessionOwnerEmail { get; }

        void ForceAvailabilityCheck();
        Boolean IsOpen { get; }

        void SetID(Int32 pNewID);

        Boolean ConflictDetected { get; }
        
        Boolean IsProjectCopyAvailable { get; }


        String VersionNumber { get; }

    }
}
