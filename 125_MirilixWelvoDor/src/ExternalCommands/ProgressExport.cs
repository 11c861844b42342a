/*
 * Runs Revit's CustomExporter over a 3D view while a progress dialog is shown, and can then call
 * the export context's Convert step. Export opens FormProgress with DoProcessGenerateU3DFile as
 * its work routine. That routine uses the form's Invoke to run ExportModel through
 * ExportModelEvent, and ExportModel stores the ExportContext it builds in _context. Export reads
 * _context and the dialog's Result only after the dialog returns, so conversion can only happen
 * once ExportModel has run. The callback's Result starts at 0 and becomes 1 on success or the
 * Error constant on an exception.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.U3D;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using SelviDex;

namespace Mirilix.WelvoDor.ExternalCommands
{
    /// <summary>
    /// Holds one export request: the document, view, target file and exporter options are fixed in
    /// the constructor, and the context is kept for the step after the dialog.
    /// </summary>
    public class ProgressExport
    {
        private readonly string _fileName;
        private readonly View3D _activeView;
        private readonly UIDocument _doc;
        private readonly bool _includeGeometricObjects;
        private readonly bool _stopOnError;
        private readonly bool _convertToPdf;
        /// <summary>
        /// Null until ExportModel runs. Export tests it before calling Convert, so an export that
        /// never started does no conversion.
        /// </summary>
        private ExportContext _context;

        /// <summary>
        /// Full constructor, where the caller sets the exporter's geometric-object and
        /// stop-on-error options.
        /// </summary>
        public ProgressExport(UIDocument doc, View3D activeView, string fileName, bool includeGeometricObjects, bool stopOnError, bool convertToPdf1)
        {
            _doc = doc;
            _activeView = activeView;
            _fileName = fileName;
            _includeGeometricObjects = includeGeometricObjects;
            _stopOnError = stopOnError;
            _convertToPdf = convertToPdf1;
        }

        /// <summary>
        /// Short form used by both 3D commands. It always includes geometric objects and never
        /// stops on error; only the PDF flag varies.
        /// </summary>
        public  ProgressExport(UIDocument doc, View3D activeView, string fileName, bool convertToPdf)
        {
            _doc = doc;
            _activeView = activeView;
            _fileName = fileName;
            _convertToPdf = convertToPdf;
            _includeGeometricObjects = true;
            _stopOnError = false;
        }



        /// <summary>
        /// Returns true only when the dialog result is neither Cancel nor negative. _context is
        /// set by ExportModel; if that never ran, there is nothing to convert.
        /// </summary>
        public bool Export()
        {
            // The dialog runs DoProcessGenerateU3DFile with itself as the status argument and
            // returns once that routine has finished; its Result is read below.
            FormProgress dlg = FormProgress.ProgressShow(
                new WinWrapper(Process.GetCurrentProcess().MainWindowHandle),
                DoProcessGenerateU3DFile,
                UtilitiesFactory.Worker.GetBrand().ProductNameShort,
                CoreLoc.Translated.MsgComplete);

            // Conversion runs only if requested, the context's ExportResult is not 2, and the
            // progress run did not end in Error; a failed conversion fails the export.
            if (_convertToPdf && _context != null && _context.ExportResult != 2 && dlg.Result != (int)ConversionProgressConstants.Error && !_context.Convert())
                return false;

            // Example: a normal run ends with Result 1 and gives true. The Cancel constant or any
            // negative value gives false.
            return (dlg.Result != (int)ConversionProgressConstants.Cancel) && (dlg.Result >= 0);
        }

        private void DoProcessGenerateU3DFile(object status)
        {
            // If status is not a callback, the routine returns at once, and the finally block then
            // does nothing.
            IProgressCallback callback = status as IProgressCallback;
            try
            {
                if (callback == null) return;

                // Indicate that progress is Beginning.
                callback.Begin(0, 100);
                // Set to 0 before the export; a value of 1 means ExportModel returned without
                // throwing.
                callback.Result = 0;
                
                // go and do the actual processing
                ExportModelEvent += ExportModel;
                (callback as System.Windows.Forms.Form).Invoke(ExportModelEvent, new object[] { callback });
                // indicate that we are done!
                callback.Result = 1;
                Thread.Sleep(100);
            }
            catch (Exception e)
            {
                string message = e.Message;
                if (e.InnerException != null)
                {
                    message += e.InnerException.Message;
                }

                if (callback != null)
                {
                    // Error makes Export skip the PDF conversion step.
                    callback.Result = (int)ConversionProgressConstants.Error;
                }
                // The inner exception's message is appended to the logged text.
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", message, e);
            }
            finally
            {
                // End is skipped when the run has been marked as cancelled.
                if ((callback != null) && (callback.Result != (int)ConversionProgressConstants.Cancel))
                {
                    callback.End();
                }
            }
        }

        internal delegate void ExportModelDelegate(IProgressCallback callback);

        internal event ExportModelDelegate ExportModelEvent;

        /// <summary>
        /// Builds a new context from the stored settings and the callback, then runs the exporter
        /// over the active view. Each call replaces _context.
        /// </summary>
        private void ExportModel(IProgressCallback callback)
        {
            _context = new ExportContext(_doc, _fileName, _convertToPdf, callback);
            CustomExporter exporter = new CustomExporter(_doc.Document, (IExportContext)_context);
            exporter.IncludeGeometricObjects = _includeGeometricObjects;
            exporter.ShouldStopOnError = _stopOnError;
            exporter.Export(_activeView);
        }
    }
}
