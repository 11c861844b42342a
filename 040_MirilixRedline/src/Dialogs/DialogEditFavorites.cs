/*
 * Hosts an editor for two ordered lists of web links, favorites and home pages. Each ListViewItem
 * holds its title as Text and its URL as ToolTipText. The constructor fills both lists with the
 * caller's items and copies icons from a WebFavoritesManager, and the caller reads the edited
 * lists back through Favorites and HomePages. Buttons, the Delete key, double-clicks and drag and
 * drop move, remove, edit or add items, and dropped or imported .url shortcut files are parsed
 * into new items. Most changes call PositionHomeButtons, which restarts a short timer whose tick
 * updates the buttons and copies icons the manager has loaded since.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using DradeZa.Util;
using Mirilix.Redline.Support.Web;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Dialogs;

using Fav = System.Environment.SpecialFolder;

namespace Mirilix.Redline.Dialogs
{
  /// <summary>Represents a dialog box for modifying the web favorites.</summary>
  public class DialogEditFavorites : Dialog
  {
    #region Fields (8)

    /// <summary>
    /// Owns the image list, timer and tooltip created in InitializeComponent, so Dispose releases
    /// them together.
    /// </summary>
    private IContainer _components = null;
    private GroupBox _gbWebFavorites;
    private ListView _lvFavorites;
    private GroupBox _gbHomePages;
    private ListView _lvHomePages;
    private Button _btnHomeRemove;
    private Button _btnHomeDown;
    private Button _btnHomeUp;
    private Label _lblHomeHelp;
    private Button _btnAddToHome;
    private Button _btnFavoriteDelete;
    private Button _btnFavoriteDown;
    private Button _btnFavoriteUp;
    private Button _btnImportIE;
    /// <summary>
    /// Runs with a 12 ms interval and is restarted by PositionHomeButtons, so a burst of changes
    /// leads to a single SetButtonState call.
    /// </summary>
    private Timer _timer;
    private ToolTip _tips;
    private ColumnHeader _colFavoriteHeader;
    private ColumnHeader _colHomePageHeader;
    private Button _btnEdit;
    /// <summary>
    /// Local copy of the manager's icons, keyed by the same strings that items use as ImageKey;
    /// both list views draw their small images from it.
    /// </summary>
    private ImageList imageListFavIcons;
    private Button _btnSave;
    private SaveFileDialog _saveFileDialog1;

    /// <summary>
    /// Source of icons and icon loading, and the target of the save button; set once in the
    /// constructor.
    /// </summary>
    private WebFavoritesManager _favoriteManager;  

    #endregion Fields

    #region Methods (13)

    #region Public Methods (1)

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only a managed dispose releases the component container; a finalizer pass skips it.
      if (disposing && (_components != null))
      {
        _components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Public Methods

    #region Designer (1)

    /// <summary>
    /// Designer generated initializations
    /// </summary>
    private void InitializeComponent()
    {
      _components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditFavorites));
      _gbWebFavorites = new System.Windows.Forms.GroupBox();
      _btnEdit = new System.Windows.Forms.Button();
      _btnAddToHome = new System.Windows.Forms.Button();
      _btnFavoriteDelete = new System.Windows.Forms.Button();
      _btnFavoriteDown = new System.Windows.Forms.Button();
      _btnFavoriteUp = new System.Windows.Forms.Button();
      _lvFavorites = new System.Windows.Forms.ListView();
      _colFavoriteHeader = new System.Windows.Forms.ColumnHeader();
      imageListFavIcons = new System.Windows.Forms.ImageList(_components);
      _gbHomePages = new System.Windows.Forms.GroupBox();
      _lblHomeHelp = new System.Windows.Forms.Label();
      _btnHomeRemove = new System.Windows.Forms.Button();
      _btnHomeDown = new System.Windows.Forms.Button();
      _btnHomeUp = new System.Windows.Forms.Button();
      _lvHomePages = new System.Windows.Forms.ListView();
      _colHomePageHeader = new System.Windows.Forms.ColumnHeader();
      _btnImportIE = new System.Windows.Forms.Button();
      _timer = new System.Windows.Forms.Timer(_components);
      _tips = new System.Windows.Forms.ToolTip(_components);
      _btnSave = new System.Windows.Forms.Button();
      _saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
      _gbWebFavorites.SuspendLayout();
      _gbHomePages.SuspendLayout();
      this.SuspendLayout();
      //
      // buttonOK
      //
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      //
      // buttonCancel
      //
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      //
      // _gbWebFavorites
      //
      this._gbWebFavorites.Controls.Add(this._btnEdit);
      this._gbWebFavorites.Controls.Add(this._btnAddToHome);
      this._gbWebFavorites.Controls.Add(this._btnFavoriteDelete);
      this._gbWebFavorites.Controls.Add(this._btnFavoriteDown);
      this._gbWebFavorites.Controls.Add(this._btnFavoriteUp);
      this._gbWebFavorites.Controls.Add(this._lvFavorites);
      resources.ApplyResources(this._gbWebFavorites, "groupBoxWebFavorites");
      this._gbWebFavorites.Name = "groupBoxWebFavorites";
      this._gbWebFavorites.TabStop = false;
      //
      // _btnEdit
      //
      resources.ApplyResources(this._btnEdit, "buttonAddEditFavorite");
      this._btnEdit.Image = global::Mirilix.Redline.Properties.Resources._16x16_favoritesAdd;
      this._btnEdit.Name = "buttonAddEditFavorite";
      this._tips.SetToolTip(this._btnEdit, resources.GetString("buttonAddEditFavorite.ToolTip"));
      this._btnEdit.UseVisualStyleBackColor = true;
      this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
      //
      // _btnAddToHome
      //
      resources.ApplyResources(this._btnAddToHome, "buttonAddToHome");
      this._btnAddToHome.Image = global::Mirilix.Redline.Properties.Resources.home1;
      this._btnAddToHome.Name = "buttonAddToHome";
      this._tips.SetToolTip(this._btnAddToHome, resources.GetString("buttonAddToHome.ToolTip"));
      this._btnAddToHome.UseVisualStyleBackColor = true;
      this._btnAddToHome.Click += new System.EventHandler(this._btnAddToHome_Click);
      //
      // _btnFavoriteDelete
      //
      resources.ApplyResources(this._btnFavoriteDelete, "buttonFavoriteDelete");
      this._btnFavoriteDelete.Image = global::Mirilix.Redline.Properties.Resources.trash1;
      this._btnFavoriteDelete.Name = "buttonFavoriteDelete";
      this._tips.SetToolTip(this._btnFavoriteDelete, resources.GetString("buttonFavoriteDelete.ToolTip"));
      this._btnFavoriteDelete.UseVisualStyleBackColor = true;
      this._btnFavoriteDelete.Click += new System.EventHandler(this._btnFavoriteDelete_Click);
      //
      // _btnFavoriteDown
      //
      resources.ApplyResources(this._btnFavoriteDown, "buttonFavoriteDown");
      this._btnFavoriteDown.Image = global::Mirilix.Redline.Properties.Resources.arrowDown1;
      this._btnFavoriteDown.Name = "buttonFavoriteDown";
      this._tips.SetToolTip(this._btnFavoriteDown, resources.GetString("buttonFavoriteDown.ToolTip"));
      this._btnFavoriteDown.UseVisualStyleBackColor = true;
      this._btnFavoriteDown.Click += new System.EventHandler(this._btnFavoriteDown_Click);
      //
      // _btnFavoriteUp
      //
      resources.ApplyResources(this._btnFavoriteUp, "buttonFavoriteUp");
      this._btnFavoriteUp.Image = global::Mirilix.Redline.Properties.Resources.arrowUp1;
      this._btnFavoriteUp.Name = "buttonFavoriteUp";
      this._tips.SetToolTip(this._btnFavoriteUp, resources.GetString("buttonFavoriteUp.ToolTip"));
      this._btnFavoriteUp.UseVisualStyleBackColor = true;
      this._btnFavoriteUp.Click += new System.EventHandler(this._btnFavoriteUp_Click);
      //
      // _lvFavorites
      //
      this._lvFavorites.AllowDrop = true;
      resources.ApplyResources(this._lvFavorites, "listViewFavorites");
      this._lvFavorites.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colFavoriteHeader});
      this._lvFavorites.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._lvFavorites.HideSelection = false;
      this._lvFavorites.MultiSelect = false;
      this._lvFavorites.Name = "listViewFavorites";
      this._lvFavorites.ShowItemToolTips = true;
      this._lvFavorites.SmallImageList = this.imageListFavIcons;
      this._lvFavorites.UseCompatibleStateImageBehavior = false;
      this._lvFavorites.View = System.Windows.Forms.View.Details;
      this._lvFavorites.SelectedIndexChanged += new System.EventHandler(this._lvFavorites_SelectedIndexChanged);
      this._lvFavorites.DoubleClick += new System.EventHandler(this._lvFavorites_DoubleClick);
      this._lvFavorites.DragDrop += new System.Windows.Forms.DragEventHandler(this._lvFavorites_DragDrop);
      this._lvFavorites.DragEnter += new System.Windows.Forms.DragEventHandler(this._lvFavorites_DragEnter);
      this._lvFavorites.KeyDown += new System.Windows.Forms.KeyEventHandler(this._lvFavorites_KeyDown);
      this._lvFavorites.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this._lvFavorites_ItemDrag);
      //
      // _colFavoriteHeader
      //
      resources.ApplyResources(this._colFavoriteHeader, "columnHeaderFavorites");
      //
      // imageListFavIcons
      //
      this.imageListFavIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.imageListFavIcons, "imageListFavIcons");
      this.imageListFavIcons.TransparentColor = System.Drawing.Color.Transparent;
      //
      // _gbHomePages
      //
      this._gbHomePages.Controls.Add(this._lblHomeHelp);
      this._gbHomePages.Controls.Add(this._btnHomeRemove);
      this._gbHomePages.Controls.Add(this._btnHomeDown);
      this._gbHomePages.Controls.Add(this._btnHomeUp);
      this._gbHomePages.Controls.Add(this._lvHomePages);
      resources.ApplyResources(this._gbHomePages, "groupBoxHomePages");
      this._gbHomePages.Name = "groupBoxHomePages";
      this._gbHomePages.TabStop = false;
      //
      // _lblHomeHelp
      //
      resources.ApplyResources(this._lblHomeHelp, "labelHomeHelp");
      this._lblHomeHelp.Name = "labelHomeHelp";
      //
      // _btnHomeRemove
      //
      resources.ApplyResources(this._btnHomeRemove, "buttonHomeRemove");
      this._btnHomeRemove.Image = global::Mirilix.Redline.Properties.Resources.trash1;
      this._btnHomeRemove.Name = "buttonHomeRemove";
      this._tips.SetToolTip(this._btnHomeRemove, resources.GetString("buttonHomeRemove.ToolTip"));
      this._btnHomeRemove.UseVisualStyleBackColor = true;
      this._btnHomeRemove.Click += new System.EventHandler(this._btnHomeRemove_Click);
      //
      // _btnHomeDown
      //
      resources.ApplyResources(this._btnHomeDown, "buttonHomeDown");
      this._btnHomeDown.Image = global::Mirilix.Redline.Properties.Resources.arrowDown1;
      this._btnHomeDown.Name = "buttonHomeDown";
      this._tips.SetToolTip(this._btnHomeDown, resources.GetString("buttonHomeDown.ToolTip"));
      this._btnHomeDown.UseVisualStyleBackColor = true;
      this._btnHomeDown.Click += new System.EventHandler(this._btnHomeDown_Click);
      //
      // _btnHomeUp
      //
      resources.ApplyResources(this._btnHomeUp, "buttonHomeUp");
      this._btnHomeUp.Image = global::Mirilix.Redline.Properties.Resources.arrowUp1;
      this._btnHomeUp.Name = "buttonHomeUp";
      this._tips.SetToolTip(this._btnHomeUp, resources.GetString("buttonHomeUp.ToolTip"));
      this._btnHomeUp.UseVisualStyleBackColor = true;
      this._btnHomeUp.Click += new System.EventHandler(this._btnHomeUp_Click);
      //
      // _lvHomePages
      //
      this._lvHomePages.AllowDrop = true;
      this._lvHomePages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colHomePageHeader});
      this._lvHomePages.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      resources.ApplyResources(this._lvHomePages, "listViewHomePages");
      this._lvHomePages.MultiSelect = false;
      this._lvHomePages.Name = "listViewHomePages";
      this._lvHomePages.ShowItemToolTips = true;
      this._lvHomePages.SmallImageList = this.imageListFavIcons;
      this._lvHomePages.UseCompatibleStateImageBehavior = false;
      this._lvHomePages.View = System.Windows.Forms.View.Details;
      this._lvHomePages.SelectedIndexChanged += new System.EventHandler(this._lvHomePages_SelectedIndexChanged);
      this._lvHomePages.DoubleClick += new System.EventHandler(this._lvHomePages_DoubleClick);
      this._lvHomePages.DragDrop += new System.Windows.Forms.DragEventHandler(this._lvHomePages_DragDrop);
      this._lvHomePages.DragEnter += new System.Windows.Forms.DragEventHandler(this._lvHomePages_DragEnter);
      this._lvHomePages.KeyDown += new System.Windows.Forms.KeyEventHandler(this._lvHomePages_KeyDown);
      this._lvHomePages.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this._lvHomePages_ItemDrag);
      //
      // _colHomePageHeader
      //
      resources.ApplyResources(this._colHomePageHeader, "columnHeaderHomePages");
      //
      // _btnImportIE
      //
      resources.ApplyResources(this._btnImportIE, "buttonImportIE");
      this._btnImportIE.Name = "buttonImportIE";
      this._btnImportIE.UseVisualStyleBackColor = true;
      this._btnImportIE.Click += new System.EventHandler(this._btnImportIE_Click);
      //
      // _timer
      //
      this._timer.Interval = 12;
      this._timer.Tick += new System.EventHandler(this._timer_Tick);
      //
      // _btnSave
      //
      resources.ApplyResources(this._btnSave, "buttonSaveStandardFavorites");
      this._btnSave.Name = "buttonSaveStandardFavorites";
      this._btnSave.UseVisualStyleBackColor = true;
      this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
      //
      // _saveFileDialog1
      //
      this._saveFileDialog1.DefaultExt = "xml";
      resources.ApplyResources(this._saveFileDialog1, "saveFileDialogSaveStandard");
      //
      // $this
      //
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this._btnSave);
      this.Controls.Add(this._gbHomePages);
      this.Controls.Add(this._gbWebFavorites);
      this.Controls.Add(this._btnImportIE);
      this.Name = "DialogEditFavorites";
      this.Load += new System.EventHandler(this.DialogEditFavorites_Load);
      this.Controls.SetChildIndex(this._btnImportIE, 0);
      this.Controls.SetChildIndex(this._gbWebFavorites, 0);
      this.Controls.SetChildIndex(this._gbHomePages, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.Controls.SetChildIndex(this._btnSave, 0);
      this._gbWebFavorites.ResumeLayout(false);
      this._gbWebFavorites.PerformLayout();
      this._gbHomePages.ResumeLayout(false);
      this._gbHomePages.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion Designer

    #region Constructors (1)

    /// <summary>Initializes a new instance of the <see cref="DialogEditFavorites" /> class.</summary>
    public DialogEditFavorites(List<ListViewItem> pFavorites, List<ListViewItem> pHomePages, WebFavoritesManager pFavMgr)
    {
      //
      // Required for Windows Form Designer support
      //
      this.InitializeComponent();

      // The caller's items are added as they are, so title and URL edits made here happen on those
      // same ListViewItem objects.
      _lvFavorites.Items.AddRange(pFavorites.ToArray());
      _lvHomePages.Items.AddRange(pHomePages.ToArray());
      _favoriteManager = pFavMgr;
      try
      {
        // Locks the manager's ImageList while enumerating its keys, so code that locks the same
        // object cannot change the set during the copy.
        lock (pFavMgr.GetImageList)
        {
          foreach (string k in pFavMgr.GetImageList.Images.Keys)
          {
            Image img = pFavMgr.GetImageList.Images[k];
            // Adds each image under its original key so that an item's ImageKey resolves to the
            // same icon here.
            imageListFavIcons.Images.Add(k, img);
          }
        }
      }
      catch (Exception ex)
      {
        // A failed icon copy is reported, and the dialog still opens with both lists filled.
        PDFUtil.Report.Err(ex);
      }
    }

    #endregion Constructors

    #region Events (24)

    private void DialogEditFavorites_Load(object sender, EventArgs e)
    {
      // Sizes the single headerless column to 20 pixels less than the list width, so the titles
      // use almost the whole row.
      _colFavoriteHeader.Width = _lvFavorites.Width - 20;
      _colHomePageHeader.Width = _lvHomePages.Width - 20;
      // Button layout and the first enable pass run on Load, once the controls have their final
      // sizes.
      _positionButtons();
      PositionHomeButtons();
    }

    private void _positionButtons()
    {
      // FormsUtil arranges each list's buttons in a vertical stack, in the order given, next to
      // that list.
      FormsUtil.LayoutVerticalButtons(_lvFavorites, false, false, _btnEdit, _btnAddToHome, _btnFavoriteUp, _btnFavoriteDown, _btnFavoriteDelete);
      FormsUtil.LayoutVerticalButtons(_lvHomePages, false, false, _btnHomeUp, _btnHomeDown, _btnHomeRemove);
    }

    /// <summary>
    /// Gets a <see cref="ListView.ListViewItemCollection"/> of all favorites in this tree
    /// </summary>
    public ListView.ListViewItemCollection Favorites { get { return _lvFavorites.Items; } }
    
    /// <summary>
    /// Gets a <see cref="ListView.ListViewItemCollection"/> of all Home Pages in this tree
    /// </summary>
    public ListView.ListViewItemCollection HomePages { get { return _lvHomePages.Items; } }

    private void _lvFavorites_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Selection changes only restart the debounce timer; the button states are set later, on the
      // tick.
      PositionHomeButtons();
    }

    private void _lvHomePages_SelectedIndexChanged(object sender, EventArgs e)
    {
      PositionHomeButtons();
    }
    #region Drag & Drop

    private void _lvFavorites_KeyDown(object sender, KeyEventArgs e)
    {
      // Reuses the delete button's handler, which reads only the selection and ignores its null
      // arguments.
      if (e.KeyCode == Keys.Delete)
        _btnFavoriteDelete_Click(null, null);
    }
    private void _lvHomePages_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
        _btnHomeRemove_Click(null, null);
    }

    /// <summary>
    /// Edits the selected favorite, or adds a new favorite when nothing is selected.
    /// </summary>
    private void _lvFavorites_DoubleClick(object sender, EventArgs e) { addFav(false); }

    private void _lvHomePages_DoubleClick(object sender, EventArgs e) { addFav(true); }

    /// <summary>
    /// The drag carries only a marker string; the drop handlers read the moved item from the source
    /// list's selection.
    /// </summary>
    private void _lvFavorites_ItemDrag(object sender, ItemDragEventArgs e) { _lvFavorites.DoDragDrop("reorderFav", DragDropEffects.Move); }

    private void _lvFavorites_DragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(typeof(System.String)))
      {
        String strSource = e.Data.GetData(typeof(System.String)) as String;

        // Only the two marker strings allow a move; any other string leaves the effect unchanged.
        if (strSource == "reorderFav" || strSource == "reorderHome")
          e.Effect = DragDropEffects.Move;
      }
      else if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        // Only the first file's extension decides whether the cursor shows Link; the drop handler
        // checks each file again.
        string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
        if (string.Equals(Path.GetExtension(paths[0]), ".url", StringComparison.OrdinalIgnoreCase))
          e.Effect = DragDropEffects.Link;
        else
          e.Effect = DragDropEffects.None;
      }
    }

    private void _lvFavorites_DragDrop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
        // Every dropped .url file is parsed and appended to the favorites, and other files are
        // skipped.
        foreach (string p in paths)
          if (string.Equals(Path.GetExtension(p), ".url", StringComparison.OrdinalIgnoreCase))
            addFav(p, false);
      }
      else
      {
        //Retreive the client coordinates of the drop location.
        if (e.Data.GetDataPresent(typeof(System.String)) && e.Data.GetData(typeof(System.String)) as String == "reorderFav")
        {
          // BeginUpdate holds repainting through the remove and insert, and the finally block
          // always ends it, even on the early returns.
          _lvFavorites.BeginUpdate();
          try
          {
            if (_lvFavorites.SelectedItems.Count == 0)
              return;

            Point targetPoint = _lvFavorites.PointToClient(new Point(e.X, e.Y));

            // Retrieve the node at the drop location.
            ListViewItem targetNode = _lvFavorites.GetItemAt(targetPoint.X, targetPoint.Y);
            if (targetNode == null)
            {
              // check if we're below the last item in the list, if so, move us to the bottom of the list
              Point rect = _lvFavorites.Items[_lvFavorites.Items.Count - 1].Position;
              if (targetPoint.Y > rect.Y)
                targetNode = _lvFavorites.Items[_lvFavorites.Items.Count - 1];
              else
                return;
            }
            // Retrieve the node that was dragged.
            int oldLocation = _lvFavorites.SelectedItems[0].Index;
            ListViewItem draggedNode = _lvFavorites.SelectedItems[0];
            // Dropping an item onto itself leaves the order as it is.
            if (draggedNode == targetNode) // nothing to do!
              return;

            // Remove the node from its current location and add it to the node at the drop location.
            _lvFavorites.Items.Remove(draggedNode);
            // The target index is read after the removal, so it already reflects the gap left by
            // the dragged item.
            int newLocation = targetNode.Index;

            int modifyLocAdjust = 0;
            // Example: dragging index 1 onto index 3 leaves the target at 2 after the removal, so
            // it is inserted at 3; dragging index 3 onto index 1 inserts at 1. In both cases the
            // dragged item takes the target's former place.
            if (newLocation >= oldLocation)
              modifyLocAdjust = 1;

            _lvFavorites.Items.Insert(newLocation + modifyLocAdjust, draggedNode);
            _lvFavorites.Items[newLocation + modifyLocAdjust].Selected = true;
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
          finally
          {
            _lvFavorites.EndUpdate();
          }
        }
        else if (e.Data.GetDataPresent(typeof(System.String)) && e.Data.GetData(typeof(System.String)) as String == "reorderHome")
        {
          _lvFavorites.BeginUpdate();
          _lvHomePages.BeginUpdate();
          try
          {
            // Moving a home page into the favorites; the dragged item is the home list's single
            // selection.
            if (_lvHomePages.SelectedItems.Count == 0)
              return;

            Point targetPoint = _lvFavorites.PointToClient(new Point(e.X, e.Y));

            // Retrieve the node at the drop location.
            int addLocAdjust = 0;
            ListViewItem targetNode = _lvFavorites.GetItemAt(targetPoint.X, targetPoint.Y);
            // With an empty favorites list the target stays null and the item is inserted at index
            // 0.
            if (targetNode == null && _lvFavorites.Items.Count > 0)
            {
              // check if we're below the last item in the list, if so, move us to the bottom of the list
              Point rect = _lvFavorites.Items[_lvFavorites.Items.Count - 1].Position;
              if (targetPoint.Y > rect.Y)
              {
                targetNode = _lvFavorites.Items[_lvFavorites.Items.Count - 1];
                // A drop below the last favorite inserts after it, while a drop on a row inserts
                // before that row.
                addLocAdjust = 1;
              }
              else
                return;
            }
            // Retrieve the node that was dragged.
            ListViewItem draggedNode = _lvHomePages.SelectedItems[0];

            // Remove the node from its current location and add it to the node at the drop location.
            _lvHomePages.Items.Remove(draggedNode);
            int newLocation = targetNode == null ? 0 : targetNode.Index + addLocAdjust;

            _lvFavorites.Items.Insert(newLocation, draggedNode);
            _lvFavorites.Items[newLocation].Selected = true;
            // Focus moves to the receiving list so that its new selection is visible and its
            // buttons update.
            _lvFavorites.Focus();
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
          finally
          {
            _lvFavorites.EndUpdate();
            _lvHomePages.EndUpdate();
          }
        }
      }
    }

    private void _lvHomePages_ItemDrag(object sender, ItemDragEventArgs e) { _lvHomePages.DoDragDrop("reorderHome", DragDropEffects.Move); }

    private void _lvHomePages_DragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(typeof(System.String)))
      {
        String strSource = e.Data.GetData(typeof(System.String)) as String;

        if (strSource == "reorderFav" || strSource == "reorderHome")
          e.Effect = DragDropEffects.Move;
      }
      else if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        // Same acceptance rules as the favorites list: marker strings allow Move, and a .url first
        // file allows Link.
        string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
        if (string.Equals(Path.GetExtension(paths[0]), ".url", StringComparison.OrdinalIgnoreCase))
          e.Effect = DragDropEffects.Link;
        else
          e.Effect = DragDropEffects.None;
      }
    }

    private void _lvHomePages_DragDrop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
        // Dropped .url files become new home pages, appended at the end.
        foreach (string p in paths)
          if (string.Equals(Path.GetExtension(p), ".url", StringComparison.OrdinalIgnoreCase))
            addFav(p, true);
      }
      else
      {
        //Retreive the client coordinates of the drop location.
        if (e.Data.GetDataPresent(typeof(System.String)) && e.Data.GetData(typeof(System.String)) as String == "reorderHome")
        {
          // Reordering inside the home list, using the same index steps as the favorites reorder.
          _lvHomePages.BeginUpdate();
          try
          {
            if (_lvHomePages.SelectedItems.Count == 0)
              return;

            Point targetPoint = _lvHomePages.PointToClient(new Point(e.X, e.Y));

            // Retrieve the node at the drop location.
            ListViewItem targetNode = _lvHomePages.GetItemAt(targetPoint.X, targetPoint.Y);
            if (targetNode == null)
            {
              // check if we're below the last item in the list, if so, move us to the bottom of the list
              Point rect = _lvHomePages.Items[_lvHomePages.Items.Count - 1].Position;
              if (targetPoint.Y > rect.Y)
                targetNode = _lvHomePages.Items[_lvHomePages.Items.Count - 1];
              else
                return;
            }
            // Retrieve the node that was dragged.
            int oldLocation = _lvHomePages.SelectedItems[0].Index;
            ListViewItem draggedNode = _lvHomePages.SelectedItems[0];
            if (draggedNode == targetNode) // nothing to do!
              return;

            // Remove the node from its current location and add it to the node at the drop location.
            _lvHomePages.Items.Remove(draggedNode);
            int newLocation = targetNode.Index;

            int modifyLocAdjust = 0;
            // Example: with home pages A, B, C, dragging A onto C leaves C at index 1 after the
            // removal, and the adjustment inserts A at 2, giving B, C, A.
            if (newLocation >= oldLocation)
              modifyLocAdjust = 1;

            _lvHomePages.Items.Insert(newLocation + modifyLocAdjust, draggedNode);
            _lvHomePages.Items[newLocation + modifyLocAdjust].Selected = true;
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
          finally
          {
            _lvHomePages.EndUpdate();
          }
        }
        else if (e.Data.GetDataPresent(typeof(System.String)) && e.Data.GetData(typeof(System.String)) as String == "reorderFav")
        {
          // Moving a favorite into the home pages; both lists change, so both hold their repaint
          // until the finally block.
          _lvFavorites.BeginUpdate();
          _lvHomePages.BeginUpdate();
          try
          {
            if (_lvFavorites.SelectedItems.Count == 0)
              return;

            Point targetPoint = _lvHomePages.PointToClient(new Point(e.X, e.Y));

            // Retrieve the node at the drop location.
            int addLocAdjust = 0;
            ListViewItem targetNode = _lvHomePages.GetItemAt(targetPoint.X, targetPoint.Y);
            if (targetNode == null && _lvHomePages.Items.Count > 0)
            {
              // check if we're below the last item in the list, if so, move us to the bottom of the list
              Point rect = _lvHomePages.Items[_lvHomePages.Items.Count - 1].Position;
              if (targetPoint.Y > rect.Y)
              {
                targetNode = _lvHomePages.Items[_lvHomePages.Items.Count - 1];
                addLocAdjust = 1;
              }
              else
                return;
            }
            // Retrieve the node that was dragged.
            ListViewItem draggedNode = _lvFavorites.SelectedItems[0];

            // Remove the node from its current location and add it to the node at the drop location.
            _lvFavorites.Items.Remove(draggedNode);
            // Null target means the home list was empty, so the item becomes the first home page.
            int newLocation = targetNode == null ? 0 : targetNode.Index + addLocAdjust;

            _lvHomePages.Items.Insert(newLocation, draggedNode);
            _lvHomePages.Items[newLocation].Selected = true;
            _lvHomePages.Focus();
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
          finally
          {
            _lvFavorites.EndUpdate();
            _lvHomePages.EndUpdate();
          }
        }
      }
    }
    #endregion Drag & Drop

    #region Favorites Management
    
    private void _btnEdit_Click(object sender, EventArgs e)
    {
      // The edit button edits the selected favorite, or creates a new one when none is selected.
      addFav(false);
    }

    private void _btnAddToHome_Click(object sender, EventArgs e)
    {
      try
      {
        ListView.SelectedListViewItemCollection selected = _lvFavorites.SelectedItems;
        if (selected.Count > 0)
        {
          ListViewItem fav = _lvFavorites.Items[selected[0].Index];
          // Adds a clone because the favorite stays in its own list and a ListViewItem cannot sit
          // in two lists.
          _lvHomePages.Items.Add((ListViewItem)fav.Clone());
        }
        _lvFavorites.Focus();
        PositionHomeButtons();
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

    private void _btnFavoriteUp_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selected = _lvFavorites.SelectedItems;
      if (selected.Count > 0)
      {
        // MultiSelect is off, so the first selected item is the only one.
        int cur = selected[0].Index;
        if (cur > 0)
        {
          ListViewItem fav = _lvFavorites.Items[cur];
          _lvFavorites.Items.Remove(fav);
          // Removing and reinserting one slot earlier keeps the same item object, with its
          // selection and icon.
          _lvFavorites.Items.Insert(--cur, fav);
        }
      }
      _lvFavorites.Focus();
      PositionHomeButtons();
    }

    private void _btnFavoriteDown_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selected = _lvFavorites.SelectedItems;
      if (selected.Count > 0)
      {
        int cur = selected[0].Index;
        // The last item cannot move down, so the index check is the lower boundary.
        if (cur < _lvFavorites.Items.Count - 1)
        {
          ListViewItem fav = _lvFavorites.Items[cur];
          _lvFavorites.Items.Remove(fav);
          _lvFavorites.Items.Insert(++cur, fav);
        }
      }
      _lvFavorites.Focus();
      PositionHomeButtons();
    }

    private void _btnFavoriteDelete_Click(object sender, EventArgs e)
    {
      try
      {
        if (_lvFavorites.SelectedItems != null && _lvFavorites.SelectedItems.Count > 0)
        {
          int cur = _lvFavorites.SelectedItems[0].Index;
          // Removes by index and then picks a neighbour to select: the item that moved into this
          // slot, or the new last item.
          _lvFavorites.Items.RemoveAt(cur);
          // Example: deleting index 2 of three items leaves two, so the selection moves to index
          // 1; deleting the only item gives -1 and nothing is selected.
          if (cur > (_lvFavorites.Items.Count - 1))
            cur = _lvFavorites.Items.Count - 1;
          if (cur >= 0)
          {
            _lvFavorites.Items[cur].Selected = true;
            _lvFavorites_SelectedIndexChanged(null, null);
          }
        }
        PositionHomeButtons();
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

    private void _btnHomeUp_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selected = _lvHomePages.SelectedItems;
      if (selected.Count > 0)
      {
        int cur = selected[0].Index;
        if (cur > 0)
        {
          ListViewItem fav = _lvHomePages.Items[cur];
          _lvHomePages.Items.Remove(fav);
          _lvHomePages.Items.Insert(--cur, fav);
        }
      }
      _lvHomePages.Focus();
      PositionHomeButtons();
    }

    private void _btnHomeDown_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selected = _lvHomePages.SelectedItems;
      if (selected.Count > 0)
      {
        int cur = selected[0].Index;
        if (cur < _lvHomePages.Items.Count - 1)
        {
          ListViewItem fav = _lvHomePages.Items[cur];
          _lvHomePages.Items.Remove(fav);
          _lvHomePages.Items.Insert(++cur, fav);
        }
      }
      _lvHomePages.Focus();
      PositionHomeButtons();
    }

    private void _btnHomeRemove_Click(object sender, EventArgs e)
    {
      if (_lvHomePages.SelectedItems != null && _lvHomePages.SelectedItems.Count > 0)
      {
        int cur =_lvHomePages.SelectedItems[0].Index;
        // Same neighbour-selection rule as the favorite delete: stay on the slot, or move to the
        // new last item.
        _lvHomePages.Items.RemoveAt(cur);
        if (cur > (_lvHomePages.Items.Count - 1))
          cur = _lvHomePages.Items.Count - 1;
        if (cur >= 0)
        {
          _lvHomePages.Items[cur].Selected = true;
          _lvHomePages_SelectedIndexChanged(null, null);
        }
      }
      PositionHomeButtons();
    }

    private void _btnImportIE_Click(object sender, EventArgs e)
    {
      // Imports the shortcut files into the favorites, then refreshes the buttons once for the
      // whole batch.
      ImportIEFavorites();
      PositionHomeButtons();
    }

    private void _btnSave_Click(object sender, EventArgs e)
    {
      // Passes only the chosen file name to the manager; nothing is saved if the user cancels the
      // file dialog.
      if (_saveFileDialog1.ShowDialog(this) == DialogResult.OK)
        _favoriteManager.SaveStandardFavorites(_saveFileDialog1.FileName);

    }

    #endregion Favorites Management
    #endregion Events

    #region Handlers (3)

    private void buttonOK_Click(object sender, EventArgs e) { }

    #endregion Handlers

    #region GUI Positioning (1)

    /// <summary>
    /// True while SetButtonState runs, so a call made during the update returns at once.
    /// </summary>
    private Boolean _inTimer = false;
    private void PositionHomeButtons()
    {
      // Turning the timer off and on again restarts its interval, so repeated calls push the tick
      // later until changes pause.
      _timer.Enabled = false;
      _timer.Enabled = true;
    }


    private void _timer_Tick(object sender, EventArgs e)
    {
      // Stops the timer first so that each restart yields exactly one tick.
      _timer.Enabled = false;
      SetButtonState();
    }


    private void SetButtonState()
    {
      if (_inTimer)
        return;
      try
      {
        _inTimer = true;
        ListView.SelectedListViewItemCollection selected = _lvFavorites.SelectedItems;
        if (selected.Count > 0)
        {
          _btnAddToHome.Enabled = true;
          _btnFavoriteDelete.Enabled = true;
          // Down is disabled when the selection is already the last row, and up when it is the
          // first.
          _btnFavoriteDown.Enabled = (selected[selected.Count - 1].Index != _lvFavorites.Items.Count - 1);
          _btnFavoriteUp.Enabled = (selected[0].Index != 0);
        }
        else
        {
          _btnAddToHome.Enabled = false;
          _btnFavoriteDelete.Enabled = false;
          _btnFavoriteDown.Enabled = false;
          _btnFavoriteUp.Enabled = false;
        }
        selected = _lvHomePages.SelectedItems;
        if (selected.Count > 0)
        {
          _btnHomeRemove.Enabled = true;
          _btnHomeDown.Enabled = (selected[selected.Count - 1].Index != _lvHomePages.Items.Count - 1);
          _btnHomeUp.Enabled = (selected[0].Index != 0);
        }
        else
        {
          _btnHomeRemove.Enabled = false;
          _btnHomeDown.Enabled = false;
          _btnHomeUp.Enabled = false;
        }

        // New icons are copied only when the manager holds more images than the local list; this
        // assumes keys are only added, never replaced.
        if (_favoriteManager.GetImageList.Images.Count > imageListFavIcons.Images.Count)
        {
          lock (_favoriteManager.GetImageList)
          {
            foreach (string k in _favoriteManager.GetImageList.Images.Keys)
              if (!imageListFavIcons.Images.ContainsKey(k))
              {
                Image img = _favoriteManager.GetImageList.Images[k];
                imageListFavIcons.Images.Add(k, img);
              }
          }
        }
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
      finally
      {
        // Cleared in finally, so an exception during the update does not block later calls.
        _inTimer = false;
      }
    }

    #endregion GUI Positioning

    #region Dialog
    /// <summary>
    /// Opens DialogEditSingleFavorite for the selected item in the chosen list, or empty when there
    /// is no selection.
    /// </summary>
    private void addFav(bool isHome)
    {
      ListView.SelectedListViewItemCollection selected = null;
      Boolean show = true;
      if (isHome)
        selected = _lvHomePages.SelectedItems;
      else
        selected = _lvFavorites.SelectedItems;
      if (selected.Count == 0)
        show = false;

      DialogEditSingleFavorite sdlg = null;
      if (show)
      {
        ListViewItem sel = selected[0];
        // Seeds the editor with the item's title and its URL, which is stored as the tooltip.
        sdlg = new DialogEditSingleFavorite(sel.Text, sel.ToolTipText);
      }
      else
        sdlg = new DialogEditSingleFavorite();

      DialogResult result = sdlg.ShowDialog(this);

      if (result == DialogResult.OK)
      {
        // With a selection, OK updates that item in place; without one, a new item is appended to
        // the chosen list. Cancel changes nothing.
        if (show)
        {
          ListViewItem lvi = selected[0];
          lvi.Text = sdlg.FavTitle;
          lvi.ToolTipText = sdlg.FavUrl;
        }
        else
        {
          ListViewItem lvi = new ListViewItem(sdlg.FavTitle);
          lvi.ToolTipText = sdlg.FavUrl;
          if (isHome)
            _lvHomePages.Items.Add(lvi);
          else
            _lvFavorites.Items.Add(lvi);
        }
      }
      // The editor is disposed whichever result it returned.
      sdlg.Dispose();
    }

    private void ImportIEFavorites()
    {
      try
      {
        // Searches the user's Favorites special folder and all its subfolders for .url shortcut
        // files.
        string p = Environment.GetFolderPath(Fav.Favorites);
        string[] paths = Directory.GetFiles(p, "*.url", SearchOption.AllDirectories);
        // Each file goes through the same parser as a dropped file and is appended to the
        // favorites; files already listed are added again.
        foreach (string path in paths)
          addFav(path, false);
      }
      catch (Exception ex)
      {
        // Any error during the folder search is reported, and nothing is imported.
        PDFUtil.Report.Err(ex);
      }
    }

    private void addFav(string path, bool isHome)
    {
      try
      {
        // Takes the text after "URL=" at the start of a line, up to the first whitespace; a file
        // without such a line gives an empty value and adds nothing.
        Regex myUrlRegex = new Regex("^URL=(?<url>.*?)\\s", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        // Takes the IconFile value up to an optional whitespace character followed by a line
        // break.
        Regex myIconRegex = new Regex("IconFile=(?<icon>.*?)\\s?[\\n\\r]", RegexOptions.IgnoreCase);

        // Read as ISO-8859-1, so every byte maps to one character whatever the file's encoding.
        string text = File.ReadAllText(path, System.Text.Encoding.GetEncoding("iso-8859-1"));
        Match myUrlMatch = myUrlRegex.Match(text);
        string url = myUrlMatch.Groups["url"].Value;
        if (url != "")
        {
          // The file name without its extension becomes the title.
          ListViewItem lvi = new ListViewItem(Path.GetFileNameWithoutExtension(path));
          lvi.ToolTipText = url;
          try
          {
            Match myIconMatch = myIconRegex.Match(text);
            string icon = myIconMatch.Groups["icon"].Value;
            if (icon != "")
            {
              // Only icon files whose extension is in the manager's RecExtension list get an image
              // key.
              if (_favoriteManager.RecExtension.Contains(Path.GetExtension(icon)))
              {
                String icoFn = Path.GetFileName(icon);
                // Every site names its icon favicon.ico, so those paths get a key from GetSafeName
                // instead of the bare file name.
                if (icoFn.ToLower() == "favicon.ico")
                  icoFn = _favoriteManager.GetSafeName(icon);
                lvi.ImageKey = icoFn;
                Boolean addImage = true;
                // Searches both lists for an item already using this key; if one exists, the icon
                // is not loaded again.
                foreach (ListViewItem l in _lvFavorites.Items)
                  if ((l.ImageKey != null) && (l.ImageKey == icoFn))
                  {
                    addImage = false;
                    break;
                  }
                if (addImage)
                {
                  foreach (ListViewItem l in _lvHomePages.Items)
                    if ((l.ImageKey != null) && (l.ImageKey == icoFn))
                    {
                      addImage = false;
                      break;
                    }
                }
                if (addImage)
                {
                  // URLs starting with "http" go to LoadOnlineIcon with the chosen key, and other
                  // values go to LoadLocalIcon. Either way, the image reaches the dialog later
                  // through the SetButtonState copy.
                  if (icon.ToLower().StartsWith("http"))
                    _favoriteManager.LoadOnlineIcon(icon, icoFn);
                  else
                    _favoriteManager.LoadLocalIcon(icon, true);
                }
              }
            }
          }
          catch { }

          if (isHome)
            _lvHomePages.Items.Add(lvi);
          else
            _lvFavorites.Items.Add(lvi);
        }
      }
      catch (Exception ex)
      {
        // An unreadable file is reported and no item is added for it.
        PDFUtil.Report.Err(ex);
      }
    }
    #endregion Dialog

    #endregion Methods
  } // class

} // ns
