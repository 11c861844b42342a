/*
 * Runs actions on the thread that owns a WinForms control, either waiting for them or not, and
 * discards any exception thrown along the way.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Chromium
{
    internal delegate void BrowserZoomHandler (int delta);

    internal class Util
    {
        internal static void RunOnUiThread (Control ctrl, Action action)
        {
            try
            {
                // Invoke waits for the action to finish.
                ctrl.Invoke((MethodInvoker)(() => action()));
            }
            catch { }
        }

        internal static void RunOnUiThreadInBackground (Control ctrl, Action action)
        {
            try
            {
                ctrl.BeginInvoke((MethodInvoker)(() => action()));
            }
            catch { }
        }
    }
}
