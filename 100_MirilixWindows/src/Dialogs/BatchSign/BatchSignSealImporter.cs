/*
 * Copies seal files picked by the user into the folder given to the constructor. ImportSeal first
 * opens the DMS file dialog filtered to PDF. When that dialog answers Retry, it opens a local file
 * dialog that accepts .pdf and .brx instead; any other answer returns an empty list. Each picked
 * path goes through AddSealFile, which asks before overwriting a file of the same name. If the
 * file being replaced is the currently open stamp, AddSealFile closes it first.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Dialogs;
using DradeZa;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using DradeZa.Dependencies;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ICollection = System.Collections.ICollection;
using FileDialogService = Mirilix.Windows.Utilities.UI.Dialogs.FileDialogService;
using IFileDialogService = Mirilix.Windows.Utilities.UI.Dialogs.IFileDialogService;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    using Redline = Mirilix.Framework.Redline;

    public class BatchSignSealImporter
    {
        private readonly string _sealLocation;
        private readonly IFileDialogService _dialogService;
        private readonly IWinDMSManager _dmsManager;

        public BatchSignSealImporter(string sealLocation, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _sealLocation = sealLocation;
            _dialogService = new FileDialogService(null);
        }

        public List<string> ImportSeal(StampWrapper pCurrentStamp = null)
        {
            var docPaths = new List<string>();
            List<ADMSDocument> files;
            var strFilter = StampUtil.GetStampFolder();
            var dResult = _dmsManager.OpenFilesDialog(strFilter, true, true, false, false, DMSFileFilterType.PDF, out files, "", false);

            switch (dResult)
            {
                case System.Windows.Forms.DialogResult.OK:
                    foreach (ADMSDocument file in files)
                    {
                        // Paths are added whether or not AddSealFile later copies them, so the
                        // returned list reflects the selection, not the files actually written.
                        docPaths.Add(file.LocalFileName);
                        AddSealFile(file.LocalFileName, pCurrentStamp);
                    }
                    break;
                case System.Windows.Forms.DialogResult.Retry:
                    Task<OpenDialogResult> result = _dialogService.ShowOpenFileDialog(new List<string>() { ".pdf", ".brx" }, true, StampUtil.GetStampFolder(), null);
                    // Reading Result blocks the calling thread until the open file dialog task
                    // finishes.
                    if (result.Result.OK)
                    {
                        foreach (var doc in result.Result.FilePaths)
                        {
                            docPaths.Add(doc);
                            AddSealFile(doc, pCurrentStamp);
                        }
                    }
                    break;
            }
            return docPaths;
        }

        private void AddSealFile(string pStamp, StampWrapper pCurrentStamp)
        {
            bool bDoSelect = false;

            var fileName = Path.GetFileName(pStamp);

            // GetFileName returns null only for a null path, and such a path is skipped.
            if (fileName == null)
                return;

            // Only the file name is kept, so same-named files from different folders map to the
            // same target and trigger the overwrite question.
            var newDocForwardSlash = Path.Combine(_sealLocation, fileName);
            bool isOverWrite = File.Exists(newDocForwardSlash);
            if (isOverWrite)
            {
                DialogQuestion dlgQuestion = new DialogQuestion();
                dlgQuestion.SetupQuestion(CoreLoc.Translated.StrOverwriteStamp,
                    string.Format(CoreLoc.Translated.StrAreYouSureYouWantToOverwriteStamp, fileName),
                    DialogQuestion.DialogQuestionEnum.Yes_No);
                // Only an explicit No stops the copy; any other answer goes on to overwrite.
                if (dlgQuestion.ShowDialog(Redline.Core.ParentWindow) == System.Windows.Forms.DialogResult.No)
                    return;

                //if the current stamp is open, close it so that we can overwrite it
                if (pCurrentStamp != null && pCurrentStamp.FileName == newDocForwardSlash)
                {
                    pCurrentStamp.Close();
                    // Records that a new wrapper must be built on the target path once the copy is
                    // done.
                    bDoSelect = true;
                }
            }
            try
            {
                // The copy overwrites the target. A failure is reported through PDFUtil.Report.Err
                // and not rethrown, so the import goes on with the next file.
                File.Copy(pStamp, newDocForwardSlash, true);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            if (bDoSelect)
                pCurrentStamp = new StampWrapper(newDocForwardSlash, Revu.Application.DocumentsOnPromptPassword);
        }
    }
}
