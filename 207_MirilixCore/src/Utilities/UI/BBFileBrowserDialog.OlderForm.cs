/*
 * Wraps an OpenFileDialog set up to pick one path that need not exist yet. The folder must exist,
 * shortcuts are resolved to their targets, no extension is appended, and the starting folder is
 * restored after the dialog closes. The filter constructor chains to the parameterless one, so the
 * dialog exists before Filter is set. SelectedPath reads and writes FileName, ShowDialog reports
 * true only for OK, and Dispose frees the dialog.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Utilities.UI
{
    public class BBFileBrowserDialog : IDisposable
    {
        private OpenFileDialog m_oOpenFileDialog;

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
            m_oOpenFileDialog.CheckFileExists = false;
            m_oOpenFileDialog.CheckPathExists = true;
            m_oOpenFileDialog.DereferenceLinks = true;
            m_oOpenFileDialog.Multiselect = false;
            m_oOpenFileDialog.RestoreDirectory = true;
        }

        #region Public Properties

        public string SelectedPath
        {
            get
            {
                return m_oOpenFileDialog.FileName;
            }
            set
            {
                m_oOpenFileDialog.FileName = value;
            }
        }

        #endregion

        #region Public Methods

        public bool ShowDialog()
        {
            return (m_oOpenFileDialog.ShowDialog() == DialogResult.OK);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            m_oOpenFileDialog.Dispose();
        }

        #endregion
    }
}
