/*
 * Adapts FormProgress to the registration progress interface. StartProgress sets a 0 to 50 range
 * and steps to 10, while FinishProgress records the outcome, steps to 40, pauses 100 ms and ends.
 * Result reads the stored outcome back as a BBRegDialogResult.
 */
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Windows.Utilities.UI;

namespace Mirilix.Core.Registration.Dialogs
{
  public class  WinProgressDialog : FormProgress, IUIProgressWindow
  {
    private const int   MAX_PROGRESS = 50;
    private const int   MIN_PROGRESS = 0;
    private const int   STEP_TO_START = 10;
    private const int   STEP_TO_END = STEP_TO_START + 30;

    public WinProgressDialog( string pTitle, string msgComplete)
        : base(pTitle)
    {
    }

    public BBRegDialogResult ShowModal(object pOwner)
    {
      return Util.ConvertToBB(ShowDialog( (System.Windows.Forms.IWin32Window)pOwner));
    }

    public void StartProgress()
    {
      Begin(MIN_PROGRESS, MAX_PROGRESS);
      StepTo(STEP_TO_START);
    }

    public void FinishProgress( bool bWasSuccessful, bool overrideFalseToRetry = false)
    {
      // Success gives OK; failure gives Retry when overrideFalseToRetry is set, and Cancel
      // otherwise. Step 40 is 80 percent of the 0 to 50 range.
      base.Result = (int)(bWasSuccessful ? System.Windows.Forms.DialogResult.OK : overrideFalseToRetry ? System.Windows.Forms.DialogResult.Retry : System.Windows.Forms.DialogResult.Cancel);
      StepTo(STEP_TO_END);
      System.Threading.Thread.Sleep(100);
      End();
    }

    public BBRegDialogResult Result { get { return Util.ConvertToBB((System.Windows.Forms.DialogResult)base.Result); } }
  }
}
