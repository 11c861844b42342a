/*
 * Declares a project's properties, refreshed through UpdatePropertiesFrom with an SDK Project, the
 * same type ProjectMetadata caches. Name, PublicID, Created, OwnerEmail, Guid and
 * AccessControlMode have setters, the rest are read-only, and PermissionVersion may be null.
 */
using System;
using System.Collections.Generic;

using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client
{
    public interface IStudioProject
    {
        void UpdatePropertiesFrom(Project source);

        String PublicID { get; set; } 
        String Hostname { get; }
        UserAccessControlMode AccessControlMode { get; set; }
        Boolean EmailNotifications { get; }
        ProjectType Type { get; }
        String Name { get; set; }
        DateTime Created { get; set; }
        String OwnerEmail { get; set; }
        SDK.Projects.StorageLocationType StorageLocation { get; }
        Guid Guid { get; set; }
        List<Session> Sessions { get; }
        Nullable<Int32> PermissionVersion { get; }
        ProjectPrivileges Privileges { get; }
        ProjectStatisticsDTO Statistics { get; }
    }
}
