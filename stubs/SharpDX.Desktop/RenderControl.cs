// Stand-in for SharpDX.Windows.RenderControl (package SharpDX.Desktop, not served here): only the members
// the project calls. A user control whose window a Direct2D window target draws into.
using System.Windows.Forms;

namespace SharpDX.Windows
{
    public class RenderControl : UserControl
    {
        public RenderControl()
        {
            // The render target paints the whole client area, so Windows Forms does not erase it.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            UpdateStyles();
        }

        /// <summary>
        /// The background is only painted in the designer; at run time the render target covers it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (DesignMode)
                base.OnPaintBackground(e);
        }
    }
}
