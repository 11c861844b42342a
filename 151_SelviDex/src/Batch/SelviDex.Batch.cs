using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviDex.Batch
{
    /// <summary>
    /// Indicates the current batch command state
    /// </summary>
    public enum BatchCommandState
    {
        /// <summary>
        /// The default status for a command
        /// </summary>
        CMD_IDLE = 0,

        /// <summary>
        /// The command has started
        /// </summary>
        CMD_START = 1,

        /// <summary>
        /// The command is in the middle of processing
        /// </summary>
        CMD_PROCESSING = 2,

        /// <summary>
        /// The command has successfully finished
        /// </summary>
        CMD_FINISH = 3,

        /// <summary>
        /// The command has been canceled
        /// </summary>
        CMD_CANCEL = 4,

        /// <summary>
        /// The command has encountered an error
        /// </summary>
        CMD_ERROR = 5
    }

    /// <summary>
    /// Indicates the batch file icon status
    /// </summary>
    public enum BatchIconStatus
    {
        /// <summary>
        /// The status is not set
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// The icon status has the default icon
        /// </summary>
        Normal = 0,

        /// <summary>
        /// The icon status has the opened icon
        /// </summary>
        Opened = 1 << 30,

        /// <summary>
        /// The icon status has the missing icon
        /// </summary>
        Missing = 1 << 1,

        /// <summary>
        /// The icon status has the converted icon
        /// </summary>
        Converted = 1 << 2,

        /// <summary>
        /// The icon status has the error icon
        /// </summary>
        BatchError = 1 << 3,

        /// <summary>
        /// The icon status indicates the file has been opened and converted
        /// </summary>
        OpenedConverted = BatchIconStatus.Opened | BatchIconStatus.Converted,

        /// <summary>
        /// The icon status indicates the file was opened and has an error
        /// </summary>
        OpenBatchError = BatchIconStatus.Opened | BatchIconStatus.BatchError,

        /// <summary>
        /// The icon status indicates the file has been closed and converted
        /// </summary>
        ClosedConverted = 1 << 4,
    }

    /// <summary>
    /// Value type: assigning or passing it copies the point and the three references, not the lists
    /// or the array behind them, so a change made to a list through one copy shows in every copy.
    /// default(DragDropParams) leaves TreeList, NodeList and FileList null and the point at (0, 0),
    /// so check each field for null before use.
    /// </summary>
    internal struct DragDropParams
    {
        /// <summary>
        /// System.Drawing.Point is itself a struct, so it is copied by value with the rest of this
        /// struct; moving the point in one copy leaves every other copy's point as it was.
        /// </summary>
        public System.Drawing.Point point;
        /// <summary>
        /// TreeList and NodeList hold different element types, TLTree and TLNode, and nothing in
        /// this struct ties them together, so either may be filled while the other is null or
        /// empty.
        /// </summary>
        public List<Mirilix.Plugins.UI.WinForms.TreeListView.TLTree> TreeList;
        public List<Mirilix.Plugins.UI.WinForms.TreeListView.TLNode> NodeList;
        /// <summary>
        /// An array has a fixed length once assigned, so adding file paths means assigning a new
        /// array. A null array and a zero-length array are two different states.
        /// </summary>
        public string[] FileList;
    }

    /// <summary>
    /// Batch PDF Command Manager Interface
    /// </summary>
    public interface IBatchCommandManager
    {
        /// <summary>
        /// Gets a reference to the PushbuttonPub using this Batch Command Manager.
        /// </summary>
        PushbuttonPub PbPub { get; }

        /// <summary>
        /// Indicates if the options menu will show
        /// </summary>
        /// <param name="pHwnd">Parent window handle</param>
        /// <returns></returns>
        bool ShowOptions(IntPtr pHwnd);

        /// <summary>
        /// Gets the default page setup to be used
        /// </summary>
        /// <returns>The default page setup name or "None"</returns>
        String GetDefaultPageSetup();

        /// <summary>
        /// Gets the default layout to make current
        /// </summary>
        /// <returns>The default layout or "None"</returns>
        String GetDefaultLayout();

        /// <summary>
        /// Opens the specified file
        /// </summary>
        /// <param name="pFileName">The file to open</param>
        /// <returns>The result of the open command</returns>
        BatchCommand OpenDoc(String pFileName, bool pViewOnly);

        /// <summary>
        /// Used to turn off/on viewing filenames being processed by the batch
        /// </summary>
        /// <value>Set to true or false</value>
        bool ShowProcess { get; set; }

        /// <summary>
        /// Closes the specific file
        /// </summary>
        /// <param name="pFileName">The file to close</param>
        /// <param name="pSaveFile">If true, save Markups before closing, if False, Close without saving Markups</param>
        /// <returns>The result of the close command</returns>
        BatchCommand CloseDoc(String pFileName, bool pSaveFile);

        /// <summary>
        /// Close the current document without saving.
        /// </summary>
        void ClosePubDoc();

        /// <summary>
        /// Used to initialize Batch configuration.
        /// </summary>
        /// <param name="pUpdate">If false, reset the environment to the last saved default.</param>
        void SetBatchEnviroment(bool pUpdate);

        /// <summary>
        /// Used to restore the Batch configuration (environment) to the default settings.
        /// </summary>
        void ResetBatchEnviroment();

        /// <summary>
        /// Starts the save as process
        /// </summary>
        /// <param name="pPlotFile">The plot file data</param>
        /// <returns>the results of the command</returns>
        BatchCommand SaveAs_Begin(PlotFileData pPlotFile);

        /// <summary>
        /// Finishes the save as process
        /// </summary>
        /// <returns>the results of the command</returns>
        BatchCommand SaveAs_End();

        /// <summary>
        /// Plots the CAD drawing
        /// </summary>
        /// <param name="pCADDrawing">The CADDrawingData to plot</param>
        /// <returns>the results of the command</returns>
        BatchCommand PlotDoc(CADDrawingData pCADDrawing);

        /// <summary>
        /// Used to get a value that signifies if the batch complete dialog should show
        /// </summary>
        bool ShowBatchCompleteDialog { get; }

        /// <summary>
        /// Used for changing CAD Drawing Page Setups mid batch
        /// </summary>
        /// <param name="switchData">The list of data needed to change page setups</param>
        /// <param name="pDisplay">True to display the batch process or false not to</param>
        /// <returns>1 if successful, 0 if not</returns>
        int PageSetupSwitch(List<PageSetupSwitchData> switchData, bool pDisplay);

        /// <summary>
        /// Used for changing CAD Drawing Page Setups mid-batch
        /// </summary>
        /// <param name="pDrawing">The CADDrawingData to plot</param>
        /// <param name="pSheetName">The sheet name to change</param>
        /// <param name="pType">The type of setup to change (CUSTOM,ACTIVE,LAYOUT,LAST)</param>
        /// <param name="pCustomSettings">The specific settings to change (with type of CUSTOM)</param>
        /// <param name="pDisplay">True to display the batch process or false not to</param>
        /// <returns>1 if successful, 0 if not</returns>
        int PageSetupSwitch(ANativeDoc adoc, CADDrawingData pDrawing, string pSheetName, ref string pType, ref string[] pCustomSettings, bool pDisplay);

        /// <summary>
        /// Restores Page Setups after running PageSetupSwitch
        /// </summary>
        /// <returns>True to display the batch process or false not to</returns>
        bool PageSetupRestore();

        /// <summary>
        /// Used to get a value that signifies if the Global Bookmarks button should show
        /// </summary>
        bool ShowGlobalBookmarksButton { get; }

        /// <summary>
        /// Used to control if the batch overwrite dialog should show or not
        /// </summary>
        bool ShowBatchOverwriteDialog { get; set; }

        /// <summary>
        /// Used to control if the batch startup dialog should show or not
        /// </summary>
        bool ShowStartupDialog { get; set; }

        /// <summary>
        /// Used to show the Pushbutton Publisher GUI
        /// </summary>
        /// <param name="Hwnd">Used for forms</param>
        /// <returns></returns>
        bool Show(IntPtr Hwnd);

        /// <summary>
        /// Used to show the Pushbutton Publisher GUI and to force the use of bookmark or not
        /// </summary>
        /// <param name="Hwnd">Used for forms</param>
        /// <param name="pUseGlobalBookmarks">Used to set if bookmarks should be used or not.</param>
        /// <returns></returns>
        bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks);

        /// <summary>
        /// Used to show the Pushbutton Publisher GUI and to force the use of bookmark or not
        /// </summary>
        /// <param name="Hwnd">Used for forms</param>
        /// <param name="pUseGlobalBookmarks">Used to set if bookmarks should be used or not.</param>
        /// <param name="pUsePageByPageMode">Used to indicate if mode is page by page</param>
        bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks, bool pUsePageByPageMode);

        /// <summary>
        /// Used to determine if the Pushbutton Publisher should be using bookmarks.
        /// </summary>
        bool BookmarksEnabled { get; }

        /// <summary>
        /// Used to determine type of bookmarks to use.
        /// </summary>
        BatchBookmarksTypeEnu BookmarksType { get; }

        /// <summary>
        /// Used to determine the custom text used for dynamic bookmarks.
        /// </summary>
        String BookmarksDyanimcText { get; }

        /// <summary>
        /// Used to determine if the page number should be included in the bookmark
        /// </summary>
        bool BookmarksIncludePage { get; }

        /// <summary>
        /// Used to determine if the extension should be included in the bookmark
        /// </summary>
        bool BookmarksIncludeExtension { get; }

        /// <summary>
        /// Used to set a HashSet of Stamps when using the Mirilix Publish 2015 UI
        /// </summary>
        /// <param name="pStamps">HashSet of selected stamps</param>
        void SetStamps(HashSet<BatchStampData> pStamps);

        /// <summary>
        /// Used to set a BatchBookmarksData when using the Mirilix Publish 2015 UI
        /// </summary>
        /// <param name="pBookmarks">The BatchBookmarksData to use</param>
        void SetBookmarks(BatchBookmarksData pBookmarks);
    }


    /// <summary>
    /// Children hands out a List&lt;IBatchTLNode&gt;, so entries can be added or removed through it
    /// without going through Add.
    /// </summary>
    internal interface IBatchMoveCADDrawingCollection
    {
        List<IBatchTLNode> Children { get; }

        /// <summary>
        /// Add takes the concrete BatchTLNode, while Children holds IBatchTLNode, so nodes known
        /// only by the interface can't be passed here without a cast.
        /// </summary>
        void Add(BatchTLNode batchNode);
    }

    /// <summary>
    /// Groupings is a Dictionary, so each uint key maps to exactly one BatchCADDrawingCollection.
    /// Its enumeration order is not guaranteed, so don't rely on it for the order of groups.
    /// </summary>
    internal interface IBatchMultiSelect
    {
        /// <summary>
        /// The key type is uint, the same type as IBatchTLNode.ID.
        /// </summary>
        Dictionary<uint, BatchCADDrawingCollection> Groupings { get; }

        /// <summary>
        /// Same name and signature as IBatchMultiSelectMove.GroupNodes. A class implementing both
        /// interfaces satisfies both with one public method unless it implements one of them
        /// explicitly, so a change to that method affects both contracts.
        /// </summary>
        void GroupNodes();
    }

    internal interface IBatchMultiSelectMove
    {
        /// <summary>
        /// Exposed as a mutable List&lt;IBatchTLNode&gt;, so callers can edit the entries in place
        /// rather than through a method of this interface.
        /// </summary>
        List<IBatchTLNode> NodesToMove { get; }

        void GroupNodes();
    }

    /// <summary>
    /// The batch plot form
    /// </summary>
    public interface IBatchPlotForm
    {
        /// <summary>
        /// ShowDialog, ShowInTaskbar and Handle below have the same signatures as the
        /// System.Windows.Forms.Form members. A Form subclass therefore meets those members through
        /// its base class, and only this property and the two methods that follow need code of
        /// their own.
        /// </summary>
        bool IsAutocad { get; set; }

        /// <summary>
        /// Returns only a bool, so the caller learns whether the wizard run succeeded and nothing
        /// more.
        /// </summary>
        bool ProcessBatchWizard(bool pProcessQ);

        /// <summary>
        /// Takes no arguments and returns nothing, so it works only from the form's own state.
        /// </summary>
        void ProcessListStatus();

        /// <summary>
        /// Sets the win size.
        /// </summary>
        /// <param name="pParms"></param>
        void SetWinSize(String pParms);

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner);

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns></returns>
        System.Windows.Forms.DialogResult ShowDialog();

        /// <summary>
        /// Gets or sets a value indicating whether [show in taskbar].
        /// </summary>
        /// <value><c>true</c> if [show in taskbar]; otherwise, <c>false</c>.</value>
        bool ShowInTaskbar { get; set; }

        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <value>The handle.</value>
        IntPtr Handle { get; }
    }

    /// <summary>
    /// Factory class for getting BatchPlotForm
    /// </summary>
    public interface IBatchPlotFormFactory
    {
        /// <summary>
        /// Creates the a IBatchPlotForm object.
        /// </summary>
        /// <param name="pBatchCmdMan"></param>
        /// <returns>the IBatchPlotForm created.</returns>
        IBatchPlotForm CreateBatchPlotForm(IBatchCommandManager pBatchCmdMan);
    }

    /// <summary>
    /// Built as a command. Execute takes no arguments, so every input, including the node it acts
    /// on, must already be held by the object before it is called.
    /// </summary>
    internal interface IBatchSelectionOperation
    {
        /// <summary>
        /// The bool result is the only outcome this contract reports back to the caller.
        /// </summary>
        bool Execute();

        /// <summary>
        /// Get-only, so the node an operation targets is fixed by the implementer and can't be
        /// changed through this interface.
        /// </summary>
        IBatchTLNode Node { get; }
    }

    /// <summary>
    /// Defines the properties and methods needed for the Batch Pdf Plot UI.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IBatchTLNode
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        uint ID { get; }

        /// <summary>
        /// Gets the CAD drawing.
        /// </summary>
        /// <value>The CAD drawing.</value>
        CADDrawingData CADDrawing { get; }

        /// <summary>
        /// Gets the plot file.
        /// </summary>
        /// <value>The plot file.</value>
        PlotFileData PlotFile { get; }

        /// <summary>
        /// Gets the line type.
        /// </summary>
        /// <value>The line type.</value>
        int LineType { get; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        int Index { get; }


        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        Mirilix.Plugins.UI.WinForms.TreeListView.TLNode ParentNode { get; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        BatchIconStatus Status { get; set; }
    }


    /// <summary>
    /// Defines the settings when IMultiSelect = true for the control of that setting in the Batch Plot Wizard UI.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    public interface IMultiSelectControlState<T>
    {
        /// <summary>
        /// Method that takes and xml attribute key for the setting. Used internally to store and retrieve the selected value.
        /// </summary>
        /// <param name="key">The xml key.</param>
        /// <param name="converter">Function that convert from string to the type of this settings.</param>
        void RecordValue(string key, Func<string, T> converter);

        /// <summary>
        /// Method used to set the state of the control.
        /// </summary>
        /// <param name="control">The control to set state on</param>
        void SetControlState(System.Windows.Forms.Control control);

        /// <summary>
        /// Gets the value of this setting if applicable. Will return the value based on its MultiSelection properties.
        /// </summary>
        T Value { get; }

        /// <summary>
        /// Gets the type of the setting.
        /// </summary>
        Type SettingType { get; }
    }

    /// <summary>
    /// This enum is used when placing CAD drawings on a sheet.
    /// </summary>
    public enum SortOnEnum
    {
        /// <summary>
        /// No sheet placing method.
        /// </summary>
        none,
        /// <summary>
        /// Sort by CAD drawing names.
        /// </summary>
        name,
        /// <summary>
        /// Sort by CAD drawing path.
        /// </summary>
        path,
        /// <summary>
        /// Sort by CAD drawing creation date.
        /// </summary>
        date,
        /// <summary>
        /// Sort by CAD drawing layout names.
        /// </summary>
        layout
    };
}
