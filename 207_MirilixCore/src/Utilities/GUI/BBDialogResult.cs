namespace Mirilix.Core.Utilities.GUI;
/// <summary>
/// Values line up with Windows Forms DialogResult None through No, so the two convert by cast.
/// </summary>
public enum BBDialogResult
{
    None = 0,
    OK = 1,
    Cancel = 2,
    Abort = 3,
    Retry = 4,
    Ignore = 5,
    Yes = 6,
    No = 7,
    Finish = 8, // compared by the engine (Document, file-locked prompt); no WinForms DialogResult has 8
    Error = 9, // a dialog that failed to give an answer (the scale picker is shown again); no WinForms DialogResult has 9
    Custom1 = 10, // the scale picker closed for custom scale input
    Custom2 = 11, // the scale picker closed for calibration
    CloseSubDialog = 12,
    Help = 13,
    RequestedNonDMSFile = 14,
    RequestedDMSUpload = 15,
    Accept = 16, // the drawings upload's retry prompt (rate limited or failed) goes on with the upload on it
    Positive = 17, // a promotion's announcement closed with its button (learn more)
    Negative = 18 // a promotion's announcement closed with "don't show again"
}
