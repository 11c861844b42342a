namespace Mirilix.Framework.View
{
    using System.Windows.Forms;

    /// <summary>
    /// DBA: 28156 - Redline 7.3 - Issue #41441 - Mouse scroll misses.
    /// This subclass is to prevent vertical scrollbar from being moved while outside view area.
    /// On Windows 7 the new windows API takes over where the user has the mouse placed and bypasses
    /// the mouse messagging system. To keep the windows message from getting to the scrollbar we
    /// look for messages we know are being delivered to the scrollbar and short circuit the handeling
    /// of the messges in this subclass and never return the message, so it does not get to the scrollbar.
    /// 
    /// This get out of the way while the scrollbar has the mouse capture, because at this point the
    /// mouse can only be over the scrollbar.
    /// </summary>
    internal class BBVScrollBar : VScrollBar
    {
        #region Overriden Methods
        /// <summary>
        /// Window procedure
        /// </summary>
        /// <param name="msg">Message</param>
        protected override void WndProc(ref Message msg)
        {
            // Only while the scrollbar does not hold mouse capture; with capture the pointer can
            // only be over the scrollbar, so its messages pass through untouched.
            if (!Capture )
            {
                // All three message codes share one path; a code outside this list always reaches
                // the base procedure.
                switch (msg.Msg)
                {
                    case 0x2115: // 8469 I Can't figure out what this message is but it is hurting the system
                    case 0x0115: // WM_VSCROLL message
                    case 0x00E0: // 224
                        {
                            // Messages are swallowed only when the pointer API is in use;
                            // otherwise they fall through to normal handling.
                            if (DocumentCanvas.UsePointerApi)
                            {
                                // DBA 49149 / 40441 No scrolling / short circuit before Windows API
                                return;
                            }

                            break;
                        }
                }
            }

            // Every message not returned early above must reach the base class, or the scrollbar
            // stops painting and responding.
            base.WndProc(ref msg);
        }
        #endregion
    }
}
