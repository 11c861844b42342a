/*
 * Carries the inputs for creating a group, a user token and a group name, as a plain data holder
 * with no validation.
 */
#region Using Directives

using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Newtonsoft.Json;

#endregion

namespace Mirilix.Studio.Data
{
    public class CreateGroupRequest
    {
        #region Properties

        public string UserToken { get; set; }
        public string GroupName { get; set; }

        #endregion Properties
    }
}
