/*
 * All permission flags for one project: drawing, markup and issue flags combined with
 * project-level ones, plus equality comparison.
 */
using System;

namespace Mirilix.Studio.Services.Permissions
{
    public interface IProjectModulePermissions : IEquatable<IProjectModulePermissions>, IDrawingPermissions, IMarkupPermissions, IIssuePermissions
    {
        string Id { get; }
        bool ViewProject { get; }
        bool ViewFiles { get; }
        bool DownloadPackages { get; }
    }
}
