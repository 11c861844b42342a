using System.Threading;
using DradeZa;
using DradeZa.Dependencies;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The host's document-management manager as the collaboration features use it: telling
    /// document-store paths apart, opening them and checking them out to a local file.
    /// </summary>
    public interface IDMSManager
    {
        Document Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile,
            out Documents.DocumentOpenResultEnu pOpenResult,
            Documents pOverrideDocuments = null,
            bool pOpenOverridePrompt = false,
            bool pReuseCoreDocuments = true,
            bool pActivateDocument = true,
            CancellationToken pCancellationToken = default(CancellationToken));

        IDocumentSource CheckOutToSession(string pDMSFilePath);

        bool IsADMS(string pFilePath);

        bool CheckOut(string pDMSFilePath, out string pLocalFilePath);
    }
}
