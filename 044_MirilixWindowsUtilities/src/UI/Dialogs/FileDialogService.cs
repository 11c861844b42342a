/*
 * Wraps the WinForms open and save dialogs behind a task-returning interface. Each call shows a
 * modal dialog on the optional owner window, disposes it, and returns an already-completed task
 * holding the outcome. Both dialogs get their filter from one helper, which formats each extension
 * through a resource format string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Utilities.UI.Dialogs
{
    public class FileDialogService : IFileDialogService
    {
        /// <summary>
        /// Owner window passed to ShowDialog; it may be null, since the constructor defaults to
        /// that.
        /// </summary>
        readonly IWin32Window _window;

        public FileDialogService(IWin32Window pWindow = null)
        {
            _window = pWindow;
        }

        public Task<OpenDialogResult> ShowOpenFileDialog(IEnumerable<string> pAllowedExtensions, bool pAllowMultipleSelection, string pInitialDirectory = null, string pDialogTitle = null)
        {
            OpenFileDialog openDialog;
            openDialog = new OpenFileDialog()
            {
                Multiselect = pAllowMultipleSelection,
                Title = pDialogTitle,
                InitialDirectory = pInitialDirectory,
                Filter = BuildFilterListFromExtensions(pAllowedExtensions)
            };


            using (openDialog)
            {
                var dr = openDialog.ShowDialog(_window);
                // The dialog has already closed, so the task completes at once; FilePaths is
                // filled from FileNames even when the user cancelled.
                return Task.FromResult(
                    new OpenDialogResult()
                    {
                        OK = dr == DialogResult.OK,
                        FilePaths = new List<string>(openDialog.FileNames)
                    });
            }
        }

        public Task<SaveDialogResult> ShowSaveFileDialog(
            string pFileName = null,
            IEnumerable<string> pAllowedExtensions = null,
            string pInitialDirectory = null,
            string pDialogTitle = null
            )
        {
            // A null extension list leaves Filter unset, so the save dialog shows no type filter.
            using (SaveFileDialog saveDialog = new SaveFileDialog
            {
                FileName = pFileName,
                InitialDirectory = pInitialDirectory,                
                Title = pDialogTitle,
            })
            {
                // Some client need save with any extensions,
                if (pAllowedExtensions != null)
                    saveDialog.Filter = BuildFilterListFromExtensions(pAllowedExtensions);

                var dr = saveDialog.ShowDialog(_window);

                return Task.FromResult(
                    new SaveDialogResult()
                    {
                        OK = dr == DialogResult.OK,
                        FileName = saveDialog.FileName
                    });
            }
        }

        /// <summary>
        /// Entries must be non-empty, because the first character is read, and the sequence itself
        /// must not be null, because it is enumerated directly.
        /// </summary>
        private string BuildFilterListFromExtensions(IEnumerable<string> pExtensions)
        {
            var format = Mirilix.Core.Utilities.Properties.Resources.StrFileFilterFormat;
            StringBuilder filterString = new StringBuilder();
            foreach (var ext in pExtensions)
            {
                // Inserts the '|' separator only between entries, never before the first one.
                if (filterString.Length != 0)
                {
                    filterString.Append('|');
                }
                var extension = ext;

                // remove pattern
                if (extension[0] == '*') 
                    extension = extension.Substring(1);

                // add period prefix
                if (extension[0] != '.')
                    extension = "." + extension;

                // Example: "*.u3d" loses its '*' and becomes ".u3d", so the format string receives
                // "U3D" as the label and ".u3d" as the extension.
                filterString.Append(string.Format(format, extension.Substring(1).ToUpper(), extension));

            }
            return filterString.ToString();
        }
    }
}
