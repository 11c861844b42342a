/*
 * Provides the base for a lightweight control that is drawn inside the active document view rather
 * than being a Windows Forms control. It keeps its own bounds, its state flags and a reference to
 * Redline, and it repaints by invalidating its bounds region on the active view manager's document
 * view. Subclasses override Paint, Cursor and the mouse hooks. The base mouse-move hands the
 * cursor to the interaction manager, and the left-button hooks track whether the button is held.
 * SuspendRefresh and ResumeRefresh bracket a batch of changes so that Invalidate calls made in
 * between are dropped.
 */
using System.Drawing;
using System.Windows.Forms;

using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Redline.View.Controls
{
    public abstract class ADocumentViewControl
    {
        #region Member Variables

        /// <summary>
        /// Stored whether or not the control is visible. The Bounds getter hides it while
        /// invisible, but Invalidate always uses this stored value.
        /// </summary>
        protected RectangleF m_rBounds;

        protected Redline m_oRedline;
        
        protected bool m_bFocused;
        
        protected bool m_bEnabled;
        
        protected bool m_bVisible;

        protected bool m_bMouseDownLeft;

        /// <summary>
        /// While true, Invalidate does nothing. SuspendRefresh sets it and ResumeRefresh clears it.
        /// </summary>
        private bool m_bSuspendInvalidate;

        #endregion Member Variables

        public ADocumentViewControl(Redline pRedline)
        {
            m_oRedline = pRedline;
            m_bFocused = false;
            m_bEnabled = true;
            m_bVisible = true;
            m_bMouseDownLeft = false;
            m_bSuspendInvalidate = false;
        }

        public void Invalidate()
        {
            if (!m_bSuspendInvalidate)
            {
                // Only the control's own rectangle of the document view is marked for repaint, and
                // the region is disposed once the call returns.
                using (Region oRegion = new Region(m_rBounds))
                    m_oRedline.ActiveViewManager.DocumentView.Invalidate(oRegion);
            }
        }

        public void SuspendRefresh()
        {
            m_bSuspendInvalidate = true;
        }

        /// <summary>
        /// Invalidations asked for while suspended are not queued, so pass true to repaint once
        /// now.
        /// </summary>
        public void ResumeRefresh(bool pRefresh)
        {
            m_bSuspendInvalidate = false;
            if (pRefresh)
                Invalidate();
        }

        public bool Focused
        {
            get
            {
                return m_bFocused;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                // An invisible control reports an empty rectangle, so any caller that tests points
                // against Bounds never matches it.
                if (!m_bVisible)
                    return RectangleF.Empty;
                return m_rBounds;
            }
            set
            {
                m_rBounds = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
            }
        }

        public virtual Cursor Cursor
        {
            get
            {
                return Cursors.Default;
            }
        }

        public bool IsMouseDownLeft
        {
            get
            {
                return m_bMouseDownLeft;
            }
        }

        public virtual void MouseMove(MouseEventArgs e)
        {
            // Reads the virtual Cursor, so a subclass override decides which pointer is shown.
            m_oRedline.InteractionManager.SetCursor(Cursor);
        }

        public virtual void MouseDownLeft(MouseEventArgs e)
        {
            m_bMouseDownLeft = true;
        }

        public virtual void MouseUpLeft(MouseEventArgs e)
        {
            m_bMouseDownLeft = false;
        }

        public virtual void MouseMoveLeft(MouseEventArgs e)
        {
        }

        public virtual void Paint(APDFGraphics pGraphics)
        {
        }
    }
}
