/*
 * Builds a Document asynchronously from a list of file paths, taking a progress ID and a
 * cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;

namespace Mirilix.Core.Application
{
    public interface IFileToPDF
    {
        Task<Document> GetPDFDocument(Documents pDocuments, int pProgressID, List<string> pFilePaths, CancellationToken pCancelToken);
    }
}
