/*
 * Keeps two tree lists in step with the active document's 3D scene: aqc lists the annotation's
 * saved views and aqk holds the model tree that the 3D control fills with scene parts. Scene,
 * annotation and document events lead into two rebuild paths. ᐁ(bool) repopulates both lists and
 * RebuildViews repopulates only the view list, and both hop onto the UI thread when called from
 * another one. While a rebuild runs, the app flag stops selection changes from arming the apw
 * timer; when that timer fires, the selected view becomes the scene's current view. A floating
 * text box ara renames views inside a document transaction, and mouse handlers drag the split
 * between the panels.
 */
namespace Mirilix.Framework.Tabs {
 using Mirilix.Framework;
 using Mirilix.Framework.Dock;
 using Mirilix.Framework.Tabs;
 using Mirilix.Framework.Tabs.Model3D;
 using Mirilix.Framework.View;
 using DradeZa.Annotations;
 using DradeZa.PDFGraphics3D;
 using DradeZa.PDFGraphics3D.Scene;
 using Mirilix.Properties;
 using Mirilix.Utilities.GUI.Support;
 using Mirilix.Utilities.GUI.TreeListView;
 using System;
 using System.Collections.Generic;
 using System.Drawing;
 using System.Linq;
 using System.Windows.Forms;

 public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer {
  /// <summary>
  /// Part-tree selection handler; a null list does nothing. Rows whose first sub-item is not a
  /// model node are skipped, so part stays null when no row carries one, and DoPart3DSelected then
  /// gets a null primary part with an empty list.
  /// </summary>
  private void ᐁ(List<TLNode> a, TLView.ChangeMethodEnum e) {
   if (a != null) {
    DocumentContext context = Redline.Core.ActiveDocumentContext;
    Annotation3D annotation3d = null;
    BB3DControl bb3dcontrol = null;
    if ((context != null) && (context.ActiveScene3D != null)) {
     annotation3d = context.ActiveScene3D.Annotation3D;
     bb3dcontrol = context.DocumentCanvas.Get3DControl(annotation3d);
     if (bb3dcontrol != null) {
      // The whole part group is deselected first, so parts from the previous selection that are
      // absent from the new one end up unselected.
      bb3dcontrol.Scene.PartGroup.Selected = false;
     }
    }
    SceneNode part = null;
    List<SceneNode> list = new List<SceneNode>();
    foreach (TLNode node in a) {
     TLSubItemModel3DNode node2 = node.GetSubItem(0) as TLSubItemModel3DNode;
     if (node2 != null) {
      node2.Part.Selected = true;
      list.Add(node2.Part);
      if (part == null) {
       part = node2.Part;
      }
     }
    }
    if (bb3dcontrol != null) {
     // Without a 3D control the parts still get their Selected flags, but the command center is
     // not told.
     bb3dcontrol.CommandCenter.OnSelectedNodesChanged(list);
    }
    if (context != null) {
     context.ActiveAnnotation = null;
    }
    Redline.Core.DoPart3DSelected(part, list);
    UpdateAll3D();
   }
  }

  /// <summary>
  /// Sets the part's visibility from its checkbox, then copies the same checked state to the direct
  /// child rows of the row that owns the checkbox.
  /// </summary>
  private void ᐁ(TLSubItemCheckbox a, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e) {
   TLSubItemModel3DNode node = a as TLSubItemModel3DNode;
   if (node != null) {
    node.Part.Visible = node.Checked;
    foreach (TLNode node2 in ((ATLSubItem)a).Parent.Children) {
     TLSubItemCheckbox item = node2.GetSubItem(0) as TLSubItemCheckbox;
     if (item != null) {
      item.Checked = a.Checked;
     }
    }
    UpdateAll3D();
   }
  }

  /// <summary>
  /// Only the right button opens the part context menu, at the location reported in the event.
  /// </summary>
  private void ᐁ(ATLSubItem a, MouseEventArgs e) {
   if (e.Button == MouseButtons.Right) {
    this.PartShowContextMenu(e.Location);
   }
  }

  /// <summary>
  /// Reacts only when the event's annotation belongs to the active scene, and passes the view on so
  /// RebuildViews selects it.
  /// </summary>
  private void ᐁ(Annotation3D a, View3D e) {
   DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
   if (((activeDocumentContext != null) && (activeDocumentContext.ActiveScene3D != null)) && (activeDocumentContext.ActiveScene3D.Annotation3D == a)) {
    RebuildViews(e);
    RefreshViews();
   }
  }

  private void ᐁ(Annotation3D a, bool e) {
   Update();
   RefreshTree();
  }

  /// <summary>
  /// Passes no focus view, so RebuildViews falls back to the scene's current view for the
  /// selection.
  /// </summary>
  private void ᐁ(Annotation3D a, Annotation e) {
   if ((Redline.Core != null) && (e.Document == Redline.Core.ActiveDocument)) {
    RebuildViews(null);
    RefreshViews();
   }
  }

  /// <summary>
  /// Rebuilds the view list once per batch if any item is a 3D annotation event; the other
  /// arguments are not used.
  /// </summary>
  private void ᐁ(List<Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem> a, string e, bool g, bool i, bool m) {
   if (a.Any(IsAnnotation3DEvent)) {
    this.RebuildViews(null);
   }
  }

  /// <summary>
  /// Skipped while the batch manager is queuing, which leaves those changes to the batch handler
  /// above; only markups tied to a 3D annotation count.
  /// </summary>
  private void ᐁ(Annotation a) {
   if (!Redline.Core.BatchAnnotationManager.AnyQueing && ((a is AnnotationMarkup) && ((a as AnnotationMarkup).Annotation3D != null))) {
    this.RebuildViews(null);
   }
  }

  private void ᐂ(Annotation a) {
   if ((Redline.Core != null) && (a.Document == Redline.Core.ActiveDocument)) {
    // A 3D annotation change forces the full rebuild through ᐁ(true), so both lists repopulate
    // even when the cached hash matches.
    if (a is Annotation3D) {
     this.RebuildViews(null);
     this.ᐁ(true);
     RefreshViews();
    } else if ((a is AnnotationMarkup) && ((a as AnnotationMarkup).Annotation3D != null)) {
     this.RebuildViews(null);
    }
   }
  }

  /// <summary>
  /// Marshals the unforced rebuild onto the control's thread when needed.
  /// </summary>
  private void ᐅ() {
   if (base.InvokeRequired) {
    base.Invoke(new DradeZa.HandlerBool(this.ᐁ), new object[] { false });
   } else {
    this.ᐁ(false);
   }
  }

  /// <summary>
  /// The full rebuild. apd caches the hash code of the annotation last loaded, and the lists
  /// repopulate only when the hash differs or a is true. For example, with the same annotation and
  /// a false, nothing is repopulated, but the finally block still relays out, disables the timer
  /// and repaints.
  /// </summary>
  internal void ᐁ(bool a) {
   try {
    this.app = true;
    DocumentContext context = Redline.Core.ActiveDocumentContext;
    Annotation3D annotation = null;
    BB3DControl control = null;
    Scene3D scene = null;
    if ((context == null) && (BB3DControl.BB3DHoverBar != null)) {
     BB3DControl.BB3DHoverBar.Hide();
    }
    if (((context != null) && (context.DocumentCanvas != null)) && (context.ActiveScene3D != null)) {
     scene = context.ActiveScene3D;
     annotation = scene.Annotation3D;
     control = context.DocumentCanvas.Get3DControl(annotation);
    }
    if (annotation == null) {
     // -1 marks the lists as empty, so the next annotation counts as new unless its hash code is
     // also -1.
     this.apd = -1;
     this.aqc.ClearManualNodes(false);
     this.aqk.ClearManualNodes(false);
    } else if ((annotation.GetHashCode() != this.apd) || a) {
     this.apd = annotation.GetHashCode();
     if (control != null) {
      control.CommandCenter.FillModelTree(this.aqk);
     } else {
      this.aqk.ClearManualNodes(false);
     }
     this.aqc.ClearManualNodes(false);
     if (annotation.Views.Count > 0) {
      string internalName = null;
      if (scene.RenderState.CurrentView != null) {
       internalName = scene.RenderState.CurrentView.InternalName;
       if (string.IsNullOrEmpty(internalName)) {
        internalName = scene.RenderState.CurrentView.ExternalName;
       }
      }
      foreach (View3D item in annotation.Views) {
       TLNode node = new TLNode();
       // Rows without markups are indented by the indicator image's width, so their names line up
       // with rows that show the image.
       if (item.HasMarkups()) {
        node.Image = BB3DHoverBar.MarkupIndicatorImage;
       } else {
        node.Indent = BB3DHoverBar.MarkupIndicatorImage.Width;
       }
       node.AddSubItem(new TLSubItemView3D(item, false));
       node.Tag = item;
       this.aqc.AddManualNode(node);
       if (internalName == item.InternalName) {
        this.aqc.SelectedNode = node;
       }
      }
     }
    }
   } finally {
    // These steps run even if the rebuild throws, so app is always reset and any pending view
    // switch is cancelled.
    this.aqc.RebuildLocations(true);
    this.aqk.RebuildLocations(true);
    this.app = false;
    this.ClearTimers();
    this.Update();
    this.Invalidate();
   }
  }

  /// <summary>
  /// Rebuilds only the view list. The row to select is the one matching pViewFocused's internal
  /// name, or else the current view's internal name, or else none. Unlike ᐁ(bool), it does not
  /// refill the model tree, does not update apd when an annotation exists, and has no external-name
  /// fallback.
  /// </summary>
  public void RebuildViews(View3D pViewFocused = null) {
   if (base.InvokeRequired) {
    base.Invoke(new DradeZa.HandlerView3D(this.RebuildViews), new object[] { pViewFocused });
   } else {
    TLNode node = null;
    try {
     this.app = true;
     DocumentContext context = Redline.Core.ActiveDocumentContext;
     Annotation3D local1 = null;
     Scene3D scene = null;
     if (((context != null) && (context.DocumentCanvas != null)) && (context.ActiveScene3D != null)) {
      scene = context.ActiveScene3D;
      local1 = scene.Annotation3D;
     }
     if (local1 == null) {
      this.apd = -1;
      this.aqc.ClearManualNodes(false);
      this.aqc.RebuildLocations(true);
     } else {
      string str = (pViewFocused != null) ? pViewFocused.InternalName : ((scene.RenderState.CurrentView != null) ? scene.RenderState.CurrentView.InternalName : null);
      this.aqc.ClearManualNodes(false);
      foreach (View3D local2 in local1.Views) {
       TLNode node2 = new TLNode();
       if (local2.HasMarkups()) {
        node2.Image = BB3DHoverBar.MarkupIndicatorImage;
       } else {
        node2.Indent = BB3DHoverBar.MarkupIndicatorImage.Width;
       }
       node2.AddSubItem(new TLSubItemView3D(local2, false));
       node2.Tag = local2;
       this.aqc.AddManualNode(node2);
       // If several views share an internal name, the last matching row is the one selected.
       if (str == local2.InternalName) {
        node = node2;
       }
      }
     }
    } finally {
     this.aqc.RebuildLocations(true);
     // Selection and scrolling come after RebuildLocations, so ForceNodeVisible works from the
     // updated row positions.
     if (node != null) {
      this.aqc.SelectedNode = node;
      this.aqc.ForceNodeVisible(node, false);
     }
     this.Update();
     this.Invalidate();
    }
   }
  }

  /// <summary>
  /// Turning off apw cancels a pending switch to the selected view.
  /// </summary>
  public void ClearTimers() {
   this.apw.Enabled = false;
  }

  /// <summary>
  /// Queues an unforced rebuild asynchronously, so the lists repopulate only if the context's
  /// annotation hash differs from apd.
  /// </summary>
  private void ᐁ(DocumentContext a) {
   Redline.Core.GetInvoker().BeginInvoke(new DradeZa.HandlerBool(this.ᐁ), new object[] { false });
  }

  private void ᐁ(DradeZa.Document a) {
   if (a == Redline.Core.ActiveDocument) {
    this.ᐁ(true);
   }
  }

  /// <summary>
  /// Forces a full rebuild only when the given annotation is the active scene's and a canvas
  /// exists.
  /// </summary>
  private void ᐁ(Annotation3D a) {
   DocumentContext context = Redline.Core.ActiveDocumentContext;
   if (((a != null) && (context != null)) && ((context.ActiveScene3D != null) && ((context.DocumentCanvas != null) && (context.ActiveScene3D.Annotation3D == a)))) {
    this.ᐁ(true);
   }
  }

  /// <summary>
  /// Applies the shared color table to both lists, both toolbar overflow menus and the six toolbar
  /// buttons.
  /// </summary>
  private void ᐆ() {
   this.aqc.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;
   this.aqk.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;
   this.aqd.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
   this.aql.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
   ColorUtil.UpdateDropDownButton(this.ape);
   ColorUtil.UpdateDropDownButton(this.apf);
   ColorUtil.UpdateSplitButton(this.apg);
   ColorUtil.UpdateDropDownButton(this.api);
   ColorUtil.UpdateDropDownButton(this.apj);
   ColorUtil.UpdateSplitButton(this.apl);
  }

  /// <summary>
  /// Set by a single-click press in ᐅ(object, MouseEventArgs) and cleared on release in ᐇ(object,
  /// MouseEventArgs).
  /// </summary>
  public bool IsMouseDown {
   get {
    return this.apq;
   }
  }

  public void ClearMouseDown() {
   this.apq = false;
  }

  public Point MouseDownPoint {
   get {
    return this.apr;
   }
  }

  /// <summary>
  /// Returns true when the wheel event lies inside this tab. Otherwise it hands the event to the
  /// input manager and returns false. A sender that is not a TLView gets false without forwarding.
  /// </summary>
  private bool ᐁ(object a, MouseEventArgs e) {
   TLView view = a as TLView;
   if (view != null) {
    Point p = view.PointToScreen(e.Location);
    p = base.PointToClient(p);
    if (base.ClientRectangle.Contains(p)) {
     return true;
    }
    Redline.Core.InputManager.MouseWheel(view, e);
    return false;
   }
   return false;
  }

  /// <summary>
  /// Maps the wheel location to screen coordinates once, then into each list's client space, and
  /// dispatches to every list whose Bounds contains the mapped point, with new event args carrying
  /// that list-local position.
  /// </summary>
  public override void OnMouseWheel(object sender, MouseEventArgs e) {
   Control control = sender as Control;
   if (control != null) {
    Point point = control.PointToScreen(e.Location);
    Point p = this.aqc.PointToClient(point);
    Rectangle bounds = this.aqc.Bounds;
    if (bounds.Contains(p)) {
     e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
     this.aqc.DoMouseWheel(this.aqc, e);
    }
    p = this.aqk.PointToClient(point);
    if (this.aqk.Bounds.Contains(p)) {
     e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
     this.aqk.DoMouseWheel(this.aqc, e);
    }
   }
  }

  /// <summary>
  /// Splitter drag: a is the lowest Y allowed, e the previous point and g the current one. For
  /// example, with aqm 100 high, dragging from Y 200 to 220 gives deltaY 20, so aqm becomes 120 and
  /// aqb shrinks by 20. If the new height would fall below aqm's header height, the panel
  /// collapses, its height is set to a quarter of the tab's height, and false is returned.
  /// </summary>
  internal bool ᐁ(int a, Point e, Point g) {
   if (g.Y < a) {
    int deltaY = g.Y - e.Y;
    try {
     this.SuspendLayout();
     int newHeight = this.aqm.Height + deltaY;
     if (newHeight < this.aqm.HeaderHeight) {
      this.aqm.Collapsed = true;
      this.apt = 0.25f;
      this.aqm.SetHeight((int)(this.apt * base.Height));
      return false;
     }
     // When dragged out of the collapsed state, the panel restarts at its header height before the
     // delta is added.
     if (this.aqm.Collapsed) {
      this.aqm.Collapsed = false;
      this.aqm.SetHeight(this.aqm.HeaderHeight);
     }
     this.aqm.SetHeight(this.aqm.Height + deltaY);
     this.aqb.SetHeight(this.aqb.Height - deltaY);
     // apt stores the panel height as a fraction of the tab height.
     this.apt = ((float)this.aqm.Height) / ((float)base.Height);
    } finally {
     this.ResumeLayout();
    }
    return true;
   }
   return false;
  }

  /// <summary>
  /// Mouse-move over the strip aqn, with Y shifted into tab coordinates by aqn.Top. While dragging,
  /// the limit is the tab height minus both headers and the strip height. When the move is
  /// rejected, apu keeps the last accepted point, so the next move measures from there.
  /// </summary>
  private void ᐂ(object a, MouseEventArgs e) {
   if (e.X < base.Width) {
    Point location = e.Location;
    Point point2 = new Point(location.X, this.aqn.Top + e.Y);
    if (this.apv) {
     int limitY = ((base.Height - this.aqb.HeaderHeight) - this.aqn.Height) - this.aqm.HeaderHeight;
     if (!this.ᐁ(limitY, this.apu, point2)) {
      return;
     }
    } else if (e.Location.Y < 4) {
     this.Cursor = Cursors.HSplit;
    } else {
     this.Cursor = Cursors.Default;
    }
    this.apu = point2;
   }
  }

  /// <summary>
  /// A drag starts only if the press lands in the strip's top 4 pixels, the same band that shows
  /// the split cursor.
  /// </summary>
  private void ᐃ(object a, MouseEventArgs e) {
   this.apv = e.Y < 4;
  }

  private void ᐄ(object a, MouseEventArgs e) {
   this.apv = false;
  }

  private void ᐐ(object a, EventArgs e) {
   this.Cursor = Cursors.Default;
   this.apv = false;
  }

  /// <summary>
  /// Enter flips the checked state of every selected part row, then redraws and runs an unforced
  /// rebuild. Delete reuses the delete button's handler.
  /// </summary>
  private void ᐁ(object a, KeyEventArgs e) {
   switch (e.KeyData) {
   case Keys.Return:
    List<TLNode> nodes = this.aqk.SelectedNodes;
    if ((nodes != null) && (nodes.Count > 0)) {
     foreach (TLNode node in nodes) {
      TLSubItemModel3DNode item = node.GetSubItem(0) as TLSubItemModel3DNode;
      if (item != null) {
       item.Checked = !item.Checked;
      }
     }
    }
    UpdateAll3D();
    this.ᐁ(false);
    break;

   case Keys.Delete:
    this.OnButtonDeleteClick(null, null);
    break;
   }
   base.OnKeyDown(a, e);
  }

  private void ᐂ(object a, KeyEventArgs e) {
   base.OnKeyUp(a, e);
  }

  /// <summary>
  /// These overrides are empty; the tree's key handlers above call the base implementations
  /// directly instead.
  /// </summary>
  protected override void OnKeyDown(object sender, KeyEventArgs e) {
  }

  protected override void OnKeyUp(object sender, KeyEventArgs e) {
  }

  protected override void OnKeyPress(object sender, KeyPressEventArgs e) {
  }

  /// <summary>
  /// Ignored during rebuilds. Otherwise any pending switch is cancelled, and it is re-armed only
  /// for a single-row mouse selection, so keyboard selection never arms it here.
  /// </summary>
  private void ᐂ(List<TLNode> a, TLView.ChangeMethodEnum e) {
   if (!this.app) {
    this.apw.Enabled = false;
    if ((e == TLView.ChangeMethodEnum.Mouse) && (a.Count == 1)) {
     this.apw.Enabled = true;
    }
   }
  }

  /// <summary>
  /// Records the press only for single clicks, which is what lets the release handler react.
  /// </summary>
  private void ᐅ(object a, MouseEventArgs e) {
   if (e.Clicks == 1) {
    this.apq = true;
    this.apr = e.Location;
   }
  }

  /// <summary>
  /// A left double-click on a text sub-item starts renaming that sub-item's row.
  /// </summary>
  private void ᐆ(object a, MouseEventArgs e) {
   if (e.Button == MouseButtons.Left) {
    if ((e.Clicks == 2) && (a is TLSubItemTextbox)) {
     this.EditTextBox((a as TLSubItemTextbox).Parent);
    }
   }
  }

  /// <summary>
  /// Keeps the rename box aligned with its row while it is visible.
  /// </summary>
  private void ᐇ() {
   if (this.ara.Visible) {
    this.ᐉ();
   }
  }

  private void ᐇ(object a, MouseEventArgs e) {
   if (this.apq) {
    this.apq = false;
    // The timer is armed only for a single selected row and a single left click released within 8
    // pixels of the press on both axes. For example, a press at (10,10) and release at (17,19)
    // gives dy 9, so it is not armed.
    if (((this.aqc.SelectedNodes.Count == 1) && ((e.Clicks == 1) && (e.Button == MouseButtons.Left))) && ((Math.Abs(e.X - this.apr.X) <= 8) && (Math.Abs(e.Y - this.apr.Y) <= 8))) {
     this.apw.Enabled = true;
    }
    if (e.Button == MouseButtons.Right) {
     this.CreateViewContextMenu(this.GetActiveScene3D(), e.Location);
    }
   }
  }

  /// <summary>
  /// The timer fires once: it disables itself before applying the selected view.
  /// </summary>
  private void ᐑ(object a, EventArgs e) {
   this.apw.Enabled = false;
   TLNode selectedNode = this.aqc.SelectedNode;
   if (selectedNode != null) {
    this.SetView3DAsCurrent(selectedNode);
   }
  }

  /// <summary>
  /// Enter suppresses the keystroke and commits unless the box is multiline; Escape cancels the
  /// edit.
  /// </summary>
  private void ᐃ(object a, KeyEventArgs e) {
   if (e.KeyCode == Keys.Return) {
    e.SuppressKeyPress = true;
    if (!this.ara.Multiline) {
     this.ᐂ(false);
     e.Handled = true;
    }
   } else if (e.KeyCode == Keys.Escape) {
    this.ᐂ(true);
   }
  }

  /// <summary>
  /// Losing focus commits the edit.
  /// </summary>
  private void ᐒ(object a, EventArgs e) {
   this.ᐂ(false);
  }

  private void ᐈ() {
   this.ara.SelectionStart = 0;
   this.ara.SelectionLength = this.ara.Text.Length;
   this.ara.Focus();
  }

  /// <summary>
  /// Returns false without showing the box when there is no document, apo is false, the document
  /// forbids editing or the row's tag is not a View3D.
  /// </summary>
  public bool EditTextBox(TLNode pNode) {
   DradeZa.Document activeDocument = Redline.Core.ActiveDocument;
   if (activeDocument == null) {
    return false;
   }
   DradeZa.Security.DocSecurityFlags docSecurityFlags = activeDocument.DocSecurityFlags;
   if (!this.apo || !docSecurityFlags.CanEdit) {
    return false;
   }
   View3D setd = pNode.Tag as View3D;
   if (setd == null) {
    return false;
   }
   this.ara.Tag = pNode;
   this.ᐉ();
   this.ara.Text = setd.ExternalName;
   this.ara.Visible = true;
   this.ᐈ();
   return true;
  }

  /// <summary>
  /// Places the box over the row's first sub-item, shifted down by aqd.Top plus aqd.Height, and
  /// gives it the sub-item's size.
  /// </summary>
  private void ᐉ() {
   TLNode tag = this.ara.Tag as TLNode;
   if (tag != null) {
    TLSubItemTextbox subItem = tag.GetSubItem(0) as TLSubItemTextbox;
    Point location = subItem.Location;
    this.ara.Location = new Point(location.X, (location.Y + this.aqd.Top) + this.aqd.Height);
    this.ara.Width = subItem.Width;
    this.ara.Height = subItem.Height;
   }
  }

  /// <summary>
  /// a true discards the edit. A commit happens only when the text is non-empty and differs from
  /// the view's external name. In every case the box is then hidden, emptied and detached from its
  /// row.
  /// </summary>
  private void ᐂ(bool a) {
   if (this.ara.Visible) {
    TLNode tag = this.ara.Tag as TLNode;
    if (tag != null) {
     if (!a) {
      View3D local = tag.Tag as View3D;
      if ((local != null) && (!string.IsNullOrEmpty(this.ara.Text) && (this.ara.Text != local.ExternalName))) {
       DradeZa.Document document = local.Annotation3D.Document;
       try {
        // The transaction is closed in the finally block even if the rename throws.
        document.TransactionStart(Resources.StrRenameView, DradeZa.DocTransRebuildEnum.doc, null);
        local.ExternalName = this.ara.Text;
        local.Annotation3D.EditView3DName(local.InternalName);
       } finally {
        document.TransactionEnd();
       }
       this.RebuildViews(null);
       this.RefreshViews();
       Redline.Core.RefreshDisplay();
       // The Markups dock tab, if present, is repainted as well.
       DockTabMarkup markup = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
       if (markup != null) {
        markup.TLView.Invalidate();
       }
      }
     }
    }
   }
   this.ara.Tag = null;
   this.ara.Visible = false;
   this.ara.Text = "";
  }

  public void DoManageViewsAction() {
   this.SetView3DAsCurrent(this.aqc.SelectedNode);
  }

  /// <summary>
  /// A null row passes a null view to SetAsCurrentView. Markups on the 3D control are hidden first,
  /// and parts are reset when the resulting current view is the annotation's default view.
  /// </summary>
  private void SetView3DAsCurrent(TLNode a) {
   if (Redline.Core != null) {
    DocumentContext context = Redline.Core.ActiveDocumentContext;
    Annotation3D d3d = null;
    Scene3D scene = null;
    if ((context != null) && (context.ActiveScene3D != null)) {
     scene = context.ActiveScene3D;
     d3d = scene.Annotation3D;
     if ((d3d != null) && (scene != null)) {
      BB3DControl control = context.DocumentCanvas.TryGet3DControl(d3d);
      if (control != null) control.ShowMarkups = false;
      scene.SetAsCurrentView(((a != null) ? (a.Tag as View3D) : null), true);
      if (d3d.IsDefaultView3D(scene.RenderState.CurrentView.InternalName)) {
       scene.ResetParts();
      }
     }
    }
    if (a != null) {
     this.aqc.ForceNodeVisible(a, true);
    }
   }
  }

  /// <summary>
  /// Walks the model tree depth-first and refreshes each row's model sub-item before repainting the
  /// list.
  /// </summary>
  internal void RefreshTree() {
   foreach (TLNode node in this.aqk.Nodes) {
    this.ᐂ(node);
   }
   this.aqk.Refresh();
  }

  private void ᐂ(TLNode a) {
   if (a != null) {
    TLSubItemModel3DNode node = a.GetSubItem(0) as TLSubItemModel3DNode;
    node.UpdateNode();
    foreach (TLNode node2 in a.Children) {
     this.ᐂ(node2);
    }
   }
  }
 }
}
