/*
 * Adapts the shared progress form so registration code can show it modally and drive it.
 * StartProgress begins a 0–50 range at step 10. FinishProgress stores a result code, steps to 40,
 * pauses 100 ms and ends. Result exposes the base integer as a BBDialogResult.
 */
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using IWindow = Mirilix.Core.Utilities.GUI.IWindow;
using Mirilix.Utilities.GUI;
using System.Windows.Forms;

namespace Mirilix.Windows.Registration
{
    public class WinProgressDialog : Mirilix.Windows.Utilities.UI.FormProgress, IUIProgressWindow
    {

        #region IUIDialog Members

        public BBDialogResult ShowModal(IWindow pOwner)
        {
            DialogResult Result = ShowDialog((IWin32Window)pOwner);
            return (BBDialogResult)Result;
        }
        #endregion

        #region IUIProgressWindow
        public void StartProgress()
        {
            Begin(0, 50);
            StepTo(10);
        }

        public void FinishProgress(bool bWasSuccessful)
        {
            // Stores 1 on success and 3 otherwise; the Result property reads these back as
            // BBDialogResult values.
            base.Result = bWasSuccessful ? 1 : 3;

            StepTo(40);
            Thread.Sleep(100);
            End();
        }
        #endregion


        public WinProgressDialog(string pTitle) :
            base(pTitle)
        {
        }

        public new BBDialogResult Result
        {
            get { return (BBDialogResult)base.Result; }
        }
    }
}
