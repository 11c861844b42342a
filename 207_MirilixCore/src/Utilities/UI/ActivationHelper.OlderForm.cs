/*
 * Keeps a host form and the forms tied to it drawn with an active title bar while activation moves
 * among them, by filtering the host's activation messages. A host creates the helper with a
 * delegate to its own window procedure. The host is found later by FindHelper when the helper is
 * among its direct child controls, so only forms holding a helper take part. HelperWndProc returns
 * true only in three cases: the NCACTIVATE branch that calls the real procedure, a WM_ACTIVATE
 * whose lParam is an ignored handle, and every WM_ACTIVATEAPP. m_iIgnoreNcActivate carries state
 * from one message to a later one.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.UI
{
    public class ActivationHelper : Control
    {
        /// <summary>
        /// Count of upcoming deactivating WM_NCACTIVATE messages that get a false result without
        /// reaching the real procedure; each WM_ACTIVATEAPP deactivation raises it by one and each
        /// such message lowers it by one.
        /// </summary>
        private int m_iIgnoreNcActivate;
        private Form m_oHost;
        /// <summary>
        /// The host's own window procedure; HelperWndProc calls it for every WM_ACTIVATEAPP and for
        /// a deactivating NCACTIVATE while the host is the active, visible form.
        /// </summary>
        private RealParentWndProcDelegate m_oRealWndPrc;
        /// <summary>
        /// Handles whose WM_ACTIVATE gives a true result; fetched once from the UtilitiesFactory
        /// worker, and a null collection makes every WM_ACTIVATE return false.
        /// </summary>
        private IIgnoredHandlesCollection _ignoredHandles;

        internal const int WM_ACTIVATE = 0x0006;
        internal const int WM_ACTIVATEAPP = 0x001C;
        internal const int WM_NCPAINT = 0x0085;
        internal const int WM_NCACTIVATE = 0x0086;
        /// <summary>
        /// Takes the message by reference so any Result the real procedure writes stays visible in
        /// m afterwards.
        /// </summary>
        public delegate void RealParentWndProcDelegate(ref Message m);

        public ActivationHelper(Form pHost, RealParentWndProcDelegate pRealParentWndProc)
        {
            m_oHost = pHost;
            m_oRealWndPrc = pRealParentWndProc;
            _ignoredHandles = UtilitiesFactory.Worker.GetIgnoredHandles();
        }

        /// <summary>
        /// Searches only the form's direct child controls and returns the first ActivationHelper; a
        /// null form or no helper gives null.
        /// </summary>
        internal static ActivationHelper FindHelper(Form pForm)
        {
            if (pForm != null)
            {
                ActivationHelper oHelper;
                Control.ControlCollection oCollection = pForm.Controls;
                for (int i = 0; i < oCollection.Count; i++)
                {
                    oHelper = oCollection[i] as ActivationHelper;
                    if (oHelper != null)
                        return oHelper;
                }
            }
            return null;
        }

        internal bool HelperWndProc(ref Message m)
        {
            bool bRetVal = true;
            switch (m.Msg)
            {
                // NCPAINT doesn't do anything without NCACTIVATE.
                case WM_NCACTIVATE:
                    // A nonzero WParam requests the active look; it gets a false result and
                    // nothing else happens.
                    if (m.WParam != IntPtr.Zero)
                    {
                        bRetVal = false;
                    }
                    else if (m_iIgnoreNcActivate > 0)
                    {
                        m_iIgnoreNcActivate--;
                        bRetVal = false;
                    }
                    else if (Form.ActiveForm == m_oHost && m_oHost.Visible)
                    {
                        // The host is still the active, visible form: the deactivation goes to the
                        // real procedure, and then an activating NCACTIVATE is sent synchronously
                        // so the caption is repainted active before this returns.
                        m_oRealWndPrc(ref m);
                        User32.SendMessageW(m_oHost.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                    }
                    else
                    {
                        bRetVal = false;
                    }
                    break;

                //Check WM_Activate's lParam to see if it's an ignored form
                case WM_ACTIVATE:
                    // The lParam of WM_ACTIVATE is the other window taking part in the activation
                    // change; only a handle in the ignored set gives true.
                    bRetVal = _ignoredHandles?.Contains(m.LParam) ?? false;
                    break;

                case WM_ACTIVATEAPP:
                    {
                        m_oRealWndPrc(ref m);

                        //prevents other app windows from being painted inactive.
                        if (m.WParam == IntPtr.Zero)
                        {
                            //Posting instead of sending in case the NCCALCSIZE scheme works, which would
                            //cause this main form to lose the activated look, but then the WM_ACTIVATEAPP
                            //would interfere and still activate it.
                            User32.PostMessageW(m_oHost.Handle, WM_NCACTIVATE, IntPtr.Zero, IntPtr.Zero);
                            m_iIgnoreNcActivate++;  // giving NCACTIVATE, and its NCPAINT a chance to process.
                        }

                        //prevents the form from losing its activated look.
                        if (m.WParam == new IntPtr(1))
                        {
                            // When the application gains activation, each owned form that has its
                            // own helper and a created handle gets a posted activating NCACTIVATE,
                            // and then the owner gets one under the same test.
                            foreach (Form oForm in m_oHost.OwnedForms)
                            {
                                if (ActivationHelper.FindHelper(oForm) != null && oForm.IsHandleCreated)
                                {
                                    User32.PostMessageW(oForm.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                                }
                            }

                            // FindHelper returns null for a null Owner, so the && stops before
                            // Owner.IsHandleCreated is read.
                            if (ActivationHelper.FindHelper(m_oHost.Owner) != null && 
                                m_oHost.Owner.IsHandleCreated)
                            {
                                User32.PostMessageW(m_oHost.Owner.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                            }
                        }
                        break;
                    }
                case WM_NCPAINT:
                default:
                    bRetVal = false;
                    break;
            }
            // Holds a reference to the host form until the message has been fully handled.
            GC.KeepAlive(m_oHost);
            return bRetVal;
        }
    }
}
