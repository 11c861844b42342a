using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelviDex.Interfaces
{
    /// <summary>
    /// Interface wrapper Distillery Document
    /// </summary>
    public interface IDistilleryDoc
    {
        /// <summary>
        /// Does the save as.
        /// </summary>
        /// <param name="pOwner">The p owner.</param>
        /// <param name="pFileName">Name of the p file.</param>
        /// <param name="pAppName">Name of the p app.</param>
        /// <param name="pReadOpenInViewer">if set to <c>true</c> [p read open in viewer].</param>
        /// <param name="pSilent">if set to <c>true</c> [p silent].</param>
        /// <param name="pApplySecurity">if set to <c>true</c> [p apply security].</param>
        /// <param name="finalize">if set to <c>true</c> [finalize].</param>
        /// <returns></returns>
        int DoSaveAs(IWin32Window pOwner, string pFileName, string pAppName, Boolean pReadOpenInViewer, Boolean pSilent, Boolean pApplySecurity, bool finalize);

        /// <summary>
        /// Does the add file attach.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        /// <param name="pX">The p X.</param>
        /// <param name="pY">The p Y.</param>
        /// <param name="pFileName">Name of the p file.</param>
        /// <param name="pIsHidden">if set to <c>true</c> [p is hidden].</param>
        /// <returns></returns>
        Boolean DoAddFileAttach(string pageName, double pX, Double pY, String pFileName, Boolean pIsHidden);

        /// <summary>
        /// Does the add dig sig.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <returns></returns>
        Boolean DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description);

        /// <summary>
        /// Does the add stamp.
        /// </summary>
        /// <param name="pFileName">Name of the p file.</param>
        /// <param name="pPage">The p page.</param>
        /// <param name="pX">The p X.</param>
        /// <param name="pY">The p Y.</param>
        /// <param name="pOpacity">The p opacity.</param>
        /// <param name="pBlendMode">The p blend mode.</param>
        /// <param name="pRotation">The p rotation.</param>
        /// <param name="pScale">The p scale.</param>
        /// <returns></returns>
        Boolean DoAddStamp(string pFileName, string pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale);

        /// <summary>
        /// Close the currently open file
        /// </summary>
        void Close();

        /// <summary>
        /// Gets the temporary filename.
        /// </summary>
        /// <value>The temporary filename.</value>
        String TemporaryFilename
        {
            // Get-only, so this name is decided by the implementation and callers can't set it. It
            // is separate from the pFileName given to DoSaveAs, and this contract does not link
            // the two. A caller that needs the saved name should keep its own pFileName rather
            // than read it from here.
            get;
        }
    }

    /// <summary>
    /// Interface wrapper Distillery Documents
    /// </summary>
    public interface IDistilleryDocuments : IEnumerable<IDistilleryDoc>
    {
        /// <summary>
        /// Saves the active PDF document under the indicated filename.
        /// </summary>
        /// <param name="pOwner">The top level window handle.</param>
        /// <param name="pFileName">A string that designates the filename of the document to be saved.</param>
        /// <param name="pAppName">The name of the calling application.</param>
        /// <param name="pReadOpenInViewer">if set to <c>true</c> Read whether the opened files will be opened in an Adobe viewer..</param>
        /// <param name="pSilent">if set to <c>true</c> Specifies whether user feedback will be shown or if the operation will be performed silently.</param>
        /// <param name="pApplySecurity">if set to <c>true</c> Specifies whether document securities are applied before saving the file.</param>
        /// <returns>Error code.</returns>
        int DoSaveAs(IWin32Window pOwner, string pFileName, string pAppName, Boolean pReadOpenInViewer, Boolean pSilent, Boolean pApplySecurity);

        /// <summary>
        /// Adds the document.
        /// </summary>
        /// <param name="doc">The document.</param>
        void AddDoc(IDistilleryDoc doc);

        /// <summary>
        /// Gets the error string.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <returns>Error string.</returns>
        String GetErrorString(int code);

        /// <summary>
        /// Gets the primary document.
        /// </summary>
        /// <value>The primary document.</value>
        IDistilleryDoc PrimaryDocument
        {
            // Get-only. Documents join through AddDoc and are enumerated as IDistilleryDoc, but
            // this contract does not say whether the primary document is among the enumerated ones
            // or at which position. Read it through this property, not by position in the
            // enumeration. DoSaveAs here also has no finalize flag, unlike
            // IDistilleryDoc.DoSaveAs, so the two overloads can't be swapped one for the other.
            get;
        }
    }
}
