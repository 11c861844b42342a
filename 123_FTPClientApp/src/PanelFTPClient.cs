/*
 * A Windows Forms user control that browses and manages one remote FTP session: logging in and
 * out, listing the current remote folder, moving back, forward and up, and uploading, downloading,
 * deleting, creating and renaming files and folders. Every remote change goes through ChangeDir or
 * ReloadFileItems into RefreshFileItems, which rebuilds the list view, the path combo box and the
 * back/forward history from the client's current path. Recursive folder work (DownloadDir,
 * DeleteDir, folder uploads) reads the list view as the contents of the folder just entered, so it
 * depends on that refresh happening after each directory change. The host form is told what
 * happens through the public events, and a nesting counter lets the wait cursor be shown and
 * restored across nested calls.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Utilities.Windows;

namespace FTPClientApp
{
  public class PanelFTPClient : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// The remote list's columns in designer order; the permissions, user and group columns are the
    /// ones ListViewColumnShow hides and shows.
    /// </summary>
    public enum Columns
    {
      REMOTE_NAME = 0,
      REMOTE_SIZE,
      REMOTE_TYPE,
      REMOTE_DATE,
      REMOTE_PERM,
      REMOTE_USER,
      REMOTE_GID
    }

    #region Event Accessors

    /// <summary>
    /// Each event forwards to a private delegate field, so the raise sites below can null-check and
    /// invoke that field directly.
    /// </summary>
    public event OnFTPClientDelegate  OnNewFtpClient          { add { m_OnNewFtpClientEvent        += value; } remove { m_OnNewFtpClientEvent        -= value; } }
    public event OnCommandDelegate    OnAfterLogin            { add { m_OnAfterLoginEvent          += value; } remove { m_OnAfterLoginEvent          -= value; } }
    public event OnCommandDelegate    OnAfterLogout           { add { m_OnAfterLogoutEvent         += value; } remove { m_OnAfterLogoutEvent         -= value; } }
    public event OnCommandDelegate    OnBeforeDownload        { add { m_OnBeforeDownloadEvent      += value; } remove { m_OnBeforeDownloadEvent      -= value; } }
    public event OnCommandDelegate    OnAfterDownload         { add { m_OnAfterDownloadEvent       += value; } remove { m_OnAfterDownloadEvent       -= value; } }
    public event OnCommandDelegate    OnSetLocalFolder        { add { m_OnSetLocalFolderEvent      += value; } remove { m_OnSetLocalFolderEvent      -= value; } }
    public event FTPMessageDelegate   OnFTPMessageChanged     { add { m_OnFTPMessageChangedEvent   += value; } remove { m_OnFTPMessageChangedEvent   -= value; } }
    public event FTPProgressDelegate  OnFTPProgressChanged    { add { m_OnFTPProgressChangedEvent  += value; } remove { m_OnFTPProgressChangedEvent  -= value; } }

    #endregion

    #region Constructor

    /// <summary>
    /// InitializeComponent has to run before the column caching, SetListView and ShowSession,
    /// because all three touch designer-created controls. Any exception is swallowed and is shown
    /// only in design mode.
    /// </summary>
    public PanelFTPClient()
    {
      try
      {
        // The logger comes from FormRalroZo; when it stays null, Log drops errors silently.
        if (!DesignMode)
          m_log = FormRalroZo.log;
        m_formPromptOverwrite   = new FormPromptOverwrite();
        m_ftpClient             = null;
        m_connectFtp            = new FormFTPControl();
        m_LeftButtonPressed     = false;
        m_dirHisBack            = new Stack();
        m_dirHisForward         = new Stack();
        m_lastPath              = null;
        m_DownloadDestPath      = null;
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
        //
        // Cache a few columns
        //
        columnSize              = listViewRemote.Columns[4];
        // Designer indexes 4, 5 and 6 are the attribute, user and group headers. They are kept
        // here so ListViewColumnShow can remove them and add them back later.
        columnDate              = listViewRemote.Columns[5];
        columnType              = listViewRemote.Columns[6];
        //
        // Setup file icons list
        //
        if (!DesignMode)
        {
          listViewRemote.LargeImageList = Iconinator.Icons.IconImageListLarge;
          listViewRemote.SmallImageList = Iconinator.Icons.IconImageListSmall;
        }
        //
        // Setup the sorter
        //
        m_sortASC   = false;
        m_sortCol   = 0;
        // The comparer is replaced with one that takes m_sortCol on the first refresh and on each
        // column click.
        listViewRemote.ListViewItemSorter = new ListViewItemComparer(m_sortASC);
        SetListView(View.Details);
        // When the application exits the session is closed, so an open connection is never left
        // behind on shutdown.
        Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
        // Session-only controls start disabled until Login succeeds.
        ShowSession(false);
      }
      catch (System.Exception XCP)
      {
        if (DesignMode)
          MessageBox.Show(XCP.ToString());
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #endregion

    #region UI Wrappers

    public View View
    {
      get { return listViewRemote.View; }
      set { SetListView(value); }
    }

    /// <summary>
    /// Returns index 0 in design mode so the designer never touches the icon cache.
    /// </summary>
    private int GetSmallIconIndex(bool isFolder, string extension)
    {
      if (!DesignMode)
        return Iconinator.Icons.GetIconIndex(isFolder, extension).SmallIcon;
      return 0;
    }

    private void Application_ApplicationExit(object sender, System.EventArgs e)
    {
      Logout();
    }

    private void FTP_OnTextChange(string sMsg)
    {
      if (m_OnFTPMessageChangedEvent != null)
        m_OnFTPMessageChangedEvent(sMsg);
    }

    /// <summary>
    /// With no listener the result is true, and that value is passed back to the FTP client as the
    /// callback's answer.
    /// </summary>
    private bool FTP_OnProgressChange(long lBytesRead, long lBytesTotal)
    {
      if (m_OnFTPProgressChangedEvent != null)
        return m_OnFTPProgressChangedEvent(lBytesRead, lBytesTotal);
      return true;
    }

    /// <summary>
    /// Turns every session-bound control on or off together. Login turns them on after a successful
    /// connect, and Logout's finally block always turns them off.
    /// </summary>
    private void ShowSession(bool pFlag)
    {
      toolBarButtonDisconnect.Enabled = pFlag;
      toolBarButtonRemoteBack.Enabled = pFlag;
      toolBarButtonRemoteCreateDir.Enabled = pFlag;
      toolBarButtonRemoteForward.Enabled = pFlag;
      toolBarButtonRemoteRefresh.Enabled = pFlag;
      toolBarButtonRemoteUpDir.Enabled = pFlag;
      toolBarButtonRemoteViews.Enabled = pFlag;
      toolBarRomote.Enabled = pFlag;
      panelAddress.Enabled = pFlag;
      listViewRemote.Enabled = pFlag;
    }

    #endregion

    #region Login, Logout

    /// <summary>
    /// Returns true only when the client's Login and the first listing both complete without
    /// throwing. On FTPException the server's message is shown; any other exception shows a generic
    /// login error. The history is reset first, so a new session never navigates back into the
    /// previous one.
    /// </summary>
    public bool Login(string pHost, int pPort, string pUser, string pPass, string pPath)
    {
      try
      {
        m_dirHisBack = new Stack();
        m_dirHisForward = new Stack();
        m_lastPath = null;
        //
        SetControlCursor(Cursors.WaitCursor);
        // A client is created only when none exists. Logout sets the field back to null, so each
        // new session gets a fresh client and OnNewFtpClient fires again.
        if (m_ftpClient == null)
        {
          m_ftpClient = new FTPClient();
          if (m_OnNewFtpClientEvent != null)
            m_OnNewFtpClientEvent(m_ftpClient, "New");
          m_ftpClient.OnTextChange     += new FTPMessageDelegate(FTP_OnTextChange);
          m_ftpClient.OnProgressChange += new FTPProgressDelegate(FTP_OnProgressChange);
        }
        // An empty or null path keeps the client's own starting folder.
        if (pPath != null && pPath.Length > 0)
          m_ftpClient.RemotePath = pPath;
        m_ftpClient.RemotePort = pPort;
        m_ftpClient.Login(pHost, pUser, pPass);
        ShowSession(true);
        RefreshFileItems();
        if (m_OnAfterLoginEvent != null)
          m_OnAfterLoginEvent(pHost, null);
        return true;
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientLogin", null, fex);
        MsgBox(this.ParentForm, "ERROR_SERVER_LOGIN_FAILED", fex.Message.Trim());
        return false;
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientLogin", null, XCP);
        MsgBox(this.ParentForm, "ERROR_SERVER_LOGIN_FAILED2");
        return false;
      }
      finally
      {
        // Restores the cursor saved by the WaitCursor call above. This also runs on the error
        // paths, so the nesting count stays balanced.
        SetControlCursor(null, true);
      }
    }

    /// <summary>
    /// Safe to call with no session: the early return still reaches the finally block, so the
    /// cursor is restored and the controls disabled. Close is skipped when the client reports it is
    /// not logged in, but the client is dropped either way.
    /// </summary>
    public void Logout()
    {
      try
      {
        SetControlCursor(Cursors.WaitCursor);
        if (m_ftpClient == null)
          return;
        listViewRemote.Items.Clear();
        if (m_ftpClient.IsLoggedIn)
          m_ftpClient.Close();
        m_ftpClient = null;
        if (m_OnAfterLogoutEvent != null)
          m_OnAfterLogoutEvent("", null);
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientLogout", null, fex);
        MsgBox(this.ParentForm, "ERROR_SERVER_LOGOUT_FAILED", fex.Message.Trim());
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientLogout", null, XCP);
        MsgBox(this.ParentForm, "ERROR_SERVER_LOGOUT_FAILED2");
      }
      finally
      {
        ShowSession(false);
        SetControlCursor(null, true);
      }
    }

    #endregion

    #region Upload

    /// <summary>
    /// Only the outermost call passes bRefresh true. That call alone refreshes the parent form,
    /// sets the wait cursor and resets the overwrite prompt, so a prompt answer can carry across a
    /// whole folder tree. Paths that are neither an existing file nor an existing folder are
    /// skipped.
    /// </summary>
    public void UploadFiles(string[] pFilePaths, bool bRefresh)
    {
      if (bRefresh)
      {
        this.ParentForm.Refresh();
        SetControlCursor(Cursors.WaitCursor);
        m_formPromptOverwrite.Reset();
      }
      try
      {
        if (m_ftpClient == null)
          return;
        foreach (string fp in pFilePaths)
        {
          if (System.IO.File.Exists(fp))
          {
            // The remote list is searched by lowercased file name. GetFTPClientItemByName
            // lowercases both sides, so the match is case-insensitive, and a null result means no
            // file of that name is shown.
            FTPClientItem remoteItem  = GetFTPClientItemByName(System.IO.Path.GetFileName(fp.ToLower()));
            // The prompt decides whether this file goes up. Only DialogResult.Yes uploads it.
            DialogResult  dr          = m_formPromptOverwrite.ShowDialog(this.ParentForm, fp, remoteItem, true);
            if (dr == DialogResult.Yes)
              m_ftpClient.Upload(fp);
            SetControlCursor(Cursors.WaitCursor);
            SetControlCursor(null, true);
          }
          else if (System.IO.Directory.Exists(fp))
          {
            // Saved so the walk can return to this folder after the subfolder has been handled.
            string remote = m_ftpClient.RemotePath;
            string remoteDir = System.IO.Path.GetFileName(fp); ;
            bool hasRemoteDir = false;
            // First try to enter an existing remote folder of the same name. If that throws,
            // create the folder and enter it. If both fail, the local folder's contents are
            // skipped.
            try
            {
              m_ftpClient.ChDir(remoteDir);
              hasRemoteDir = true;
            }
            catch (System.Exception)
            {
              try
              {
                m_ftpClient.MkDir(remoteDir);
                m_ftpClient.ChDir(remoteDir);
                hasRemoteDir = true;
              }
              catch (System.Exception) { }
            }
            if (hasRemoteDir)
            {
              // Refreshing here lets the overwrite prompt compare against the files already in the
              // remote subfolder.
              RefreshFileItems();
              string[] filePaths = System.IO.Directory.GetFiles(fp);
              string[] dirPaths  = System.IO.Directory.GetDirectories(fp);
              // Files go before subfolders. Each nested call runs inside the remote folder just
              // entered.
              UploadFiles(filePaths, false);
              UploadFiles(dirPaths, false);
            }
            // Runs whether or not the subfolder was entered, so the next path in the array
            // resolves against the original folder.
            ChangeDir(remote);
          }
        }
        // At the top level, ChangeDir on the last shown path re-lists it so the uploaded items
        // appear.
        if (bRefresh)
          ChangeDir(m_lastPath);
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientUploadFiles", null, fex);
        MsgBox(this.ParentForm, "ERROR_SERVER_UPLOAD_FAILED", fex.Message.Trim());
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientUploadFiles", null, XCP);
      }
      finally
      {
        if (bRefresh)
          SetControlCursor(null, true);
        // Reports progress as 1 of 0 bytes after every call, success or failure. The listener's
        // return value is ignored.
        FTP_OnProgressChange(1, 0);
      }
    }

    #endregion

    #region Download

    /// <summary>
    /// A listener of OnBeforeDownload can set this path. If it is still null when that event
    /// returns, the download call does nothing. After each batch it is reset to null.
    /// </summary>
    public string DownloadDestPath
    {
      get { return m_DownloadDestPath; }
      set { m_DownloadDestPath = value; }
    }

    public string ServerURL
    {
      // Reads through m_ftpClient, so it needs a live session.
      get { return m_ftpClient.RemoteHost; }
    }

    /// <summary>
    /// Backslashes in the remote name become underscores before the file name is taken, so
    /// "a\b.txt" is saved as "a_b.txt" inside pLocalFolder. Only a Yes from the overwrite prompt
    /// downloads. The old local file is deleted first, and both creation and last-write times are
    /// set to the remote item's timestamp. An FTPException is logged and rethrown to the caller;
    /// other exceptions are only logged.
    /// </summary>
    private void DownloadFile(string pLocalFolder, string pRemoteFile)
    {
      try
      {
        if (m_ftpClient == null)
          return;
        string              localFile = pLocalFolder + "\\" + System.IO.Path.GetFileName(pRemoteFile.Replace('\\', '_'));
        FTPClientItem       remoteItem = GetFTPClientItemByName(System.IO.Path.GetFileName(pRemoteFile));
        DialogResult        dr = m_formPromptOverwrite.ShowDialog(this.ParentForm, localFile, remoteItem, false);
        if (dr == DialogResult.Yes)
        {
          if (System.IO.File.Exists(localFile))
            System.IO.File.Delete(localFile);
          m_ftpClient.Download(pRemoteFile, localFile);
          System.IO.File.SetCreationTime(localFile, remoteItem.DTStamp);
          System.IO.File.SetLastWriteTime(localFile, remoteItem.DTStamp);
        }
        SetControlCursor(Cursors.WaitCursor);
        SetControlCursor(null, true);
      }
      catch (FTPException fex)
      {
        Log("PanelFTPClientDownloadFile", null, fex);
        throw fex;
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientDownloadFile", null, XCP);
      }
      finally
      {
        FTP_OnProgressChange(1, 0);
      }
    }

    /// <summary>
    /// Case-insensitive search of the current list view by item name. Returns the first match, or
    /// null when none matches.
    /// </summary>
    private FTPClientItem GetFTPClientItemByName(string pName)
    {
      pName = pName.ToLower();
      foreach (FTPClientItem ic in listViewRemote.Items)
        if (ic.Name.ToLower() == pName)
          return ic;
      return null;
    }

    /// <summary>
    /// Mirrors the remote folder into a same-named local folder, creating the local one if needed.
    /// The list view is read as the folder's contents after ChangeDir has refreshed it.
    /// </summary>
    private void DownloadDir(string pLocalDir, string pRemoteDir)
    {
      try
      {
        if (m_ftpClient == null)
          return;
        string remote    = m_ftpClient.RemotePath;
        string localDir  = pLocalDir + "\\" + System.IO.Path.GetFileName(pRemoteDir);
        if (! System.IO.Directory.Exists(localDir))
          System.IO.Directory.CreateDirectory(localDir);
        ChangeDir(pRemoteDir);
        // ChangeDir swallows its own errors, so an unchanged RemotePath means entering the folder
        // failed. Returning here stops the code from treating the parent's listing as the child's.
        if (m_ftpClient.RemotePath == remote)
          return;
        // Subfolder names are gathered first and recursed into afterwards, because each recursive
        // ChangeDir clears and refills listViewRemote, and that would break this enumeration.
        ArrayList subDirs = new ArrayList();
        foreach (FTPClientItem ic in listViewRemote.Items)
        {
          if (ic.IsDir)
          {
            if (ic.Name != ".." && ic.Name != ".")
              subDirs.Add(ic.Name);
          }
          else
            DownloadFile(localDir, ic.Name);
        }
        foreach (string name in subDirs)
          DownloadDir(localDir, name);
        // Returns to the parent so the caller's listing and later sibling names stay valid.
        ChangeDir(remote);
      }
      catch (FTPException fex)
      {
        Log("PanelFTPClientDownloadDir", null, fex);
        throw fex;
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientDownloadDir", null, XCP);
      }
      finally
      {
        FTP_OnProgressChange(1, 0);
      }
    }

    /// <summary>
    /// Each name in pFiles must match a listed item exactly (case-sensitive), and only the first
    /// match is used. Names with no match are skipped. Folders go to DownloadDir and files to
    /// DownloadFile. An FTPException rethrown by either of them stops the whole batch and is shown
    /// once here.
    /// </summary>
    public void DownloadFiles(string[] pFiles)
    {
      this.ParentForm.Refresh();
      SetControlCursor(Cursors.WaitCursor);
      m_formPromptOverwrite.Reset();
      try
      {
        if (m_OnBeforeDownloadEvent != null)
          m_OnBeforeDownloadEvent("Download", null);
        if (m_DownloadDestPath != null)
        {
          //
          // Download each file...
          //
          foreach (string file in pFiles)
          {
            foreach (FTPClientItem ic in listViewRemote.Items)
            {
              if (ic.Name == file)
              {
                if (ic.IsDir)
                {
                  DownloadDir(m_DownloadDestPath, ic.Name);
                  break;
                }
                DownloadFile(m_DownloadDestPath, ic.Name);
                break;
              }
            }
          }
          m_DownloadDestPath = null;
        }
        if (m_OnAfterDownloadEvent != null)
          m_OnAfterDownloadEvent("Download", null);
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientDownloadFiles", null, fex);
        MsgBox(this.ParentForm, "ERROR_SERVER_DOWNLOAD_FAILED", fex.Message.Trim());
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientDownloadFiles", null, XCP);
      }
      finally
      {
        SetControlCursor(null, true);
      }
    }

    #endregion

    #region Folder functions

    /// <summary>
    /// Converts backslashes to forward slashes, so the backslash form kept in the path combo box,
    /// and the output of Path.GetDirectoryName, can be passed straight back. FTP errors go only to
    /// the message event and the log, never to the caller. Callers check RemotePath to find out
    /// whether the change worked.
    /// </summary>
    private void ChangeDir(string pDir)
    {
      try
      {
        SetControlCursor(Cursors.WaitCursor);
        string newDir = pDir.Replace('\\', '/');
        m_ftpClient.ChDir(newDir);
        RefreshFileItems();
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientChangeDir", null, fex);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientChangeDir", null, XCP);
      }
      finally
      {
        SetControlCursor(null, true);
      }
    }

    /// <summary>
    /// Fills the combo box with the path and each of its ancestors, root first. For example
    /// "/pub/docs" becomes "\pub\docs"; GetDirectoryName gives "\pub" and then "\", which stops the
    /// loop at length 1, leaving "\", "\pub", "\pub\docs". The list is rebuilt only when the path
    /// is not already in it, so stepping to an ancestor keeps the deeper entries available.
    /// </summary>
    private void SetCurrentPath(string pPath)
    {
      try
      {
        // The combo box is disabled while its items change, so
        // comboBoxCurrentPath_SelectedIndexChanged, which checks Enabled, does not start a
        // ChangeDir for this programmatic selection.
        comboBoxCurrentPath.Enabled = false;
        string pathLocal = pPath.Replace('/', '\\');
        if (! comboBoxCurrentPath.Items.Contains(pathLocal))
        {
          comboBoxCurrentPath.Items.Clear();
          comboBoxCurrentPath.Items.Add(pathLocal);
          string dir = pathLocal;
          while (dir.Length > 1)
          {
            dir = System.IO.Path.GetDirectoryName(dir);
            comboBoxCurrentPath.Items.Insert(0, dir);
          }
        }
        comboBoxCurrentPath.SelectedIndex = comboBoxCurrentPath.Items.IndexOf(pathLocal);
        comboBoxCurrentPath.Enabled = true;
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientSetCurrentPath", null, XCP);
      }
    }

    /// <summary>
    /// Changes directory without converting separators. The back and forward buttons use it with
    /// paths already in the client's own RemotePath form.
    /// </summary>
    private void ReloadFileItems(string pPath)
    {
      try
      {
        SetControlCursor(Cursors.WaitCursor);
        if (m_ftpClient != null)
        {
          m_ftpClient.ChDir(pPath);
          RefreshFileItems();
        }
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientReloadItems", null, fex);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientReloadItems", null, XCP);
      }
      finally
      {
        SetControlCursor(null, true);
      }
    }

    /// <summary>
    /// Rebuilds the listing and the navigation state from the client's current folder. m_lastPath
    /// holds the path last shown. When the new path differs, the old one is pushed onto the back
    /// stack and the forward stack is cleared, the way a browser handles a new navigation. Example:
    /// showing "/a" and then entering "/b" leaves back = ["/a"] and last = "/b".
    /// </summary>
    private void RefreshFileItems()
    {
      try
      {
        SetControlCursor(Cursors.WaitCursor);
        // The sorter is detached while items are added so the list is not re-sorted on every
        // insert. It is attached again at the end.
        listViewRemote.ListViewItemSorter = null;
        if (m_ftpClient != null)
        {
          listViewRemote.Items.Clear();
          string[] files = m_ftpClient.GetFileItems("");
          FTPClientItem[] remoteItems = FTPClientItem.StringsToItems(files, m_ftpClient);
          foreach (FTPClientItem remoteItem in remoteItems)
            AddFileItem(remoteItem);
          string remoteURL = m_ftpClient.RemotePath;
          SetCurrentPath(remoteURL);
          // A path of length 1 or less, such as "/", is treated as the root, so Up is disabled.
          toolBarButtonRemoteUpDir.Enabled = m_ftpClient.RemotePath.Length > 1;
          toolBarButtonRemoteRefresh.Enabled = true;
          toolBarButtonRemoteCreateDir.Enabled = true;
          // Right after Login, m_lastPath is null, so the first listing only records the path
          // without pushing history.
          if (m_lastPath == null || m_lastPath == "") 
            m_lastPath = remoteURL;
          else if (m_lastPath != remoteURL)
          {
            m_dirHisForward.Clear();
            m_dirHisBack.Push(m_lastPath);
            m_lastPath = remoteURL;
          }
          toolBarButtonRemoteBack.Enabled = m_dirHisBack.Count > 0;
          toolBarButtonRemoteForward.Enabled = m_dirHisForward.Count > 0;
        }
        listViewRemote.ListViewItemSorter = new ListViewItemComparer(m_sortCol, m_sortASC);
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientReloadItems", null, fex);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientReloadItems", null, XCP);
      }
      finally
      {
        SetControlCursor(null, true);
      }
    }

    /// <summary>
    /// Deletes a remote folder's contents depth-first and then the folder itself. ".." is refused.
    /// It uses the same "did RemotePath change" check and collect-then-recurse order as
    /// DownloadDir, for the same reasons.
    /// </summary>
    private void DeleteDir(string pDir)
    {
      try
      {
        if (pDir == "..")
        {
          return;
        }
        if (m_ftpClient != null)
        {
          string remote = m_ftpClient.RemotePath;
          ChangeDir(pDir);
          if (m_ftpClient.RemotePath == remote)
            return;
          // Make a list of sub dirs
          ArrayList subDirs = new ArrayList();
          foreach (FTPClientItem ic in listViewRemote.Items)
          {
            if (ic.IsDir)
            {
              if (ic.Name != ".." && ic.Name != ".")
                subDirs.Add(ic.Name);
            }
            else
              m_ftpClient.DeleteRemoteFile(ic.Name);
          }
          // Got into each subDir and delete;
          foreach (string name in subDirs)
            DeleteDir(name);
          // Steps back to the parent before RmDir, because the folder being removed cannot be the
          // current one and pDir is a name relative to the parent.
          ChangeDir(remote);
          m_ftpClient.RmDir(pDir);
       }
      }
      catch (FTPException fex)
      {
        Log("PanelFTPClientDeleteDir", null, fex);
        throw fex;
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientDeleteDir", null, XCP);
      }
    }

    /// <summary>
    /// One selected item gets a folder or file confirmation naming it. Several get a single
    /// confirmation showing the count. pNoPrompt skips the question (Shift+Delete). The list is
    /// refreshed afterwards whether or not anything was deleted.
    /// </summary>
    private void DeleteSelectedItems(bool pNoPrompt)
    {
      try
      {
        if (listViewRemote.SelectedItems.Count == 1)
        {
          FTPClientItem selected = (FTPClientItem)listViewRemote.SelectedItems[0];
          if (selected.IsDir)
          {
            string msg = string.Format(FTPClientApp.Properties.Resources.QuestionAreYouSureDeleteFolder, selected.Name);
            if (pNoPrompt || MessageBox.Show(this, msg, FTPClientApp.Properties.Resources.QuestionAreYourSureDeleteFolderTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
              DeleteDir(selected.Name);
          }
          else
          {
            string msg = string.Format(FTPClientApp.Properties.Resources.QuestionAreYouSureDeleteFile, selected.Name);
            if (pNoPrompt || MessageBox.Show(this, msg, FTPClientApp.Properties.Resources.QuestionAreYouSureDeleteItemsTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
              m_ftpClient.DeleteRemoteFile(selected.Name);
          }
        }
        else if (listViewRemote.SelectedItems.Count > 1)
        {
          string msg = string.Format(FTPClientApp.Properties.Resources.QuestionAreYouSureDeleteItems, listViewRemote.SelectedItems.Count);
          if (pNoPrompt || MessageBox.Show(this, msg, FTPClientApp.Properties.Resources.QuestionAreYouSureDeleteItemsTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
          {
            foreach (FTPClientItem selected in listViewRemote.SelectedItems)
            {
              if (selected.IsDir)
                DeleteDir(selected.Name);
              else
                m_ftpClient.DeleteRemoteFile(selected.Name);
            }
          }
        }
        RefreshFileItems();
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientDeleteItems", null, fex);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientDeleteItems", null, XCP);
      }
    }

    #endregion

    #region ListView functions

    /// <summary>
    /// Picks the icon from the item's folder flag and extension before the item is added.
    /// </summary>
    private void AddFileItem(FTPClientItem pListItem)
    {
      try
      {
        pListItem.ImageIndex = GetSmallIconIndex (pListItem.IsDir, System.IO.Path.GetExtension(pListItem.Name));
        listViewRemote.Items.Add(pListItem);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientAddItem", null, XCP);
      }
    }

    /// <summary>
    /// Only folders react; the text of the first selected item is passed to ChangeDir as a relative
    /// name. With no selection, the index access throws and the exception is only logged.
    /// </summary>
    private void listViewRemote_DoubleClick(object sender, System.EventArgs e)
    {
      try
      {
        if (m_ftpClient != null)
        {
          FTPClientItem selected    = (FTPClientItem)listViewRemote.SelectedItems[0];
          if (selected.IsDir)
            ChangeDir(listViewRemote.SelectedItems[0].Text);
        }
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientlistViewRemote_DoubleClick", null, XCP);
      }
    }

    /// <summary>
    /// Clicking the current sort column flips m_sortASC. Clicking a new column resets it to false.
    /// A new comparer is assigned each time so the list re-sorts immediately.
    /// </summary>
    private void listViewRemote_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
    {
      try
      {
        if (e.Column == m_sortCol) 
          m_sortASC = !m_sortASC;
        else
          m_sortASC = false;
        m_sortCol = e.Column;
        listViewRemote.ListViewItemSorter = new ListViewItemComparer(m_sortCol, m_sortASC);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientlistViewRemote_ColumnClick", null, XCP);
      }
    }

    /// <summary>
    /// Keeps the toolbar drop-down items and the context-menu View items checked to match the
    /// applied view. A view outside the four cases leaves every item unchecked. Pushed is cleared
    /// because case 5 of the toolbar handler sets it while the drop-down is open.
    /// </summary>
    private void SetListView(View pView)
    {
      try
      {
        menuItemDetails.Checked = false;
        menuItemLargeIcon.Checked = false;
        menuItemList.Checked = false;
        menuItemSmallIcon.Checked = false;
        menuItemPUDetails.Checked = false;
        menuItemPULargeIcon.Checked = false;
        menuItemPUList.Checked = false;
        menuItemPUSmallIcon.Checked = false;
        switch (pView)
        {
          case View.Details   : menuItemDetails.Checked = true;   menuItemPUDetails.Checked = true;   break;
          case View.LargeIcon : menuItemLargeIcon.Checked = true; menuItemPULargeIcon.Checked = true; break;
          case View.List      : menuItemList.Checked = true;      menuItemPUList.Checked = true;      break;
          case View.SmallIcon : menuItemSmallIcon.Checked = true; menuItemPUSmallIcon.Checked = true; break;
        }
        listViewRemote.View = pView;
        toolBarButtonRemoteViews.Pushed = false;
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientSetListView", null, XCP);
      }
    }

    private void menuItemPULargeIcon_Click(object sender, System.EventArgs e)
    {
      SetListView(View.LargeIcon);
    }

    private void menuItemPUSmallIcon_Click(object sender, System.EventArgs e)
    {
      SetListView(View.SmallIcon);
    }

    private void menuItemPUList_Click(object sender, System.EventArgs e)
    {
      SetListView(View.List);
    }

    private void menuItemPUDetails_Click(object sender, System.EventArgs e)
    {
      SetListView(View.Details);
    }


    #endregion

    #region toolBarRomote

    /// <summary>
    /// The case numbers are positions in toolBarRomote.Buttons as added in InitializeComponent: 0
    /// Back, 1 Forward, 2 Up, 3 Refresh, 4 separator, 5 Views, 6 New folder, 7 separator, 8
    /// Disconnect. Reordering the buttons changes which action runs.
    /// </summary>
    private void toolBarRomote_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
      try
      {
        switch (toolBarRomote.Buttons.IndexOf(e.Button))
        {
          case 0 : // Back
            // Back moves the shown path onto the forward stack and makes the popped path current
            // before reloading. RefreshFileItems then finds m_lastPath equal to the new path and
            // does not push again. Example: back = ["/a"], last = "/b" becomes forward = ["/b"],
            // last = "/a".
            if (m_dirHisBack.Count > 0)
            {
              m_dirHisForward.Push(m_lastPath);
              m_lastPath = (string)m_dirHisBack.Pop();
              ReloadFileItems(m_lastPath);
            }
            break;
          case 1 : // Forward
            if (m_dirHisForward.Count > 0)
            {
              m_dirHisBack.Push(m_lastPath);
              m_lastPath = (string)m_dirHisForward.Pop();
              ReloadFileItems(m_lastPath);
            }
            break;
          case 2 :
            // On Windows, Path.GetDirectoryName turns "/pub/docs" into "\pub". ChangeDir turns
            // that back into "/pub".
            string parent = System.IO.Path.GetDirectoryName(m_ftpClient.RemotePath);
            ChangeDir(parent);
            break;
          case 3 : // Refresh
            menuItemRefresh_Click(null, null);
            break;
          case 5: // Server Views
            e.Button.Pushed = true;
            // The menu is placed under the clicked button. Its X position is offset by
            // panelRemoteControl's position, and its Y position is the button's height plus 2
            // pixels.
            Point point = e.Button.Rectangle.Location;
            point.X += panelRemoteControl.Location.X;
            point.Y += e.Button.Rectangle.Size.Height + 2;
            contextMenuToolbar.Show(this, point);
            break;
          case 6 : // Create Directory
            menuItemNewFolder_Click(null, null);
            break;
          case 8 : // Disconnect
            Logout();
            break;
        }
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClienttoolBarRomote_ButtonClick", null, XCP);
      }
    }

    /// <summary>
    /// Context-menu download of the selection, following the same before/after event flow and
    /// destination rule as DownloadFiles. Unlike DownloadFiles it sets no wait cursor, and every
    /// exception, including a rethrown FTPException, is only logged.
    /// </summary>
    private void menuItemDownload_Click(object sender, System.EventArgs e)
    {
      m_formPromptOverwrite.Reset();
      try
      {
        if (m_OnBeforeDownloadEvent != null)
          m_OnBeforeDownloadEvent("Download", null);
        if (m_DownloadDestPath != null)
        {
          foreach (FTPClientItem ic in listViewRemote.SelectedItems)
          {
            if (ic.IsDir)
              DownloadDir(m_DownloadDestPath, ic.Name);
            else
              DownloadFile(m_DownloadDestPath, ic.Name);
          }
          m_DownloadDestPath = null;
        }
        if (m_OnAfterDownloadEvent != null)
          m_OnAfterDownloadEvent("Download", null);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientmenuItemDownload_Click", null, XCP);
      }
    }

    /// <summary>
    /// Picks the first free name among "NewFolder", "NewFolder1", "NewFolder2" and so on. The scan
    /// restarts after each bump: if "NewFolder" and "NewFolder1" are listed, the result is
    /// "NewFolder2". After creating and re-listing, label editing starts on the new item, so the
    /// user's rename goes through listViewRemote_AfterLabelEdit.
    /// </summary>
    private void menuItemNewFolder_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (m_ftpClient == null)
          return;
        int i=0;
        bool found = false;
        string dirName = "NewFolder";
        do
        {
          found = false;
          foreach (FTPClientItem ic in listViewRemote.Items)
          {
            if (ic.Name == dirName)
            {
              i++;
              dirName = "NewFolder" + i.ToString();
              found = true;
              break;
            }
          }
        } while (found);
        m_ftpClient.MkDir(dirName);
        RefreshFileItems();
        foreach (FTPClientItem ic in listViewRemote.Items)
        {
          if (ic.Name == dirName)
          {
            ic.BeginEdit();
            break;
          }
        }
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientmenuItemNewFolder_Click", null, fex);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientmenuItemNewFolder_Click", null, XCP);
      }
    }

    private void menuItemDelete_Click(object sender, System.EventArgs e)
    {
      DeleteSelectedItems(false);
    }

    /// <summary>
    /// Acts only when exactly one item is selected. The actual rename happens in
    /// listViewRemote_AfterLabelEdit.
    /// </summary>
    private void menuItemRename_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (listViewRemote.SelectedItems.Count != 1)
          return;
        FTPClientItem selected = (FTPClientItem)listViewRemote.SelectedItems[0];
        selected.BeginEdit();
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientmenuItemRename_Click", null, XCP);
      }
    }

    private void menuItemRefresh_Click(object sender, System.EventArgs e)
    {
      RefreshFileItems();
    }

    /// <summary>
    /// A null label means the edit ended with no change, so the original name is shown again.
    /// Typing an existing name shows an error and reopens editing. Otherwise ic.Rename returns null
    /// on success, which triggers a re-list, or a description of the failure, which cancels the
    /// edit and is appended to the error text.
    /// </summary>
    private void listViewRemote_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
    {
      try
      {
        if (m_ftpClient != null)
        {
          FTPClientItem  ic = (FTPClientItem)listViewRemote.Items[e.Item];
          if (!e.CancelEdit)
          {
            if (e.Label == null)
            {
              ic.Text = ic.Name;
              return;
            }
            //
            // Verify filename does not exist.
            //
            if (System.IO.Path.GetFileName(ic.Name) == e.Label)
              return;
            bool found = false;
            foreach(FTPClientItem ic1 in listViewRemote.Items)
            {
              if (ic1.Name == e.Label)
              {
                found = true;
                break;
              }
            }
            if (found)
            {
              MsgBox(this.ParentForm, "ERROR_SERVER_FILENAME_EXISTS");
              ic.BeginEdit();
            }
            else
            {
              string descr = ic.Rename(e.Label);
              e.CancelEdit = descr != null;
              if (!e.CancelEdit)
                RefreshFileItems();
              else
              {
                string msgBase = string.Format(FTPClientApp.Properties.Resources.ErrMsgErrorRenaming, ic.Name, e.Label);
                SetMessageText(msgBase + descr);
              }
            }
          }
        }
      }
      catch (FTPException fex)
      {
        SetMessageText(fex.Message);
        Log("PanelFTPClientlistViewRemote_AfterLabelEdit", null, fex);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientlistViewRemote_AfterLabelEdit", null, XCP);
      }
    }

    /// <summary>
    /// Only a committed selection with the list closed and the box enabled navigates. This skips
    /// scrolling through the open list and the programmatic selection made in SetCurrentPath.
    /// </summary>
    private void comboBoxCurrentPath_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (! comboBoxCurrentPath.DroppedDown && comboBoxCurrentPath.Enabled)
        ChangeDir(comboBoxCurrentPath.Text);
    }

    /// <summary>
    /// Return goes to the typed path, Down opens the list, and F5 re-lists the folder.
    /// </summary>
    private void comboBoxCurrentPath_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Return:
          {
            ChangeDir(comboBoxCurrentPath.Text);
            break;
          }
        case Keys.Down:
          if (!comboBoxCurrentPath.DroppedDown)
          {
            comboBoxCurrentPath.DroppedDown = true;
            e.Handled = true;
          }
          break;
        case Keys.F5:
          RefreshFileItems();
          break;
      }
    }

    private void ButtonAddressGo_Click(object sender, System.EventArgs e)
    {
      ChangeDir(comboBoxCurrentPath.Text);
    }

    /// <summary>
    /// Alt+Left and Alt+Right build toolbar click arguments for the matching button, so they go
    /// through the same index dispatch as the toolbar. Return reuses the double-click handler, and
    /// Backspace goes to the parent folder just as toolbar case 2 does.
    /// </summary>
    private void listViewRemote_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Delete :
          e.Handled = true;
          DeleteSelectedItems(e.Shift);
          break;
        case Keys.Right :
          if (e.Alt && toolBarButtonRemoteForward.Enabled)
          {
            e.Handled = true;
            toolBarRomote_ButtonClick(sender, new ToolBarButtonClickEventArgs(toolBarButtonRemoteForward));
          }
          break;
        case Keys.Left :
          if (e.Alt && toolBarButtonRemoteBack.Enabled)
          {
            e.Handled = true;
            toolBarRomote_ButtonClick(sender, new ToolBarButtonClickEventArgs(toolBarButtonRemoteBack));
          }
          break;
        case Keys.Back :
          e.Handled = true;
          string parent = System.IO.Path.GetDirectoryName(m_ftpClient.RemotePath);
          ChangeDir(parent);
          break;
        case Keys.Return :
          e.Handled = true;
          listViewRemote_DoubleClick(sender, null);
          break;
        case Keys.F5:
          RefreshFileItems();
          break;
      }
    }

    private void listViewRemote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (e.KeyChar == 0x01)      // Control+A
      {
        foreach (ListViewItem lvi in listViewRemote.Items)
          lvi.Selected = true;
      }
    }
    #endregion

    #region Drag'n'drop

    /// <summary>
    /// An effect that is already set is kept. Otherwise a file drop allows any effect, and text is
    /// accepted as a copy only when it starts with the "»;" prefix.
    /// </summary>
    private void listViewRemote_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
      try
      {
        if (e.Effect != DragDropEffects.None)
          return;
        if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
          e.Effect = DragDropEffects.All;
        else if (e.Data.GetDataPresent(DataFormats.Text))
        {
          string txt = (string)e.Data.GetData(DataFormats.Text);
          if (txt.StartsWith("»;"))
            e.Effect = DragDropEffects.Copy;
        }
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientlistViewRemote_DragEnter", null, XCP);
      }
    }

    /// <summary>
    /// A file drop passes its paths as they are. Text is split on ';', and every piece, including
    /// the leading marker, is passed to UploadFiles, which only acts on pieces that exist locally
    /// as files or folders.
    /// </summary>
    private void listViewRemote_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      try
      {
        string[] files = null;
        if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
        {
          files = (string[])e.Data.GetData(DataFormats.FileDrop);
        }
        else if (e.Data.GetDataPresent(DataFormats.Text))
        {
          string txt = (string)e.Data.GetData(DataFormats.Text);
          files = txt.Split(';');
        }
        if (files != null && files.Length > 0)
           UploadFiles(files, true);
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientlistViewRemote_DragDrop", null, XCP);
      }
    }

    /// <summary>
    /// Together with MouseUp and MouseLeave, this starts a drag when the mouse leaves the list with
    /// the left button still down.
    /// </summary>
    private void listViewRemote_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
        m_LeftButtonPressed = true;
    }

    private void listViewRemote_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      m_LeftButtonPressed = false;
    }

    private void listViewRemote_MouseLeave(object sender, System.EventArgs e)
    {
      try
      {
        if (m_LeftButtonPressed)
        {
          // The payload is '«' followed by ";name" for each selected item. The builder always
          // holds at least the marker, so the length check always passes, even with nothing
          // selected.
          System.Text.StringBuilder buff = new System.Text.StringBuilder();
          buff.Append('«');
          foreach (FTPClientItem ic in listViewRemote.SelectedItems)
          {
            buff.Append(';');
            buff.Append(ic.Name);
          }
          if (buff.Length > 0)
            listViewRemote.DoDragDrop(buff.ToString(), DragDropEffects.Copy);
        }
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientlistViewRemote_MouseLeave", null, XCP);
      }
      finally
      {
        // Cleared every time so one press cannot start a second drag.
        m_LeftButtonPressed = false;
      }
    }
    #endregion

    #region Connect to Server

    /// <summary>
    /// Returns true only when the dialog returns OK and login succeeds. A failed login is followed
    /// by Logout to drop the half-built client. After a successful login, the dialog's local folder
    /// is sent to OnSetLocalFolder and any manifest file list is uploaded. The dialog is cleared in
    /// every case.
    /// </summary>
    public bool ConnectToServer()
    {
      try
      {
        if (m_connectFtp.ProcessShow(this.ParentForm) == DialogResult.OK)
        {
          // Pumps pending messages so the closed dialog is repainted away before the blocking
          // login.
          System.Windows.Forms.Application.DoEvents();
          //
          // Connect to remote server...
          //
          if (! Login(m_connectFtp.URL, m_connectFtp.Port, m_connectFtp.User, m_connectFtp.Pass, m_connectFtp.RemotePath))
          {
            Logout();
          }
          else
          {
            //
            // We are connected, now get ready to upload manifest...
            //
            string localDir = m_connectFtp.LocalPath;
            //
            // Send localPath
            //
            if (localDir != null && localDir.Length > 0)
            {
              if (m_OnSetLocalFolderEvent != null)
                m_OnSetLocalFolderEvent(localDir, null);
            }
            //
            // Process the manifest if exist...
            //
            string[] localFiles = m_connectFtp.ProcessManifest();
            if (localFiles != null)
              UploadFiles(localFiles, true);
            return true;
          }
        }
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientConnectToServer", null, XCP);
      }
      finally
      {
        m_connectFtp.Clear();
      }
      return false;
    }

    public void ProcessParms(string[] pParms)
    {
      m_connectFtp.ProcessParms(pParms);
    }

    #endregion

    #region WebBrowserView visibility

    public void AddressBarShow(bool pShow)
    {
      panelAddress.Visible = pShow;
    }

    /// <summary>
    /// Only columns 4, 5 and 6 respond; other values do nothing. A column that is added back goes
    /// to the end of the header list, so the column order can change after a hide and show.
    /// </summary>
    public void ListViewColumnShow(int pColumn, bool pShow)
    {
      try
      {
        switch (pColumn)
        {
          case 4:
            if (pShow && !listViewRemote.Columns.Contains(columnSize))
              listViewRemote.Columns.Add(columnSize);
            else if (!pShow && listViewRemote.Columns.Contains(columnSize))
              listViewRemote.Columns.Remove(columnSize);
            break;
          case 5:
            if (pShow && !listViewRemote.Columns.Contains(columnDate))
              listViewRemote.Columns.Add(columnDate);
            else if (!pShow && listViewRemote.Columns.Contains(columnDate))
              listViewRemote.Columns.Remove(columnDate);
            break;
          case 6:
            if (pShow && !listViewRemote.Columns.Contains(columnType))
              listViewRemote.Columns.Add(columnType);
            else if (!pShow && listViewRemote.Columns.Contains(columnType))
              listViewRemote.Columns.Remove(columnType);
            break;
        }
      }
      catch (System.Exception XCP)
      {
        Log("PanelFTPClientListViewColumnShow", null, XCP);
      }
    }

    #endregion

    #region UI event handlers

    /// <summary>
    /// Calls are nested: the first wait call saves the parent's cursor, each further call
    /// increments m_cursorCount, and each restore decrements it, putting the saved cursor back when
    /// the count reaches 0. Example: Login (count 1) calls RefreshFileItems (count 2). Its restore
    /// brings the count to 1 and the cursor stays a wait cursor until Login's finally block brings
    /// it to 0. With no parent form nothing is counted and the later restore does nothing.
    /// </summary>
    private void SetControlCursor(Cursor pCursor, bool pRestore = false)
    {
      if (! pRestore)
      {
        if (this.ParentForm != null) 
        {
          if (m_cursorCount == 0)
            m_saveParentCursor = this.ParentForm.Cursor;
          this.ParentForm.Cursor = pCursor;
          m_cursorCount++;
        }
        else
          m_saveParentCursor = null;
      }
      else if (m_saveParentCursor != null)
      {
        m_cursorCount--;
        if (m_cursorCount == 0)
          this.ParentForm.Cursor = m_saveParentCursor;
      }
    }

    private void SetMessageText(string pMsg)
    {
      if (m_OnFTPMessageChangedEvent != null)
        m_OnFTPMessageChangedEvent(pMsg);
    }

    /// <summary>
    /// In design mode the exception is shown in a message box. At run time it goes to the logger
    /// when one exists.
    /// </summary>
    private void Log(string pFuncName, string pMsg, System.Exception pExcept)
    {
      if (!DesignMode)
      {
        if (m_log != null)
          m_log.Err(pFuncName, pMsg, pExcept);
      }
      else
        System.Windows.Forms.MessageBox.Show(pExcept.ToString());
    }

    /// <summary>
    /// pID is a resource key; FormRalroZo.bbMsgBox formats it with pArgs and shows it. Nothing is
    /// shown in design mode or when bbMsgBox is null.
    /// </summary>
    private void MsgBox(System.Windows.Forms.IWin32Window pParent, string pID, params string[] pArgs)
    {
      if (!DesignMode)
        if (FormRalroZo.bbMsgBox != null)
          FormRalroZo.bbMsgBox.MsgBox(pParent, FormRalroZo.bbMsgBox.GetResourceString(pID, pArgs));
    }

    #endregion

    #region Private data

    private FormPromptOverwrite                             m_formPromptOverwrite;
    private Lager                                           m_log;
    /// <summary>
    /// Null when no session exists; Login creates it and Logout clears it.
    /// </summary>
    private FTPClient                                       m_ftpClient;

    private FormFTPControl                                  m_connectFtp;
    private int                                             m_sortCol;
    private bool                                            m_sortASC;
    private bool                                            m_LeftButtonPressed;
    /// <summary>
    /// Paths to return to with Back. Only RefreshFileItems and the back handler push onto it.
    /// </summary>
    private Stack                                           m_dirHisBack;
    private Stack                                           m_dirHisForward;
    /// <summary>
    /// The remote path currently shown, as RemotePath reported it; the history stacks are built
    /// around it.
    /// </summary>
    private string                                          m_lastPath;
    private System.Windows.Forms.Cursor                     m_saveParentCursor;
    /// <summary>
    /// Number of wait-cursor requests not yet restored; the parent's cursor is put back when it
    /// returns to 0.
    /// </summary>
    private int                                             m_cursorCount;
    private string                                          m_DownloadDestPath;
    private System.Windows.Forms.ColumnHeader               columnSize;
    private System.Windows.Forms.ColumnHeader               columnDate;
    private System.Windows.Forms.ColumnHeader               columnType;

    private OnFTPClientDelegate                             m_OnNewFtpClientEvent;
    private OnCommandDelegate                               m_OnAfterLoginEvent;
    private OnCommandDelegate                               m_OnAfterLogoutEvent;
    private OnCommandDelegate                               m_OnBeforeDownloadEvent;
    private OnCommandDelegate                               m_OnAfterDownloadEvent;
    private OnCommandDelegate                               m_OnSetLocalFolderEvent;
    private FTPMessageDelegate                              m_OnFTPMessageChangedEvent;
    private FTPProgressDelegate                             m_OnFTPProgressChangedEvent;

    #endregion

    #region Designer
    private System.Windows.Forms.Panel panelRemoteControl;
    private System.Windows.Forms.ListView listViewRemote;
    private System.Windows.Forms.ToolBar toolBarRomote;
    private System.Windows.Forms.ColumnHeader columnHeaderName;
    private System.Windows.Forms.ColumnHeader columnHeaderSize;
    private System.Windows.Forms.ColumnHeader columnHeaderType;
    private System.Windows.Forms.ColumnHeader columnHeaderDate;
    private System.Windows.Forms.ColumnHeader columnHeaderAttrib;
    private System.Windows.Forms.ColumnHeader columnHeaderUser;
    private System.Windows.Forms.ColumnHeader columnHeaderGroup;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteBack;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteForward;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteUpDir;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteRefresh;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteSep1;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteViews;
    private System.Windows.Forms.ToolBarButton toolBarButtonRemoteCreateDir;
    private System.Windows.Forms.ImageList imageListLocalToolBar;
    private System.Windows.Forms.ContextMenu contextMenuFileList;
    private System.Windows.Forms.MenuItem menuItemOpen;
    private System.Windows.Forms.MenuItem menuItemDownload;
    private System.Windows.Forms.MenuItem menuItemDelete;
    private System.Windows.Forms.ContextMenu contextMenuToolbar;
    private System.Windows.Forms.MenuItem menuItemSmallIcon;
    private System.Windows.Forms.MenuItem menuItemList;
    private System.Windows.Forms.MenuItem menuItemDetails;
    private System.Windows.Forms.MenuItem menuItemSep0;
    private System.Windows.Forms.MenuItem menuItemNewFolder;
    private System.Windows.Forms.MenuItem menuItemRefresh;
    private System.Windows.Forms.MenuItem MenuItemSep1;
    private System.Windows.Forms.MenuItem menuItemLargeIcon;
    private System.Windows.Forms.MenuItem menuItemView;
    private System.Windows.Forms.MenuItem menuItemRename;
    private System.Windows.Forms.MenuItem menuItemPULargeIcon;
    private System.Windows.Forms.MenuItem menuItemPUSmallIcon;
    private System.Windows.Forms.MenuItem menuItemPUList;
    private System.Windows.Forms.MenuItem menuItemPUDetails;
    private System.Windows.Forms.ComboBox comboBoxCurrentPath;
    private System.Windows.Forms.ToolBarButton toolBarButtonSep1;
    private System.Windows.Forms.ToolBarButton toolBarButtonDisconnect;
    private System.Windows.Forms.Button buttonAddressGo;
    private System.Windows.Forms.Label labelAddress;
    private System.Windows.Forms.Panel panelAddress;
    private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer-generated layout and event wiring. The toolbar button order set here fixes the
        /// case indexes in toolBarRomote_ButtonClick.
        /// </summary>
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelFTPClient));
          this.panelRemoteControl = new System.Windows.Forms.Panel();
          this.listViewRemote = new System.Windows.Forms.ListView();
          this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
          this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
          this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
          this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
          this.columnHeaderAttrib = new System.Windows.Forms.ColumnHeader();
          this.columnHeaderUser = new System.Windows.Forms.ColumnHeader();
          this.columnHeaderGroup = new System.Windows.Forms.ColumnHeader();
          this.contextMenuFileList = new System.Windows.Forms.ContextMenu();
          this.menuItemOpen = new System.Windows.Forms.MenuItem();
          this.menuItemDownload = new System.Windows.Forms.MenuItem();
          this.menuItemNewFolder = new System.Windows.Forms.MenuItem();
          this.menuItemSep0 = new System.Windows.Forms.MenuItem();
          this.menuItemDelete = new System.Windows.Forms.MenuItem();
          this.menuItemRename = new System.Windows.Forms.MenuItem();
          this.MenuItemSep1 = new System.Windows.Forms.MenuItem();
          this.menuItemRefresh = new System.Windows.Forms.MenuItem();
          this.menuItemView = new System.Windows.Forms.MenuItem();
          this.menuItemPULargeIcon = new System.Windows.Forms.MenuItem();
          this.menuItemPUSmallIcon = new System.Windows.Forms.MenuItem();
          this.menuItemPUList = new System.Windows.Forms.MenuItem();
          this.menuItemPUDetails = new System.Windows.Forms.MenuItem();
          this.panelAddress = new System.Windows.Forms.Panel();
          this.comboBoxCurrentPath = new System.Windows.Forms.ComboBox();
          this.buttonAddressGo = new System.Windows.Forms.Button();
          this.labelAddress = new System.Windows.Forms.Label();
          this.toolBarRomote = new System.Windows.Forms.ToolBar();
          this.toolBarButtonRemoteBack = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonRemoteForward = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonRemoteUpDir = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonRemoteRefresh = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonRemoteSep1 = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonRemoteViews = new System.Windows.Forms.ToolBarButton();
          this.contextMenuToolbar = new System.Windows.Forms.ContextMenu();
          this.menuItemLargeIcon = new System.Windows.Forms.MenuItem();
          this.menuItemSmallIcon = new System.Windows.Forms.MenuItem();
          this.menuItemList = new System.Windows.Forms.MenuItem();
          this.menuItemDetails = new System.Windows.Forms.MenuItem();
          this.toolBarButtonRemoteCreateDir = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonSep1 = new System.Windows.Forms.ToolBarButton();
          this.toolBarButtonDisconnect = new System.Windows.Forms.ToolBarButton();
          this.imageListLocalToolBar = new System.Windows.Forms.ImageList(this.components);
          this.panelRemoteControl.SuspendLayout();
          this.panelAddress.SuspendLayout();
          this.SuspendLayout();
          // 
          // panelRemoteControl
          // 
          this.panelRemoteControl.Controls.Add(this.listViewRemote);
          this.panelRemoteControl.Controls.Add(this.panelAddress);
          this.panelRemoteControl.Controls.Add(this.toolBarRomote);
          resources.ApplyResources(this.panelRemoteControl, "panelRemoteControl");
          this.panelRemoteControl.Name = "panelRemoteControl";
          // 
          // listViewRemote
          // 
          this.listViewRemote.AllowDrop = true;
          this.listViewRemote.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSize,
            this.columnHeaderType,
            this.columnHeaderDate,
            this.columnHeaderAttrib,
            this.columnHeaderUser,
            this.columnHeaderGroup});
          this.listViewRemote.ContextMenu = this.contextMenuFileList;
          resources.ApplyResources(this.listViewRemote, "listViewRemote");
          this.listViewRemote.LabelEdit = true;
          this.listViewRemote.Name = "listViewRemote";
          this.listViewRemote.UseCompatibleStateImageBehavior = false;
          this.listViewRemote.View = System.Windows.Forms.View.Details;
          this.listViewRemote.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewRemote_DragEnter);
          this.listViewRemote.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewRemote_DragDrop);
          this.listViewRemote.DoubleClick += new System.EventHandler(this.listViewRemote_DoubleClick);
          this.listViewRemote.SelectedIndexChanged += new System.EventHandler(this.listViewRemote_SelectedIndexChanged);
          this.listViewRemote.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewRemote_MouseUp);
          this.listViewRemote.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewRemote_KeyDown);
          this.listViewRemote.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewRemote_ColumnClick);
          this.listViewRemote.MouseLeave += new System.EventHandler(this.listViewRemote_MouseLeave);
          this.listViewRemote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewRemote_KeyPress);
          this.listViewRemote.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewRemote_AfterLabelEdit);
          this.listViewRemote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewRemote_MouseDown);
          // 
          // columnHeaderName
          // 
          resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
          // 
          // columnHeaderSize
          // 
          resources.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
          // 
          // columnHeaderType
          // 
          resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
          // 
          // columnHeaderDate
          // 
          resources.ApplyResources(this.columnHeaderDate, "columnHeaderDate");
          // 
          // columnHeaderAttrib
          // 
          resources.ApplyResources(this.columnHeaderAttrib, "columnHeaderAttrib");
          // 
          // columnHeaderUser
          // 
          resources.ApplyResources(this.columnHeaderUser, "columnHeaderUser");
          // 
          // columnHeaderGroup
          // 
          resources.ApplyResources(this.columnHeaderGroup, "columnHeaderGroup");
          // 
          // contextMenuFileList
          // 
          this.contextMenuFileList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOpen,
            this.menuItemDownload,
            this.menuItemNewFolder,
            this.menuItemSep0,
            this.menuItemDelete,
            this.menuItemRename,
            this.MenuItemSep1,
            this.menuItemRefresh,
            this.menuItemView});
          // 
          // menuItemOpen
          // 
          this.menuItemOpen.Index = 0;
          resources.ApplyResources(this.menuItemOpen, "menuItemOpen");
          this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
          // 
          // menuItemDownload
          // 
          this.menuItemDownload.Index = 1;
          resources.ApplyResources(this.menuItemDownload, "menuItemDownload");
          this.menuItemDownload.Click += new System.EventHandler(this.menuItemDownload_Click);
          // 
          // menuItemNewFolder
          // 
          this.menuItemNewFolder.Index = 2;
          resources.ApplyResources(this.menuItemNewFolder, "menuItemNewFolder");
          this.menuItemNewFolder.Click += new System.EventHandler(this.menuItemNewFolder_Click);
          // 
          // menuItemSep0
          // 
          this.menuItemSep0.Index = 3;
          resources.ApplyResources(this.menuItemSep0, "menuItemSep0");
          // 
          // menuItemDelete
          // 
          this.menuItemDelete.Index = 4;
          resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
          this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
          // 
          // menuItemRename
          // 
          this.menuItemRename.Index = 5;
          resources.ApplyResources(this.menuItemRename, "menuItemRename");
          this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
          // 
          // MenuItemSep1
          // 
          this.MenuItemSep1.Index = 6;
          resources.ApplyResources(this.MenuItemSep1, "menuItemSep1");
          // 
          // menuItemRefresh
          // 
          this.menuItemRefresh.Index = 7;
          resources.ApplyResources(this.menuItemRefresh, "menuItemRefresh");
          this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
          // 
          // menuItemView
          // 
          this.menuItemView.Index = 8;
          this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPULargeIcon,
            this.menuItemPUSmallIcon,
            this.menuItemPUList,
            this.menuItemPUDetails});
          resources.ApplyResources(this.menuItemView, "menuItemView");
          // 
          // menuItemPULargeIcon
          // 
          this.menuItemPULargeIcon.Index = 0;
          this.menuItemPULargeIcon.RadioCheck = true;
          resources.ApplyResources(this.menuItemPULargeIcon, "menuItemPULargeIcon");
          this.menuItemPULargeIcon.Click += new System.EventHandler(this.menuItemPULargeIcon_Click);
          // 
          // menuItemPUSmallIcon
          // 
          this.menuItemPUSmallIcon.Index = 1;
          this.menuItemPUSmallIcon.RadioCheck = true;
          resources.ApplyResources(this.menuItemPUSmallIcon, "menuItemPUSmallIcon");
          this.menuItemPUSmallIcon.Click += new System.EventHandler(this.menuItemPUSmallIcon_Click);
          // 
          // menuItemPUList
          // 
          this.menuItemPUList.Index = 2;
          this.menuItemPUList.RadioCheck = true;
          resources.ApplyResources(this.menuItemPUList, "menuItemPUList");
          this.menuItemPUList.Click += new System.EventHandler(this.menuItemPUList_Click);
          // 
          // menuItemPUDetails
          // 
          this.menuItemPUDetails.Index = 3;
          this.menuItemPUDetails.RadioCheck = true;
          resources.ApplyResources(this.menuItemPUDetails, "menuItemPUDetails");
          this.menuItemPUDetails.Click += new System.EventHandler(this.menuItemPUDetails_Click);
          // 
          // panelAddress
          // 
          this.panelAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
          this.panelAddress.Controls.Add(this.comboBoxCurrentPath);
          this.panelAddress.Controls.Add(this.buttonAddressGo);
          this.panelAddress.Controls.Add(this.labelAddress);
          resources.ApplyResources(this.panelAddress, "panelAddress");
          this.panelAddress.Name = "panelAddress";
          // 
          // comboBoxCurrentPath
          // 
          resources.ApplyResources(this.comboBoxCurrentPath, "comboBoxCurrentPath");
          this.comboBoxCurrentPath.Name = "comboBoxCurrentPath";
          this.comboBoxCurrentPath.SelectedIndexChanged += new System.EventHandler(this.comboBoxCurrentPath_SelectedIndexChanged);
          this.comboBoxCurrentPath.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxCurrentPath_KeyDown);
          // 
          // buttonAddressGo
          // 
          resources.ApplyResources(this.buttonAddressGo, "buttonAddressGo");
          this.buttonAddressGo.Name = "buttonAddressGo";
          this.buttonAddressGo.Click += new System.EventHandler(this.ButtonAddressGo_Click);
          // 
          // labelAddress
          // 
          resources.ApplyResources(this.labelAddress, "labelAddress");
          this.labelAddress.Name = "labelAddress";
          // 
          // toolBarRomote
          // 
          resources.ApplyResources(this.toolBarRomote, "toolBarRomote");
          this.toolBarRomote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
          this.toolBarRomote.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonRemoteBack,
            this.toolBarButtonRemoteForward,
            this.toolBarButtonRemoteUpDir,
            this.toolBarButtonRemoteRefresh,
            this.toolBarButtonRemoteSep1,
            this.toolBarButtonRemoteViews,
            this.toolBarButtonRemoteCreateDir,
            this.toolBarButtonSep1,
            this.toolBarButtonDisconnect});
          this.toolBarRomote.ImageList = this.imageListLocalToolBar;
          this.toolBarRomote.Name = "toolBarRomote";
          this.toolBarRomote.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarRomote_ButtonClick);
          // 
          // toolBarButtonRemoteBack
          // 
          resources.ApplyResources(this.toolBarButtonRemoteBack, "toolBarButtonRemoteBack");
          // 
          // toolBarButtonRemoteForward
          // 
          resources.ApplyResources(this.toolBarButtonRemoteForward, "toolBarButtonRemoteForward");
          // 
          // toolBarButtonRemoteUpDir
          // 
          resources.ApplyResources(this.toolBarButtonRemoteUpDir, "toolBarButtonRemoteUpDir");
          // 
          // toolBarButtonRemoteRefresh
          // 
          resources.ApplyResources(this.toolBarButtonRemoteRefresh, "toolBarButtonRemoteRefresh");
          // 
          // toolBarButtonRemoteSep1
          // 
          resources.ApplyResources(this.toolBarButtonRemoteSep1, "toolBarButtonRemoteSep1");
          // 
          // toolBarButtonRemoteViews
          // 
          this.toolBarButtonRemoteViews.DropDownMenu = this.contextMenuToolbar;
          resources.ApplyResources(this.toolBarButtonRemoteViews, "toolBarButtonRemoteViews");
          // 
          // contextMenuToolbar
          // 
          this.contextMenuToolbar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLargeIcon,
            this.menuItemSmallIcon,
            this.menuItemList,
            this.menuItemDetails});
          // 
          // menuItemLargeIcon
          // 
          resources.ApplyResources(this.menuItemLargeIcon, "menuItemLargeIcon");
          this.menuItemLargeIcon.Click += new System.EventHandler(this.menuItemPULargeIcon_Click);
          // 
          // menuItemSmallIcon
          // 
          resources.ApplyResources(this.menuItemSmallIcon, "menuItemSmallIcon");
          this.menuItemSmallIcon.Click += new System.EventHandler(this.menuItemPUSmallIcon_Click);
          // 
          // menuItemList
          // 
          resources.ApplyResources(this.menuItemList, "menuItemList");
          this.menuItemList.Click += new System.EventHandler(this.menuItemPUList_Click);
          // 
          // menuItemDetails
          // 
          resources.ApplyResources(this.menuItemDetails, "menuItemDetails");
          this.menuItemDetails.Click += new System.EventHandler(this.menuItemPUDetails_Click);
          // 
          // toolBarButtonRemoteCreateDir
          // 
          resources.ApplyResources(this.toolBarButtonRemoteCreateDir, "toolBarButtonRemoteCreateDir");
          // 
          // toolBarButtonSep1
          // 
          resources.ApplyResources(this.toolBarButtonSep1, "toolBarButtonSep2");
          // 
          // toolBarButtonDisconnect
          // 
          resources.ApplyResources(this.toolBarButtonDisconnect, "toolBarButtonDisconnect");
          // 
          // imageListLocalToolBar
          // 
          this.imageListLocalToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLocalToolBar.ImageStream")));
          this.imageListLocalToolBar.TransparentColor = System.Drawing.Color.Lime;
          this.imageListLocalToolBar.Images.SetKeyName(0, "");
          this.imageListLocalToolBar.Images.SetKeyName(1, "");
          this.imageListLocalToolBar.Images.SetKeyName(2, "");
          this.imageListLocalToolBar.Images.SetKeyName(3, "");
          this.imageListLocalToolBar.Images.SetKeyName(4, "");
          this.imageListLocalToolBar.Images.SetKeyName(5, "");
          this.imageListLocalToolBar.Images.SetKeyName(6, "");
          this.imageListLocalToolBar.Images.SetKeyName(7, "");
          // 
          // PanelFTPClient
          // 
          this.Controls.Add(this.panelRemoteControl);
          this.Name = "PanelFTPClient";
          resources.ApplyResources(this, "$this");
          this.panelRemoteControl.ResumeLayout(false);
          this.panelRemoteControl.PerformLayout();
          this.panelAddress.ResumeLayout(false);
          this.ResumeLayout(false);
        }

        #endregion

        private void menuItemOpen_Click(object sender, System.EventArgs e)
        {
        }

        private void listViewRemote_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
  }
}
