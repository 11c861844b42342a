/*
 * Serves the public view of a share link, identified by the token from its URL, and works even
 * when no user is signed in. Execute hands off to GetLink, which finds the shared item and decides
 * whether it is unlocked. It then counts a download through IncrementLinkDownload when the link is
 * unlocked and enabled, and builds the response. Verify and IncrementLinkDownload each reload the
 * item by the same link ID, so they rely on GetLink having already found it.
 */
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public partial class StudioOperationGetShareLinkPublic : AStudioOperation<GetShareLinkPublicRequest>
    {
        public StudioOperationGetShareLinkPublic(StudioOperationParams<GetShareLinkPublicRequest> opParams) : base(opParams)
        {
        }

        /// <summary>
        /// Main execution for the operation
        /// </summary>
        /// <returns>The current the shared link</returns>
        public override StudioResponse Execute()
        {
            return new BasicStudioResponse<PublicShareLinkResponse>(GetLink());
        }

        /// <summary>
        /// The link's public view. A password-protected link hands out its download link only
        /// with the right password (a wrong one fails with ERROR_C_INVALID_PASSWORD); each
        /// handed-out download link counts as a download.
        /// </summary>
        public PublicShareLinkResponse GetLink()
        {
            var sharedItem = DbContext.SharedItems.Where(w => w.ShareLink == Request.LinkID).FirstOrDefault();
            if (sharedItem == null)
            {
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            }

            // An unprotected link starts unlocked. A protected link with an empty or missing
            // password raises no error: it stays locked, and the response has a null DownloadLink
            // with PasswordProtected true, which the client uses to prompt.
            bool unlocked = !sharedItem.PasswordProtected;
            if (!unlocked && !string.IsNullOrEmpty(Request.Password))
            {
                if (!Verify(Request.Password))
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INVALID_PASSWORD);
                }
                unlocked = true;
            }

            // A download is counted only when a download link is returned and the share is
            // enabled. A disabled but unlocked link still returns its download link, yet is not
            // counted.
            if (unlocked && sharedItem.Enabled)
            {
                IncrementLinkDownload(Request.LinkID);
            }

            // Expired compares against UTC now: an Expires one hour in the past gives true, and a
            // null Expires gives false. FlattenPending is true only in the
            // WaitingForMetadataExtraction state.
            return new PublicShareLinkResponse
            {
                SharingUserName = sharedItem.SharingUser != null ? sharedItem.SharingUser.DefaultName : null,
                Filename = sharedItem.ProjectItem != null ? sharedItem.ProjectItem.Name : null,
                ShareLink = sharedItem.ShareLink,
                DownloadLink = unlocked ? sharedItem.DownloadLink : null,
                Enabled = sharedItem.Enabled,
                Expired = sharedItem.Expires.HasValue && sharedItem.Expires < DateTime.UtcNow,
                Expires = sharedItem.Expires,
                PasswordProtected = sharedItem.PasswordProtected,
                Flattened = sharedItem.Flattened,
                FlattenPending = sharedItem.FlattenState == (int)FlattenState.WaitingForMetadataExtraction
            };
        }

        /// <summary>
        /// Verifies a password against a hash
        /// </summary>
        /// <param name="pw">Input password to test against</param>
        /// <returns>Boolean indicating whether the password and hash match</returns>
        private bool Verify(string pw)
        {
            var shareLinkList = DbContext.SharedItems;
            // First would throw on a missing item, but GetLink's null check has already ruled that
            // out.
            var sharedItem = shareLinkList.Where(w => w.ShareLink == Request.LinkID).First();

            // The hash comparison itself is left to the container's credential provider.
            ICredentialProvider cp = StudioContainer.Instance.CredentialProvider;

            return cp.Verify(pw, sharedItem.PasswordHash);
        }

        private void IncrementLinkDownload(string linkID)
        {
            // The read, the increment and the save run inside one transaction scope. Complete must
            // follow SaveChanges, or the scope rolls back when it is disposed.
            using (TransactionScope currentTransaction = StudioUtilities.CreateTransactionScope())
            {
                var shareLinkList = DbContext.SharedItems;
                var sharedItem = shareLinkList.Where(w => w.ShareLink == linkID).First();

                sharedItem.DownloadCount++;
                DbContext.SaveChanges();
                currentTransaction.Complete();
            }
        }

        /// <summary>
        /// Check StudioCompatibilityGateway validation on client version
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            // This operation accepts both version 1 and version 2 clients.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
