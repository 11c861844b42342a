using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DradeZa;

using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Support.DocumentManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Gathers the documents a file selector lists: opens the files picked (documents already
    /// open are used as they are), checks out managed documents that are to be edited, and keeps
    /// only those the validator accepts. When a document leaves the list it is saved if asked,
    /// checked in or released if the selection checked it out, and closed if the selection opened
    /// it.
    /// </summary>
    public class FileSelectorModel : IFileSelectorModel
    {
        private static readonly int ProgressId = UniqueID.Get();

        private readonly List<Document> _openedForThis = new List<Document>();

        public FileSelectorModel(IWinDMSManager dmsManager, bool pIsSingleSideBatch)
        {
        }

        public SelectedFiles SelectDocuments(string[] pFilePaths, IFileValidator pFileValidator, Documents pTempOpenedDocuments, bool pEditFiles, List<Document> pCheckedOutForThis)
        {
            var selected = new SelectedFiles(pFilePaths?.Length ?? 0);
            if (pFilePaths == null)
            {
                return selected;
            }

            foreach (string path in pFilePaths)
            {
                Document doc = FindOpenDocument(path);
                bool openedHere = false;
                if (doc == null)
                {
                    Documents target = pTempOpenedDocuments ?? Redline.Core.Documents;
                    doc = target.Open(path, true, out Documents.DocumentOpenResultEnu result);
                    if (doc == null || result != Documents.DocumentOpenResultEnu.Success)
                    {
                        selected.InvalidFiles.Add(new SelectedFiles.InvalidFile(Path.GetFileName(path), CoreLoc.Translated.StrUnableToOpenFile));
                        continue;
                    }

                    openedHere = true;
                    _openedForThis.Add(doc);
                }

                if (!Accept(doc, pFileValidator, pEditFiles, pCheckedOutForThis, selected) && openedHere)
                {
                    CloseOpenedForThis(doc);
                }
            }

            return selected;
        }

        public SelectedFiles SelectOpenDocuments(IFileValidator pFileValidator, bool pEditFiles, List<Document> pCheckedOutForThis)
        {
            List<Document> openDocuments = Redline.Core.Documents.ToList();
            var selected = new SelectedFiles(openDocuments.Count);
            foreach (Document doc in openDocuments)
            {
                Accept(doc, pFileValidator, pEditFiles, pCheckedOutForThis, selected);
            }

            return selected;
        }

        /// <summary>
        /// The documents of the page set open in the Sets tab; none when no set is open.
        /// </summary>
        public SelectedFiles SelectOpenSet(IFileValidator pFileValidator, bool pEditFiles, List<Document> pCheckedOutForThis)
        {
            PageSetBEXFile pageSet = null;
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                pageSet = (Redline.Core.DockTabs["Sets"] as DockTabPageSet)?.PageSetBEXFile;
            }

            List<Document> setDocuments = pageSet?.GetDocuments(true) ?? new List<Document>();
            var selected = new SelectedFiles(setDocuments.Count);
            foreach (Document doc in setDocuments)
            {
                Accept(doc, pFileValidator, pEditFiles, pCheckedOutForThis, selected);
            }

            return selected;
        }

        public void RemoveSelectedDocument(Document pDoc, List<Document> pCheckedOutForThis, bool pSave = false, Document.SaveTypeEnum pSaveType = Document.SaveTypeEnum.IncrimentalUpdate, DMSCheckInToken pCheckInToken = null)
        {
            if (pDoc == null)
            {
                return;
            }

            if (pSave)
            {
                pDoc.Save(pSaveType, ProgressId);
            }

            if (pSave && pDoc.DMSDocument != null && pCheckedOutForThis != null && pCheckedOutForThis.Remove(pDoc))
            {
                pDoc.DMSDocument.AutomatedCheckin(ProgressId, pCheckInToken?.Comment ?? string.Empty);
            }

            ReleaseCheckedOutForThis(pDoc, pCheckedOutForThis);
            CloseOpenedForThis(pDoc);
        }

        /// <summary>
        /// Closes, unsaved, what the selection opened and still holds.
        /// </summary>
        public void Close()
        {
            foreach (Document doc in _openedForThis.ToList())
            {
                CloseOpenedForThis(doc);
            }
        }

        /// <summary>
        /// Releases a checkout the selection made for a document it does not keep.
        /// </summary>
        public static void ReleaseCheckedOutForThis(Document pDoc, List<Document> pCheckedOutForThis)
        {
            if (pDoc != null && pCheckedOutForThis != null && pCheckedOutForThis.Remove(pDoc))
            {
                pDoc.DMSDocument?.AutomatedReleaseCheckoutNotModified(ProgressId);
            }
        }

        /// <summary>
        /// A managed document to be edited that cannot be edited yet is checked out (and listed
        /// in pCheckedOutForThis); then the validator decides. A refused document is listed as
        /// invalid and its checkout released.
        /// </summary>
        private static bool Accept(Document pDoc, IFileValidator pFileValidator, bool pEditFiles, List<Document> pCheckedOutForThis, SelectedFiles pSelected)
        {
            string name = Path.GetFileName(pDoc.FileName);
            if (pEditFiles && pDoc.DMSDocument != null && !pDoc.DMSDocument.CanEdit(true))
            {
                if (!pDoc.DMSDocument.AutomatedCheckout(ProgressId))
                {
                    pSelected.InvalidFiles.Add(new SelectedFiles.InvalidFile(name, CoreLoc.Translated.StrCannotCheckOutForEditing));
                    return false;
                }

                pCheckedOutForThis?.Add(pDoc);
            }

            if (pFileValidator != null && !pFileValidator.Validate(pDoc))
            {
                pSelected.InvalidFiles.Add(new SelectedFiles.InvalidFile(name, pFileValidator.ErrorMessage));
                ReleaseCheckedOutForThis(pDoc, pCheckedOutForThis);
                return false;
            }

            pSelected.ValidFiles.Add(pDoc);
            return true;
        }

        private static Document FindOpenDocument(string pPath)
        {
            return Redline.Core.Documents.FirstOrDefault(doc => string.Equals(doc.FileName, pPath, StringComparison.OrdinalIgnoreCase));
        }

        private void CloseOpenedForThis(Document pDoc)
        {
            if (_openedForThis.Remove(pDoc))
            {
                pDoc.Documents?.Close(pDoc);
            }
        }
    }
}
