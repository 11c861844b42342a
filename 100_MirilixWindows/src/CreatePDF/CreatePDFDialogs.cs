using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;
using Mirilix.Utilities.Stapler;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Windows.CreatePDF
{
    /// <summary>
    /// The create-PDF commands. Files of other kinds are made into PDFs by the Stapler, the PDF
    /// creation program installed with the product (StaplerUtil names its folder); it takes the
    /// files on its command line, as the Send To shortcut hands them to it.
    /// </summary>
    public static class CreatePDFDialogs
    {
        private const string StaplerFileName = "Stapler.exe";

        /// <summary>
        /// The Stapler's path, or null when no install folder is registered.
        /// </summary>
        private static string StaplerPath
        {
            get
            {
                string folder = StaplerUtil.GetStaplerPath();
                return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, StaplerFileName);
            }
        }

        public static bool StaplerExists
        {
            get
            {
                string path = StaplerPath;
                return path != null && File.Exists(path);
            }
        }

        /// <summary>
        /// Hands the files to the Stapler. In batch they go to one Stapler run together; otherwise
        /// each file is a run of its own.
        /// </summary>
        public static void Staple(string[] pFiles, bool pBatch)
        {
            if (pFiles == null || pFiles.Length == 0 || !StaplerExists)
            {
                return;
            }
            if (pBatch)
            {
                StartStapler(pFiles);
            }
            else
            {
                foreach (string file in pFiles)
                {
                    StartStapler(new[] { file });
                }
            }
        }

        /// <summary>
        /// Asks for the files to make PDFs of (several in batch), through the document manager's
        /// dialog or, on Retry, the local open dialog, and hands them to the Stapler.
        /// </summary>
        public static void ShowOpenDialog(bool pBatch, IShowMessage pMessageManager, DMSManager pDMSManager)
        {
            try
            {
                string[] files = null;
                switch (pDMSManager.OpenFilesDialog(null, true, pBatch, false, false, DMSFileFilterType.All, out List<ADMSDocument> documents))
                {
                    case DialogResult.OK:
                        files = documents?.Select(document => document.LocalFileName).ToArray();
                        break;
                    case DialogResult.Retry:
                        using (OpenFileDialog dialog = new OpenFileDialog())
                        {
                            dialog.Multiselect = pBatch;
                            dialog.Filter = CoreLoc.Translated.StrFilterAllFiles;
                            dialog.InitialDirectory = APreferences.Keg.InitialOpenDirectory;
                            if (dialog.ShowDialog(pDMSManager.ParentForm) == DialogResult.OK)
                            {
                                files = dialog.FileNames;
                            }
                        }
                        break;
                }
                Staple(files, pBatch);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                pMessageManager.DoErrorMessage(ex.Message);
            }
        }

        private static void StartStapler(IEnumerable<string> pFiles)
        {
            string arguments = string.Join(" ", pFiles.Select(file => "\"" + file + "\""));
            Process.Start(new ProcessStartInfo(StaplerPath, arguments) { UseShellExecute = false });
        }
    }
}
