/*
 * Routes an export request to a converter chosen by the destination file's extension. The
 * constructor sends six image extensions to the same IPDFToFile. Export checks registration first,
 * then looks up the exporter and awaits its Save. If the extension has no entry, the export ends
 * with false. A PDFFileFormateException from saving is shown through the error callback and turned
 * into false. Any other exception passes up to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DradeZa;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Provides an interface to export to some format.
    /// </summary>
    public class FileExporterHandler : IFileExporterHandler
    {
        /// <summary>
        /// Keys are matched ignoring case, independent of culture, so ".TIF" and ".tif" find the
        /// same exporter.
        /// </summary>
        private readonly Dictionary<String, IPDFToFile> _fileSavers;
        private readonly HandlerString _showErrorAction;
        private readonly HandlerRetBool _registrationCheck;

        /// <summary>
        /// Constructor with an IPDFToFile to save page images for the supported image extensions.
        /// </summary>
        public FileExporterHandler(IPDFToFile pPDFToImage, HandlerRetBool pRegistrationCheck, HandlerString pShowErrorAction)
        {
            // The case-insensitive comparer also affects Register. Registering ".TIF" after ".tif"
            // finds the existing entry and adds nothing.
            _fileSavers = new Dictionary<string, IPDFToFile>(System.StringComparer.OrdinalIgnoreCase);
            _showErrorAction = pShowErrorAction;
            _registrationCheck = pRegistrationCheck;

            // Each extension is passed to Register, which runs it through Path.GetExtension. That
            // works because Path.GetExtension(".tiff") returns ".tiff" itself.
            Register(".tiff", pPDFToImage);
            Register(".tif", pPDFToImage);
            Register(".jpeg", pPDFToImage);
            Register(".jpg", pPDFToImage);
            Register(".png", pPDFToImage);
            Register(".gif", pPDFToImage);
        }

        public List<String> SupportedExtensions
        {
            // Returns a copy of the keys, so a caller that edits the list does not change what is
            // registered.
            get { return new List<String>(_fileSavers.Keys); }
        }

        public async Task<bool> Export(Document pDocument, String pFilePath, List<int> pSelectedPages, bool pRenderPages, ProgressDialogViewModel pProgressViewModel)
        {
            if (!_registrationCheck())
            {
                return false;
            }

            var pdfToFile = GetExporter(pFilePath);
            if (pdfToFile == null)
            {
                return false;
            }

            try
            {
                // The await lets a PDFFileFormateException thrown inside the Save task reach this
                // catch.
                return await pdfToFile.Save(pDocument, pFilePath, pSelectedPages, true, pProgressViewModel);
            }
            catch (PDFFileFormateException e)
            {
                _showErrorAction(e.Message);
                return false;
            }
        }

        public IPDFToFile GetExporter(String pFile)
        {
            String extension = Path.GetExtension(pFile);
            IPDFToFile saver = null;

            // Path.GetExtension gives null only for a null path. A path with no extension gives an
            // empty string, which matches no key, so the result is also null.
            if (extension != null)
            {
                _fileSavers.TryGetValue(extension, out saver);
            }

            return saver;
        }

        public IPDFToFile Register(string pExtension, IPDFToFile pExporter)
        {
            // The first registration for an extension wins. A later call with another exporter
            // keeps the old one and returns it.
            IPDFToFile saver = GetExporter(pExtension);
            if (saver == null)
            {
                saver = pExporter;
                _fileSavers.Add(pExtension, pExporter);
            }
            return saver;
        }
    }
}
