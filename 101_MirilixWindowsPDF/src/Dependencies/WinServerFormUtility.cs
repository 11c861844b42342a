/*
 * Answers form-utility requests without showing any window: message boxes go to the error report,
 * file dialogs come from OpenFile, and screen DPI comes from FormsUtil.
 */
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.PDF.Dependencies
{
  /// <summary>
  /// Implementation of <see cref="IFormUtility"/> that uses the actual Windows libraries.
  /// </summary>
  internal class WinServerFormUtility : IFormUtility
  {
    public IOpenFile GetOpenFile()
    {
      return new OpenFile();
    }

    /// <summary>
    /// No box is shown, so callers always get None and cannot branch on a button choice.
    /// </summary>
    public BBDialogResult MessageBox(string pText, string pCaption, BBMessageBoxButtons pButtons, BBMessageBoxIcon pIcon)
    {
      PDFUtil.Report.Err(null, "QDIO Message:\nCaption: " + pCaption + "\nText: " + pText, null, true);
      return BBDialogResult.None;
    }

    public BBDialogResult MessageBox(string pText)
    {
      PDFUtil.Report.Err(null, "QDIO Message:" + pText, null, true);
      return BBDialogResult.None;
    }

    public void DoEvents()
    {
      // Processes the current thread's pending Windows messages.
      Application.DoEvents();
    }

    public BBSize ScreenDPI
    {
      get { return FormsUtil.ScreenDPI.ToBB(); }
    }
  }
}
