/*
 * Returns a session's name for a request that carries only a public session ID. Execute first
 * checks the caller's user agent against the version 1/2 gateway. Only then does AssembleResponse
 * look the session up through the inherited DbContext, and its Name is wrapped in a
 * BasicStudioResponse. No user email is read.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using log4net;
using Newtonsoft.Json;
using System.Transactions;
using IsolationLevel = System.Transactions.IsolationLevel;

namespace Mirilix.Studio.Data
{
    public class GetSessionNameRequest
    {
        public string PublicSessionID
        {
            get;
            set;
        }
    }

    public class StudioOperationGetSessionName : AStudioOperation<GetSessionNameRequest>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StudioOperationGetSessionName(StudioOperationParams<GetSessionNameRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Builds a StudioOperationGetSessionName -> Studio response
        /// </summary>
        public override StudioResponse Execute()
        {
            // An incompatible client is turned away here, before any database lookup.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // The session name string becomes the response payload.
            return new BasicStudioResponse<string>(AssembleResponse());
        }

        private string AssembleResponse()
        {
            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            return session.Name;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Until our clients report whether they are 64-bit or 32-bit, version 1/2 is the only valid version field
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
