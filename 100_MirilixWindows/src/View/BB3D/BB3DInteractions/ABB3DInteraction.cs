using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Windows.View.Input;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.View.BB3D.BB3DInteractions
{
    /// <summary>
    /// The mouse and paint handling of one 3D view in its current display state. The input
    /// manager keeps one per registered view and offers it each event first; a handler that
    /// returns true has used the event. The base uses none and draws nothing.
    /// </summary>
    public abstract class ABB3DInteraction
    {
        protected readonly VisibleSceneContext _displayContext;
        protected readonly InputManager _inputManager;

        protected ABB3DInteraction(VisibleSceneContext displayContext, InputManager inputManager)
        {
            _displayContext = displayContext;
            _inputManager = inputManager;
        }

        /// <summary>
        /// True when the canvas point lies in the view's bounds (its 3D markup's rectangle on screen).
        /// </summary>
        public virtual bool IsInDisplayContext(Point pLocation)
        {
            return _displayContext.Bounds.Contains(pLocation.X, pLocation.Y);
        }

        public virtual void OnMouseEnter(Control pControl)
        {
        }

        public virtual bool MouseDown(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual bool MouseUp(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual bool MouseMove(Control pSender, MouseEventArgs e)
        {
            return false;
        }

        public virtual void Paint(DocumentCanvas canvas, APDFGraphics graphics)
        {
        }
    }
}
