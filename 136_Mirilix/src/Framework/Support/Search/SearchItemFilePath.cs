/*
 * Represents a batch-search item by file path, loading the document only when GetDocument is
 * called. GetDocument reuses a document that is already loaded or opens the file into the
 * temporary collection. It then applies checkout and restriction checks, closing what it opened on
 * any refusal. alreadyOpen, isInFileSet and isDMSCheckedOut record what GetDocument found, so
 * CloseDocument saves, checks in, releases and closes only what the search took over. GetDocument
 * must run before GetPageRange and CloseDocument, which read the loaded document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.Tabs;
using Mirilix.Core.Utilities;
using Mirilix.Framework.DMS;

namespace Mirilix.Framework.Support.Search
{
    public class SearchItemFilePath : ASearchItem
    {


        private string filePath;

        /// <summary>
        /// Set to true at the start of each GetDocument call, and to false when that call opens the
        /// file itself or finds the document without a context.
        /// </summary>
        private bool alreadyOpen;

        private Document document;

        private bool isInFileSet;

        private bool isDMSCheckedOut;



        public SearchItemFilePath(string pFilename)
        {
            this.filePath = pFilename;
            this.alreadyOpen = true;
            this.isInFileSet = false;
            this.isDMSCheckedOut = false;
        }

        public override Document GetDocument(DradeZa.Documents pTempDocuments, bool pForEdit = true)
        {
            // A document from an earlier call is reused only while it belongs to the given
            // temporary collection; otherwise the lookup runs again.
            if (this.document != null && this.document.Documents == pTempDocuments)
                return this.document;

            if (!File.Exists(this.filePath))
            {
                return null;
            }

            try
            {
                DradeZa.Documents.DocumentOpenResultEnu result;
                bool checkoutStarted = false;
                this.alreadyOpen = true;

                this.document = Redline.Core.Documents.GetActiveAndInactiveDocument(this.filePath); // Hopefully this will not cause problems when the same document is open in different instances.

                if (this.document == null)
                {
                    this.alreadyOpen = false;
                    // Not loaded yet: the file is opened into pTempDocuments, so this item owns it
                    // and CloseDocument will close it.
                    this.document = Redline.Core.DMSManager.Open(this.filePath, false, false, out result, pTempDocuments, false);

                    if (result != DradeZa.Documents.DocumentOpenResultEnu.Success)
                        return null;

                    // Packages are refused and closed again.
                    if (this.document.IsPackage)
                    {
                        if (this.document.Documents == pTempDocuments)
                        {
                            pTempDocuments.Close(this.document);
                        }
                        return null;
                    }
                }
                else // check if it is in a set
                {
                    if (Redline.Core.DockTabs.IsLoaded("Sets"))
                    {
                        var setDock = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                        Tabs.PageSet.PageSetBEXFile setFile = setDock.PageSetBEXFile;
                        if (setFile != null)
                        {
                            this.isInFileSet = setFile.ContainsDocument(this.document);
                        }
                    }

                    // A document found already loaded counts as the user's only when it has a
                    // context; otherwise CloseDocument treats it as opened for the search.
                    this.alreadyOpen = (Redline.Core.FindDocumentContext(this.document) != null);
                }

                // check if you can do it
                if (this.document.DMSDocument != null)
                {
                    if (pForEdit) 
                    {
                        if (this.document.DMSDocument.IsAvailable(true))
                        {
                            // The checkout runs through the container's invoker; on failure, a
                            // document in the temporary collection is closed again.
                            if (!(bool)Redline.Core.Container.GetInvoker().Invoke(new HandlerRetBool(this.StartCheckout)))
                            {
                                if (this.document.Documents == pTempDocuments)
                                {
                                    pTempDocuments.Close(this.document);
                                }
                                return null;
                            }
                            // Records that this call made the checkout, so a restriction refusal
                            // below releases only that checkout.
                            checkoutStarted = true;
                        }
                        else
                        {
                            // Usable without a new checkout only when it can already be edited;
                            // isDMSCheckedOut then stops CloseDocument from checking it in or
                            // releasing it.
                            if (!this.document.DMSDocument.CanEdit(false))
                            {
                                if (this.document.Documents == pTempDocuments)
                                {
                                    pTempDocuments.Close(this.document);
                                }
                                return null;
                            }
                            
                            else
                                this.isDMSCheckedOut = true;
                        }
                    }
                }


                // This restriction check runs for every document, store-backed or not. A refused
                // document is released if it was checked out here and is closed when it is in the
                // temporary collection.
                if ((this.document.DocSecurityFlags.HasRestrictions || this.document.DocCatalog.PDFArchiveFormatIsLocked) && !this.document.DocSecurityFlags.CanEdit)
                {
                    // restricted
                    var sb = new StringBuilder();
                    sb.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch,
                        Path.GetFileName(this.document.FileName),
                        Properties.Resources.StrBatchLink);

                    if (checkoutStarted)
                    {
                        this.document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                    }

                    if (this.document.Documents == pTempDocuments)
                    {
                        pTempDocuments.Close(this.document);
                    }
                    return null;
                }

                return this.document;
            }
            catch (System.Exception)
            {
                // Any failure while loading or checking out counts as unable to open.
                return null;
            }
        }

        public override List<int> GetPageRange()
        {
            // Empty until GetDocument has loaded a document; afterwards it holds every page's
            // index.
            if (this.document == null) 
                return new List<int>();

            return this.document.DocCatalog.Pages.Select(page => page.Index).ToList();
        }

        public override void CloseDocument(DMSCheckInToken pCheckInToken)
        {
            if (!this.alreadyOpen) // was opened for this action
            {
                if (this.document.IsDirty)
                {
                    this.document.Save(DradeZa.APreferences.Keg.DocumentSaveMode, -1);
                    // Set documents are saved but left open; checkouts the user already held are
                    // left checked out.
                    if (!this.isInFileSet && !this.isDMSCheckedOut)
                    {
                        if (this.document.DMSDocument != null && pCheckInToken != null)
                        {
                            // Checks in only when the store allows it; the token's mode then picks
                            // a full check-in or a server-copy update.
                            if (this.document.DMSDocument.CanCheckIn(false))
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
                        }
                    }
                    if (!this.isInFileSet)
                    {
                        this.document.Documents.Close(this.document);
                    }
                }
                else if (!this.isInFileSet)
                {
                    // Unchanged and not in a set: it is closed, then its checkout is released
                    // unless the token asks for a server-copy update or the document was editable
                    // without a new checkout; a null token skips the release.
                    this.document.Documents.Close(this.document);

                    if (this.document.DMSDocument != null && pCheckInToken != null)
                    {
                       if(pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy && !this.isDMSCheckedOut ) this.document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                    }
                }
            }
            else if (!this.document.IsDirty && !this.isInFileSet)
            {
                // The user's own unchanged document stays open and only its checkout is given
                // back, even with a null token, unless the token asks for a server-copy update.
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
            // The path as given, even when the file could not be opened.
            return this.filePath;
        }

        /// <summary>
        /// Run through the container's invoker from GetDocument; its result decides whether the
        /// document is used.
        /// </summary>
        private bool StartCheckout()
        {
            return this.document.DMSDocument.AutomatedCheckout(-1);
        }
    }
}
