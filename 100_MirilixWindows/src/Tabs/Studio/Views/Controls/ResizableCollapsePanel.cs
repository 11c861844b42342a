using System;
using System.Windows.Forms;
using Mirilix.Framework.Tabs;

namespace Mirilix.Windows.Tabs.Studio.Views.Controls
{
    /// <summary>
    /// The pending-changes panel under the project tree: a collapse panel docked to the bottom of
    /// its parent whose header strip is dragged up or down to resize it. Its height is kept as a
    /// fraction of the parent's height, so the split follows the parent when that is resized and
    /// can be stored with the user settings. A fraction of 0 leaves the height as it is.
    /// </summary>
    public class ResizableCollapsePanel : CollapsePanel
    {
        private float m_fHeightFactor;
        private Control m_oSizedParent;
        private bool m_bDragging;
        private int m_iDragStartScreenY;
        private int m_iDragStartHeight;

        public float HeightFactorRelativeToParent
        {
            get { return m_fHeightFactor; }
            set
            {
                m_fHeightFactor = value;
                ApplyHeightFactor();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (m_oSizedParent != null)
                m_oSizedParent.Resize -= SizedParent_Resize;

            base.OnParentChanged(e);

            m_oSizedParent = Parent;
            if (m_oSizedParent != null)
            {
                m_oSizedParent.Resize += SizedParent_Resize;
                ApplyHeightFactor();
            }
        }

        private void SizedParent_Resize(object sender, EventArgs e)
        {
            ApplyHeightFactor();
        }

        private void ApplyHeightFactor()
        {
            if (Parent == null || m_fHeightFactor <= 0)
                return;

            SetHeight(ClampHeight((int)Math.Round(m_fHeightFactor * Parent.ClientSize.Height)));
        }

        private int ClampHeight(int pHeight)
        {
            // The header always stays reachable, and the panel never grows past its parent.
            return Math.Max(PaddingTop, Math.Min(pHeight, Parent.ClientSize.Height));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Dragging starts on the header of an expanded panel; the base class toggles the panel
            // on the click only when its top has not moved, so a drag does not collapse it.
            if (e.Button == MouseButtons.Left && e.Y < HeaderHeight && !Collapsed && Parent != null)
            {
                m_bDragging = true;
                m_iDragStartScreenY = PointToScreen(e.Location).Y;
                m_iDragStartHeight = Height;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_bDragging && Parent != null)
            {
                // Screen coordinates, because the panel's own top moves while it is resized.
                int delta = PointToScreen(e.Location).Y - m_iDragStartScreenY;
                SetHeight(ClampHeight(m_iDragStartHeight - delta));
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_bDragging)
            {
                m_bDragging = false;
                if (Parent != null && Parent.ClientSize.Height > 0)
                    m_fHeightFactor = Height / (float)Parent.ClientSize.Height;
            }
            base.OnMouseUp(e);
        }
    }
}
