/*
 * Runs a Revit CustomExporter over a 3D view while a progress form is shown, then optionally
 * converts the result to PDF. Export opens the form with DoProcessGenerateU3DFile as its work
 * callback. That callback marshals ExportModel onto the form's thread through Control.Invoke.
 * ExportModel stores the ExportContext in _context, which Export reads after the form returns to
 * decide on conversion and the final outcome. The IProgressCallback's Result carries the status
 * between steps: OK at start, END after the export and Error on an exception, and it is compared
 * with Cancelled before End and again in Export.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.U3D;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;
using Mirilix.Windows.Utilities.UI;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.WelvoDor.ExternalCommands
{
    public class ProgressExport
    {
        private readonly UIDocument _doc;
        private readonly View3D _activeView;
        private readonly string _fileName;
        private readonly bool _includeGeometricObjects;
        private readonly bool _stopOnError;
        private readonly bool _convertToPdf;
        private ExportContext _context;

        /// <summary>
        /// convertToPdf1 decides whether Export runs _context.Convert after a successful export.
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
        /// Defaults to including geometric objects and continuing past export errors.
        /// </summary>
        public ProgressExport(UIDocument doc, View3D activeView, string fileName, bool convertToPdf)
        {
            _doc = doc;
            _activeView = activeView;
            _fileName = fileName;
            _convertToPdf = convertToPdf;
            _includeGeometricObjects = true;
            _stopOnError = false;
        }

        public bool Export()
        {
            //retrieve the revit window handle to set as parent window
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            // The current process's main window, Revit's, is used as the parent of the progress
            // form.
            IntPtr windowHandle = currentProcess.MainWindowHandle;

            // Show progress wnd..
            FormProgress formProgress = FormProgress.ProgressShow(new WinWrapper(windowHandle),
                new WaitCallback(DoProcessGenerateU3DFile),
                UtilitiesFactory.Worker.GetBrand().ProductNameShort);

            // _context is only set once ExportModel has run; without it there is nothing to
            // convert.
            if (_convertToPdf && _context != null && _context.ExportResult != (int)PluginResult.Cancelled)
            {
                if (formProgress.Result != -1)
                {
                    // -1 here means failure; conversion only runs for a non-cancelled, non-failed
                    // export, and a failed conversion fails the export.
                    if (!_context.Convert())
                    {
                        return false;
                    }
                }
            }

            // Cancelled or failed?
            return (formProgress.Result != (int)PluginResult.Cancelled && formProgress.Result >= (int)PluginResult.OK);
        }

        private void DoProcessGenerateU3DFile(object status)
        {
            // Progress callback instance.
            var oCallback = status as IProgressCallback;
            try
            {
                // Validate if this is the right implementation of IProgressCallback
                if (oCallback == null)
                {
                    return;
                }
                // Set progress callback min and max values.
                oCallback.Begin(0, 100);
                // Result starts at OK and becomes END only if ExportModel returns without
                // throwing; an exception jumps to the catch, which sets Error.
                oCallback.Result = (int)PluginResult.OK;
                // Subscriptions accumulate, because every call to this method adds ExportModel
                // again and Invoke calls every subscriber. Invoke on the callback cast to a Form
                // runs the export synchronously on that form's thread. If oCallback is not a Form,
                // the cast throws and the catch records Error.
                ExportModelEvent += ExportModel;
                ((System.Windows.Forms.Form)oCallback).Invoke(ExportModelEvent, new object[] { oCallback });
                oCallback.Result = (int)PluginResult.END;
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                // The inner message is appended without a separator, e.g. "Export failed." plus
                // "Disk full." gives "Export failed.Disk full.".
                string strMessage = ex.Message;
                if (ex.InnerException != null)
                {
                    strMessage += ex.InnerException.Message;
                }
                if (oCallback != null)
                {
                    oCallback.Result = (int)PluginResult.Error;
                }
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", strMessage, ex);
            }
            finally
            {
                // End is called for OK, END and Error outcomes, but not when Result is Cancelled.
                if (oCallback != null && oCallback.Result != (int)PluginResult.Cancelled)
                {
                    oCallback.End();
                }
            }
        }

        internal delegate void ExportModelDelegate(IProgressCallback callback);
        internal event ExportModelDelegate ExportModelEvent;

        /// <summary>
        /// Runs on the form's thread through Invoke and replaces _context on every call, so Export
        /// reads the context of the latest export. CustomExporter traverses the view and reports to
        /// the context, which also holds the progress callback.
        /// </summary>
        private void ExportModel(IProgressCallback callback)
        {
            _context = new ExportContext(_doc, _fileName, _convertToPdf, callback);
            CustomExporter exporter = new CustomExporter(_doc.Document, _context);
            exporter.IncludeGeometricObjects = _includeGeometricObjects;
            exporter.ShouldStopOnError = _stopOnError;
            exporter.Export(_activeView);
        }
    }
}
