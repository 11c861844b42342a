/*
 * Wraps an already loaded document as a batch-search item, recording whether it belongs to the
 * open page set and which page indices to search. GetDocument prepares it for editing through the
 * document store, checking it out if needed and refusing it when checkout fails or editing is
 * restricted. CloseDocument then undoes what was done for the search. A document that had no
 * context when GetDocument ran is saved if changed, then checked in or released, and closed; a set
 * member is at most saved. A document with a context that was changed is left alone, so
 * GetDocument must run before CloseDocument.
 */
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using Mirilix.Framework.Tabs;
using Mirilix.Core.Utilities;
using Mirilix.Framework.DMS;

namespace Mirilix.Framework.Support.Search
{
    public class SearchItemDocument : ASearchItem
    {
        private Document document;
        private List<int> pages;
        private bool alreadyOpen;
        private bool isInFileSet;
        private bool isDMSCheckedOut;

        /// <summary>
        /// Defaults the range to every page of the document.
        /// </summary>
        public SearchItemDocument(Document pDocument, bool pIsInSet = false)
            : this(pDocument, pDocument.DocCatalog.Pages.Select(p => p.Index), pIsInSet)
        {
        }

        public SearchItemDocument(Document pDocument, IEnumerable<int> pPageRange, bool pIsInSet = false)
        {
            this.document = pDocument;

            this.pages = pPageRange.ToList();
            // Counts as open until GetDocument checks, so calling CloseDocument before GetDocument
            // takes the already-open branch.
            this.alreadyOpen = true;
            this.isInFileSet = pIsInSet;
            this.isDMSCheckedOut = false;

            // When the caller does not mark the document as in a set, membership is looked up in
            // the loaded Sets dock; without that dock it stays false.
            if(pIsInSet==false)
            {
             if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                var setDock = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                Tabs.PageSet.PageSetBEXFile setFile = setDock.PageSetBEXFile;
                if (setFile != null)
                {
                    this.isInFileSet = setFile.ContainsDocument(pDocument);
                }
            }}
        }

        public override Document GetDocument(DradeZa.Documents pTempDocuments, bool pForEdit = true)
        {
            bool checkedOut;
            // Refreshed on each call: a document with a context is treated as the user's and is
            // not closed afterwards.
            this.alreadyOpen = ((Redline.Core.FindDocumentContext(this.document)) != null);

            // check if you can do it
            if (this.document.DMSDocument != null)
            {
                if (pForEdit)
                {
                    // The document must be checked out.
                    if (this.document.DMSDocument.IsAvailable(true))
                    {
                       // The checkout runs through the container's invoker, and its bool result
                       // decides whether the document can be used.
                       checkedOut = (bool)Redline.Core.Container.GetInvoker().Invoke(new HandlerRetBool(this.WillCheckout));

                        if (!checkedOut)
                        {
                            return null;
                        }

                        // A checkout that comes back in the rogue state is released at once and
                        // the document is refused.
                        if ((this.document.DMSDocument as ADMSDocument).GetCheckoutState(false) == ADMSCheckoutState.Rogue)
                        {
                            this.document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                            return null;
                        }
                        else if ((this.document.DocSecurityFlags.HasRestrictions || this.document.DocCatalog.PDFArchiveFormatIsLocked) && !this.document.DocSecurityFlags.CanEdit)
                        {
                            // restricted
                            this.document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);

                            if (this.document.Documents == pTempDocuments)
                            {
                                // Only documents in the temporary collection are closed here.
                                pTempDocuments.Close(this.document);
                            }
                            return null;
                        }
                    }
                    else
                    {
                        // Not available for checkout: the document is usable only if it can
                        // already be edited, and isDMSCheckedOut then keeps CloseDocument from
                        // checking it in or releasing it.
                        if (!this.document.DMSDocument.CanEdit(false))
                        {
                            return null;
                        }

                        else
                            this.isDMSCheckedOut = true;
                    }
                }
            }

            return this.document;

        }

        public override List<int> GetPageRange()
        {
            return this.pages;
        }

        public override void CloseDocument(DMSCheckInToken pCheckInToken)
        {
            if (!this.alreadyOpen) // was opened for this action
            {
                // A document opened for the search and changed is saved first. Outside a set, it
                // is checked in or its server copy updated as the token says, unless it was
                // editable without a new checkout, and is then closed. Inside a set it stays open.
                if (this.document.IsDirty)
                {
                    this.document.Save(DradeZa.APreferences.Keg.DocumentSaveMode, -1);
                    if (!this.isInFileSet)
                    {
                        if (!this.isDMSCheckedOut && this.document.DMSDocument != null && pCheckInToken != null)
                        {
                            switch (pCheckInToken.CheckInMode)
                            {
                                case CheckInMode.CheckIn:
                                    this.document.DMSDocument.AutomatedCheckin(-1, pCheckInToken.Comment);
                                    break;
                                case CheckInMode.UpdateServerCopy:
                                    this.document.DMSDocument.AutomatedUpdateCheckout(-1, pCheckInToken.Comment);
                                    break;
                            }
                        }

                        this.document.Documents.Close(this.document);
                    }
                }
                else if (!this.isInFileSet)
                {
                    // Unchanged and not in a set: it is closed, and the checkout is released
                    // unless the token asks only for a server-copy update; a null token skips the
                    // release.
                    this.document.Documents.Close(this.document);

                    if (this.document.DMSDocument != null && pCheckInToken != null)
                    {
                        if(pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy && !this.isDMSCheckedOut ) this.document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                    }
                }
            }
            else if (!this.document.IsDirty && !this.isInFileSet)
            {
                // The user's own unchanged document stays open, but its checkout is released
                // unless the token asks for a server-copy update; here a null token still releases
                // it.
                if (this.document.DMSDocument != null)
                {
                    if (pCheckInToken == null || pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy )
                    {
                        if (!this.isDMSCheckedOut)
                        {
                            this.document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                        }
                    }
                }
            }
        }

        public override string GetFilename()
        {
            // The name that ASearchItem lists when the document cannot be opened: the base file
            // name, or the store URI for a store document.
            if (this.document.DMSDocument == null)
                return this.document.BaseFileName;
            else
                return DMSManager.GetURI(this.document.DMSDocument.RemoteFilePath);
        }

        private bool WillCheckout()
        {
           return this.document.DMSDocument.AutomatedCheckout(-1);
        }
    }
}
