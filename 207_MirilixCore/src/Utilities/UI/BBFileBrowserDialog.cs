/*
 * Wraps an OpenFileDialog set up to return one path. The path's folder must exist, but the file
 * itself need not. SelectedPath reads and writes the dialog's FileName. ShowDialog is true only
 * for OK, and Dispose releases the dialog.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
	/// <summary>
	/// Wraps an open file dialog box for choosing a single file path
	/// </summary>
	public class BBFileBrowserDialog : IDisposable
	{
        private OpenFileDialog m_oOpenFileDialog;

        /// <summary>
        /// Chains to the parameterless constructor, so the filter is applied on top of the default
        /// settings.
        /// </summary>
        public BBFileBrowserDialog(string pStrFilter)
            : this()
        {
            m_oOpenFileDialog.Filter = pStrFilter;
            m_oOpenFileDialog.FilterIndex = 0;
        }

        public BBFileBrowserDialog()
        {
            m_oOpenFileDialog = new OpenFileDialog();
            m_oOpenFileDialog.AddExtension = false;
            // Allows a file name that does not exist yet to be chosen, for example a new file to
            // create.
            m_oOpenFileDialog.CheckFileExists = false;

            m_oOpenFileDialog.CheckPathExists = true;
            m_oOpenFileDialog.DereferenceLinks = true;
            m_oOpenFileDialog.Multiselect = false;
            m_oOpenFileDialog.RestoreDirectory = true;
        }

        public string SelectedPath
        {
            get { return m_oOpenFileDialog.FileName; }
            set { m_oOpenFileDialog.FileName = value; }
        }

        public bool ShowDialog()
        {
            return (m_oOpenFileDialog.ShowDialog() == DialogResult.OK);
        }

        public void Dispose()
        {
            if (m_oOpenFileDialog != null)
                m_oOpenFileDialog.Dispose();
        }
    }
}
