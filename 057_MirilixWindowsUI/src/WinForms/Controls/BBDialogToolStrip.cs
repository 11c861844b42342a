using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Dialog ToolStrip
    /// </summary>
    public class BBDialogToolStrip : NorraReltrip
    {
        #region Member Variables

        private bool m_bIsScalingSizeSet;

        #endregion

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BBDialogToolStrip()
        {
            m_bIsScalingSizeSet = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BBDialogToolStrip(params ToolStripItem[] pItems)
            : base(pItems)
        {
            m_bIsScalingSizeSet = false;
        }

        /// <summary>
        /// Fire when the control ireset the rendered.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnRendererChanged(EventArgs e)
        {
            base.OnRendererChanged(e);
        }

        /// <summary>
        /// Scale the controller.
        /// </summary>
        /// <param name="factor">Scale factor.</param>
        /// <param name="specified">Controller bounds specified.</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            if (FormsUtil.IsHiRes)
            {
                // On high-resolution screens the icon edge follows the height factor; at a factor
                // of 1.5 a 16 pixel edge becomes 24, truncated toward zero.
                int edge = (int)(FormsUtil.ImageScalingSizeEdge * factor.Height);
                base.ImageScalingSize = new Size(edge, edge);
                // Once the scaled size is stored, later assignments through ImageScalingSize are
                // ignored, so designer code cannot shrink the icons back.
                this.m_bIsScalingSizeSet = true;
            }
        }

        /// <summary>
        /// Gets or set the size of the image to display on the items.
        /// </summary>
        public Size ImageScalingSize
        {
            // This hides the base property rather than overriding it, so code holding a ToolStrip
            // reference bypasses the guard.
            get
            {
                return base.ImageScalingSize;
            }
            set
            {
                // Only the first assignment takes effect; after scaling or an earlier set, new
                // values are dropped without notice.
                if (m_bIsScalingSizeSet)
                    return;

                base.ImageScalingSize = value;
                this.m_bIsScalingSizeSet = true;
            }
        }
    }

    
}
