/*
 * Keeps a form's caption drawn as active while the application is active, and spreads that look
 * across owner and owned windows. The host form passes its messages to HelperWndProc; a true
 * result means the helper has handled the message. On application deactivation the helper posts
 * itself an inactive WM_NCACTIVATE and counts it, so that message passes through. A later inactive
 * WM_NCACTIVATE while the host is still the active, visible form is answered with an active one.
 * On application activation it posts active WM_NCACTIVATE to the owner and owned forms that carry
 * a helper.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// A control to be embedded in the form that will track activation state of the form.
    /// </summary>
    public class ActivationHelper : Control
    {
        /// <summary>
        /// Number of self-posted inactive WM_NCACTIVATE messages still expected. Example: one
        /// deactivation raises it to 1, and the posted message brings it back to 0 without being
        /// consumed.
        /// </summary>
        private int m_iIgnoreNcActivate;
        private Form m_oHost;
        /// <summary>
        /// The host's own window procedure, which handles a message before the helper adds its
        /// follow-up messages.
        /// </summary>
        private RealParentWndProcDelegate m_oRealWndPrc;
        private IIgnoredHandlesCollection _ignoredHandles;

        public delegate void RealParentWndProcDelegate(ref Message m);

        internal const int WM_ACTIVATE = 6;
        internal const int WM_ACTIVATEAPP = 28;
        internal const int WM_NCPAINT = 133;
        internal const int WM_NCACTIVATE = 134;

        public ActivationHelper(Form pHost, RealParentWndProcDelegate pRealParentWndProc)
        {
            m_oHost = pHost;
            m_oRealWndPrc = pRealParentWndProc;
            _ignoredHandles = UtilitiesFactory.Worker.GetIgnoredHandles();
        }

        /// <summary>
        /// Searches only the form's direct child controls and returns the first helper found. A
        /// null form gives null.
        /// </summary>
        internal static ActivationHelper FindHelper(Form pForm)
        {
            if (pForm != null)
            {
                Control.ControlCollection ctColl = pForm.Controls;

                for (int iCtr = 0; iCtr < ctColl.Count; iCtr++)
                {
                    if (ctColl[iCtr] is ActivationHelper)
                        return (ActivationHelper)ctColl[iCtr];
                }
            }
            return null;
        }

        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="m">
        /// A <see cref="Message"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/>, true if the message was consumed, false otherwise
        /// </returns>
        internal bool HelperWndProc(ref Message m)
        {
            bool consumed = true;

            switch (m.Msg)
            {
            case WM_NCACTIVATE:
                consumed = HandleNcActivate(ref m);
                break;
            case WM_ACTIVATE:
                consumed = HandleActivate(ref m);
                break;
            case WM_ACTIVATEAPP:
                consumed = HandleActivateApp(ref m);
                break;
            default:
                consumed = false;
                break;
            }
            GC.KeepAlive(m_oHost);  // BB-74007 Yet to figure out why are we crashing in this function
            return consumed;
        }


        private bool HandleNcActivate(ref Message m)
        {
            // Inactive notice, nothing self-posted pending, host still active and visible: the
            // default handling runs, then an active notice repaints the caption as active.
            if (m.WParam == IntPtr.Zero &&
                m_iIgnoreNcActivate <= 0 &&
                Form.ActiveForm == m_oHost &&
                m_oHost.Visible)
            {
                m_oRealWndPrc(ref m);
                User32.SendMessageW(m_oHost.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                return true;
            }
            else if (m.WParam == IntPtr.Zero && m_iIgnoreNcActivate > 0)
            {
                m_iIgnoreNcActivate--;
            }
            return false;
        }

        private bool HandleActivate(ref Message m)
        {
            if (_ignoredHandles?.Contains(m.LParam) == true)
            {
                // Occurs when moving to another monitor in a mixed DPI setting
                return true;
            }
            return false;
        }

        private bool HandleActivateApp(ref Message m)
        {
            // Default handling runs first, and the message is always reported as consumed
            // afterwards.
            m_oRealWndPrc(ref m);

            if (m.WParam == IntPtr.Zero)
            {
                // Queue up a WM_NCACTIVATE with wParam(active = 0) for ourselves.
                User32.PostMessageW(m_oHost.Handle, WM_NCACTIVATE, IntPtr.Zero, IntPtr.Zero);
                m_iIgnoreNcActivate++;
            }

            if (m.WParam == new IntPtr(1))
            {
                foreach (Form owned in m_oHost.OwnedForms)
                {
                    if (FindHelper(owned) != null && owned.IsHandleCreated)
                    {
                        User32.PostMessageW(owned.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                    }
                }

                // If Owner is null, FindHelper returns null, so IsHandleCreated is never read on a
                // null owner.
                if (FindHelper(m_oHost.Owner) != null && m_oHost.Owner.IsHandleCreated)
                {
                    User32.PostMessageW(m_oHost.Owner.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                }
            }
            return true;
        }
    }
}
