/*
 * Wraps a PhotoPreviewControl in a ToolStripDropDown that uses the shared renderer and colour
 * table. The drop-down refuses to close while the control shows a dialog, and tells the control
 * once it has closed.
 */
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class PhotoPreviewDropDown : ToolStripDropDown
    {
        private PhotoPreviewControl pvItem;

        public PhotoPreviewDropDown(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
        {
            this.Renderer = ColorUtil.BB_RENDERER;
            this.Font = new Font("Segoe UI", 7.8f);
            this.Closing += new ToolStripDropDownClosingEventHandler(PhotoPreviewDropDown_Closing);
            this.Closed += new ToolStripDropDownClosedEventHandler(PhotoPreviewDropDown_Closed);
            
            pvItem = new PhotoPreviewControl(this, pDocumentContext, pAnnMarkup);
            pvItem.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;

            // A ToolStripDropDown holds only ToolStripItems, so the control is wrapped in a host
            // item.
            ToolStripControlHost tclPreview = new ToolStripControlHost(pvItem);
            this.Items.Add(tclPreview);
        }

        public Size ControlSize
        {
            get { return pvItem.Size; }
        }

        void PhotoPreviewDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (pvItem.ShowingDialog)
            {
                // Cancelling keeps the drop-down open, so showing a dialog from the control does
                // not dismiss its host.
                e.Cancel = true;
            }
        }

        void PhotoPreviewDropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            pvItem.OnClose();
        }
    }
}
