/*
 * Contract for saving documents, with each operation returning a bool. A single document can be
 * saved in place, saved as, or published as, with publishing taking a compress flag. Save-as and
 * publish-as accept optional pre-save and post-save handlers and an optional destination path.
 * Bulk saves take a Documents collection, a list of documents, or a list saved into a folder.
 */
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Core.Application
{
    public interface IPDFSaver
    {
        /// <summary>
        /// Simplest form of waiting to save using the platform required dialogs for saving files
        /// </summary>
        /// <param name="pDocument"></param>
        /// <returns></returns>
        bool Save(Document pDocument);
        bool SaveAs(Document pDocument, HandlerDocumentStringRetBool pPreSaveAction = null, HandlerStringBool pPostSaveAction = null, string pDestFilePath = null);
        bool PublishAs(Document pDocument, bool pCompress, HandlerDocumentStringRetBool pPreSaveAction = null, HandlerStringBool pPostSaveAction = null, string pDestFilePath = null);
        bool SaveAll(Documents pDocuments);
        bool SaveAll(List<Document> pDocuments);
        /// <summary>
        /// Takes an overwrite check on a string, and the completion callback receives a list of
        /// strings and a bool.
        /// </summary>
        bool SaveAllToFolder(List<Document> pDocuments, HandlerStringRetBool pOverwriteCheckAction, HandlerDocumentStringRetBool pPreSaveAction = null, System.Action<List<string>, bool> pPostSaveAllAction = null, string pDestFolderPath = null);
    }
}
