    /*
     * Downloads session markups page by page, where a page is a run of consecutive markups,
     * ordered by id value, that the caller's filter says need downloading. Each page goes to the
     * injected download function. Returned markups are checked against their expected CRC, counted
     * for progress, removed from their page and handed to Save. Download repeats the page pass
     * while an attempt removes anything and something is left. It returns true only when every
     * page is empty and no Save call returned false.
     */
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using Mirilix.Core.Utilities;
    using Mirilix.Studio.API.Client.Model;
    using Mirilix.Studio.API.Client.Model.SessionMarkups;
    using Mirilix.Core.Utilities.IO;
    using Mirilix.Core.Utilities.Studio.Log;

    namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
    {
        class PagedSessionMarkupDownloadOperation : ISessionMarkupDownloadOperation
        {
            private readonly Func<List<SessionMarkupInfo>, Task<List<SessionMarkupDto>>> DownloadFunc;
            private readonly IStudioLogger logger;
            private readonly List<SessionMarkupInfo> markups;
            private Func<SessionMarkupInfo, Task<bool>> DownloadRequired;
            private Func<List<SessionMarkupDto>, Task<bool>> Save;

            /// <summary>
            /// _downloaded is not reset by Download, so repeated calls keep counting; the progress
            /// event caps the reported value at the markup count.
            /// </summary>
            private int _downloaded = 0;
            private bool _saveFailed = false;

            /// <summary>action(markups downloaded in this update, total markups downloaded, total markups to download)</summary>
            public event EventHandler<TransferEventArgs> DownloadProgressEvent;

            public PagedSessionMarkupDownloadOperation(IStudioLogger logger, IEnumerable<SessionMarkupInfo> markups, Func<List<SessionMarkupInfo>, Task<List<SessionMarkupDto>>> downloadfunc)
            {
                // A single pending markup makes construction fail.
                if (markups.Any(a => a.id.IsPending))
                {
                    throw new ArgumentException("Tried to download a pending markup");
                }

                this.markups = markups.ToList();
                this.logger = logger;
                this.DownloadFunc = downloadfunc;
                DownloadRequired = null;
                Save = null;
            }

            public async Task<bool> Download(
                Func<SessionMarkupInfo, Task<bool>> downloadRequiredFunc,
                Func<List<SessionMarkupDto>, Task<bool>> saveFunc)
            {
                if (downloadRequiredFunc == null)
                {
                    throw new ArgumentNullException("downloadRequiredFunc");
                }
                if (saveFunc == null)
                {
                    throw new ArgumentNullException("saveFunc");
                }

                this.DownloadRequired = downloadRequiredFunc;
                this.Save = saveFunc;
                // Only the save flag is reset for a new call; the progress counter and the CRC
                // retry state on the ids carry over.
                this._saveFailed = false;

                // Determine pages
                var currentPage = new List<SessionMarkupInfo>();
                var pages = new List<List<SessionMarkupInfo>>();
                // Sorting by id value and splitting at each unwanted markup groups runs of wanted
                // markups. Example: ids 1 to 5 with 3 not wanted give pages [1,2] and [4,5]; a
                // page has no size limit.
                foreach (var markup in markups.OrderBy(a => a.id.value))
                {
                    bool DownloadThisMarkup = await DownloadRequired(markup);
                    if (DownloadThisMarkup)
                    {
                        currentPage.Add(markup);
                    }
                    else if (currentPage.Any()) // Shouldn't download this markup, but need to download these
                    {
                        pages.Add(currentPage);
                        currentPage = new List<SessionMarkupInfo>(); // Start next page
                    }
                }

                if (currentPage.Any())
                {
                    pages.Add(currentPage);
                }

                // Retry failures while each attempt makes progress
                var toDownloadInThisAttempt = pages.Select(a => a.ToList()).ToList();
                // DownloadMarkupPages empties the page lists in place and returns the same lists,
                // so a copy is taken before each attempt to tell whether that attempt removed
                // anything.
                var failed = await DownloadMarkupPages(pages);

                // Example: pages [1,2] and [4,5] with a first reply of 1, 4 and 5 leave [2] and []
                // against the copy [1,2] and [4,5], so the loop runs again. If 2 never arrives,
                // the next result equals its copy and the loop stops with false. Empty pages are
                // still sent on later attempts.
                while (!ListOfListsAreEqual(toDownloadInThisAttempt, failed) &&
                    failed.Any(a => a.Count > 0))
                {
                    toDownloadInThisAttempt = failed.Select(a => a.ToList()).ToList();
                    failed = await DownloadMarkupPages(pages);
                }
                return !failed.Any(a => a.Count > 0) && !this._saveFailed;
            }

            private async Task<List<List<SessionMarkupInfo>>> DownloadMarkupPages(List<List<SessionMarkupInfo>> pages)
            {
                this.logger.Debug("Downloading " + pages.Count + " pages");
                foreach (var page in pages)
                {
                    this.logger.Debug("Downloading a page with " + page.Count + " markups");
                    var downloaded = await this.DownloadFunc(page);

                    foreach (var resultMarkup in downloaded)
                    {
                        // Results are matched to the page by MarkupID against id.value; an
                        // unmatched result is logged, still counted for progress and still passed
                        // to Save, and removes nothing from the page.
                        var requestedMarkup = page.FirstOrDefault(a => a.id.value == resultMarkup.MarkupID);
                        if (requestedMarkup == null)
                        {
                            logger.Error("Received an unexpected markup with markupID " + resultMarkup.MarkupID + " as part of a paged download");
                        }
                        else
                        {
                            // The blob is base64-decoded and its CRC32 written as eight lowercase
                            // hex digits, to compare with the expected CRC string.
                            var crc = CRC32.CalculateCRC(Convert.FromBase64String(resultMarkup.Blob)).ToString("x8");
                            // RetryCount rises only when the CRC is wrong and equals the previous
                            // try's; any other outcome resets it. The markup leaves the page
                            // whichever way this goes, so these counters are only recorded on the
                            // id.
                            if(crc != requestedMarkup.data.CRC && requestedMarkup.id.PreviousTryCRC == crc)
                            {
                                // We've got a server that is sending back a stale version of the markup so hopefully this retry will fix it
                                requestedMarkup.id.RetryCount++;
                                logger.Debug("Requested markup id " + resultMarkup.MarkupID + " return CRC " + crc + " which differs from requested CRC " + requestedMarkup.data.CRC + " but matches the existing CRC");
                            }
                            else
                            {
                                requestedMarkup.id.RetryCount = 0;
                            }
                            requestedMarkup.id.PreviousTryCRC = crc; // Assume that we don't have a good file, so let's see if the next time produces a different CRC and/or is correct
                        }

                        if (DownloadProgressEvent != null)
                        {
                            DownloadProgressEvent(this, new TransferEventArgs(1, Math.Min(++this._downloaded, this.markups.Count), this.markups.Count));
                        }
                        page.Remove(requestedMarkup);
                    }
                    // Save gets the whole reply for the page; one false result keeps _saveFailed
                    // set for the rest of the call.
                    this._saveFailed |= !await this.Save(downloaded);
                }

                return pages;
            }

            bool ListOfListsAreEqual(List<List<SessionMarkupInfo>> one, List<List<SessionMarkupInfo>> two)
            {
                // Lists compare equal only with the same page count and, page by page, the same
                // elements in the same order under the element type's default equality.
                if(one.Count() != two.Count())
                {
                    return false;
                }
                for(int i = 0; i < one.Count; i++)
                {
                    var a = one[i];
                    var b = two[i];
                    if(a.Count != b.Count)
                    {
                        return false;
                    }
                    if(!a.SequenceEqual(b))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
