using System.Collections.Generic;
using System.Threading.Tasks;
using DradeZa;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Picks an IPDFToFile exporter by file extension and runs it for a document.
    /// </summary>
    public interface IFileExporterHandler
    {
        /// <summary>
        /// Async method set PDF document export to file as content extension
        /// </summary>
        /// <returns>Task bool if succeeded or failed the export</returns>
        Task<bool> Export(Document pDocument, string pFilePath, List<int> pSelectedPages, bool pRenderPages, ProgressDialogViewModel pProgressViewModel);

        /// <summary>
        /// Looks up the exporter for the extension of the given file path.
        /// </summary>
        IPDFToFile GetExporter(string pFile);

        /// <summary>
        /// Maps an extension to an exporter and returns an IPDFToFile.
        /// </summary>
        IPDFToFile Register(string pExtension, IPDFToFile pExporter);

        List<string> SupportedExtensions { get; }
    }
}
