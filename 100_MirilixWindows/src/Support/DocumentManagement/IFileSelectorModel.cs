/*
 * Defines the model behind file selection: documents are chosen by path, from open documents or
 * from the open set, each screened by an IFileValidator and gathered into SelectedFiles. Every
 * selection and removal call takes the pCheckedOutForThis list, and removal can save, defaulting
 * to no save as an incremental update.
 */
using System.Collections.Generic;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Support.DocumentManagement
{
    public interface IFileSelectorModel
    {
        void Close();
        SelectedFiles SelectDocuments(string[] pFilePaths, IFileValidator pFileValidator, Documents pTempOpenedDocuments, bool pEditFiles, List<Document> pCheckedOutForThis);
        SelectedFiles SelectOpenDocuments(IFileValidator pFileValidator, bool pEditFiles, List<Document> pCheckedOutForThis);
        SelectedFiles SelectOpenSet(IFileValidator pFileValidator, bool pEditFiles, List<Document> pCheckedOutForThis);
        void RemoveSelectedDocument(Document pDoc, List<Document> pCheckedOutForThis, bool pSave = false, Document.SaveTypeEnum pSaveType = Document.SaveTypeEnum.IncrimentalUpdate, DMSCheckInToken pCheckInToken = null);
    }
}
