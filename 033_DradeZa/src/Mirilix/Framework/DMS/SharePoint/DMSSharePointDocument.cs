/*
 * Represents a document stored in SharePoint and passes each check-out, check-in, property and
 * history action to the owning DMSSharePoint, reached by casting m_oDMS. Check-in paths call
 * DMSManager.DoBeforeCheckIn first, and a successful check-out or undo calls DoUpdatedLocalFile
 * afterwards. Interactive actions reset the input manager's interaction before they start. The
 * remote name is built from the configured site, the decoded library folder and the local file's
 * name. Finalizing a save runs on the UI thread and may fall back to a local Save As.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Utilities;
using Mirilix.Properties;
using DradeZa;
using System.IO;
using Mirilix.Framework.DocComponents;
using DradeZa.Util;

namespace Mirilix.Framework.DMS.SharePoint
{
  public class DMSSharePointDocument : ADMSDocument
  {
    /// <summary>
    /// Only this constructor sets the library folder. The other two leave it null, which
    /// string.Format in RemoteFileName shows as empty.
    /// </summary>
    public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, string pLibraryFolder, bool pNewDocument) : base(pDMS, pCheckedOutState, pLocalPath, pNewDocument)
    {
      this.m_sLibraryFolder = WebUtil.BBUrlDecode(pLibraryFolder, true);
    }

    public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath) : base(pDMS, pCheckedOutState, pLocalPath, false)
    {
    }

    public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState) : base(pDMS, pCheckedOutState, null, false)
    {
    }

    internal string LibraryFolder
    {
      get
      {
        return this.m_sLibraryFolder;
      }
    }

    public override void RefreshCheckOutState()
    {
      (this.m_oDMS as DMSSharePoint).RefreshCheckOutState(this);
    }

    public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
    {
      // Rogue and Conflict are never cached, so the earlier cached state stays in place for them.
      bool flag = pCheckoutState != ADMSCheckoutState.Rogue && pCheckoutState != ADMSCheckoutState.Conflict;
      if (flag)
      {
        base.SetCachedCheckedOutState(pCheckoutState);
      }
    }

    /// <summary>
    /// Returns true unless the document can be checked in, in which case the DMS CloseDocument
    /// result is returned.
    /// </summary>
    public override bool Closed()
    {
      bool result = true;
      bool flag = this.CanCheckIn(false);
      if (flag)
      {
        result = (this.m_oDMS as DMSSharePoint).CloseDocument(this);
      }
      // The local copy is deleted only when SharePoint caching is off and the document cannot be
      // edited; a failed delete is ignored and does not change the result.
      bool flag2 = !PreferenceKeg.DMSCacheSharePointFiles && !this.CanEdit(false);
      if (flag2)
      {
        try
        {
          bool flag3 = File.Exists(this.LocalFileName);
          if (flag3)
          {
            File.Delete(this.LocalFileName);
          }
        }
        catch
        {
        }
      }
      return result;
    }

    public override bool CheckOut()
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      // This call and AutomatedCheckout differ only in the second argument, true here and false
      // there.
      bool result = (this.m_oDMS as DMSSharePoint).CheckOut(this, true, true, false);
      bool flag = result;
      if (flag)
      {
        // Runs only after a successful check-out, so the local file is refreshed only when the
        // server copy was taken.
        DMSManager.Get().DoUpdatedLocalFile(this, false);
      }
      return result;
    }

    public override bool CheckIn(string pComments, int pProgressID)
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      // DoBeforeCheckIn runs before the upload so listeners can act on the document first; the out
      // value from CheckIn is discarded.
      DMSManager.Get().DoBeforeCheckIn(this);
      bool flag;
      return (this.m_oDMS as DMSSharePoint).CheckIn(this, pComments, false, out flag, false, pProgressID);
    }

    public override bool CheckInCommentDlg(int pProgressID)
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      DMSManager.Get().DoBeforeCheckIn(this);
      bool flag;
      return (this.m_oDMS as DMSSharePoint).CheckInCommentDlg(this, false, false, out flag, pProgressID);
    }

    public override bool UndoCheckOut()
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      bool result = (this.m_oDMS as DMSSharePoint).UndoCheckOut(this);
      bool flag = result;
      if (flag)
      {
        // The true argument here contrasts with the false passed after a check-out.
        DMSManager.Get().DoUpdatedLocalFile(this, true);
      }
      return result;
    }

    public override bool UpdateCheckOut(int pProgressID)
    {
      DMSManager.Get().DoBeforeCheckIn(this);
      return (this.m_oDMS as DMSSharePoint).UpdateCheckOut(this, true, null, false, pProgressID);
    }

    public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
    {
      return this.FinalizeSaveAsCore(pCheckSameDoc, pProgressID);
    }

    public override bool CheckForUpdate()
    {
      return (this.m_oDMS as DMSSharePoint).CheckForUpdate(this);
    }

    private bool FinalizeSaveAsCore(bool pCheckSameDoc, int pProgressID)
    {
      bool result;
      // Control.Invoke runs this same method synchronously on the UI thread and returns its boxed
      // bool, so the code below always runs on that thread.
      bool invokeRequired = Redline.Core.ParentControl.InvokeRequired;
      if (invokeRequired)
      {
        result = (bool)Redline.Core.ParentControl.Invoke(new DMSSharePointDocument.HandlerFinalize(this.FinalizeSaveAsCore), new object[]
        {
          pCheckSameDoc,
          pProgressID
        });
      }
      else
      {
        try
        {
          bool flag = pCheckSameDoc;
          if (flag)
          {
            // When saving back to the same document, the check-out is updated and kept instead of
            // checked in.
            result = (this.m_oDMS as DMSSharePoint).UpdateCheckOut(this, true, null, false, pProgressID);
          }
          else
          {
            bool flag2;
            (this.m_oDMS as DMSSharePoint).CheckInCommentDlg(this, false, false, out flag2, pProgressID);
            // Success depends on the dialog's out value, not on its return value.
            bool flag3 = flag2;
            if (flag3)
            {
              this.m_bNewDocument = false;
            }
            else
            {
              // A new document that was not checked in gets an error message and a PDF Save As of
              // the active document, with the new flag cleared first; false is still returned.
              bool newDocument = this.m_bNewDocument;
              if (newDocument)
              {
                this.m_bNewDocument = false;
                Redline.Core.DoErrorMessage(Resources.ErrStrSharePointMustSaveLocally);
                Redline.Core.SaveAs(Redline.Core.ActiveDocument, SaveAsType.PDF, true, null, false, null, null, false, false, true, false);
              }
            }
            result = flag2;
          }
        }
        catch (Exception e)
        {
          // Any exception is reported and gives false.
          PDFUtil.Report.Err(e);
          result = false;
        }
      }
      return result;
    }

    public override bool AutomatedCheckout(int pProgressID)
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      bool result = (this.m_oDMS as DMSSharePoint).CheckOut(this, false, true, false);
      bool flag = result;
      if (flag)
      {
        DMSManager.Get().DoUpdatedLocalFile(this, false);
      }
      return result;
    }

    public override bool AutomatedCheckin(int pProgressID, string pComments)
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      DMSManager.Get().DoBeforeCheckIn(this);
      bool flag;
      return (this.m_oDMS as DMSSharePoint).CheckIn(this, pComments, false, out flag, false, pProgressID);
    }

    public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
    {
      DMSManager.Get().DoBeforeCheckIn(this);
      // Unlike UpdateCheckOut, this passes the comments and true as the fourth argument.
      return (this.m_oDMS as DMSSharePoint).UpdateCheckOut(this, true, pComments, true, pProgressID);
    }

    public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
    {
      Redline.Core.InputManager.SetDefaultInteraction();
      return (this.m_oDMS as DMSSharePoint).ReleaseCheckOut(this, true);
    }

    public override void ShowProperties()
    {
      (this.m_oDMS as DMSSharePoint).ShowProperties(this);
    }

    public override string RemoteFileName
    {
      get
      {
        // For example, site "S", folder "/Docs" and local path "...\a.pdf" give "S/Docs/a.pdf";
        // only the last segment of the local path is used.
        return string.Format("{0}{1}/{2}", this.m_oDMS.DMSConfig.Site, this.m_sLibraryFolder, Path.GetFileName(this.m_sLocalPath));
      }
    }

    public override string RemoteFilePath
    {
      get
      {
        return "SP:" + this.RemoteFileName;
      }
    }

    public override void ExploreFilePath()
    {
      (this.m_oDMS as DMSSharePoint).ExploreFilePath(this);
    }

    public override string LocalFileName
    {
      get
      {
        return this.m_sLocalPath;
      }
    }

    public override bool EnableVersionHistory
    {
      get
      {
        return true;
      }
    }

    public override void ShowVersionHistory()
    {
      (this.m_oDMS as DMSSharePoint).ShowVersionHistory(this);
    }

    public override IDocComponentFactory CreateFactory()
    {
      // Uses the container's factory when the core and container exist, otherwise a
      // DefaultDocComponentFactory.
      bool flag = Redline.Core != null && Redline.Core.Container != null;
      IDocComponentFactory result;
      if (flag)
      {
        result = Redline.Core.Container.CreateFactory();
      }
      else
      {
        result = new DefaultDocComponentFactory();
      }
      return result;
    }

    public override ADMSFolder GetDMSFolder()
    {
      // The site and folder are joined with no separator, so the folder value must supply any
      // leading slash.
      return new DMSSharePointFolder(this.m_oDMS, this.m_oDMS.DMSConfig.Site + this.m_sLibraryFolder);
    }

    private string m_sLibraryFolder;

    internal bool m_bStateFlagA;

    internal bool m_bStateFlagB;

    private delegate bool HandlerFinalize(bool pCheckSameDoc, int pInt);
  }
}
