/*
 * Shows a PDF package document as a tab. It owns a PDFPackagePanel that is created on first use,
 * added to the view manager when the tab activates, and removed when the tab deactivates or
 * closes. The caption is the document's file name, with a trailing asterisk while the document is
 * dirty, updated through the document's dirty and saved events. When the document has an
 * ADMSDocument, PaintExtented draws a lock badge and stores its rectangle. The mouse overrides use
 * that rectangle for hover, cursor and a context menu built here for check-in, check-out,
 * server-copy update, revision history and properties. SetDocument must run first, because most
 * members dereference m_oDocument without a check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.View.PackageView;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework;
using System.IO;
using Mirilix.Framework.View;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Properties;
using Mirilix.Framework.DocComponents;
using Mirilix.Windows.View.NavBar;
using DradeZa.Dependencies.DocComponents;

namespace Mirilix.Windows.View.DocumentTab.PackageTab
{
  public class PDFPackageTab : ADocumentTab
  {

    /***********************
      *  Fields
      ***********************/

    protected PDFPackagePanel m_oPDFPackagePanel;

    /***********************
     *  Properties
     ***********************/

    public Document Document
    {
        get
        {
          return m_oDocument;
        }
    }

    /***********************
     *  Private Fields
     ***********************/

    private Document m_oDocument;
    /// <summary>
    /// Created by InitializeComponent and disposed in Dispose.
    /// </summary>
    private IContainer components;
    /// <summary>
    /// Non-null only while the DMS badge menu is open. PaintExtented then draws the badge as
    /// Active.
    /// </summary>
    private ContextMenuStrip m_oContextMenu;
    /// <summary>
    /// Time the badge menu last closed, used for the 250 ms guard against reopening it.
    /// </summary>
    private DateTime m_dContextMenuClosed;
    /// <summary>
    /// Lock badge rectangle from the last paint. It is Empty when the document has no ADMSDocument.
    /// </summary>
    private Rectangle m_oButtonArea;
    private bool m_bMouseOverButton;

    /***********************
    * Construction
    ***********************/

    public PDFPackageTab()
    {
      InitializeComponent();

      m_oDocument = null;
      m_oPDFPackagePanel = null;
      m_dContextMenuClosed = DateTime.MinValue;
      m_oContextMenu = null;
      m_oButtonArea = Rectangle.Empty;
      m_bMouseOverButton = false;
    }

    /***********************
    * Base Class Overrides
    ***********************/
    internal override void ProcessActivate()
    {
      // Reading PdfPanel creates the panel on first activation. The tab then becomes the active
      // control of its undocked view, or of the main application control when it is docked.
      m_oViewManager.AddControl(PdfPanel);
      var packageView = m_oViewManager.ViewParent as FormUndockedView;
      if (packageView != null)
      {
        packageView.ActiveControl = this;
      }
      else
      {
        Revu.Application.RevuControl.ActiveControl = this;
      }
    }

    internal override void ProcessDeactivate()
    {
      // Only detaches the panel. The instance is kept, so the next activation adds the same panel
      // back.
      m_oViewManager.RemoveControl(PdfPanel);
    }

    internal override void ProcessClose()
    {
      // Closing detaches the panel in the same way as deactivating.
      m_oViewManager.RemoveControl((Control)PdfPanel);
    }

    internal override void Cleanup()
    {
      base.Cleanup();
      UnRegisterEvents();
    }

    internal override string GetToolTipText()
    {
      return m_oDocument.ToolTip;
    }

    /***********************
    * Properties
    ***********************/
    internal PDFPackagePanel PdfPanel
    {
      get
      {
        // The panel is bound to whatever document m_oDocument holds at first access. A later
        // SetDocument call does not rebuild it.
        if (m_oPDFPackagePanel == null)
        {
          m_oPDFPackagePanel = new PDFPackagePanel(m_oDocument, true);
        }
        return m_oPDFPackagePanel;
      }
    }

    internal List<FARow> SelectedItems
    {
      get
      {
        // Reading the selection creates the panel if it does not exist yet.
        return PdfPanel.SelectedItems;
      }
    }

    /// <summary>
    /// All package tabs return the single package nav bar from the application's document view
    /// manager.
    /// </summary>
    internal override ANavBar NavBar
    {
      get
      {
        return Revu.Application.DockContainer.DocumentViewManager.PDFPackageNavBar;
      }
    }

    /***********************
	* Methods
	***********************/
    internal void SetDocument(DradeZa.Document pDocument)
    {
      // The caption starts as the bare file name. RegisterEvents adds the dirty marker if the
      // document is already dirty.
      Text = System.IO.Path.GetFileName(pDocument.FileName);
      m_oDocument = pDocument;
      UpdateToolTip();
      RegisterEvents();
    }

    private void RegisterEvents()
    {
      // Only the dirty, dirty-update and saved events are hooked here. UnRegisterEvents removes
      // exactly these three.
      m_oDocument.OnDocDirty += new HandlerDocument(OnDocOpenDirty);
      m_oDocument.OnDocDirtyUpdate += new HandlerDocumentBoolBool(OnDocOpenDirtyUpdate);
      m_oDocument.OnDocSaved += new HandlerDocument(OnDocSaved);

      if (m_oDocument.IsDirty)
      {
        UpdateDocTitle(true, false);
      }
    }

    private void UnRegisterEvents()
    {
      m_oDocument.OnDocDirty -= new HandlerDocument(OnDocOpenDirty);
      m_oDocument.OnDocDirtyUpdate -= new HandlerDocumentBoolBool(OnDocOpenDirtyUpdate);
      m_oDocument.OnDocSaved -= new HandlerDocument(OnDocSaved);
    }

    private void OnDocSaved(Document pDocument)
    {
      UpdateDocTitle(false, true);
    }

    /// <summary>
    /// Invoke runs the update synchronously, so the raising thread waits until the title is
    /// updated. OnDocOpenDirty, by contrast, queues the update with BeginInvoke.
    /// </summary>
    void OnDocOpenDirtyUpdate(Document pDocument, bool pDirty, bool pUpdateToolTip)
    {
      if (InvokeRequired)
      {
        Invoke(new HandlerBoolBool(UpdateDocTitle), new object[] { pDirty, pUpdateToolTip });
      }
      else
      {
        UpdateDocTitle(pDirty, pUpdateToolTip);
      }
    }

    void OnDocOpenDirty(Document pDocument)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new HandlerBoolBool(UpdateDocTitle), new object[] { true, false });
      }
      else
      {
        UpdateDocTitle(true, false);
      }
    }

    /// <summary>
    /// The caption is built from the file name alone. For example, the path C:\Jobs\site.pdf gives
    /// "site.pdf*" when dirty and "site.pdf" when clean. The call returns early when the asterisk
    /// already matches the requested state and no tooltip refresh is asked for.
    /// </summary>
    internal void UpdateDocTitle(bool pDirty, bool pUpdateToolTip)
    {
      if (pDirty)
      {
        if (!pUpdateToolTip && Text.EndsWith("*"))
        {
          return;
        }

        Text = System.IO.Path.GetFileName(m_oDocument.FileName) + "*";
      }
      else
      {
        if (!pUpdateToolTip && !Text.EndsWith("*"))
        {
          return;
        }

        Text = System.IO.Path.GetFileName(m_oDocument.FileName);
      }

      if (pUpdateToolTip)
      {
        ToolTip.SetToolTip(this, this.GetToolTipText());
      }

      // The view manager can still be unset when this runs from SetDocument, so the form caption
      // is updated only when a manager exists.
      if (m_oViewManager != null)
      {
        m_oViewManager.UpdateFormCaption(); 
      }
    }

    internal override void DoFocus()
    {
      // Reads the field directly instead of PdfPanel, so it relies on the panel having been
      // created, for example by an earlier activation.
      m_oPDFPackagePanel.Focus();
    }

    public override void Refresh()
    {
      base.Refresh();

      // Refreshes the panel only if it already exists, so a refresh does not create it.
      if (m_oPDFPackagePanel != null)
      {
        m_oPDFPackagePanel.Refresh();
      }
    }

    protected override void PaintExtented(Graphics g, bool pActive)
    {
      // An open menu takes priority over hover when the badge background is chosen.
      ButtonBackgroundMode oTabBackground = ButtonBackgroundMode.None;
      if (m_oContextMenu != null)
      {
        oTabBackground = ButtonBackgroundMode.Active;
      }
      else if (m_bMouseOverButton)
      {
        oTabBackground = ButtonBackgroundMode.Selected;
      }

      var pkgdoc = m_oDocument.DMSDocument as ADMSDocument;
      if (pkgdoc != null)
      {
        var cmb = m_oDocument.GetComponent<IContextMenuBuilderDocComponent>() as AContextMenuBuilderDocComponent;
        var badgeImage = cmb.BadgeIcon;

        // The badge area starts 2 DPI-scaled units below the top, with the height reduced by the
        // same amount. It is shifted 8 scaled units to the left, and the icon comes from the
        // document's context menu builder.
        m_oButtonArea = DrawingUtil.DrawLockButton(g,
            new Rectangle(0,
                          FormsUtil.ScaleUIHiRes(2),
                          Width,
                          Height - FormsUtil.ScaleUIHiRes(2)),
                          DrawingUtil.DrawingJustificationEnu.Left,
                          badgeImage,
                          -FormsUtil.ScaleUIHiRes(8),
                          oTabBackground);
      }
      else
      {
        m_oButtonArea = Rectangle.Empty;
      }
    }

    protected override void MouseMoveExtented(MouseEventArgs e)
    {
      // Entering the badge shows the hand cursor and clears the tooltip. Only a change of the
      // hover state causes a repaint.
      bool bMouseOverButtonNew = m_oButtonArea.Contains(e.Location);
      if ((bMouseOverButtonNew == true)
          && (this.Cursor != Cursors.Hand))
      {
        this.Cursor = Cursors.Hand;

        ToolTip.SetToolTip(this, "");
      }

      if (bMouseOverButtonNew != m_bMouseOverButton)
      {
        m_bMouseOverButton = bMouseOverButtonNew;
        this.Invalidate();
      }
    }

    protected override void MouseUpExtended(MouseEventArgs e)
    {
      if (m_oButtonArea.Contains(e.Location))
      {
        Button_MouseUp(this, e);
        this.Invalidate();
      }
    }

    protected override void MouseLeaveExtended(EventArgs e)
    {
      // Clears the hover highlight when the mouse leaves the tab.
      if (m_bMouseOverButton == true)
      {
        m_bMouseOverButton = false;
        this.Invalidate();
      }
    }

    protected override bool IsOverExtended(Point pMouseLocation)
    {
      return (m_oButtonArea.Contains(pMouseLocation));
    }

    protected override int LeadingOffset
    {
      get
      {
        int offset = base.LeadingOffset;

        // Space is reserved whenever the document has any DMS document, even if it is not an
        // ADMSDocument.
        if (m_oDocument != null &&
            m_oDocument.DMSDocument != null)
        {
          return LEADING_IMAGE_OFFSET + offset;
        }

        return offset;
      }
    }

    private void Button_MouseUp(object sender, MouseEventArgs e)
    {

      // Does nothing unless the document's DMS object is an ADMSDocument.
      var dms = m_oDocument.DMSDocument as ADMSDocument;
      if (dms == null)
        return;

      // An open menu is hidden. A click within 250 ms of the last close is ignored, so the click
      // that dismissed the menu does not reopen it.
      if ((m_oContextMenu != null) || ((DateTime.Now - m_dContextMenuClosed).TotalMilliseconds < 250))
      {
        if (m_oContextMenu != null)
        {
          m_oContextMenu.Hide();
        }
      }
      else
      {
        var menuItems = new List<ToolStripItem>();
        // When the file is checked out to the current user, the menu offers check-in, update
        // server copy and undo. The undo item's text depends on the DMSManager test of the file
        // name. Otherwise the menu offers only check-out.
        if (dms.GetCheckoutState(true) == ADMSCheckoutState.ToMe)
        {
          menuItems.Add(new ToolStripMenuItem(Resources.StrCheckIn, Resources.dms_check_in, new EventHandler(context_checkin)));
          menuItems.Add(new ToolStripMenuItem(Resources.StrUpdateServerCopy, Resources.dms_update_server_copy, new EventHandler(context_updateServerCopy)));

          if (DMSManager.IsProjectWise(m_oDocument.FileName)) {
              menuItems.Add(new ToolStripMenuItem(Resources.StrFree, Resources.dms_check_out_undo, new EventHandler(context_undoCheckout))); 
          }
          else {
              menuItems.Add(new ToolStripMenuItem(Resources.StrUndoCheckout, Resources.dms_check_out_undo, new EventHandler(context_undoCheckout))); 
          }
        }
        else
        {
          menuItems.Add(new ToolStripMenuItem(Resources.StrCheckout, Resources.dms_check_out, new EventHandler(context_checkout)));
        }

        // Revision history is added only when the DMS document enables it. A separator and
        // Properties always close the menu.
        if (dms.EnableVersionHistory)
        {
          menuItems.Add(new ToolStripMenuItem(Resources.StrRevisionHistory, Mirilix.Windows.Tabs.Studio.Views.Services.StudioIcons.RevisionHistory, new EventHandler(context_revisionHistory)));
        }

        menuItems.Add(new ToolStripSeparator());
        menuItems.Add(new ToolStripMenuItem(Resources.StrProperties, null, new EventHandler(context_properties)));

        m_oContextMenu = FormsUtil.BuildContextMenu();
        m_oContextMenu.Items.AddRange(menuItems.ToArray());
        ColorUtil.UpdateContextMenu(m_oContextMenu);

        var button = sender as Control;
        m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(context_Closed);
        // The menu opens 2 pixels below the badge, in tab coordinates.
        m_oContextMenu.Show(button, new Point(m_oButtonArea.Left, m_oButtonArea.Bottom + 2));
      }
    }

    void context_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      var oClosedMenu = sender as ContextMenuStrip;
      if (oClosedMenu != null)
      {
        // The handler is removed before disposal, so the closed strip keeps no reference back to
        // this tab.
        oClosedMenu.Closed -= new ToolStripDropDownClosedEventHandler(context_Closed);
        // Disposal is deferred while a window handle exists, so the strip is not disposed inside
        // its own Closed event.
        if (IsHandleCreated)
          BeginInvoke(new MethodInvoker(oClosedMenu.Dispose));
        else
          oClosedMenu.Dispose();
      }
      // The close time starts the 250 ms reopen guard, and clearing the field returns the badge to
      // its normal or hover look.
      m_dContextMenuClosed = DateTime.Now;
      m_oContextMenu = null;
      this.Invalidate();
    }

    void context_checkin(object sender, EventArgs e)
    {
        var dms = m_oDocument.DMSDocument as ADMSDocument;
        if (dms != null)
        {
            // The progress window id comes from the document's context canvas. -1 is passed when
            // no context is found.
            var docContext = m_oDocument.FindDocumentContext();
            var wndId = docContext != null ? docContext.DocumentCanvas.ProgressID : -1;
            dms.CheckInCommentDlg(wndId);
            // After each DMS action, the application refreshes the document state and the badge is
            // repainted to show the new checkout state.
            Revu.Application.UpdateDocumentStateAndRefresh(m_oDocument);
            this.Invalidate();
        }
    }

    void context_undoCheckout(object sender, EventArgs e)
    {
      var dms = m_oDocument.DMSDocument as ADMSDocument;
      if (dms != null)
      {
        dms.UndoCheckOut();
        Revu.Application.UpdateDocumentStateAndRefresh(m_oDocument);
        this.Invalidate();
      }
    }

    void context_updateServerCopy(object sender, EventArgs e)
    {
      var dms = m_oDocument.DMSDocument as ADMSDocument;
      if (dms != null)
      {
        var docContext = m_oDocument.FindDocumentContext();
        var wndId = docContext != null ? docContext.DocumentCanvas.ProgressID : -1;
        dms.UpdateCheckOut(wndId);
        Revu.Application.UpdateDocumentStateAndRefresh(m_oDocument);
        this.Invalidate();
      }
    }

    void context_checkout(object sender, EventArgs e)
    {
        var dms = m_oDocument.DMSDocument as ADMSDocument;
        if (dms != null)
        {
            dms.CheckOut();
            Revu.Application.UpdateDocumentStateAndRefresh(m_oDocument);
            this.Invalidate();
        }
    }

    void context_revisionHistory(object sender, EventArgs e)
    {
      var dms = m_oDocument.DMSDocument as ADMSDocument;
      // Version history is checked again here, not only when the menu is built.
      if (dms != null && dms.EnableVersionHistory)
      {
        dms.ShowVersionHistory();
      }
    }

    void context_properties(object sender, EventArgs e)
    {
      // The badge is repainted after the properties dialog returns.
      var dms = m_oDocument.DMSDocument as ADMSDocument;
      if (dms != null)
      {
        dms.ShowProperties();
        this.Invalidate();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Creates the container that Dispose later releases.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    #endregion
  }
}
