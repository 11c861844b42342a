/*
 * Declares the UI services the library reaches through interfaces. IFormUtility covers message
 * boxes, file-open dialogs, event pumping and screen DPI, and IProductInformation supplies product
 * and environment strings. The two enums feed the four-argument MessageBox overload, and IOpenFile
 * carries a filter, file name, rectangle and completion callback.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Values run 0 to 5 in declaration order, the same numbering as WinForms MessageBoxButtons.
    /// </summary>
    public enum BBMessageBoxButtons
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }

    /// <summary>
    /// Several names share a value, such as Hand, Stop and Error at 16, so they compare equal and a
    /// switch may use only one name per value; the numbers match WinForms MessageBoxIcon.
    /// </summary>
    public enum BBMessageBoxIcon
    {
        None = 0,
        Hand = 16,
        Stop = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Information = 64,
        Asterisk = 64
    }

    public interface IFormUtility
    {
        IOpenFile GetOpenFile();
        BBDialogResult MessageBox(string pText, string pMessage,
            BBMessageBoxButtons pButtons, BBMessageBoxIcon pIcon);

        BBDialogResult MessageBox(string pText);

        void DoEvents();

        BBSize ScreenDPI { get; }
    }

    public interface IProductInformation
    {
        string ProductNameShort { get; }

        string SubProductPDFLibrary { get; }

        string CompanyNameLong { get; }

        string MajorVersion { get; }

        string OSVersionString { get; }

        string GetAdditionalDotNetVersion();

        string URLProductUpdates { get; }

        string GetUserAgentString(bool pForWebService);


        string Build { get; }

        string LogFolderLocation { get; }
        string DeviceVersion { get; }
    }



    public interface IOpenFile
    {
        BBDialogResult ShowDialog();

        string Filter { get; set; }

        string FileName { get; set; }

        BBRectangleF Rectangle { get; set; }

        /// <summary>
        /// Completion is a settable HandlerString callback, separate from the BBDialogResult that
        /// ShowDialog returns.
        /// </summary>
        HandlerString Completion { get; set; }
    }
}
