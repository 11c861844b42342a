using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Document access used by comparison. Implementations are IDisposable, so the owner must
    /// dispose the service when the comparison ends.
    /// </summary>
    public interface ICompareDocsServiceAPI : IDisposable
    {
        /// <summary>
        /// Create Graphics Context for a PDF file
        /// </summary>
        /// <param name="pWidth">Int value in points</param>
        /// <param name="pHeight">Int value in points</param>
        /// <param name="pScale">Page Scale</param>
        /// <returns></returns>
        IGraphics CreateGraphicsContext(int pWidth, int pHeight, float pScale);

        /// <summary>
        /// Get Graphics resources of the page of the document
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        IDrawable[] GetDrawables(string pFileName);
        /// <summary>
        /// Get annotations of the page of the document
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        IAnnotatable[] GetAnnotatables(string pFileName);

        /// <summary>
        /// Get the pagecount of the document
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        int GetPageCount(string pFileName);

        /// <summary>
        /// Get the document names of all the currently opened documents
        /// </summary>
        /// <returns></returns>
        string[] GetOpenDocumentNames();

        /// <summary>
        /// Opens the document based on configuration of the native document.
        /// If it is a remote server document, retrieve it accordingly.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        IFileSource GetFileSource(string pFileName);

        /// <summary>
        /// Can the file be opened
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        bool CanOpen(string pFileName);

        /// <summary>
        /// return a bool value indiating whether the document is dirty or not
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        bool IsDirty(string pFileName);

        /// <summary>
        /// Check whether the file is new
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        bool IsNew(string pFileName);

        /// <summary>
        /// Save the file
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        bool SaveFile(string pFileName);

        /// <summary>
        /// Save the file to a different location
        /// </summary>
        /// <param name="pFileName"></param>
        /// <param name="pTarget"></param>
        /// <returns></returns>
        bool SaveFileAs(string pFileName, string pTarget);

        /// <summary>
        /// Open the document
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        bool OpenDocument(string pFileName);
        /// <summary>
        /// Activate the document
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        bool ActivateDocument(string pFileName);

        /// <summary>
        /// Try to Extract Pages
        /// </summary>
        /// <param name="pSource"> The path and file name of the source document</param>
        /// <param name="pDesiredDest"> The path and file name of the desired destination.</param>
        /// <param name="pIndicies"> The list of indicies you would like to extract, 0 index based.</param>
        /// <returns>string of the temp PDF</returns>
        string TryExtractPages(string pSource, string pDesiredDest, List<int> pIndicies);
        /// <summary>
        /// Takes the same file-name key as the other members, which identifies an open or openable
        /// document.
        /// </summary>
        bool GetCanCommentNoDMS(string pFileName);

        /// <summary>
        /// Like the members above, this is queried by file name, so callers must pass the same name
        /// form that GetOpenDocumentNames returns.
        /// </summary>
        bool DocumentHasStudioRemoteDocument(string pFileName);
    }
}
