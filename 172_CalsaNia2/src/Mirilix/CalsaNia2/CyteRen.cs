/*
 * Runs as an Outlook COM add-in that supplies ribbon markup, an older-style command bar toolbar
 * and folder or item context menus, and hands the chosen items or folder paths to a conversion
 * plugin. OnConnection stores the application and hooks Quit. It then removes old controls and
 * either removes all of them or builds the toolbar, restoring its position from the registry. Quit
 * saves that position again. Click handlers create the plugin object on first use before calling
 * it. The folder dialog shows a checkbox tree of mail folders and returns the checked paths, plus
 * a file name when a single shallowest checked folder decides it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Extensibility;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Office.Library;
using Mirilix.Plugin.Localization;
using Microsoft.Win32;

namespace Mirilix.CalsaNia2 {

  /// <summary>
  /// Office finds and loads the add-in through the ProgId and Guid, so changing either one makes it
  /// a different COM registration.
  /// </summary>
  [ComVisible(true)]
  [ProgId("CalsaNia21.Addin2")]
  [Guid("D00818B2-EB9F-4D2C-8F53-75413C9B2021")]
  public class CyteRen : AddinShared, IDTExtensibility2, IRibbonExtensibility {
    private const string BB_OUTLOOK_TOOLBAR_TAG = "Mirilix Toolbar";
    private const string TOOLBAR_POS = "ToolbarPos";
    private Outlook.Application m_oOutlookApp;
    private Outlook.MAPIFolder m_oRtClickSelectedFolder;
    private CommandBar m_oToolBar;
    /// <summary>
    /// Built again on each read from the brand's product year, so every product year keeps its own
    /// settings; the folder dialog uses the same path.
    /// </summary>
    private static string PLUGINS_OUTLOOK_SETTINGS_KEY {
      get {
        return $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Office\Outlook";
      }
    }

    public CyteRen() {
      // Paired with the Disconnect call in OnDisconnection.
      AssemblyResolver.Connect();
      m_oOutlookApp = null;
      m_oRtClickSelectedFolder = null;
      m_oToolBar = null;
    }

    /// <summary>
    /// Office calls this once per ribbon ID, and only explorer and mail-read windows get markup;
    /// null means no custom UI. Up to version 12 the markup goes back unchanged with TabHome. From
    /// the next version on, TabHome is replaced: a read window gets TabReadMessage and the explorer
    /// gets TabMail. For example, "Microsoft.Outlook.Mail.Read" at version 14 yields
    /// TabReadMessage.
    /// </summary>
    string IRibbonExtensibility.GetCustomUI(string RibbonID) {
      if (RibbonID == "Microsoft.Outlook.Explorer" || RibbonID == "Microsoft.Outlook.Mail.Read") {
        if (GetVersion() <= 12)
          return CustomUIOutlook;

        if (RibbonID == "Microsoft.Outlook.Mail.Read")
          return CustomUIOutlook.Replace("TabHome", "TabReadMessage");

        return CustomUIOutlook.Replace("TabHome", "TabMail");
      }

      return null;
    }

    /// <summary>
    /// Builds a button with its icon from the IconResource resources on the given command bar and
    /// wires the click delegate to it.
    /// </summary>
    private void ContextMenu(CommandBar pCommandBar, string pCaption, string pIconName, _CommandBarButtonEvents_ClickEventHandler pClickEventHandler) {
      var resourceManager = new ResourceManager(IconResource, GetType().Assembly);
      CommandBarButton o = CreateCommandBarButton(resourceManager, pCommandBar, pCaption, "", pIconName, true);
      o.Click += pClickEventHandler;
    }

    /// <summary>
    /// The plugin is created lazily, so every entry point that calls it checks for the wrapper and
    /// its Plugin first.
    /// </summary>
    private void ItemContextMenuClick(CommandBarButton pCtrl, ref bool pCancelDefault) {
      if (m_oPushbuttonPub is null || m_oPushbuttonPub.Plugin is null)
        CreatePlugin();

      m_oPushbuttonPub.Plugin.ConvertToPDF(Hwnd);
    }

    protected override void ContextMenuCreatePDFClick(IRibbonControl pControl) {
      if (m_oPushbuttonPub is null || m_oPushbuttonPub.Plugin is null)
        CreatePlugin();

      m_oPushbuttonPub.Plugin.ConvertToPDF(Hwnd);
    }

    protected override string GetConvertFolderCaption() {
      return CoreLoc.Translated.ConvertFolder;
    }

    private void FolderContextMenuClick(CommandBarButton pCtrl, ref bool pCancelDefault) {
      HandleFolderContextMenuClick();
    }

    /// <summary>
    /// The ribbon passes the right-clicked folder as the control context; it is kept in the field
    /// that HandleFolderContextMenuClick reads. The command-bar handler above uses whatever folder
    /// was stored last.
    /// </summary>
    protected override void DoFolderContextMenuClick(IRibbonControl pControl) {
      m_oRtClickSelectedFolder = pControl.Context as Outlook.MAPIFolder;
      HandleFolderContextMenuClick();
    }

    /// <summary>
    /// Collects the clicked folder and its mail or appointment descendants as full paths. The first
    /// entry becomes Str, which is the clicked folder itself when that folder holds mail or
    /// appointments, because it is added before its children.
    /// </summary>
    private void HandleFolderContextMenuClick() {
      if (m_oPushbuttonPub is null || m_oPushbuttonPub.Plugin is null)
        CreatePlugin();

      m_oPushbuttonPub.Plugin.AddObject(m_oRtClickSelectedFolder);

      var mailFolders = new List<string>();
      GetMailFolders((Outlook.Folder)m_oRtClickSelectedFolder, mailFolders);
      var folders = mailFolders.ToArray();

      m_oPushbuttonPub.Plugin.Str = folders[0];

      // call convert
      m_oPushbuttonPub.Plugin.ConvertToPDF(Hwnd, folders);
    }

    /// <summary>
    /// Walks depth first and adds a parent before its children. A subfolder of any other item type
    /// is skipped along with everything under it, so a mail folder inside a contacts folder is
    /// never reached.
    /// </summary>
    private void GetMailFolders(Outlook.Folder pFolder, List<string> mailFolders) {
      if (pFolder.DefaultItemType == Outlook.OlItemType.olMailItem || pFolder.DefaultItemType == Outlook.OlItemType.olAppointmentItem)
        mailFolders.Add(pFolder.FullFolderPath);

      foreach (Outlook.Folder folder in pFolder.Folders) {
        if (folder.DefaultItemType == Outlook.OlItemType.olMailItem ||
         folder.DefaultItemType == Outlook.OlItemType.olAppointmentItem)

          GetMailFolders(folder, mailFolders);
      }
    }

    /// <summary>
    /// An existing bar found by the toolbar tag is deleted before a new one is added. The new bar
    /// is added as temporary, so Office does not keep it, and its placement survives only through
    /// the registry. Failures are swallowed, and the handlers and controls are still set up
    /// afterwards, even when no bar was made.
    /// </summary>
    private void DoCreateToolbar() {
      object missing = Type.Missing;

      try {
        CommandBars bars = m_oOutlookApp.ActiveExplorer().CommandBars;

        try {
          m_oToolBar = (CommandBar)m_oOutlookApp.ActiveExplorer().CommandBars.FindControl(missing, missing, BB_OUTLOOK_TOOLBAR_TAG, true);

          if (m_oToolBar != null)
            m_oToolBar.Delete();
        } catch (Exception) {
          m_oToolBar = null;
        }

        m_oToolBar = (CommandBar)m_oOutlookApp.ActiveExplorer().CommandBars.Add(BB_OUTLOOK_TOOLBAR_TAG,
          MsoBarPosition.msoBarTop, false, true);

        // Set before UpdateToolbar, which may replace it with the saved visibility.
        m_oToolBar.Visible = true;
        UpdateToolbar();
        CreateCommandBarButtons(m_oToolBar, "Select Folders");
      } catch (Exception) {
      }

      AddClickEventHandlers();
      SetControls(m_oToolBar);
    }

    /// <summary>
    /// Returns the product's Temp folder under local application data if that folder exists,
    /// otherwise local application data itself; both results end with a backslash.
    /// </summary>
    private string GetTempFolder() {
      string localFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\";
      string tempFolder = localFolder + "Temp\\Mirilix Software\\";

      if (Directory.Exists(tempFolder))
        return tempFolder;

      return localFolder;
    }

    /// <summary>
    /// The window handle comes from the first process named OUTLOOK; with none running, the
    /// previous handle stays.
    /// </summary>
    protected override void CreatePlugin() {
      m_oPushbuttonPub = new SelviDex.PushbuttonPub();
      m_oPushbuttonPub.SetNativeApp("Outlook", CoreLoc.Translated.SubProductOutlook, m_oOutlookApp);
      Process[] outlook = Process.GetProcessesByName("OUTLOOK");

      if (outlook.Length > 0)
        m_iHwnd = outlook[0].MainWindowHandle;

      m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;
    }

    protected override string IconResource {
      get {
        return "Mirilix.CalsaNia2.Buttons";
      }
    }

    protected override string[] MainMenuBars {
      get {
        return new[] {"Menu Bar"};
      }
    }
    /// <summary>
    /// Shows the folder dialog modally; only OK passes the checked paths and the derived file name
    /// on to the conversion.
    /// </summary>
    protected override void CallShowBatch() {
      var form = new SelectOutlookFoldersForm(m_oOutlookApp.ActiveExplorer());
      DialogResult result = form.ShowDialog();

      if (result == DialogResult.OK) {
        List<string> filePaths = form.GetCheckedNodes();
        var paths = filePaths.ToArray();

        m_oPushbuttonPub.Plugin.Str = form.GetFileName();

        // call convert
        m_oPushbuttonPub.Plugin.ConvertToPDF(m_iHwnd, paths);
      }
    }

    #region IDTExtensibility Implementation

    public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom) {
      // Every failure is swallowed so that setup problems never stop Outlook from loading.
      try {
        m_oApplicationObject = application;
        m_oAddInInstance = addInInst;
        m_oOutlookApp = (Outlook.Application)application;
        // Quit is where the toolbar position is saved, and the plugin is told to quit.
        m_oOutlookApp.Quit += OutlookQuit;

        // Old items are removed first. An uninstall then removes everything; with the ribbon
        // (2007 and later) the command-bar items are removed rather than the toolbar created.
        RemoveOld();
        if (Uninstall())
          RemoveAll(HostAppEnum.Outlook, true, m_oOutlookApp.ActiveExplorer().CommandBars);
        else if (Is2007)
          RemoveAll(HostAppEnum.Outlook, false, m_oOutlookApp.ActiveExplorer().CommandBars);
        else
          DoCreateToolbar();
      } catch {
      }
    }

    public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom) {
      AssemblyResolver.Disconnect();
    }

    public void OnAddInsUpdate(ref Array custom) {
    }

    public void OnStartupComplete(ref Array custom) {
    }

    /// <summary>
    /// Releases the host application held by the plugin and drops the wrapper, so a later click
    /// would create a fresh one.
    /// </summary>
    public void OnBeginShutdown(ref Array custom) {
      if (m_oPushbuttonPub != null) {
        if (m_oPushbuttonPub.Plugin != null)
          m_oPushbuttonPub.Plugin.ReleaseApp();

        m_oPushbuttonPub = null;
      }
    }

    private void OutlookQuit() {
      if (m_oPushbuttonPub != null)
        m_oPushbuttonPub.Plugin.QuitApp();

      SaveToolbar();
    }

    /// <summary>
    /// Stores the values as Left|Top|Visible|Position|RowIndex, for example "120|40|True|1|2", with
    /// the bar position cast to its integer value. UpdateToolbar reads them back in the same order.
    /// </summary>
    private void SaveToolbar() {
      if (m_oToolBar == null) return;

      RegistryKey regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_OUTLOOK_SETTINGS_KEY);

      if (regKey == null) return;

      var toolbarPos = new System.Text.StringBuilder();
      toolbarPos.Append(m_oToolBar.Left);
      toolbarPos.Append('|');
      toolbarPos.Append(m_oToolBar.Top);
      toolbarPos.Append('|');
      toolbarPos.Append(m_oToolBar.Visible);
      toolbarPos.Append('|');
      toolbarPos.Append((int)m_oToolBar.Position);
      toolbarPos.Append('|');
      toolbarPos.Append(m_oToolBar.RowIndex);
      regKey.SetValue(TOOLBAR_POS, toolbarPos);
      regKey.Close();
    }

    /// <summary>
    /// CreateSubKey opens the key or creates it. A missing or empty value leaves the bar as
    /// created; otherwise all five fields are parsed in saved order, and "True" or "False" converts
    /// back to a boolean.
    /// </summary>
    private void UpdateToolbar() {
      if (m_oToolBar == null) return;

      RegistryKey regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_OUTLOOK_SETTINGS_KEY);

      if (regKey == null) return;

      string oToolbarPosStr = (string)regKey.GetValue(TOOLBAR_POS, string.Empty);

      if (string.IsNullOrEmpty(oToolbarPosStr)) return;

      string[] olbarPosValues = oToolbarPosStr.Split(new[] { '|' });
      m_oToolBar.Left = System.Convert.ToInt32(olbarPosValues[0]);
      m_oToolBar.Top = System.Convert.ToInt32(olbarPosValues[1]);
      m_oToolBar.Visible = System.Convert.ToBoolean(olbarPosValues[2]);
      m_oToolBar.Position = (MsoBarPosition)System.Convert.ToInt32(olbarPosValues[3]);
      m_oToolBar.RowIndex = System.Convert.ToInt32(olbarPosValues[4]);
      regKey.Close();
    }

    protected override string GetBatchLabel() {
      return CoreLoc.Translated.SelectFolders;
    }

    protected override string GetSuperTipBatch() {
      return CoreLoc.Translated.SelectFoldersToolTip;
    }

    protected override string GetScreenTipBatch() {
      return CoreLoc.Translated.ToolbarSelectFolders;
    }
    #endregion
  }

  /// <summary>
  /// A modal dialog that lists mail folders as a checkbox tree; checking a parent checks its whole
  /// subtree.
  /// </summary>
  public class SelectOutlookFoldersForm : Form {
    /// <summary>
    /// Same path as the add-in's settings key, but worked out once when the type is first used.
    /// </summary>
    private static readonly string OUTLOOK_SETTINGS_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Office\Outlook";
    private Outlook.Explorer m_oExplorer;
    private const string OUTLOOK_RELEASE_MAILITEMS = "ReleaseMailItems";
    private bool m_bReleaseFolders;
    private IContainer components;
    private TreeView treeView1;
    private Button buttonCancel;
    private Button buttonSelect;

    public SelectOutlookFoldersForm(Outlook.Explorer pExplorer) {
      m_oExplorer = pExplorer;
      m_bReleaseFolders = false;
      InitializeComponent();
      LocalizeTextContent();
    }

    private void LocalizeTextContent() {
      Text = CoreLoc.Translated.ToolbarSelectFolders;
      buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;
      buttonSelect.Text = CoreLoc.Translated.ButtonSelect;
    }

    /// <summary>
    /// Only a string value of exactly "1" turns on releasing; a value stored as a number is not a
    /// string, so it reads as false.
    /// </summary>
    private void UpdateReleaseMailItems() {
      var key = Registry.CurrentUser.CreateSubKey(OUTLOOK_SETTINGS_KEY);
      if (key != null) {
        var value = key.GetValue(OUTLOOK_RELEASE_MAILITEMS) as string;
        m_bReleaseFolders = (value == @"1") ;
        key.Close();
      }
    }

    /// <summary>
    /// The release flag must be read before the tree is built, because GetMailFolders checks it for
    /// every folder.
    /// </summary>
    private void SelectOutlookFoldersForm_Load(object pSender, EventArgs pEventArgs) {
      UpdateReleaseMailItems();
      GetMailFolders(m_oExplorer.Session.Folders, treeView1.Nodes);
      treeView1.Nodes[0].Expand();
    }

    /// <summary>
    /// Adds only mail folders and recurses into them, so branches under folders of other types are
    /// left out. With the release flag set, each enumerated folder's COM object is released after
    /// it and its children are handled.
    /// </summary>
    private void GetMailFolders(Outlook.Folders pFolders, TreeNodeCollection pParentNodes) {
      foreach (Outlook.Folder folder in pFolders) {
        if (folder.DefaultItemType == Outlook.OlItemType.olMailItem) {
          TreeNode treeNode = pParentNodes.Add(folder.Name);
          GetMailFolders(folder.Folders, treeNode.Nodes);
        }

        if (m_bReleaseFolders) {
          Marshal.ReleaseComObject(folder);
        }
      }
    }

    /// <summary>
    /// Setting Checked in code raises AfterCheck with action Unknown, which the handler ignores, so
    /// this recursion does not set off further cascades.
    /// </summary>
    private void SetChildren(TreeNode pParentNode, bool pIsChecked) {
      pParentNode.Checked = pIsChecked;

      for (int index = 0; index < pParentNode.Nodes.Count; index++)
        SetChildren(pParentNode.Nodes[index], pIsChecked);
    }

    /// <summary>
    /// Only user-driven checks, by mouse or keyboard, spread to the children.
    /// </summary>
    private void treeView1_AfterCheck(object pSender, TreeViewEventArgs pTreeViewEventArgs) {
      if (pTreeViewEventArgs.Action != TreeViewAction.Unknown) {
        if (pTreeViewEventArgs.Node.Nodes.Count > 0)
          SetChildren(pTreeViewEventArgs.Node, pTreeViewEventArgs.Node.Checked);
      }
    }

    /// <summary>
    /// Pre-order. FullPath joins node texts with the tree's separator, and the leading double
    /// backslash gives a store-rooted path such as \\Mailbox\Inbox.
    /// </summary>
    private void DoGetCheckedNodes(TreeNodeCollection pNodes, List<string> pCheckedNodes) {
      foreach (TreeNode node in pNodes) {
        if (node.Checked) {
          var nodeText = @"\\" + node.FullPath;
          pCheckedNodes.Add(nodeText);
        }
        DoGetCheckedNodes(node.Nodes, pCheckedNodes);
      }
    }

    public List<string> GetCheckedNodes() {
      var oStrColl = new List<string>();
      DoGetCheckedNodes(treeView1.Nodes, oStrColl);

      return oStrColl;
    }

    /// <summary>
    /// Keeps the shallowest checked node. A second checked node at that same level makes the name
    /// undeterminable and stops the search. For example, with Inbox and Sent both checked at level
    /// 1 the flag turns false, while Inbox checked with its child checked keeps Inbox.
    /// </summary>
    private void GetFileNameNode(TreeNodeCollection pNodes,
      ref TreeNode pFileNameNode, ref bool pCanDetermineFileName) {

      foreach (TreeNode node in pNodes) {
        if (node.Checked && pFileNameNode == null) {
          pFileNameNode = node;
        } else if (node.Checked && node.Level < pFileNameNode.Level) {
          pFileNameNode = node;
        } else  if (node.Checked && node.Level == pFileNameNode.Level) {
          pCanDetermineFileName = false;
        }

        if (!pCanDetermineFileName)
          break;

        GetFileNameNode(node.Nodes, ref pFileNameNode, ref pCanDetermineFileName);
      }
    }

    /// <summary>
    /// Each store root is searched below its own node and shares the one ambiguity flag. An empty
    /// name comes back if any search was ambiguous or if more than one store yields a node;
    /// otherwise it is the text of the single shallowest checked folder.
    /// </summary>
    public string GetFileName() {
      bool bCanDetermineFileName = true;
      string fileName = string.Empty;

      foreach (TreeNode node in treeView1.Nodes) {
        TreeNode oFileNameNode = null;
        GetFileNameNode(node.Nodes, ref oFileNameNode, ref bCanDetermineFileName);
        if (!bCanDetermineFileName || (oFileNameNode != null && fileName != string.Empty)) {
          fileName = string.Empty;
          break;
        }
        if (oFileNameNode != null) {
          fileName = oFileNameNode.Text;
        }
      }
      return fileName;
    }

    /// <summary>
    /// Select carries DialogResult OK, which would close the form; setting None keeps it open when
    /// nothing is checked.
    /// </summary>
    private void buttonSelect_Click(object pSender, EventArgs pEventArgs) {
      List<string> checkedNodes = GetCheckedNodes();

      if (checkedNodes.Count < 1) {
        DialogResult = DialogResult.None;
        MessageBox.Show(this, CoreLoc.Translated.ErrNoFoldersSelected);
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Layout comes from the form's resources. Select returns OK, Cancel returns Cancel and also
    /// answers Esc, and the AfterCheck and Load handlers are wired here.
    /// </summary>
    private void InitializeComponent() {
      var resources = new ComponentResourceManager(typeof(SelectOutlookFoldersForm));
      treeView1 = new TreeView();
      buttonCancel = new Button();
      buttonSelect = new Button();
      SuspendLayout();
      resources.ApplyResources(treeView1, "treeView1");
      treeView1.CheckBoxes = true;
      treeView1.Name = "treeView1";
      treeView1.AfterCheck += treeView1_AfterCheck;
      resources.ApplyResources(buttonCancel, "buttonCancel");
      buttonCancel.DialogResult = DialogResult.Cancel;
      buttonCancel.Name = "buttonCancel";
      buttonCancel.UseVisualStyleBackColor = true;
      resources.ApplyResources(buttonSelect, "buttonSelect");
      buttonSelect.Cursor = Cursors.Default;
      buttonSelect.DialogResult = DialogResult.OK;
      buttonSelect.Name = "buttonSelect";
      buttonSelect.UseVisualStyleBackColor = true;
      buttonSelect.Click += buttonSelect_Click;
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = buttonCancel;
      Controls.Add(buttonSelect);
      Controls.Add(buttonCancel);
      Controls.Add(treeView1);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "SelectOutlookFoldersForm";
      Load += SelectOutlookFoldersForm_Load;
      ResumeLayout(false);
    }
  }
}
