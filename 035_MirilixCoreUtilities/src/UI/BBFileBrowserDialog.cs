/*
 * Wraps an OpenFileDialog set up to pick one path whose folder must exist but whose file may not.
 * Callers may seed SelectedPath, call ShowDialog, read SelectedPath back, then Dispose.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    public class BBFileBrowserDialog : IDisposable
    {
        #region Fields and Constructor (public)

        private readonly OpenFileDialog m_oOpenFileDialog;
        
        /// <summary>
        /// this() runs first, so the dialog already exists when the filter is applied.
        /// </summary>
        public BBFileBrowserDialog(string pStrFilter) : this()
        {
            m_oOpenFileDialog.Filter = pStrFilter;
            m_oOpenFileDialog.FilterIndex = 0;
        }

        public BBFileBrowserDialog()
        {
            m_oOpenFileDialog = new OpenFileDialog();
            m_oOpenFileDialog.AddExtension = false;
            // With CheckPathExists true, a new file name in an existing folder is accepted.
            m_oOpenFileDialog.CheckFileExists = false;
            m_oOpenFileDialog.CheckPathExists = true;
            m_oOpenFileDialog.DereferenceLinks = true;
            m_oOpenFileDialog.Multiselect = false;
            m_oOpenFileDialog.RestoreDirectory = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The text for the "File name" textbox.
        /// </summary>
        public string SelectedPath
        {
            get => m_oOpenFileDialog.FileName;

            set => m_oOpenFileDialog.FileName = value;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns></returns>
        public bool ShowDialog()
        {
            // Cancel or any other result besides OK gives false.
            return m_oOpenFileDialog.ShowDialog() == DialogResult.OK;
        }

        public void Dispose()
        {
            m_oOpenFileDialog.Dispose();
        }

        #endregion
    }
}
