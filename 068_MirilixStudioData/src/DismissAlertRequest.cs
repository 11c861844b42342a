/*
 * Carries a user token and the IDs of the alerts the user wants dismissed.
 */
using System.Collections.Generic;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class DismissAlertRequest
    {
        public string UserToken { get; set; }
        public List<int> AlertIDs { get; set; }
    }
}
