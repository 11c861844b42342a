using System.Windows.Forms;
using System.Drawing;
using Redline.Core;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Framework.View.Controls
{
    /// <summary>
    /// Base for controls drawn directly on the active document canvas rather than hosted as Windows
    /// Forms controls; the container forwards mouse events and calls Paint.
    /// </summary>
    public abstract class ADocumentViewControl
    {
        /// <summary>
        /// Bounds in the canvas's client coordinates; hit tests compare mouse locations against it
        /// directly.
        /// </summary>
        protected RectangleF m_rBounds;

        protected bool m_bFocused;
        protected bool m_bEnabled;
        protected bool m_bVisible;

        protected bool m_bMouseDownLeft;

        /// <summary>
        /// While true, Invalidate does nothing, so several property changes can be batched into one
        /// repaint via ResumeRefresh(true).
        /// </summary>
        private bool m_bSuspendRefresh;

        #region Constructors ---------------------------------------------------

        /// <summary>
        /// Constructor for the ADocumentViewControl class
        /// </summary>
        public ADocumentViewControl()
        {
            m_bFocused = false;
            m_bEnabled = true;
            m_bVisible = true;
            m_bMouseDownLeft = false;
            m_bSuspendRefresh = false;
        }
        #endregion//--------------------------------------------------------------
        #region Item Manipulation

        /// <summary>
        /// Marks this control as invalid and needs to be redrawn
        /// </summary>
        public void Invalidate()
        {
            if (!m_bSuspendRefresh)
            {
                // Only this control's rectangle is invalidated on the shared canvas, not the whole
                // view.
                using (Region oRegion = new Region(m_rBounds))
                    ActiveDocumentCanvas.Invalidate(oRegion);
            }
        }

        /// <summary>
        /// Suspends the refreshing of this control
        /// </summary>
        public void SuspendRefresh()
        {
            m_bSuspendRefresh = true;
        }

        /// <summary>
        /// Resumes the refreshing of this control. Setting pRefresh to true, will
        /// force a refresh
        /// </summary>
        public void ResumeRefresh(bool pRefresh)
        {
            // Clearing the flag first is required, otherwise the Invalidate call below would still
            // be suppressed.
            m_bSuspendRefresh = false;
            if (pRefresh)
            {
                Invalidate();
            }
        }
        #endregion//--------------------------------------------------------------
        #region Properties -----------------------------------------------------

        /// <summary>
        /// Indicates if this item has focus
        /// </summary>
        public bool Focused { get { return m_bFocused; } }

        /// <summary>
        /// Gets/Sets the bounding rectangle of this control.
        /// </summary>
        public RectangleF Bounds
        {
            // A hidden control reports empty bounds so callers that hit-test or lay out against
            // Bounds skip it; the stored rectangle is kept and returned again once visible.
            get { return m_bVisible ? m_rBounds : RectangleF.Empty; }
            set { m_rBounds = value; }
        }

        /// <summary>
        /// Gets/Sets if this control is enabled or disabled
        /// </summary>
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }

        /// <summary>
        /// Gets/Sets if this control is visible or not
        /// </summary>
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; } }

        /// <summary>
        /// Gets the preferred mouse cursor for this control
        /// </summary>
        public virtual Cursor Cursor { get { return Cursors.Default; } }

        /// <summary>
        /// Indicates if the left mouse button was pressed 
        /// </summary>
        public bool IsMouseDownLeft { get { return m_bMouseDownLeft; } }
        #endregion//--------------------------------------------------------------
        #region Methods --------------------------------------------------------

        /// <summary>
        /// Called by the container on mouse move
        /// </summary>
        public virtual void MouseMove(MouseEventArgs e)
        {
            // Every move over the control resets the view cursor, so a subclass only needs to
            // override the Cursor property.
            InputManager.SetDocumentViewCursor(Cursor);
        }

        /// <summary>
        /// This function processes mouse left down events
        /// </summary>
        public virtual void MouseDownLeft(MouseEventArgs e)
        {
            m_bMouseDownLeft = true;
        }

        /// <summary>
        /// This function processes mouse left up events
        /// </summary>
        public virtual void MouseUpLeft(MouseEventArgs e)
        {
            m_bMouseDownLeft = false;
        }

        /// <summary>
        /// This function processes mouse move left events
        /// </summary>
        public virtual void MouseMoveLeft(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Paint m_rBounds
        /// </summary>
        public virtual void Paint(PDF.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
        }
        #endregion//--------------------------------------------------------------
    }
}
