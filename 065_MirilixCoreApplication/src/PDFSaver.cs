/*
 * Saves, saves-as and publishes documents. Each public entry point wraps the real document call in
 * a delegate that takes the destination path and sends it through ExecuteSave. ExecuteSave runs
 * the registration check, an optional location prompt, the pre-save check, the save and the
 * completion callback, in that order. The protected virtual functions are the only places that
 * call Document. A subclass can replace them, and every call passes -1 as the progress ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Core.Application
{
    public class PDFSaver : IPDFSaver
    {
        private readonly HandlerRetBool _registrationCheck;
        private readonly ISaveOpenUtilities _saveOpenUtilities;
        private readonly Document.SaveTypeEnum _saveType;

        public PDFSaver(ISaveOpenUtilities pSaveOpenUtilities, HandlerRetBool pRegistrationCheck, Document.SaveTypeEnum pSaveType)
        {
            _registrationCheck = pRegistrationCheck;
            _saveOpenUtilities = pSaveOpenUtilities;
            _saveType = pSaveType;
        }

        /// <summary>
        /// Artificial abstraction to support framework implementation.
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="pProgressID"></param>
        /// <returns></returns>
        protected virtual bool SaveDocumentFunction(Document pDocument, Int32 pProgressID)
        {
            return pDocument.Save(_saveType, pProgressID);
        }

        /// <summary>
        /// Artificial abstraction to support framework implementation.
        /// </summary>
        protected virtual bool SaveAsDocumentFunction(Document pDocument, String pFilePath, Int32 pProgressID)
        {
            return pDocument.SaveAs(pFilePath, _saveType, pProgressID);
        }

        /// <summary>
        /// Artificial abstraction to support framework implementation.
        /// </summary>
        protected virtual bool PublishAsDocumentFunction(Document pDocument, String pFilePath, Boolean pCompress, Int32 pProgressID)
        {
            // The compress flag alone picks the save type here; the _saveType given to the
            // constructor is not used for publishing.
            return pDocument.PublishAs(pFilePath, pCompress ? Document.SaveTypeEnum.PublishCompressed_1_5 : Document.SaveTypeEnum.Publish, pProgressID);
        }

        public bool Save(Document pDocument)
        {
            // A document that is not dirty returns true right away, with no registration check and
            // no prompt.
            if (pDocument.IsDirty)
            {
                // A bare file name such as "Untitled.pdf" has an empty directory part, so it goes
                // to SaveAs and the user is asked for a location. A null FileName gives null here
                // and takes the same path.
                if (string.IsNullOrEmpty(Path.GetDirectoryName(pDocument.FileName)))
                {
                    return SaveAs(pDocument);
                }
                // The delegate ignores its path argument. Passing string.Empty instead of null
                // keeps ExecuteSave from showing the save dialog.
                HandlerStringRetBool saveFunction = (String _) => SaveDocumentFunction(pDocument, -1);
                return ExecuteSave(pDocument, null, saveFunction, null, string.Empty);
            }

            return true;
        }

        public bool SaveAs(Document pDocument, HandlerDocumentStringRetBool pPreSaveAction = null, HandlerStringBool pPostSaveAction = null, String pDestFilePath = null)
        {
            HandlerStringRetBool saveFunction = filename => SaveAsDocumentFunction(pDocument, filename, -1);
            return ExecuteSave(pDocument, pPreSaveAction, saveFunction, pPostSaveAction, pDestFilePath);
        }

        public bool PublishAs(Document pDocument, Boolean pCompress, HandlerDocumentStringRetBool pPreSaveAction = null, HandlerStringBool pPostSaveAction = null, String pDestFilePath = null)
        {
            HandlerStringRetBool publishFunction = filename => PublishAsDocumentFunction(pDocument, filename, pCompress, -1);
            return ExecuteSave(pDocument, pPreSaveAction, publishFunction, pPostSaveAction, pDestFilePath);
        }

        public bool SaveAll(Documents pDocuments)
        {
            return SaveAll(pDocuments.ToList());
        }

        public bool SaveAll(List<Document> pDocuments)
        {
            // Stops at the first failed save. Documents before it stay saved and the rest are not
            // tried.
            foreach (Document doc in pDocuments)
            {
                var saveResult = Save(doc);
                if (saveResult == false)
                {
                    return false;
                }
            }
            return true;
        }

        public bool SaveAllToFolder(List<Document> pDocuments, HandlerStringRetBool pOverwriteCheckAction, HandlerDocumentStringRetBool pPreSaveAction = null,
            Action<List<string>, bool> pPostSaveAllAction = null, string pDestFolderPath = null)
        {
            if (!_registrationCheck())
            {
                return false;
            }

            if (pDestFolderPath == null)
            {
                // On success the dialog's FileName holds the chosen folder, not a file.
                SaveDialogResult result = _saveOpenUtilities.GetSaveFolderLocation(string.Empty);
                if (!result.OK)
                {
                    return false;
                }

                pDestFolderPath = result.FileName;
            }

            // Every pre-save check runs before any document is written. One refusal cancels the
            // whole batch with nothing saved.
            if (pPreSaveAction != null)
            {
                foreach (var document in pDocuments)
                {
                    String fileName = System.IO.Path.GetFileName(document.FileName);
                    string fileToSave = Path.Combine(pDestFolderPath, fileName);
                    var preSaveAction = pPreSaveAction(document, fileToSave);
                    if (!preSaveAction)
                    {
                        return false;
                    }
                }
            }

            var savedFiles = new List<string>();

            foreach (var document in pDocuments)
            {
                HandlerStringRetBool saveAction = filePath => SaveAsDocumentFunction(document, filePath, -1);

                // Only the file name is kept and the folder is replaced: a document at C:\a\x.pdf
                // with destination D:\out is saved as D:\out\x.pdf.
                String fileName = System.IO.Path.GetFileName(document.FileName);
                string fileToSave = Path.Combine(pDestFolderPath, fileName);
                // Null is passed for the pre-save check because it already ran above, and the
                // non-null path skips the dialog.
                if (!ExecuteSave(document, null, saveAction, null, fileToSave))
                {
                    return false;
                }

                savedFiles.Add(fileToSave);
            }

            if (pPostSaveAllAction != null)
            {
                // This is reached only when every document was saved, so the flag passed is always
                // true.
                pPostSaveAllAction(savedFiles, true);
            }

            return true;
        }

        /// <summary>
        /// The destination is resolved before the pre-save check, so the user can cancel the
        /// overwrite before anything is written.
        /// </summary>
        private bool ExecuteSave(Document pDocument, HandlerDocumentStringRetBool pPreSaveAction, HandlerStringRetBool pSaveAction, HandlerStringBool pOnCompleteAction, string pDestFilePath = null)
        {
            if (!_registrationCheck())
            {
                return false;
            }

            // need to check early so the overwrite can be canceled before any saving occurs.
            if (pDestFilePath == null)
            {
                pDestFilePath = GetSaveAsFileLocation(pDocument);
                if (pDestFilePath == null)
                {
                    return false;
                }
            }

            // A missing pre-save check counts as approval.
            bool preSaveAction = pPreSaveAction != null ? pPreSaveAction(pDocument, pDestFilePath) : true;
            if (!preSaveAction)
            {
                return false;
            }

            var result = pSaveAction(pDestFilePath);

            // The completion callback gets the save result, success or failure. It is not called
            // when the dialog or the pre-save check cancels the save.
            if (pOnCompleteAction != null)
            {
                pOnCompleteAction(pDestFilePath, result);
            }

            return result;
        }

        private string GetSaveAsFileLocation(Document pDocument)
        {
            string fileName = Path.GetFileName(pDocument.FileName);
            // Offers the document's current file name with a pdf filter. Returns null when the
            // user cancels, which ExecuteSave treats as a failed save.
            SaveDialogResult result = _saveOpenUtilities.GetSaveFileLocation(fileName, new List<string>() { "pdf" }, string.Empty, string.Empty);

            if (!result.OK)
            {
                return null;
            }

            return result.FileName;
        }
    }
}
