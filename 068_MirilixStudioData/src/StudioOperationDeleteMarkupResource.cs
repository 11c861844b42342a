/*
 * Removes one markup resource that the requester owns and keeps the parent markup's totals in
 * step. Execute checks client compatibility first. DeleteMarkupResource finds the resource by ID
 * and requires ownership and access to the markup's session. It then reloads the parent, removes
 * the resource, decrements the count and size, and saves in one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Transactions;

using log4net;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class DeleteMarkupResourceRequest
	{
		string _UserToken;
		public string UserToken
		{
			get { return _UserToken; }
			set { _UserToken = value; }
		}

		int _MarkupResourceID;
		public int MarkupResourceID
		{
			get { return _MarkupResourceID; }
			set { _MarkupResourceID = value; }
		}
	}

	public class StudioOperationDeleteMarkupResource : AStudioOperation<DeleteMarkupResourceRequest>
	{
		public StudioOperationDeleteMarkupResource(StudioOperationParams<DeleteMarkupResourceRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(this.UserAgent))
			{
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}
			DeleteMarkupResource();
			return null;
		}

		private void DeleteMarkupResource()
		{
			User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

			MarkupResource targetMarkupResource = (from markupResource in DbContext.MarkupResources where markupResource.MarkupResourceID == Request.MarkupResourceID select markupResource).FirstOrDefault();
			if (targetMarkupResource == null)
			{
				throw new StudioException(CErrorCodes.ERROR_C_NOMARKUPRESOURCE);
			}

			if (targetMarkupResource.UserID != user.UserID)
			{
				throw new StudioException(CErrorCodes.ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP);
			}

			Markup targetMarkup = targetMarkupResource.Markup;
			// Only session access is checked here; no particular session permission is demanded,
			// unlike whole-markup deletion.
			if (!StudioUtilities.UserHasAccessToSession(DbContext, user, targetMarkup.Session))
			{
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			using (TransactionScope transactionScope = StudioUtilities.CreateTransactionScope())
			{
				// Reloading refreshes ResourceCount and ResourcesSize from the database, so the
				// decrements start from stored values; it also discards any unsaved edits to this
				// markup. For example, count 3 and size 1200 less a 200-size resource gives 2 and
				// 1000.
				DbContext.Entry(targetMarkup).Reload();
				DbContext.MarkupResources.Remove(targetMarkupResource);
				--targetMarkup.ResourceCount;
				targetMarkup.ResourcesSize -= targetMarkupResource.Size;
				DbContext.SaveChanges();
				transactionScope.Complete();
			}
		}
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
	}
}
