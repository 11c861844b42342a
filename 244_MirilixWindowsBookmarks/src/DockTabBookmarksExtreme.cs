/*
 * Adds a collapsible "structure" panel above the bookmark tree that shows the active bookmark
 * template as a tree of entries. Hovering an entry shows an add button. Clicking that button walks
 * the entry's ancestor chain and finds or creates matching outline items in the active PDF
 * document inside one transaction, mirroring each change in the bookmark tree view. Dynamic
 * entries are first edited in an overlay text box, and their text is kept per document context.
 * Template-manager events refill the template drop-down and rebuild the tree. A drag strip resizes
 * the two panels, and the split fraction and collapsed state round-trip through user-settings XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization.Properties;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Outlines;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu;

using Mirilix.Windows.Bookmarks.Template;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Bookmarks
{
  /// <summary>
  /// Most members assume Initialize has already run: the panels, template view and overlay text box
  /// are created there, and the handlers use them without null checks.
  /// </summary>
  public class DockTabBookmarksExtreme : DockTabBookmarks
  {
    #region Constants

    /// <summary>
    /// Key under which the per-document dynamic text store is kept in the document context;
    /// GetDynamicData reads it and creates it on first use.
    /// </summary>
    private const String DYNAMIC_TEXT_LOOKUP = "StructureDynamicLookup";
    /// <summary>
    /// Element names that SaveUserSettings writes and LoadUserSettings reads back, for the split
    /// fraction and the collapsed state.
    /// </summary>
    private const String KEY_TEMPLATE_PERCENT = "TemplatePercent";
    private const String KEY_TEMPLATE_COLLAPSED = "TemplateCollapsed";

    #endregion

    #region Inner Class

    /// <summary>
    /// Sub-item that draws a template entry's name. While hovered, it also draws an add image in a
    /// square at the row's right end whose side equals the row height, and it tracks whether the
    /// cursor is inside that square.
    /// </summary>
    private class TLSubItemTemplate : TLSubItemTextbox
    {
      /// <summary>
      /// Italic font shared by all instances, built once from the first dynamic item's inherited
      /// font and reused afterwards.
      /// </summary>
      private static Font DYNAMIC_FONT = null;
      private static Image IMAGE = BBTheme.Theme.Images.Add;

      /// <summary>
      /// Hover flag set through MouseEnter and MouseLeave, which the owning tab calls as the cursor
      /// moves between rows.
      /// </summary>
      private Boolean m_bMouseOver;
      private Point m_oMousePoint;
      private Boolean m_bOverButton;
      private BookmarkTemplateChild m_oItem;

      public TLSubItemTemplate(BookmarkTemplateChild pItem) : base(pItem.Name, false)
      {
        m_oItem = pItem;
        m_bMouseOver = false;
        m_oMousePoint = Point.Empty;
        m_bOverButton = false;
      }

      public BookmarkTemplateChild Item
      {
        get { return m_oItem; }
      }

      public void MouseEnter()
      {
        m_bMouseOver = true;
      }

      public void MouseLeave()
      {
        m_bMouseOver = false;
        m_bOverButton = false;
      }

      /// <summary>
      /// Stores the point and recomputes whether it lies inside the image square. Returns true only
      /// when that state flips, so the caller can invalidate just on change.
      /// </summary>
      public bool MouseMove(Point pPoint)
      {
        m_oMousePoint = pPoint;
        Boolean aOverButton = false;
        if ( GetImageRectangle(Rectangle).Contains(m_oMousePoint) )
        {
          aOverButton = true;
        }
        if ( aOverButton != m_bOverButton )
        {
          m_bOverButton = aOverButton;
          return true;
        }
        return false;
      }

      public bool OverButton
      {
        get { return m_bOverButton; }
      }

      /// <summary>
      /// Dynamic-mode items render in the shared italic font; all other modes use the inherited
      /// font.
      /// </summary>
      protected override Font Font
      {
        get
        {
          if ( m_oItem.Mode == BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic )
          {
            if ( DYNAMIC_FONT == null )
            {
              DYNAMIC_FONT = new Font(base.Font, FontStyle.Italic);
            }
            return DYNAMIC_FONT;
          }
          else
          {
            return base.Font;
          }
        }
      }

      /// <summary>
      /// Centres a small-image-sized box inside the square at the right end of pRect. Example:
      /// pRect (0,0,200,20) with a 16x16 image size gives X = 0+200-20+2 = 182 and Y = 2, so the
      /// box is (182,2,16,16).
      /// </summary>
      internal Rectangle GetImageRectangle(Rectangle pRect)
      {
        Size aSize = FormsUtil.ImageScalingSizeSmall;
        return new Rectangle(pRect.X + pRect.Width - pRect.Height + ( ( pRect.Height - aSize.Height ) / 2 ),
                  pRect.Y + ( ( pRect.Height - aSize.Height ) / 2 ), aSize.Width, aSize.Height);
      }

      /// <summary>
      /// The text area is pRect without that right-hand square; (0,0,200,20) becomes (0,0,180,20).
      /// </summary>
      internal Rectangle GetTextRectangle(Rectangle pRect)
      {
        return new Rectangle(pRect.X, pRect.Y, pRect.Width - pRect.Height, pRect.Height);
      }

      /// <summary>
      /// Runs after the row content is painted, and only while hovered. When the cursor is on the
      /// square, it fills the square with a blend of the background and focus colours, then draws
      /// the add image on top.
      /// </summary>
      public override void PostPaint(Graphics g)
      {
        if ( m_bMouseOver )
        {
          Rectangle aRect = Rectangle;
          Rectangle aRectImage = GetImageRectangle(aRect);
          if ( m_bOverButton )
          {
            using ( SolidBrush aBrush = new SolidBrush(
              ExtendedGraphics.CalculateColorBlend(m_oParent.BackColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity) ) )
            {
              g.FillRectangle(aBrush, aRectImage);
            }
          }
          g.DrawImage(IMAGE, aRectImage);
        }
      }

      /// <summary>
      /// While hovered, the text is confined to the text rectangle so it does not run under the add
      /// image.
      /// </summary>
      protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, Boolean pActive,
                              Boolean pWordWrap, Boolean pAllowMultiline, Boolean pPopup)
      {
        if ( m_bMouseOver )
        {
          pRectangle = GetTextRectangle(pRectangle);
        }
        base.DoPaint(g, pRectangle, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);
      }

      /// <summary>
      /// The new instance shares the template item, view, location, width, read-only flag and
      /// column, has no parent, and starts with the constructor's cleared hover state.
      /// </summary>
      public override ATLSubItem Clone()
      {
        TLSubItemTemplate aClone = new TLSubItemTemplate(m_oItem);
        aClone.m_oTLView = m_oTLView;
        aClone.m_oParent = null;
        aClone.m_oLocation = m_oLocation;
        aClone.m_iWidth = m_iWidth;
        aClone.m_bReadOnly = m_bReadOnly;
        aClone.m_oColumn = m_oColumn;
        return aClone;
      }
    }

    #endregion

    #region Data

    private CollapsePanel _collapsePanelTemplates;
    private CollapsePanel _collapsePanelBookmarks;

    private BBTableLayout _templatesLayout;
    private TLView _tlViewTemplate;
    /// <summary>
    /// Template sub-item under the mouse. The mouse handlers set and clear it, and it is reset
    /// before a document closes or switches so no hover is carried across documents.
    /// </summary>
    private TLSubItemTemplate _destMouseNode;

    /// <summary>
    /// Set by RebuildTemplate when the active template fails to load; the templates panel then
    /// paints an error message in place of the hidden tree.
    /// </summary>
    private Boolean _templateError;

    /// <summary>
    /// Share of the tab height given to the templates panel. It defaults to 0.25, is changed by
    /// dragging, and is saved in user settings.
    /// </summary>
    private float _viewsPercent;
    /// <summary>
    /// Last mouse position during a sizer drag, in tab coordinates; MoveOnSizer measures the drag
    /// delta from it.
    /// </summary>
    private Point _sizerLastMousePosition;
    private Boolean _onSizer;

    /// <summary>
    /// True while the drop-down or the active template is being rebuilt; OnClick_TemplateSelected
    /// ignores clicks during that time.
    /// </summary>
    private Boolean _loading;
    /// <summary>
    /// Overlay used to edit a dynamic item's text; its Tag holds the item being edited while it is
    /// visible.
    /// </summary>
    private BBTextBox _textBoxDynamic;
    private NorraReltripMenuItem _tsmiStructure;
    /// <summary>
    /// Template shown in the tree, or null when none is active or the active one is hidden.
    /// </summary>
    private BookmarkTemplate _activeTemplate;

    private NorraReltripMenuItem _hideStructure;

    #endregion

    #region Constructor

    protected internal DockTabBookmarksExtreme()
    {
      _destMouseNode = null;
      _templateError = false;
      _viewsPercent = 0.25f;
      _onSizer = false;
      _sizerLastMousePosition = Point.Empty;
      _loading = false;
    }

    #endregion

    #region Dock Tab Management

    /// <summary>
    /// Builds the layout. The existing bookmark tree moves into a fill-docked bookmarks panel. A
    /// top-docked templates panel, hidden at first, holds a table layout whose second row contains
    /// the template tree. Template-manager and document-context events are hooked here, and the
    /// template drop-down is loaded now or once the application finishes loading.
    /// </summary>
    public override void Initialize(string pKey, string pText)
    {
      base.Initialize(pKey, pText);

      BookmarkTemplateManager aTemplateManager = ModuleBookmarks.Module.TemplateManager;

      // Register for events
      aTemplateManager.OnActiveTemplateChange += TemplateManager_OnActiveTemplateChange;
      aTemplateManager.OnTemplatesUpdate += TemplateManager_OnTemplatesUpdate;
      aTemplateManager.Register();

      this.Resize += new EventHandler(dtb_Resize);

      _collapsePanelBookmarks = new CollapsePanel();
      _collapsePanelBookmarks.Text = Text;
      _collapsePanelBookmarks.Dock = DockStyle.Fill;
      _collapsePanelBookmarks.MouseDown += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseDown);
      _collapsePanelBookmarks.MouseUp += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseUp);
      _collapsePanelBookmarks.MouseMove += new MouseEventHandler(m_oCollapsePanelBookmarks_MouseMove);
      _collapsePanelBookmarks.MouseLeave += new EventHandler(m_oCollapsePanelBookmarks_MouseLeave);
      _collapsePanelBookmarks.DisableCollapse = false;

      ToolStrip.Dock = DockStyle.Top;

      // The bookmark tree is removed from the tab's own controls so it can be re-parented into the
      // bookmarks panel.
      Controls.Remove(this.TLView);

      _collapsePanelBookmarks.Controls.Add(this.TLView);

      _collapsePanelTemplates = new CollapsePanel();
      _collapsePanelTemplates.HeaderPaddingOffset = base.ToolStrip.Height;
      _collapsePanelTemplates.Text = Resources.StrStructure;
      _collapsePanelTemplates.Dock = DockStyle.Top;
      _collapsePanelTemplates.Height = 300;
      _collapsePanelTemplates.Paint += m_oCollapsePanelTemplates_Paint;
      _collapsePanelTemplates.Resize += m_oCollapsePanelTemplates_Resize;

      _templatesLayout = new BBTableLayout();
      // Row 0 sizes to its content and row 1 takes the rest; ResizeDynamicTextBox adds row 0's
      // height when placing the overlay.
      _templatesLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      _templatesLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      _templatesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      _templatesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      _templatesLayout.Dock = DockStyle.Fill;
      _collapsePanelTemplates.Controls.Add(_templatesLayout);

      _collapsePanelTemplates.Hide();

      _hideStructure = new NorraReltripMenuItem(Resources.StrHideStructure);
      // Keeps Hide Structure enabled only while the templates panel is shown.
      _collapsePanelTemplates.VisibleChanged += ( sender, args ) => { _hideStructure.Enabled = _collapsePanelTemplates.Visible; };

      _tlViewTemplate = new TLView();
      _tlViewTemplate.Dock = DockStyle.Fill;
      _tlViewTemplate.GroupStyle = TLView.GroupStyleEnum.Fixed;
      _tlViewTemplate.AllowTreeSelection = false;
      _tlViewTemplate.ShowHeader = false;
      _tlViewTemplate.AddColumn(new TLColumn("Template", 200, true, true));
      _tlViewTemplate.ActiveColumnIndex = 0;
      _tlViewTemplate.WordWrap = false;
      _tlViewTemplate.SortItems = false;
      _tlViewTemplate.PostPaint = true;
      _tlViewTemplate.OnBeforeMouseWheel += TlViewTemplateOnBeforeMouseWheel;
      _tlViewTemplate.OnKeyDownExtra += TlViewTemplateOnKeyDownExtra;
      _tlViewTemplate.OnKeyUpExtra += TlViewTemplateOnKeyUpExtra;
      _tlViewTemplate.MouseMove += TlViewTemplateMouseMove;
      _tlViewTemplate.MouseDown += TlViewTemplateMouseDown;
      _tlViewTemplate.MouseUp += TlViewTemplateMouseUp;
      _tlViewTemplate.MouseLeave += TlViewTemplateMouseLeave;
      _tlViewTemplate.OnColumnResize += ResizeDynamicTextBox;
      _tlViewTemplate.OnVorHScroll += ResizeDynamicTextBox;
      _templatesLayout.Controls.Add(_tlViewTemplate);
      _templatesLayout.SetRow(_tlViewTemplate, 1);
      _templatesLayout.SetColumn(_tlViewTemplate, 0);
      // The tree spans both layout columns so it fills the full width.
      _templatesLayout.SetColumnSpan(_tlViewTemplate, 2);

      Panel oTemplatesBookmarksPanel = new Panel();
      oTemplatesBookmarksPanel.Controls.Add(_collapsePanelBookmarks);
      // The templates panel is added after the bookmarks panel. Under WinForms docking order, its
      // Top dock is laid out first and the Fill panel then takes the remaining space.
      oTemplatesBookmarksPanel.Controls.Add(_collapsePanelTemplates);
      Controls.Add(oTemplatesBookmarksPanel);
      oTemplatesBookmarksPanel.Dock = DockStyle.Fill;

      _textBoxDynamic = new BBTextBox();
      _textBoxDynamic.Visible = false;
      _textBoxDynamic.KeyDown += MOTextBoxDynamicKeyDown;
      _textBoxDynamic.Leave += MOTextBoxDynamicLeave;
      _collapsePanelTemplates.Controls.Add(_textBoxDynamic);
      // Child index 0 puts the text box at the front of the z-order, so it draws over the template
      // tree beneath it.
      _collapsePanelTemplates.Controls.SetChildIndex(_textBoxDynamic, 0);

      Redline.Core.OnBeforeDocumentContextClose += Core_OnBeforeDocumentContextClose;
      Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;

      // If loading has already completed, the drop-down is built now; otherwise building waits for
      // the load-complete event.
      if ( Revu.Application.LoadComplete )
      {
        LoadTemplateDropDown(false);
      }
      else
      {
        Redline.Core.OnRedlineLoadComplete += () => { LoadTemplateDropDown(false); };
      }
    }

    #endregion

    /// <summary>
    /// Adds a Structures submenu to the base tool strip's "bookmarks" drop-down button. The submenu
    /// starts with only the fixed entries and is refilled by LoadTemplateDropDown.
    /// </summary>
    public override NorraReltrip BuildToolStrip()
    {
      NorraReltrip oToolStrip = base.BuildToolStrip();

      _tsmiStructure = new NorraReltripMenuItem(Resources.StrStructures);
      // init structure drop downs
      BuildBookMarksDropDown();

      NorraReltripDropDownButton oBtnStructures = oToolStrip.Items["bookmarks"] as NorraReltripDropDownButton;
      oBtnStructures.DropDownItems.Add(_tsmiStructure);
      return oToolStrip;
    }

    /// <summary>
    /// Appends a separator, Hide Structure and Manage Structures to the structures submenu. Hiding
    /// restores the bookmarks panel header to the tool strip height, undoing the zero height set
    /// when a template is selected.
    /// </summary>
    private void BuildBookMarksDropDown()
    {

      _hideStructure = new NorraReltripMenuItem(Resources.StrHideStructure);
      _hideStructure.Enabled = _collapsePanelTemplates != null && _collapsePanelTemplates.Visible;
      _hideStructure.Click += ( sender, e ) =>
      {
        _collapsePanelTemplates.Hide();
        _collapsePanelBookmarks.HeaderHeight = ToolStrip.Height;
      };


      NorraReltripMenuItem mnuTemplateManage = new NorraReltripMenuItem {
        ToolTipText = Resources.StrManageStructures,
        Text        = Resources.StrManageStructures
      };

      mnuTemplateManage.Click += OnManageBookmarkTemplates;

      _tsmiStructure.DropDown.Items.AddRange(
        new ToolStripItem[] { new NorraReltripSeparator(), _hideStructure, mnuTemplateManage } );
    }

    /// <summary>
    /// Clears the structures submenu, adds one entry per non-hidden template, then re-appends the
    /// fixed entries; with pForceRebuildTemplate it also rebuilds the tree. _loading stays true
    /// throughout and is reset in finally even if a step throws.
    /// </summary>
    private void LoadTemplateDropDown(Boolean pForceRebuildTemplate)
    {
      try
      {
        _loading = true;
        BookmarkTemplate aExistingTemplate = _activeTemplate;

        // Load selected template from preferences
        BookmarkTemplateManager aTemplateManager = ModuleBookmarks.Module.TemplateManager;
        aTemplateManager.GuaranteeDefault();

        _tsmiStructure.DropDown.Items.Clear();
        
        foreach ( BookmarkTemplate bt in aTemplateManager )
        {
          if ( !bt.Hidden )
          {
            NorraReltripMenuItem item = new NorraReltripMenuItem(bt.Title);
            item.ForeColor = BBTheme.Theme.UIForegroundColor;
            item.Tag = bt;
            // The foreach variable is fresh on each iteration, so each entry's handler selects its
            // own template.
            item.Click += ( sender, e ) => OnClick_TemplateSelected(sender, e, bt);
           
            _tsmiStructure.DropDown.Items.Add(item);
          }
        }

        BookmarkTemplate btDefault = aTemplateManager.ActiveTemplate;
        if ( btDefault != null && btDefault.Hidden )
        {
          btDefault = null;
        }

        BuildBookMarksDropDown();
        if ( pForceRebuildTemplate )
        {
          RebuildTemplate();
        }
      }
      finally
      {
        _loading = false;
      }
    }

    /// <summary>
    /// Converts the wheel point from template-view coordinates to tab coordinates through screen
    /// coordinates. Inside the tab it returns true and the template view handles the wheel; outside
    /// it forwards the wheel to the input manager and returns false.
    /// </summary>
    private bool TlViewTemplateOnBeforeMouseWheel(object sender, MouseEventArgs e)
    {
      Point oPoint = _tlViewTemplate.PointToScreen(e.Location);
      oPoint = PointToClient(oPoint);
      if ( ClientRectangle.Contains(oPoint) )
      {
        return true;
      }
      else
      {
        Redline.Core.InputManager.MouseWheel(_tlViewTemplate, e);
        return false;
      }
    }

    public Boolean InterceptMouseWheel
    {
      get { return true; }
    }

    /// <summary>
    /// Routes a wheel event by position. Over the templates panel, it is re-based to the template
    /// view's client coordinates and scrolls that view; anywhere else it scrolls the bookmark tree.
    /// Senders that are not controls are ignored.
    /// </summary>
    public override void OnMouseWheel(object sender, MouseEventArgs e)
    {
      Control aControl = sender as Control;
      if ( aControl != null )
      {
        Point aScreen = aControl.PointToScreen(e.Location);

        Point aPoint = PointToClient(aScreen);

        if ( _collapsePanelTemplates.Bounds.Contains(aPoint) )
        {
          Point aPoint2 = _tlViewTemplate.PointToClient(aScreen);
          e = new MouseEventArgs(e.Button, e.Clicks, aPoint2.X, aPoint2.Y, e.Delta);
          _tlViewTemplate.DoMouseWheel(_tlViewTemplate, e);
        }
        else
        {
          Point aPoint2 = TLView.PointToClient(aScreen);
          e = new MouseEventArgs(e.Button, e.Clicks, aPoint2.X, aPoint2.Y, e.Delta);
          TLView.DoMouseWheel(TLView, e);
        }
      } 
    }

    /// <summary>
    /// Key presses in the template view are forwarded to the shared input manager, as are releases
    /// below.
    /// </summary>
    void TlViewTemplateOnKeyDownExtra(object sender, KeyEventArgs e)
    {
      Redline.Core.InputManager.KeyDown(e);
    }

    void TlViewTemplateOnKeyUpExtra(object sender, KeyEventArgs e)
    {
      Redline.Core.InputManager.KeyUp(e);
    }

    #region Template Management

    /// <summary>
    /// A hidden template is treated as no template. The tree is rebuilt with _loading raised, so
    /// menu clicks during the rebuild are ignored.
    /// </summary>
    private void TemplateManager_OnActiveTemplateChange(BookmarkTemplate pBookmarkTemplate)
    {
      try 
      {
        _loading = true;

        if(pBookmarkTemplate != null && pBookmarkTemplate.Hidden)
        {
          _activeTemplate = null;
        }
        else
        {
          _activeTemplate = pBookmarkTemplate;
        }
        
        RebuildTemplate();
      }
      finally
      {
        _loading = false;
      }      
    }

    /// <summary>
    /// Any change to the template list refills the drop-down and forces a tree rebuild.
    /// </summary>
    private void TemplateManager_OnTemplatesUpdate()
    {
      LoadTemplateDropDown(true);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Clears the hover before the document closes and redraws the tree without the add button.
    /// </summary>
    private void Core_OnBeforeDocumentContextClose(IDocumentContextCore pDocumentContext)
    {
      if ( _destMouseNode != null )
      {
        _destMouseNode.MouseLeave();
        _destMouseNode = null;
        _tlViewTemplate.Invalidate();
      }
    }

    private void Core_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
    {
      if ( _destMouseNode != null )
      {
        _destMouseNode.MouseLeave();
        _destMouseNode = null;
        _tlViewTemplate.Invalidate();
      }
    }

    #endregion

    #region Templates Drawing

    /// <summary>
    /// When loading failed and the panel is expanded, draws the error message in red, centred in
    /// the area below the header. Example: width 200, height 300 and header 20 give the centre
    /// (100, 20 + 280/2) = (100, 160).
    /// </summary>
    private void m_oCollapsePanelTemplates_Paint(object sender, PaintEventArgs e)
    {
      if ( _templateError && !_collapsePanelTemplates.Collapsed )
      {
        Int32 iHeight = _collapsePanelTemplates.HeaderHeight;
        Point aCenter = new Point(_collapsePanelTemplates.Width / 2, iHeight + ( ( _collapsePanelTemplates.Height - iHeight ) / 2 ));
        String aMessage = Resources.StrErrorLoadingStructure;
        Size aSize = TextRenderer.MeasureText(aMessage, _collapsePanelTemplates.Font);
        Rectangle aRect = new Rectangle(aCenter.X - aSize.Width / 2, aCenter.Y - aSize.Height / 2, aSize.Width, aSize.Height);
        TextRenderer.DrawText(e.Graphics, aMessage, _collapsePanelTemplates.Font, aRect, Color.Red);
      }
    }

    /// <summary>
    /// A resize moves that centre, so the message is repainted only when it is being shown.
    /// </summary>
    private void m_oCollapsePanelTemplates_Resize(object sender, EventArgs e)
    {
      if ( _templateError )
      {
        _collapsePanelTemplates.Invalidate();
      }
    }

    #endregion

    #region Template Logic

    /// <summary>
    /// Loads the active template if needed. A false Load result or an exception (which is reported)
    /// marks an error and hides the tree; otherwise the tree shows one top-level node per root
    /// child. The tree is always cleared, collapsed and rebuilt, so with no active template it is
    /// visible but empty.
    /// </summary>
    private void RebuildTemplate()
    {
      _templateError = false;
      BookmarkTemplate aTemplate = _activeTemplate;
      if ( aTemplate != null )
      {
        try
        {
          if ( !aTemplate.Loaded && !aTemplate.Load() )
          {
            aTemplate = null;
            _templateError = true;
          }
        }
        catch ( Exception aException )
        {
          PDFUtil.Report.Err(aException);
          aTemplate = null;
          _templateError = true;
        }
      }
      _tlViewTemplate.ClearManualNodes(false);

      // If there was an error, hide and get out 
      if ( _templateError )
      {
        _tlViewTemplate.Visible = false;
        _collapsePanelTemplates.Invalidate();
      }
      else
      {
        _tlViewTemplate.Visible = true;

        if ( aTemplate != null )
        {
          BookmarkTemplateRoot aRoot = aTemplate.Root;
          foreach ( BookmarkTemplateChild aChild in aRoot )
          {
            TLNode aNew = BuildTemplateNode(aChild);
            _tlViewTemplate.AddManualNode(aNew);
          }
        }
      }

      _tlViewTemplate.CollapseAll();
      _tlViewTemplate.Rebuild(true);
    }

    /// <summary>
    /// Each node wraps a TLSubItemTemplate for its template child and recurses into that child's
    /// children, mirroring the template hierarchy.
    /// </summary>
    private TLNode BuildTemplateNode(BookmarkTemplateChild pChild)
    {
      TLNode aNode = new  TLNode(true, false);
      aNode.AddSubItem(new TLSubItemTemplate(pChild));
      foreach ( BookmarkTemplateChild aChild in pChild )
      {
        TLNode aNew = BuildTemplateNode(aChild);
        aNode.AddChild(aNew);
      }
      return aNode;
    }

    /// <summary>
    /// Store for dynamic text, one per document context. It is created on first use and stored, so
    /// later edits for the same document see the same values.
    /// </summary>
    private BookmarkTemplateDynamicData GetDynamicData(DocumentContext pDocumentContext)
    {
      BookmarkTemplateDynamicData aData = pDocumentContext.GetData(DYNAMIC_TEXT_LOOKUP) as BookmarkTemplateDynamicData;
      if ( aData == null )
      {
        aData = new BookmarkTemplateDynamicData();
        pDocumentContext.SetData(DYNAMIC_TEXT_LOOKUP, aData);
      }
      return aData;
    }

    /// <summary>
    /// Adds the template entry, and any missing ancestors, to the active document's outline.
    /// Returns without change when there is no document context, or when the document does not
    /// allow assembly or remote saving.
    /// </summary>
    private void ApplyTemplateItem(BookmarkTemplateChild pItem)
    {
      DocumentContext aDocumentContext = Redline.Core.ActiveDocumentContext;
      if ( aDocumentContext == null )
      {
        return;
      }

      BookmarkTemplateDynamicData aData = GetDynamicData(aDocumentContext);

      PDF.Document aDocument = aDocumentContext.Document;
      DocSecurityFlags aFlags = aDocument.DocSecurityFlags;
      if ( !aFlags.CanAssembleDocument || !aFlags.CanSaveRemote )
      {
        return;
      }

      // First build a list of the ancestors
      BookmarkTemplateChild aParent = pItem;
      // Pushing from the item upward leaves the topmost ancestor on top, so pops run root-first.
      // The walk stops at the first parent that is not a BookmarkTemplateChild.
      Stack<BookmarkTemplateChild> aAncestors = new Stack<BookmarkTemplateChild>();
      for(; aParent != null; aParent = aParent.Parent as BookmarkTemplateChild )
      {
        aAncestors.Push(aParent);
      }

      try
      {
        // All outline edits happen in one transaction, which the finally block ends even if a step
        // throws.
        aDocument.TransactionStart(Resources.StrAddBookmark, DocTransRebuildEnum.TabAll, null);
        if ( aDocument.DocCatalog.Outline == null )
        {
          aDocument.DocCatalog.CreateOutline();
        }

        TLNode aParentNode = null;
        while ( aAncestors.Count > 0 )
        {
          BookmarkTemplateChild aNext = aAncestors.Pop();

          AAction aAction = null;
          BBColor? aColor = null;
          // Only the last item popped, the clicked entry itself, gets an action for the current
          // view and a colour; ancestors created on the way get neither. A black leaf colour
          // leaves the colour null.
          if ( aAncestors.Count == 0 )
          {
            Page aPage = aDocumentContext.ActivePage;
            aAction = aDocumentContext.GenerateActionForCurrentView();
            // Look at color

            BBColor aTempColor = aNext.BookmarkTemplate.LeafColor.ToBBColor();
            if ( aTempColor.ToArgb() != BBColor.Black.ToArgb() )
            {
              aColor = aTempColor;
            }
          }

          TLNode aCurrentNode = null;
          // At the first level, the search runs over the children of the view's first node, the
          // top-level bookmarks.
          if ( aParentNode == null )
          {
            // Find the node sibling index
            Boolean aFound;
            TLNode aFoundNode = FindInsertionNode(aData, TLView.Nodes[0].Children, aNext, out aFound);

            // An exact title match is reused. For the clicked entry, its action and colour are
            // overwritten so it points at the current view.
            if ( aFound )
            {
              aCurrentNode = aFoundNode;
              if ( aAction != null )
              {
                OutlineItem aOutline = (OutlineItem)aFoundNode.Tag;
                aOutline.Action = aAction;
                aOutline.Color = aColor;
              }
            }
            else
            {
              // A non-matching result is an anchor. A sibling outline item is added from it, and
              // the new view node is inserted at the anchor's index, ahead of it.
              if ( aFoundNode != null )
              {
                OutlineItem aFoundOutline = (OutlineItem)aFoundNode.Tag;
                OutlineItem aItem = aFoundOutline.AddSibling(aData.GetText(aNext), aAction, true);
                aItem.Color = aColor;

                int index = aFoundNode.ChildIndex;
                aCurrentNode = CreateNode(aItem);
                TLView.Nodes[0].InsertChild(index, aCurrentNode);
              }
              else
              {
                // With no anchor, the item is appended to the end of the outline's top level.
                OutlineItem aItem = aDocument.DocCatalog.Outline.AddChild(aData.GetText(aNext), aAction);
                aItem.Color = aColor;
                aCurrentNode = CreateNode(aItem);
                TLView.Nodes[0].AddChild(aCurrentNode);
              }
              // Only this top-level creation path clears the context's "Bookmarks" data entry;
              // creations at deeper levels leave it.
              aDocumentContext.SetData("Bookmarks", (ICloneable)null);
            }
          }
          else
          {
            Boolean aFound;
            TLNode aFoundNode = FindInsertionNode(aData, aParentNode.Children, aNext, out aFound);
            if ( aFound )
            {
              aCurrentNode = aFoundNode;
              if ( aAction != null )
              {
                OutlineItem aOutline = (OutlineItem)aFoundNode.Tag;
                aOutline.Action = aAction;
                aOutline.Color = aColor;
              }
            }
            else
            {
              if ( aFoundNode != null )
              {
                OutlineItem aFoundOutline = (OutlineItem)aFoundNode.Tag;
                OutlineItem aItem = aFoundOutline.AddSibling(aData.GetText(aNext), aAction, true);
                aItem.Color = aColor;
                int index = aFoundNode.ChildIndex;
                aCurrentNode = CreateNode(aItem);
                aParentNode.InsertChild(index, aCurrentNode);
              }
              else
              {
                // At deeper levels, the parent view node's Tag is used as the Outline to add the
                // child under.
                Outline aParentOutline = (Outline)aParentNode.Tag;
                OutlineItem aItem = aParentOutline.AddChild(aData.GetText(aNext), aAction);
                aItem.Color = aColor;
                aCurrentNode = CreateNode(aItem);
                aParentNode.AddChild(aCurrentNode);
              }
            }
          }
          // The found or created node becomes the parent searched at the next level.
          aParentNode = aCurrentNode;
        }

        // Expand tree nodes.
        if ( aParentNode != null )
        {
          // After the loop, aParentNode is the clicked entry's node. It and each ancestor are
          // expanded, then locations are rebuilt and the node is scrolled into view.
          TLNode aCurrentNode = aParentNode;
          while ( aCurrentNode != null )
          {
            // Open bookmarks
            aCurrentNode.SetCollapse(false);
            aCurrentNode = aCurrentNode.Parent;
          }
        }
        TLView.RebuildLocations(true);
        TLView.ForceNodeVisible(aParentNode, true);
      }
      finally
      {
        aDocument.TransactionEnd();
      }

      ClearInactiveDocumentTab(aDocument);

      Redline.Core.RefreshDisplay();
      RefreshDisplay();
    }

    #region Insertion Point Matching Logic

    /// <summary>
    /// A title equal to pItem's text returns that node with pIsMatch true. Otherwise it returns the
    /// node to insert before, or null to append. First, if the text decomposes into prefix, number
    /// and postfix, the start index moves past every node with the same prefix and postfix and a
    /// smaller number. Example: (P,3,S) against nodes (P,1,S), (P,2,S), X gives start 2, so X is
    /// the anchor.
    /// </summary>
    private TLNode FindInsertionNode(BookmarkTemplateDynamicData pData, List<TLNode> pNodes, BookmarkTemplateChild pItem, out Boolean pIsMatch)
    {
      pIsMatch = false;
      ABookmarkTemplateNode aTemplateParent = pItem.Parent;

      // First search for an exact match
      foreach(TLNode aTlNode in pNodes)
      {
        OutlineItem aOutline = (OutlineItem)aTlNode.Tag;
        if(aOutline.Title == pData.GetText(pItem))
        {
          pIsMatch = true;
          return aTlNode;
        }
      }

      // Next try to locate by numbering scheme

      Int32 aStartIndex = 0;
      Boolean aNumberMatch = false;
      String aPrefix;
      String aPostfix;
      Int32 aNumber;
      if ( NumberingUtil.TryDecompose(pData.GetText(pItem), out aPrefix, out aPostfix, out aNumber) )
      {
        for ( int i = aStartIndex; i < pNodes.Count; i++ )
        {
          TLNode aTlNode = pNodes[i];
          OutlineItem aOutline = (OutlineItem)aTlNode.Tag;
          String aOPrefix;
          String aOPostfix;
          Int32 aONumber;
          if ( NumberingUtil.TryDecompose(aOutline.Title, out aOPrefix, out aOPostfix, out aONumber) )
          {
            if ( aOPrefix == aPrefix && aOPostfix == aPostfix && aNumber > aONumber )
            {
              aStartIndex = i + 1;
              aNumberMatch = true;
            }
          }
        }
      }

      // No number matching, try other matching
      if ( !aNumberMatch )
      {
        // Without a numbering match, each template sibling before pItem is searched for from the
        // current start. The start moves past the node found for each one, so the last earlier
        // sibling present decides.
        Int32 iPreIndex = aTemplateParent.IndexOf(pItem);
        // The new item needs to be after siblings that came before it
        for ( int i = 0; i < iPreIndex; i++ )
        {
          BookmarkTemplateChild aPreSibling = (BookmarkTemplateChild)aTemplateParent[i];
          for ( int j = aStartIndex; j < pNodes.Count; j++ )
          {
            TLNode aTlNode = pNodes[j];
            OutlineItem aOutline = (OutlineItem)aTlNode.Tag;
            if ( aOutline.Title == pData.GetText(aPreSibling) )
            {
              aNumberMatch = true;
              aStartIndex = j + 1;
              break;
            }
          }
        }
      
        // Then try to match the siblings that go after it
        if ( !aNumberMatch )
        {
          // This loop walks every template sibling, including the item itself and the ones before
          // it, and moves the start index to the first sibling title found at or after it, so the
          // new item is inserted before that node.
          Int32 iPostCount = aTemplateParent.Count;
          for ( int i = 0; i < iPostCount; i++ )
          {
            BookmarkTemplateChild aPostSibling = (BookmarkTemplateChild)aTemplateParent[i];
            for ( int j = aStartIndex; j < pNodes.Count; j++ )
            {
              TLNode aTlNode = pNodes[j];
              OutlineItem aOutline = (OutlineItem)aTlNode.Tag;
              if ( aOutline.Title == pData.GetText(aPostSibling) )
              {
                aNumberMatch = true;
                aStartIndex = j;
                break;
              }
            }
            if ( aNumberMatch )
            {
              break;
            }
          }
        }
      }

      // A start index at the end of the list, for example after matching the last node, yields
      // null, so the caller appends.
      if ( aNumberMatch && aStartIndex < pNodes.Count )
      {
        return pNodes[aStartIndex];
      }
      else
      {
        return null;
      }
    }

    #endregion

    /// <summary>
    /// Ignored while _loading, so rebuilding the menu cannot re-trigger a selection. Records the
    /// template locally and on the manager, closes the menu, shows the templates panel and sets the
    /// bookmarks header height to zero.
    /// </summary>
    private void OnClick_TemplateSelected(object sender, EventArgs e, BookmarkTemplate bt)
    {
      if ( _loading )
      {
        return;
      }

      _activeTemplate = bt;

      BookmarkTemplateManager aTemplateManager = ModuleBookmarks.Module.TemplateManager;
      aTemplateManager.ActiveTemplate = bt;
      _tsmiStructure.DropDown.Close();
      _collapsePanelTemplates.Show();
      _collapsePanelBookmarks.HeaderHeight = 0;
    }

    private void OnManageBookmarkTemplates(object sender, EventArgs e)
    {
      BookmarkTemplateManager aTemplateManager = ModuleBookmarks.Module.TemplateManager;
      aTemplateManager.ManageTemplates();
    }

    /// <summary>
    /// Hover is tracked only when a document is active and allows assembly and remote saving, so
    /// the add button appears only when ApplyTemplateItem could act.
    /// </summary>
    private void TlViewTemplateMouseMove(object sender, MouseEventArgs e)
    {
      PDF.Document aDocument = Redline.Core.ActiveDocument;
      if ( aDocument == null )
      {
        return;
      }

      DocSecurityFlags aFlags = aDocument.DocSecurityFlags;
      if ( !aFlags.CanAssembleDocument || !aFlags.CanSaveRemote )
      {
        return;
      }

      // While the overlay is open, hover stays pinned to the edited item and only its button state
      // is updated.
      if ( _destMouseNode != null && _textBoxDynamic.Visible )
      {
        if ( _destMouseNode.MouseMove(e.Location) )
        {
          _tlViewTemplate.Invalidate();
        }
        return;
      }

      Boolean aDirty = false;
      TLView.MouseNodePositionEnum aPosition;
      // Moves the hover between items with MouseLeave and MouseEnter, and clears it when the point
      // is outside the view. Repaints only if something changed.
      TLNode aNode = _tlViewTemplate.FindNodeFromPoint(e.Location, out aPosition);
      if ( aPosition != TLView.MouseNodePositionEnum.NotInView )
      {
        TLSubItemTemplate aDestDataNode = aNode.GetSubItem(0) as TLSubItemTemplate;
        if ( _destMouseNode != aDestDataNode )
        {
          aDirty = true;
          // Mouse Leave for old node
          if ( _destMouseNode != null )
          {
            _destMouseNode.MouseLeave();
          }
          _destMouseNode = aDestDataNode;
          if ( _destMouseNode != null )
          {
            _destMouseNode.MouseEnter();
          }
        }

        if ( _destMouseNode != null && _destMouseNode.MouseMove(e.Location) )
        {
          aDirty = true;
        }
      }
      else if ( _destMouseNode != null )
      {
        aDirty = true;
        _destMouseNode.MouseLeave();
        _destMouseNode = null;
      }

      if ( aDirty )
      {
        _tlViewTemplate.Invalidate();
      }
    }

    /// <summary>
    /// While editing, leaving the view keeps the hover on the edited item and updates only its
    /// button state from the cursor; otherwise the hover is cleared.
    /// </summary>
    private void TlViewTemplateMouseLeave(object sender, EventArgs e)
    {

      if ( _destMouseNode != null && _textBoxDynamic.Visible )
      {
        if ( _destMouseNode.MouseMove(_tlViewTemplate.PointToClient(Cursor.Position)) )
        {
          _tlViewTemplate.Invalidate();
        }
        return;
      }

      if ( _destMouseNode != null )
      {
        _destMouseNode.MouseLeave();
        _destMouseNode = null;
        _tlViewTemplate.Invalidate();
      }
    }

    /// <summary>
    /// A left press off the button starts editing; EditDyanmicTextBox ignores entries that are not
    /// dynamic.
    /// </summary>
    private void TlViewTemplateMouseDown(object sender, MouseEventArgs e)
    {
      if ( e.Button == MouseButtons.Left )
      {
        if ( _destMouseNode != null )
        {
          // not on the button, try 
          if ( !_destMouseNode.OverButton )
          {
            EditDyanmicTextBox(_destMouseNode.Item);
          }
        }
      }
    }

    /// <summary>
    /// A left release on the button commits the open edit, which also applies the item; with no
    /// edit open, it applies the item directly.
    /// </summary>
    private void TlViewTemplateMouseUp(object sender, MouseEventArgs e)
    {
      if ( e.Button == MouseButtons.Left )
      {
        if ( _destMouseNode != null )
        {
          if ( _destMouseNode.OverButton )
          {
            if ( _textBoxDynamic.Visible )
            {
              EndDynamicTextBox(true);
            }
            else
            {
              ApplyTemplateItem(_destMouseNode.Item);
            }
          }
        }
      }
    }


    #region Dynamic Edit Manangement

    /// <summary>
    /// Opens the overlay only for a dynamic item while a document context exists. It is pre-filled
    /// with NumberingUtil.Increment of the stored value and the item name, then fully selected and
    /// focused. Returns false without any change otherwise.
    /// </summary>
    private Boolean EditDyanmicTextBox(BookmarkTemplateChild pItem)
    {
      if ( pItem.Mode != BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic )
      {
        return false;
      }

      DocumentContext aDocumentContext = Redline.Core.ActiveDocumentContext;
      if ( aDocumentContext == null )
      {
        return false;
      }

      BookmarkTemplateDynamicData aData = GetDynamicData(aDocumentContext);

      // Configure the text box      
      _textBoxDynamic.Text = NumberingUtil.Increment(aData.GetDynamic(pItem), pItem.Name);
      _textBoxDynamic.Tag = pItem;

      ResizeDynamicTextBox();
      _textBoxDynamic.Visible = true;

      _textBoxDynamic.SelectAll();
      _textBoxDynamic.Focus();

      return true;
    }

    /// <summary>
    /// Hides and clears the box before acting. On commit it stores the text as the item's dynamic
    /// value when a context exists, then applies the item. The hover is cleared in every case.
    /// </summary>
    private void EndDynamicTextBox(Boolean pCommit)
    {
      String aNewValue = _textBoxDynamic.Text;
      BookmarkTemplateChild aItem = _textBoxDynamic.Tag as BookmarkTemplateChild;

      // Configure the text box
      _textBoxDynamic.Visible = false;
      _textBoxDynamic.Text = String.Empty;
      _textBoxDynamic.Tag = null;

      if ( pCommit )
      {
        DocumentContext aDocumentContext = Redline.Core.ActiveDocumentContext;
        if ( aDocumentContext != null )
        {
          BookmarkTemplateDynamicData aData = GetDynamicData(aDocumentContext);
          aData.SetDynamic(aItem, aNewValue);
        }

        // Apply Bookmark
        ApplyTemplateItem(aItem);
      }

      if ( _destMouseNode != null )
      {
        _destMouseNode.MouseLeave();
        _tlViewTemplate.Invalidate();
        _destMouseNode = null;
      }
    }

    /// <summary>
    /// Places the overlay over the hovered item's text area. The item rectangle is relative to the
    /// template view, so Y is offset by the layout's top, row 0's height and the layout's top
    /// margin to reach panel coordinates.
    /// </summary>
    private void ResizeDynamicTextBox()
    {
      // Adjust position to account for differing offsets
      if ( _destMouseNode == null )
      {
        return;
      }

      Rectangle aRect = _destMouseNode.GetTextRectangle(_destMouseNode.Rectangle);
      Point aLocation = _destMouseNode.Location;

      _textBoxDynamic.Location = new Point(aRect.X, aRect.Y + _templatesLayout.Top + _templatesLayout.GetRowHeights()[0] + _templatesLayout.Margin.Top);
      _textBoxDynamic.Width = aRect.Width;
      _textBoxDynamic.Height = aRect.Height;
    }

    /// <summary>
    /// Enter commits, with SuppressKeyPress keeping the key out of the box; Escape cancels.
    /// </summary>
    private void MOTextBoxDynamicKeyDown(object sender, KeyEventArgs e)
    {
      if ( e.KeyCode == Keys.Return )
      {
        e.SuppressKeyPress = true;
        e.Handled = true;
        EndDynamicTextBox(true);
      }
      else if ( e.KeyCode == Keys.Escape )
      {
        EndDynamicTextBox(false);
      }
    }

    /// <summary>
    /// Losing focus cancels the edit unless the cursor is on the hovered item's button, leaving
    /// that button's mouse-up to commit instead.
    /// </summary>
    private void MOTextBoxDynamicLeave(object sender, EventArgs e)
    {
      if ( _destMouseNode != null )
      {
        if ( _destMouseNode.OverButton )
        {
          return;
        }
      }
      EndDynamicTextBox(false);
    }

    #endregion


    #endregion

    #region Drag Resizer

    /// <summary>
    /// Keeps the templates panel at _viewsPercent of the tab height, for example 0.25 × 800 = 200
    /// pixels; a zero height is skipped.
    /// </summary>
    private void dtb_Resize(object sender, EventArgs e)
    {
      if ( _collapsePanelTemplates != null )
      {
        if ( Height > 0 )
        {
          _collapsePanelTemplates.SetHeight((int)(_viewsPercent * Height));
        }
      }
    }

    private void m_oCollapsePanelBookmarks_MouseDown(object sender, MouseEventArgs e)
    {
      // A press within the top 4 pixels of the bookmarks panel starts a sizer drag.
      _onSizer = ( e.Y < 4 );
    }

    private void m_oCollapsePanelBookmarks_MouseUp(object sender, MouseEventArgs e)
    {
      _onSizer = false;
    }

    private void m_oCollapsePanelBookmarks_MouseMove(object sender, MouseEventArgs e)
    {
      if ( e.X < Width )
      {
        // Y is shifted by the panel's Top into tab coordinates, so deltas stay consistent while
        // the panel itself moves during the drag.
        Point aThisPoint = new Point(e.Location.X, _collapsePanelBookmarks.Top + e.Y);

        if ( _onSizer )
        {
          Int32 iMaxHeight = Height - _collapsePanelTemplates.HeaderHeight - _collapsePanelBookmarks.HeaderHeight;  // Offset
          // A rejected move returns before the last position is updated, so the next delta is
          // still measured from the last accepted point.
          if ( !MoveOnSizer(iMaxHeight, _sizerLastMousePosition, aThisPoint) )
          {
            return;
          }
        }
        else if ( e.Location.Y < 4 )
        {
          Cursor = CursorManager.ResizeHorizontalSplitter;
        }
        else
        {
          Cursor = Cursors.Default;
        }
        _sizerLastMousePosition = aThisPoint;
      }
    }

    /// <summary>
    /// Grows the templates panel by the vertical delta, shrinks the bookmarks panel by the same
    /// amount, and recomputes the fraction. Example: 200 pixels in an 800-pixel tab dragged down 40
    /// becomes 240 and a fraction of 0.3. Points at or below pMaxHeight are rejected. Layout is
    /// suspended and resumed in finally.
    /// </summary>
    internal Boolean MoveOnSizer(Int32 pMaxHeight, Point pOldPoint, Point pNewPoint)
    {
      if ( pNewPoint.Y < pMaxHeight )
      {
        Int32 yDiff = pNewPoint.Y - pOldPoint.Y;

        try
        {
          SuspendLayout();
          Int32 iNewHeight = _collapsePanelTemplates.Height + yDiff;
          // Shrinking below the header height collapses the panel and resets the fraction to 0.25.
          // A collapsed panel that is dragged open restarts from the header height before the
          // delta is applied.
          if ( iNewHeight < _collapsePanelTemplates.HeaderHeight )
          {
            _collapsePanelTemplates.Collapsed = true;
            _viewsPercent = 0.25f;
            _collapsePanelTemplates.SetHeight((int)(_viewsPercent * Height));
            return false;
          }
          else if ( _collapsePanelTemplates.Collapsed )
          {
            _collapsePanelTemplates.Collapsed = false;
            _collapsePanelTemplates.SetHeight(_collapsePanelTemplates.HeaderHeight);
          }
          _collapsePanelTemplates.SetHeight(_collapsePanelTemplates.Height + yDiff);
          _collapsePanelBookmarks.SetHeight(_collapsePanelBookmarks.Height - yDiff);

          _viewsPercent = ( (float)_collapsePanelTemplates.Height / (float)Height );

          _collapsePanelBookmarks.Invalidate();

          return true;

        }
        finally
        {
          ResumeLayout();
        }
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Leaving the panel restores the cursor and ends any drag.
    /// </summary>
    private void m_oCollapsePanelBookmarks_MouseLeave(object sender, EventArgs e)
    {
      Cursor = Cursors.Default;
      _onSizer = false;
    }

    #endregion

    /// <summary>
    /// The fraction is parsed with the same number format used for saving. When the element is
    /// present but unparsable, TryParse leaves the fraction at 0. A missing collapsed element
    /// defaults to collapsed, while an unparsable one yields false.
    /// </summary>
    public void LoadUserSettings(XmlNode pXmlNode)
    {
      if(pXmlNode.SelectSingleNode(KEY_TEMPLATE_PERCENT) is XmlElement)
      {
        XmlNode aNode = pXmlNode.SelectSingleNode(KEY_TEMPLATE_PERCENT);
        String aValue = aNode.FirstChild.Value;

        if(!String.IsNullOrEmpty(aValue))
        {
          float.TryParse(aValue, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out _viewsPercent);
        }
      }

      Boolean aCollapsed = true;
      if(pXmlNode.SelectSingleNode(KEY_TEMPLATE_COLLAPSED) is XmlElement)
      {
        XmlNode aNode = pXmlNode.SelectSingleNode(KEY_TEMPLATE_COLLAPSED);
        String aValue = aNode.FirstChild.Value;

        if(!String.IsNullOrEmpty(aValue))
        {
          Boolean.TryParse(aValue, out aCollapsed);
        }
      }

      _collapsePanelTemplates.Collapsed = aCollapsed;
    }

    /// <summary>
    /// Collapsed is written with Boolean.ToString, which Boolean.TryParse reads back; the base
    /// settings are written after these elements.
    /// </summary>
    public override void SaveUserSettings(XmlWriter pXmlTextWriter)
    {
      pXmlTextWriter.WriteElementString(KEY_TEMPLATE_PERCENT, _viewsPercent.ToString(PDFUtil.NFI));
      pXmlTextWriter.WriteElementString(KEY_TEMPLATE_COLLAPSED, _collapsePanelTemplates.Collapsed.ToString());
      base.SaveUserSettings(pXmlTextWriter);
    }
  }
}
