using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The object that is send to the operation for the server to process
    /// </summary>
    public class MarkAlertUnreadRequest
    {
        private string _UserToken;
        public string UserToken
        {
            get { return _UserToken; }
            set { _UserToken = value; }
        }

        private List<Int32> _AlertIDs;
        public List<Int32> AlertIDs
        {
            get { return _AlertIDs; }
            set { _AlertIDs = value; }
        }
    }

    /// <summary>
    /// This operation is used by the client to mark alerts as unread
    /// </summary>
    public class StudioOperationMarkAlertUnread : AStudioOperation<MarkAlertUnreadRequest>
    {
        // -----------------------------------------------------------------------
        // Constructor(s)
        // -----------------------------------------------------------------------

        /// <summary>
        /// Constructor
        /// </summary>
        public StudioOperationMarkAlertUnread(StudioOperationParams<MarkAlertUnreadRequest> opParams)
            : base(opParams)
        {

        }

        // -----------------------------------------------------------------------
        // Public methods
        // -----------------------------------------------------------------------

        /// <summary>
        /// Execute the operation.
        /// </summary>
        public override StudioResponse Execute()
        {
            //* - Make sure the client is compatible
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // Only alerts received by the token's user are touched. IDs belonging to other users,
            // or unknown IDs, are ignored without error.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            // A null AlertIDs list throws here once an alert exists. An empty list changes
            // nothing, but SaveChanges still runs.
            var alerts = user.ReceivedAlerts.Where(i => Request.AlertIDs.Contains(i.AlertID)).ToList();
            foreach (var alert in alerts)
            {
                alert.Read = false;
            }

            // A single SaveChanges call commits all the flags together. Alerts that are already
            // unread are set again without error.
            this.DbContext.SaveChanges();


            // Return null.
            return null;
        }

        //####################################################################
        // Client Version Gateways
        //####################################################################

        /// <summary>
        /// Validates the clients Studio Client Version
        /// </summary>
        /// <remarks>
        /// Overridden so thas this client is compatible no matter the client version.  Thus this command
        /// can be adopted at any time by any client that needs to use it
        /// </remarks>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
