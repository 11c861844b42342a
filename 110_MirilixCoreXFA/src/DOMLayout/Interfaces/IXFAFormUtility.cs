/*
 * Host callback for showing message boxes, with one overload taking two strings, buttons and icon
 * and a short one taking one string, plus enums for buttons, icons and the returned choice.
 */
namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFAFormUtility
	{
		XFADialogResult MessageBox(string pText, string pMessage, XFAMessageBoxButtons pButtons, XFAMessageBoxIcon pIcon);
		XFADialogResult MessageBox(string pText);
	}

    public enum XFADialogResult
    {
        OK = 1,
        Cancel = 2,
        No = 3,
        Yes = 4
    }

    public enum XFAMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5,
    }

    public enum XFAMessageBoxIcon
    {
        None = 0,
        Error = 16,
        /// <summary>
        /// Hand and Stop share Error's value 16, as Warning shares Exclamation's 48, so a switch
        /// can list only one name per value.
        /// </summary>
        Hand = Error,
        Stop = Error,
        Question = 32,
        Exclamation = 48,
        Warning = Exclamation,
        Asterisk = 64
    }
}
