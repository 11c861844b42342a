/*
 * Adapts Windows Forms to the core's form-utility interface: message boxes, event pumping, screen
 * DPI and a file-open dialog wrapper. Message box and dialog results are converted by plain enum
 * casts, so the core's button, icon and result enums must keep the same numeric values as their
 * Windows Forms counterparts.
 */
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.PDF.Dependencies
{
    /// <inheritdoc />
    internal class WinFormUtility : IFormUtility
    {
        /// <inheritdoc />
        public IOpenFile GetOpenFile()
        {
            // Each call builds a new OpenFile, and with it a new OpenFileDialog.
            return new OpenFile();
        }

        /// <inheritdoc />
        public BBDialogResult MessageBox(string pText, string pCaption, BBMessageBoxButtons pButtons, BBMessageBoxIcon pIcon)
        {
            return (BBDialogResult)System.Windows.Forms.MessageBox.Show(pText, pCaption, (MessageBoxButtons)pButtons, (MessageBoxIcon)pIcon);
        }

        /// <inheritdoc />
        public BBDialogResult MessageBox(string pText)
        {
            return (BBDialogResult)System.Windows.Forms.MessageBox.Show(pText);
        }

        /// <inheritdoc />
        public void DoEvents()
        {
            // Processes queued window messages on the calling thread, so event handlers may run
            // before this returns.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <inheritdoc />
        public BBSize ScreenDPI => FormsUtil.ScreenDPI.ToBB();
    }

    public class OpenFile : IOpenFile
    {
        private OpenFileDialog m_FileDialog;

        public OpenFile()
        {
            m_FileDialog = new OpenFileDialog();
        }

        /// <inheritdoc />
        public BBDialogResult ShowDialog()
        {
            // Shows the dialog modally; Filter and FileName read and write this same dialog, while
            // Rectangle and Completion are only stored here.
            return (BBDialogResult)m_FileDialog.ShowDialog();
        }

        /// <inheritdoc />
        public string Filter
        {
            get { return m_FileDialog.Filter; }
            set { m_FileDialog.Filter = value; }
        }

        /// <inheritdoc />
        public string FileName
        {
            get { return m_FileDialog.FileName; }
            set { m_FileDialog.FileName = value; }
        }

        /// <inheritdoc />
        public BBRectangleF Rectangle { get; set; }

        /// <inheritdoc />
        public HandlerString Completion { get; set; }
    }
}
