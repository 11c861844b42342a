/*
 * Soft-deletes one markup and announces the change in real time. Execute admits clients that pass
 * the version 1 and 2 gate. DeleteMarkup then resolves the user and loads the markup by ID. It
 * requires that the user authored the markup, can access its session, and holds Markup or
 * FullControl permission there. In one transaction it flags the markup deleted, drops its content,
 * saves, and deletes its resource rows by SQL. After commit it fires a "markupupdate" event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Transactions;

using log4net;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class DeleteMarkupRequest
	{
		string _UserToken;
		public string UserToken
		{
			get { return _UserToken; }
			set { _UserToken = value; }
		}

		int _MarkupID;
		public int MarkupID
		{
			get { return _MarkupID; }
			set { _MarkupID = value; }
		}
	}

	public class StudioOperationDeleteMarkup : AStudioOperation<DeleteMarkupRequest>
	{
		public StudioOperationDeleteMarkup(StudioOperationParams<DeleteMarkupRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(this.UserAgent))
			{
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}
			DeleteMarkup();
			return null;
		}

		private void DeleteMarkup()
		{
			User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

			// No status filter is applied, so a markup that is already deleted is found and
			// processed again.
			Markup targetMarkup = (from mark in DbContext.Markups where mark.MarkupID == Request.MarkupID select mark).FirstOrDefault();
			if (targetMarkup == null)
			{
				throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);
			}

			// Only the author may delete a markup; the session checks below are required in
			// addition, not instead.
			if (targetMarkup.UserID != user.UserID)
			{
				throw new StudioException(CErrorCodes.ERROR_C_MARKUP_NOUSEROWNERSHIP);
			}

			Session session = StudioUtilities.GetSession(DbContext, targetMarkup.SessionID);

			// Session level checks

			if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
			{
				throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
			}

			// To delete a markup, the user must have either annotate or moderate permission
			if (!StudioUtilities.UserMeetsAnySessionPermissions(
				DbContext,
				user,
				session,
				SessionPermissionType.Markup,
				SessionPermissionType.FullControl))
			{
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			// Delete 
			using (TransactionScope transactionScope = StudioUtilities.CreateTransactionScope())
			{
				// The row is kept with Deleted status, and Blob and Popup are nulled to drop its
				// content.
				targetMarkup.Status = MarkupStatus.Deleted;// hide the deleted Markup
				targetMarkup.Blob = null;
				targetMarkup.Popup = null;
                targetMarkup.Deleted = System.DateTime.UtcNow;
                targetMarkup.DeletedUser = user;
				DbContext.SaveChanges();

                // partial entity update - delete children resources
                string sql =
                @"DELETE FROM [Mirilix].[dbo].[MarkupResource] WHERE [MarkupID] = @MarkupID";
                DbContext.Database.ExecuteSqlCommand(sql, new object[] { new SqlParameter("@MarkupID", targetMarkup.MarkupID) }
                );                				

				transactionScope.Complete();
			}
			// set the event data

			Dictionary<String, String> eventData = new Dictionary<string, string>();
			eventData.Add("id", session.PublicID);
			eventData.Add("event", 2.ToString());
			eventData.Add("markid", targetMarkup.MarkupID.ToString());
			eventData.Add("docid", targetMarkup.DocumentID.ToString());
			eventData.Add("pageno", targetMarkup.PageNumber.ToString());
			eventData.Add("size", targetMarkup.Size.ToString());
			eventData.Add("crc", targetMarkup.CRC);
			eventData.Add("type", targetMarkup.Type);
			eventData.Add("rescnt", targetMarkup.ResourceCount.ToString());
			eventData.Add("sortkey", targetMarkup.SortKey.ToString());
			eventData.Add("user", user.UserID.ToString());
			RealtimeEventForwarder.FireEvent("markupupdate", eventData);
		}
        /// <summary>
        /// Accepts clients of both versions, while group deletion accepts only the version-2 gate.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
	}
}
