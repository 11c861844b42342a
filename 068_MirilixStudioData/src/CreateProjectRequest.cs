/*
 * Holds the inputs for creating a project as a plain data holder, with no validation or behaviour.
 */
#region Using Directives

using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Web;

#endregion

namespace Mirilix.Studio.Data
{
    public class CreateProjectRequest
    {
        #region Properties

        public string UserToken { get; set; }
        public string ProjectName { get; set; }
        public int AccessControlMode { get; set; }
        public int Version { get; set; }
        public bool Notifications { get; set; }
        /// <summary>
        /// Nullable, so a request can leave this unset, unlike Version and AccessControlMode, which
        /// default to zero.
        /// </summary>
        public int? PermissionVersion { get; set; }
        #endregion Properties
    }
}
