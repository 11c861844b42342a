/*
 * Reorders a markup within its document page by giving it a new fractional SortKey. Execute first
 * checks the caller's user agent against the gateway for version 1 and 2 clients, then runs
 * MoveMarkup and wraps the new key, as a string, in a response. MoveMarkup loads the markup and
 * its optional predecessor outside any transaction, checks that both sit on the same document
 * page, then computes and saves the new key inside a serializable transaction scope.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class StudioOperationMoveMarkup : AStudioOperation<MoveMarkupRequest>
    {
        public StudioOperationMoveMarkup(StudioOperationParams<MoveMarkupRequest> opParams) : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            //check client compatibility before executing
            if (!ValidateClientCompatibility(UserAgent))
            {
                // An incompatible client is rejected before any database read happens.
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<string>(MoveMarkup());
        }

        string MoveMarkup()
        {
            // if afterMarkupID == -1, we will move to the beginning (use transaction to avoid concurrency issues regarding two moves at a time)
            Markup result = DbContext.Markups.Where(m => m.MarkupID == Request.MarkupID).FirstOrDefault();
            Markup afterMarkup = null;

            // An unknown markup ID fails with the same error code as an unknown predecessor.
            if (result == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);
            }

            // The move-to-beginning branch below tests afterMarkup == null, not this value, so 0
            // only matters as the default.
            double afterSortKey = 0; // move to beggining

            // if not moving to beggining, check afterMarkupID
            if (Request.AfterMarkupID != -1)
            {
                afterMarkup = DbContext.Markups.Where(m => m.MarkupID == Request.AfterMarkupID).FirstOrDefault();
                if (afterMarkup == null)
                {
                    throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);
                }
                // Sort keys are compared only among markups of one document page, so a predecessor
                // from another document or page is refused.
                if (afterMarkup.DocumentID != result.DocumentID)
                {
                    throw new StudioException(CErrorCodes.ERROR_C_SESSION_INVALID);
                }
                if (afterMarkup.PageNumber != result.PageNumber)
                {
                    throw new StudioException(CErrorCodes.ERROR_C_SESSION_INVALID);
                }
                // The predecessor's key becomes the lower bound of the gap the markup is moved
                // into.
                afterSortKey = afterMarkup.SortKey;
            }

            //use serializable isolation level to ensure no phantom reads while move is occurring
            int documentID = result.DocumentID;
            int pageNumber = result.PageNumber;
            using (var scope = StudioUtilities.CreateTransactionScope(IsolationLevel.Serializable))
            {
                //recalculate the SortKey based on the afterMarkupID
                // if we're moving it to the beginning, use the smallest current SortKey
                if (afterMarkup == null)
                {
                    // Takes the smallest SortKey on this page, including the moved markup's own.
                    // Both filters leave one document, so the GroupBy yields at most one group.
                    // DefaultIfEmpty(-1) gives -1 when the page has no markups.
                    double currentSmallSortKeyInRange = DbContext.Markups.Where(m => m.DocumentID == documentID).
                                                                          Where(m => m.PageNumber == pageNumber).
                                                                          GroupBy(m => m.DocumentID, m => m.SortKey).
                                                                          Select(g => new { MinSortKey = g.Min() }).
                                                                          Select(p => p.MinSortKey).DefaultIfEmpty(-1).FirstOrDefault();
                    if (currentSmallSortKeyInRange == (double)-1)
                    {
                        // With no key found, the markup starts at 1.
                        result.SortKey = 1;
                    }
                    else
                    {
                        // Halving a positive minimum puts the markup before it, e.g. a minimum of
                        // 4 gives 2.
                        result.SortKey = currentSmallSortKeyInRange / 2;
                    }
                    DbContext.SaveChanges();
                }
                else
                {
                    // find the two SortKeys greater than afterMarkup, 
                    // and move the requested markup in between them
                    double currentSmallSortKeyInRange = DbContext.Markups.Where(m => m.DocumentID == documentID).
                                                                          Where(m => m.PageNumber == pageNumber).
                                                                          Where(m => m.SortKey > afterSortKey).
                                                                          GroupBy(m => m.DocumentID, m => m.SortKey).
                                                                          Select(g => new { MinSortKey = g.Min() }).
                                                                          Select(p => p.MinSortKey).DefaultIfEmpty(-1).FirstOrDefault();

                    // -1 here means no markup on the page sorts after the predecessor.
                    if (currentSmallSortKeyInRange == (double)-1)
                    {
                        // The markup becomes last, e.g. a predecessor key of 3 gives 4.
                        result.SortKey = afterSortKey + 1;
                    }
                    else
                    {
                        // Midpoint of the gap, e.g. a predecessor at 3 and a next key of 5 give 4.
                        // Each further move into the same gap halves it again.
                        result.SortKey = afterSortKey + ((currentSmallSortKeyInRange - afterSortKey)/2);
                    }
                    DbContext.SaveChanges();
                }

                // Without Complete, disposing the scope at the end of the using block rolls back
                // the saved key.
                scope.Complete();
            }
            // String concatenation turns the double into the response text.
            return "" + result.SortKey;
        }
     
        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Delegates to the shared gateway instance for version 1 and 2 clients.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }

}
