using System;
using System.Windows.Forms;
using static Mirilix.Core.Utilities.Interop.User32;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// Synthesizes activation events for the form's owner and owned windows.
    /// </summary>
    public class ActivationHelper : Control
    {
        #region Windows Message Constants

        internal const int WM_ACTIVATE = 0x06;
        internal const int WM_ACTIVATEAPP = 0x1C;
        internal const int WM_NCPAINT = 0x85;
        internal const int WM_NCACTIVATE = 0x86;

        #endregion

        #region Fields and Constructor (public)

        /// <summary>
        /// Counts WM_NCACTIVATE messages that this helper posts itself and that must be skipped.
        /// </summary>
        private int m_iIgnoreNcActivate;

        private Form m_oHost;

        private RealParentWndProcDelegate m_oRealWndPrc;

        /// <summary>
        /// pRealParentWndProc is the form's original window procedure, used for messages this
        /// helper handles itself.
        /// </summary>
        public ActivationHelper(Form pHost, RealParentWndProcDelegate pRealParentWndProc)
        {
            m_oHost = pHost;
            m_oRealWndPrc = pRealParentWndProc;
        }

        #endregion

        #region Worker Methods

        /// <summary>
        /// Gets the Activation helper.
        /// </summary>
        /// <param name="pForm"></param>
        internal static ActivationHelper FindHelper(Form pForm)
        {
            // A form counts as one of ours when it holds an ActivationHelper in its own Controls,
            // which are searched directly. A null form gives null.
            if (pForm != null)
                // Note that we cannot use `form.OwnedForms` because
                // that array doesn't cover all our child forms.  Since
                // we are manually parenting and re-parenting forms,
                // WinForms does not know about the parenting relationships
                // so when we ask WinForms for the OwnedForms, it simply
                // doesn't know about all our child forms.
                for (int i = 0; i < pForm.Controls.Count; i++)
                    if (pForm.Controls[i] is ActivationHelper helper)
                        return helper;

            return null;
        }

        /// <summary>
        /// The real window procedure for our host form.
        /// </summary>
        /// <param name="m"></param>
        internal bool HelperWndProc(ref Message m)
        {
            // True tells the caller the message was handled here and must not reach the default
            // procedure.
            var eatIt = true;
            switch (m.Msg)
            {
                case WM_NCACTIVATE:
                    // Activating WM_NCACTIVATE messages (WParam non-zero) always go on to default
                    // processing.
                    eatIt = false;
                    // A zero WParam is the deactivating form.
                    if (m.WParam == IntPtr.Zero)
                        // WinForms has a bug where it consumes the deactivating
                        // WM_NCACTIVATE.  As a result, the form will render as
                        // active even when the form's window isn't active.
                        if (m_iIgnoreNcActivate > 0)
                        {
                            // Consumes one self-posted deactivation, which still reaches default
                            // processing because eatIt stays false.
                            m_iIgnoreNcActivate--;
                            // NOTE: We got to this line with an extra `WM_NCACTIVATE`
                            // message pending which we must ignore, so we skip
                            // the processing for this iteration of the event loop.
                        }
                        else
                        {
                            // Only handle it when the host form is the active, visible form
                            if (Form.ActiveForm == m_oHost)
                                if (m_oHost.Visible)
                                {
                                    // handling it the old-fashioned way
                                    m_oRealWndPrc(ref m);

                                    // Keep the host's non-client area rendered as active
                                    SendMessageW(m_oHost.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                                    // The original procedure has already run above, so the caller
                                    // must not process the message again.
                                    eatIt = true;
                                }
                        }

                    break;
                case WM_ACTIVATEAPP:
                    // The original procedure runs first, and the non-client fix-ups below follow
                    // it.
                    m_oRealWndPrc(ref m);

                    // WParam zero means the application is losing activation.
                    if (m.WParam == IntPtr.Zero)
                    {
                        // The host is being deactivated.
                        // Post a message to the window to cause a WM_NCACTIVATE
                        // to be sent to the window and our owned windows.
                        PostMessageW(m_oHost.Handle, WM_NCACTIVATE, IntPtr.Zero, IntPtr.Zero);

                        // Let's increment the ignored message count, so we
                        // will ignore the extra `WM_NCACTIVATE` that will result.
                        m_iIgnoreNcActivate++;
                    }

                    // WParam 1 means the application is becoming active.
                    if (m.WParam == new IntPtr(1))
                    {
                        // The host is being activated.
                        // Loop through our owned forms and post `WM_NCACTIVATE` messages to them, but exclude
                        // forms which are not Mirilix forms.
                        foreach (Form child in m_oHost.OwnedForms)
                            if (FindHelper(child) != null)
                                if (child.IsHandleCreated)
                                    PostMessageW(child.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);

                        // We ALSO post a message to our owner, when it is one of our forms.
                        if (FindHelper(m_oHost.Owner) != null)
                            if (m_oHost.Owner.IsHandleCreated)
                                PostMessageW(m_oHost.Owner.Handle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                    }

                    break;
                default:
                    eatIt = false;
                    break;
            }

            // Keeps the host form reachable until the message handling above is done.
            GC.KeepAlive(m_oHost);
            return eatIt;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// A delegate for calling the real window procedure
        /// </summary>
        /// <param name="m"></param>
        public delegate void RealParentWndProcDelegate(ref Message m);

        #endregion
    }
}
