/*
 * Moves one markup to a new place in its page's order by giving it a fractional sort key, then
 * broadcasts the new key. Execute first checks the client's user agent and then runs
 * executeUnsafe. executeUnsafe loads the user and the markup and checks session access. It loads
 * the optional anchor markup, which must be on the same document and page. Inside a serializable
 * transaction it derives the key from the page's neighbouring keys and saves it. After the
 * transaction block it fires a realtime event and returns the key as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    #region Request/Response

    public class StudioOperationMoveMarkupWeb : AStudioOperation<MoveMarkupWebRequest>
    {
        public StudioOperationMoveMarkupWeb(StudioOperationParams<MoveMarkupWebRequest> opParams)
            : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            // Compatibility is checked before any database work, so an incompatible user agent
            // fails with code 99995 and no data is touched.
            if (!this.ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);
            else 
                return new BasicStudioResponse<string>(executeUnsafe());
        }

        private string executeUnsafe()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            // FirstOrDefault yields null for an unknown ID, which the next check turns into error
            // 15001.
            var moveMarkup = (from markup in DbContext.Markups where markup.MarkupID == Request.MarkupID select markup).FirstOrDefault();
            Markup afterMarkup = null;
            // Maps markup ID to its new sort key; each call adds exactly one entry, which is then
            // passed to the realtime event.
            Dictionary<int, double> edits = new Dictionary<int,double>();

            if (moveMarkup == null) throw new StudioException(15001);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, moveMarkup.Session))
                throw new StudioException(11007);
            

            double afterSortKey = 0;

            // An AfterMarkupID of -1 places the markup first on its page; any other value names
            // the markup it goes directly after.
            if(Request.AfterMarkupID != -1)
            {
                afterMarkup =(from markup in DbContext.Markups where markup.MarkupID == Request.AfterMarkupID select markup).FirstOrDefault();
                if (afterMarkup == null) throw new StudioException(15001);
                // Sanity 
                // Afterwards this is useful for firing realtime events only to users who are looking a particular document page
                if (afterMarkup.DocumentID != moveMarkup.DocumentID) throw new StudioException(99996);
                if (afterMarkup.PageNumber != moveMarkup.PageNumber) throw new StudioException(99996);
                afterSortKey = afterMarkup.SortKey;
            }

            // These are captured once and reused both by the key queries and by the realtime event
            // after commit.
            int documentID = moveMarkup.DocumentID;
            int pageNumber = moveMarkup.PageNumber;
            int sessionID = moveMarkup.SessionID;
            
            // Serializable isolation keeps reading the neighbouring keys and writing the new key
            // inside one isolated transaction.
            using(var transaction = StudioUtilities.CreateTransactionScope(System.Transactions.IsolationLevel.Serializable))
            {
                if (afterMarkup == null) // Top query
                {
                    // Already filtered to one document and page, so grouping by DocumentID yields
                    // at most one group: the page's smallest key, or nothing.
                    var firstMarkup = DbContext.Markups.Where(m=>m.DocumentID == documentID && m.PageNumber == pageNumber);

                    var minSortKeyQuery = from markup in firstMarkup
                           group markup.SortKey by markup.DocumentID into g
                            select new {MinSortKey = g.Min()};

                    // DefaultIfEmpty(-1) turns an empty result into -1, the marker tested on the
                    // next line.
                    var topKey = minSortKeyQuery.Select(g => g.MinSortKey).DefaultIfEmpty(-1).FirstOrDefault();
                    if (topKey == -1)
                    {
                        // A page with no markups starts numbering at 1.
                        moveMarkup.SortKey = 1;
                        edits.Add(moveMarkup.MarkupID, moveMarkup.SortKey);
                    }
                    else
                    {
                        // Halving the smallest key places the markup ahead of it, e.g. a top key
                        // of 1 gives 0.5 and then 0.25.
                        moveMarkup.SortKey = topKey / 2;
                        edits.Add(moveMarkup.MarkupID, moveMarkup.SortKey);
                    }
                    DbContext.SaveChanges();
                }
                else // Lower query
                {

                    // Only keys above the anchor's key count, so the minimum is the key of the
                    // markup directly below the anchor.
                    var belowPage = DbContext.Markups.Where(m=> m.DocumentID == documentID && m.PageNumber == pageNumber && m.SortKey > afterSortKey);
                    var minSortKeyQuery = from markup in belowPage
                                          group markup.SortKey by markup.DocumentID into g
                                          select new { MinSortKey = g.Min() };
                    var belowKey = minSortKeyQuery.Select(g => g.MinSortKey).DefaultIfEmpty(-1).FirstOrDefault();
                    if (belowKey == -1)
                    {
                        // With nothing below the anchor, the markup goes one step past it, e.g.
                        // anchor 3 gives 4.
                        moveMarkup.SortKey = afterSortKey + 1;
                        edits.Add(moveMarkup.MarkupID, moveMarkup.SortKey);
                    }
                    else
                    {
                        // Midpoint between the anchor and its lower neighbour, e.g. 3 and 4 give
                        // 3.5, so no other rows are renumbered.
                        moveMarkup.SortKey = afterSortKey + ((belowKey - afterSortKey) / 2);
                        edits.Add(moveMarkup.MarkupID, moveMarkup.SortKey);
                    }

                    DbContext.SaveChanges();
                }
                
                // Without Complete the scope rolls back when disposed and the saved key is
                // discarded.
                transaction.Complete();
            }

            if (edits.Any())
            {
                FireRealtimeEvent(documentID, pageNumber, user.UserID, sessionID, edits);
            }
           

            // Execute wraps this string in a BasicStudioResponse.
            return moveMarkup.SortKey.ToString();
        }

        /// <summary>
        /// Sends the document, page, user and session IDs as strings, plus the edits under
        /// "MarkupMovements", as a DocumentMarkupModifyEvent.
        /// </summary>
        private static void FireRealtimeEvent(int documentID, int pageNumber, int userID, int sessionID, Dictionary<int, double> edits)
        {
            var realtimeParams = new Dictionary<string, string>();

            realtimeParams["DocumentID"] = documentID.ToString();
            realtimeParams["PageNumber"] = pageNumber.ToString();
            realtimeParams["UserID"] = userID.ToString();
            realtimeParams["SessionID"] = sessionID.ToString();

            CCommands.SetDictionary(realtimeParams, "MarkupMovements", edits);

            RealtimeEventForwarder.FireEvent("DocumentMarkupModifyEvent", realtimeParams);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }

   
    #endregion
 }
