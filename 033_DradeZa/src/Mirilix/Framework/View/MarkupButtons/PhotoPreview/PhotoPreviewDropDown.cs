/*
 * Pops up a PhotoPreviewControl for one annotation markup by wrapping it in a
 * ToolStripControlHost, which is the drop-down's only item. The Closing handler cancels any close
 * while the control reports an open modal dialog. The Closed handler passes the close on to the
 * control, which forwards it to its model.
 */
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using DradeZa.Annotations;
using System.Drawing;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class PhotoPreviewDropDown : ToolStripDropDown
    {
        #region Private Variables

        private PhotoPreviewControl mControl;

        #endregion

        #region Constructor

        public PhotoPreviewDropDown(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
        {
            this.Renderer = ColorUtil.BB_RENDERER;
            this.Font = new Font("Microsoft Sans Serif", 7.8f);
            this.Closing += OnClosing;
            this.Closed += OnClosed;

            mControl = new PhotoPreviewControl(this, pDocumentContext, pAnnMarkup);
            mControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            ToolStripControlHost host = new ToolStripControlHost(mControl);
            this.Items.Add(host);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Size of the hosted control, which callers can use to place the drop-down.
        /// </summary>
        public Size ControlSize
        {
            get
            {
                return mControl.Size;
            }
        }

        #endregion

        #region Private Methods

        private void OnClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (mControl.ShowingDialog) { e.Cancel = true; }
        }

        private void OnClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            mControl.OnClose();
        }

        #endregion
    }   //public class PhotoPreviewDropDown
}   //namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
