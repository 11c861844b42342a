using System;
using System.Xml;

using SelviDex.GUI;

namespace SelviDex.GUI.Express
{
    /// <summary>
    /// Used to determine the email method used in Mirilix Express Publish.
    /// </summary>
    internal enum EmailMode
    {
        /// <summary>
        /// No mode chosen (ConfigureEmail's mode list with nothing selected, index -1): nothing is sent.
        /// </summary>
        NotConfigured = -1,
        /// <summary>
        /// Used the users default email client.
        /// </summary>
        DefaultClient = 0,
        /// <summary>
        /// Used Outlook silently to send email (If Outlook is not configured The default client will be used).
        /// </summary>
        SilentOutlook = 1,
        /// <summary>
        /// Force Express Publish to use SMTP email.
        /// </summary>
        SMTP = 2
    }

    /// <summary>
    /// Interface for Mirilix Publish plugin panels that get set as users panel.
    /// Use this interface for panels in Mirilix Express Publish that need to communicate with the core UI and/or other panels.
    /// </summary>
    public interface IBbExpressPanel
    {
        /// <summary>
        /// Callback to PushbuttonPub at OnOk().
        /// </summary>
        void OnOk();
        /// <summary>
        /// Callback to PushbuttonPub at OnHelp().
        /// </summary>
        void OnHelp();
        /// <summary>
        /// Called from process list.
        /// </summary>
        /// <returns>String to replace submit button with.</returns>
        string GetButtonText();
        /// <summary>
        /// Called immediately from start options before publish begins.  Anything that needs to be verified/initialized can be done here.
        /// </summary>
        /// <param name="pHwnd">Window of calling process.  Used to initialize dialogs.</param>
        /// <param name="pPDFCount">Count of how many PDFs will be produce from current options.</param>
        /// <returns>True if start was successful.</returns>
        bool Start(IntPtr pHwnd,int pPDFCount);
        /// <summary>
        /// Called after PDFs are created, but before email is sent.  Put any earlier actions you need manipulate the pdf files here.
        /// </summary>
        /// <param name="pHwnd">Window of calling process.  Used to initialize dialogs.</param>
        /// <returns></returns>
        bool Submit(IntPtr pHwnd);
        /// <summary>
        /// Cancels the publish exactly how it starts it actually removes the job if the job was never started.
        /// </summary>
        /// <param name="pHwnd">The p HWND.</param>
        /// <param name="pError">if set to <c>true</c> [p error].</param>
        /// <returns></returns>
        bool Cancel(IntPtr pHwnd, bool pError);
        /// <summary>
        /// XmlTextWriter passed from Express Publish to store aspects of the panel in the job (Express.pgu) file.
        /// </summary>
        XmlTextWriter XmlDataFile { get; }
        /// <summary>
        /// Method called once per jog (if there are multiple jobs) with the new temp directory to use when using the xmltextwriter to save info to the jobs file. 
        /// Essentially used to initialize the XmlTextWriter.
        /// </summary>
        void Switch();
        /// <summary>
        /// Current temp directory for writing data files to associate PDFs.
        /// </summary>
        string OrderTempDir { get; }
        /// <summary>
        /// Gets a value indicating whether [open in viewer].
        /// </summary>
        /// <value><c>true</c> if [open in viewer]; otherwise, <c>false</c>.</value>
        bool OpenInViewer { get; }
        /// <summary>
        /// Indicates if files should not be processed as a part of this publish(Used internaly).
        /// </summary>
        bool ProcessFiles { get; }
        /// <summary>
        /// Gets a value indicating whether [PDF only].
        /// </summary>
        /// <value>  Indicates that this publish is to only produce PDFs.</value>
        bool PDFOnly { get; }
        /// <summary>
        /// Occurs when [on button valid].
        /// </summary>
        event OnButtonValidDelegate OnButtonValid;
        /// <summary>
        /// Occurs when [on send].
        /// </summary>
        event OnSendDelegate OnSend;
    }

    /// <summary>
    /// Delegate called when button(q) is valid.
    /// </summary>
    /// <param name="state"> whether or not to enable submit button(q).</param>
    public delegate void OnButtonValidDelegate(Boolean state);
    /// <summary>
    /// Delegate to initiate plugins post pdf creation action.
    /// </summary>
    public delegate void OnSendDelegate();

}
