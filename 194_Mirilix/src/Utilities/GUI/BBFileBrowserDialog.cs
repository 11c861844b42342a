/*
 * Wraps an OpenFileDialog that is set up to pick one path whose folder must exist but whose file
 * need not. The constructors configure the inner dialog, SelectedPath reads or seeds its file
 * name, and ShowDialog reduces the result to a yes or no.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
    public class BBFileBrowserDialog : IDisposable
    {
        private OpenFileDialog m_browseDialog;

        #region Constructors

        /// <summary>
        /// The chained parameterless constructor runs first and creates the dialog, so the filter
        /// is applied to an already configured instance.
        /// </summary>
        public BBFileBrowserDialog(string pStrFilter)
            : this()
        {
            m_browseDialog.Filter = pStrFilter;
            m_browseDialog.FilterIndex = 0;
        }

        public BBFileBrowserDialog()
        {
            m_browseDialog = new OpenFileDialog();
            m_browseDialog.AddExtension = false;
            // The user may type the name of a file that does not exist yet; CheckPathExists still
            // requires its folder to exist.
            m_browseDialog.CheckFileExists = false;
            m_browseDialog.CheckPathExists = true;
            m_browseDialog.DereferenceLinks = true;
            m_browseDialog.Multiselect = false;
            m_browseDialog.RestoreDirectory = true;
        }

        #endregion Constructors

        public string SelectedPath
        {
            get
            {
                return m_browseDialog.FileName;
            }
            set
            {
                m_browseDialog.FileName = value;
            }
        }

        #region Overriden OpenFileDialog Methods

        /// <summary>
        /// This is exaclty the same as FileDialog.ShowDialog() except this signature is required.
        /// </summary>
        public bool ShowDialog()
        {
            // Only OK returns true; Cancel or closing the window returns false. A null owner shows
            // the dialog without an explicit parent window.
            return m_browseDialog.ShowDialog(null) == DialogResult.OK;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            m_browseDialog.Dispose();
        }

        #endregion
    }
}
