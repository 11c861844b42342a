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
        /// The preview bitmap is owned here and disposed before each regeneration.
        /// </summary>
        Mirilix.Windows.Tabs.ToolChest.ToolChestItem m_oItem;
        System.Drawing.Bitmap m_oImage;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing) {
                if(m_oImage != null) {
                    m_oImage.Dispose();
                    m_oImage = null;
                }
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
            // The old bitmap is disposed before the item draws a new one, so each refresh leaves
            // only one live bitmap.
            if(m_oImage != null) {
                m_oImage.Dispose();
            }
            m_oImage = null;
            if(m_oItem != null) {
                // The item is given the whole client area and draws itself into a new bitmap that
                // fits it (null when the area is empty).
                m_oImage = m_oItem.GetNewBitmap(new Mirilix.Core.Graphics.BBRectangle(0, 0, this.Width, this.Height));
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
