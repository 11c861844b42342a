/*
 * Reports a user's account information. The user is resolved from the token, and the response is a
 * collaboration response holding exactly one AccountInfo, whose StorageUsed is the user's storage
 * footprint read from the database. Both version-1 and version-2 clients are accepted.
 */
using System;

using System.ServiceModel;
using Mirilix.Studio.Data.EntityModel;
using User = Mirilix.Studio.Data.EntityModel.User;
using Mirilix.Studio.Data.ResponseObjects;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class GetAccountInfoRequest
    {
        String _userToken;

		public String UserToken
		{
			get { return _userToken; }
			set { _userToken = value; }
		}
    }

	public class StudioOperationGetAccountInfo : AStudioOperation<GetAccountInfoRequest>
	{
		public StudioOperationGetAccountInfo(StudioOperationParams<GetAccountInfoRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
	            throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<MirilixCollaborationResponse>(GetAccountInfo());
		}

		private MirilixCollaborationResponse GetAccountInfo()
		{
			User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

			var responseObj = new MirilixCollaborationResponse();

			// Build account info
			AccountInfo userAccountInfo = CreateAccountInfo(user);

			// Add account info to its collection
			responseObj.AccountInfos.Add(userAccountInfo);

			return responseObj;
		}

		/// <summary>
		/// Only StorageUsed is set; the other AccountInfo members are left as the constructor sets
		/// them.
		/// </summary>
		private AccountInfo CreateAccountInfo(User user)
		{
			var account = new AccountInfo();

			// Set storage used for this user
			account.StorageUsed = StudioUtilities.GetUserStorageFootprintDB(DbContext, user);

			return account;
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			// v1.7 Compliant.
			return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
