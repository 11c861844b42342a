using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// A drag of files from the file system over the main window offers to open them. An
        /// effect already chosen by the control under the mouse is kept.
        /// </summary>
        public void oForm_DragEnter(object pSender, DragEventArgs pEventArgs)
        {
            try
            {
                if (pEventArgs.Effect != DragDropEffects.None)
                    return;

                if (pEventArgs.Data.GetDataPresent(DataFormats.FileDrop, false))
                    pEventArgs.Effect = DragDropEffects.All;
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Files dropped on the main window are opened.
        /// </summary>
        public void Form1_DragDrop(object pSender, DragEventArgs pEventArgs)
        {
            try
            {
                if (pEventArgs.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    string[] files = (string[])pEventArgs.Data.GetData(DataFormats.FileDrop);
                    OpenDroppedFiles(files);
                }
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Opens each dropped file through the document management manager, which activates a
        /// file that is already open instead of opening it twice.
        /// </summary>
        protected virtual void OpenDroppedFiles(string[] pFiles)
        {
            foreach (string file in pFiles)
            {
                Documents.DocumentOpenResultEnu openResult;
                this.DMSManager.Open(file, false, true, out openResult, null, false);
            }
        }

        /// <summary>
        /// Background drawing (previews, thumbnails) stops once the application is closing.
        /// </summary>
        public bool ShouldAbortDrawing()
        {
            return this.Closing;
        }
    }
}
