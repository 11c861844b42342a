using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Redline.Dialogs.ToolSet
{
    /// <summary>
    /// This control is responsible for drawing a preview of the tool chest item.
    /// </summary>
    public class ToolChestItemPreview : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The preview bitmap and the graphics object are owned here and disposed before each
        /// regeneration.
        /// </summary>
        Mirilix.Windows.Tabs.ToolChest.ToolChestItem m_oItem;
        System.Drawing.Bitmap m_oImage;
        PDF.PDFGraphics.Rendering.APDFGraphics m_oAPDFGraphics;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "ToolChestItemPreview";
            this.Resize += new System.EventHandler(this.ToolChestItemPreview_Resize);
            this.ResumeLayout(false);
        }

        public ToolChestItemPreview() {
            InitializeComponent();
        }

        /// <summary>
        /// This method gets or sets the tool chest item in this control.
        /// </summary>
        internal Mirilix.Windows.Tabs.ToolChest.ToolChestItem Item {
            get {
                return m_oItem;
            }
            set {
                // Assigning the same item again does not regenerate the preview.
                if(m_oItem != value) {
                    m_oItem = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// This method refreshes the display of hte thumbnail.
        /// </summary>
        internal void Refresh() {
            // The old bitmap and graphics are disposed before the item fills them in again, so
            // each refresh leaves only one live pair.
            if(m_oImage != null) {
                m_oImage.Dispose();
            }
            if(m_oAPDFGraphics != null) {
                m_oAPDFGraphics.Dispose();
            }
            m_oImage = null;
            m_oAPDFGraphics = null;
            if(m_oItem != null) {
                // The item is given the whole client area and writes the new bitmap and graphics
                // back through the ref parameters.
                m_oItem.GenerateToolPreview(new System.Drawing.Rectangle(0, 0, this.Width, this.Height), ref m_oImage, ref m_oAPDFGraphics);
            }
            Invalidate();
        }

        /// <summary>
        /// The bitmap is drawn centered at its own size, not scaled to the control; for example, a
        /// 40 by 20 image in a 100 by 50 control starts at (30, 15).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if(m_oImage != null) {
                int iWidth = m_oImage.Width;
                int iHeight = m_oImage.Height;
                e.Graphics.DrawImage(m_oImage, new System.Drawing.Rectangle((Width - iWidth) / 2, (Height - iHeight) / 2, iWidth, iHeight));
            }
        }

        /// <summary>
        /// Each resize regenerates the bitmap so it matches the new size.
        /// </summary>
        private void ToolChestItemPreview_Resize(object sender, System.EventArgs e) {
            Refresh();
        }
    } 
}
