using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Support.Annotations;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics3D;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Annotations;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.NORTEVEX;

namespace Mirilix.Framework.Tabs {
  /// <summary>
  /// Dock tab showing the 3D model tree and its views.
  /// </summary>
  public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer {

    /// <summary>
    /// The string identifier for this tab type (<see cref="DockTabModel3DTree"/>).
    /// </summary>
    public const string MODELTREE = "3D Model Tree";

    private int   _updateIndex     = -1;
    private bool  _bLoading        = false;
    private Point _mouseDownLoc    = Point.Empty;
    private int   _mouseDownIdx    = 0;
    private float _percentViewport = 0.25f;
    private Point _editStartLoc    = Point.Empty;
    private bool  _editFlag        = false;
    private bool  _sending         = false;
    private Timer _timerUpdate;

    private BBVector3 _axis3D;
    private String _edittedViewName;
    private View3D _edittedView;
    private bool _bUnlockEdit;

    private NorraReltripDropDownButton _defaultDropDown;
    private NorraReltripDropDownButton _orientationDropDown;

    private NorraReltripSplitButton _toolstripSplitButton_UpdateView;
    private ToolStripButton _toolstripButton_AddView;

    private NorraReltripDropDownButton _renderDropDown;
    private NorraReltripDropDownButton _globalOptionsDropDown;
    private NorraReltripDropDownButton _axisLocationDropDown;
    private NorraReltripSplitButton _sls_DeleteAnnots3D;
    private ToolStripButton _deleteViewOnlyButton;

    private ToolStripMenuItem _measurementViewSettingsButton;

    private IContainer components;
    private CollapsePanel _classicCollapsePanel_Model;
    private TLView _tlView_Views;
    private ColorUtil.MirilixToolStrip _norraReltrip_ManageViewsTree;
    private ToolStripButton _tsmi_EditAnnot;
    private ToolStripButton _tsmi_DeleteAnnots;
    private ToolStripButton _toolStripButton_View1;
    private ToolStripButton _toolStripButton_View2;
    private ToolStripButton _toolStripButton_View3;
    private ToolStripButton _tsb_ViewSettings;
    private TLView _tlView_Model;
    private ColorUtil.MirilixToolStrip _norraReltrip_Model3DTree;
    private CollapsePanel _classicCollapsePanel_Views;
    private CollapsePanel _classicCollapsePanel_CrossSection;
    private NumericUpDown _numericUpDown1;
    private NumericUpDown _numericUpDown2;
    private NumericUpDown _numericUpDown3;
    private ComboBox _comboBox1;
    private Label _label1;
    private Label _label2;
    private Label _label3;
    private Label _label4;
    private Button _button1;
    private Label _label5;
    private Label _label6;
    private Label _label7;
    private TextBox _tlTB_NodeName;
    private CollapsePanel _classicCollapsePanel_Settings;
    private Label _label8;
    private NumericUpDown _numericUpDown4;
    private NumericUpDown _numericUpDown5;
    private NumericUpDown _numericUpDown6;
    private NumericUpDown _numericUpDown7;
    private NumericUpDown _numericUpDown8;
    private NumericUpDown _numericUpDown9;
    private Label _label9;
    private Label _label10;
    private Label _label11;
    private Label _label12;
    private Label _label13;
    private Button _button2;
    private Label _label14;
    private Label _label15;
    private Label _label16;
    private Label _label17;
    private Label _label18;
    private Label _label19;
    private Button _button3;
    private Button _button4;

    /// <summary>
    /// Returns true if this tab is currently in the middle of loading.
    /// </summary>
    public bool IsLoading { get { return _bLoading; } }

    /// <summary>
    /// The tree for the View manager.
    /// </summary>
    public TLView TLViewManageViews { get { return _tlView_Views; } }

    /// <summary>
    /// State variable to determine if annotation3d can be edited.
    /// </summary>
    internal bool _mouseDownTL {
      get {
        // This does not track the mouse. It only reports whether UnlockEdit last succeeded.
        return _bUnlockEdit;
      }
    }

    /// <summary>
    /// Returns the current 3d annotation, if it exists.
    /// </summary>
    public Annotation3D Annot3D {
      get {
        DocumentContext dC = Redline.Core.ActiveDocumentContext;
        // Each link in the chain can be null while no document or 3D scene is active. The property
        // then returns null instead of throwing, so callers must check its result.
        if ( dC != null && dC.DocumentCanvas != null && dC.ActiveScene3D != null ) 
          return dC.ActiveScene3D.Annotation3D;
        return null;
      }
    }

    /// <summary>
    /// The default constructor.
    /// </summary>
    public DockTabModel3DTree() {
      _mouseDownIdx       = 0;
      _percentViewport    = 0.25f;
      _updateIndex        = -1;

      InitializeComponent();

      _sending            = false;
      _bLoading           = false;
      _mouseDownLoc       = Point.Empty;
      _editStartLoc       = Point.Empty;
      _bUnlockEdit      = false;

      // This shared text box stays hidden until a cell is edited. Enter, Escape or losing focus
      // end the edit through these handlers.
      _tlTB_NodeName.Visible = false;
      _tlTB_NodeName.KeyDown += new KeyEventHandler( TBox_CellTextBox_KeyDown );
      _tlTB_NodeName.Leave   += new EventHandler( TBox_CellTextBox_Leave );

      _classicCollapsePanel_CrossSection.BackColor = SystemColors.Control;
      _classicCollapsePanel_CrossSection.Collapsed = true;

      _norraReltrip_ManageViewsTree.Renderer                    = ColorUtil.BB_RENDERER_TOOLBAR;
      _norraReltrip_ManageViewsTree.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
      _norraReltrip_ManageViewsTree.BackColor                   = Color.Transparent;

      _norraReltrip_Model3DTree.Renderer                        = ColorUtil.BB_RENDERER_TOOLBAR;
      _norraReltrip_Model3DTree.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
      _norraReltrip_Model3DTree.BackColor                       = Color.Transparent;

      _tlView_Views.GroupStyle           = TLView.GroupStyleEnum.Tree;
      _tlView_Views.AllowTreeSelection   = false;
      _tlView_Views.ShowHeader           = false;

      // The Views column is created editable, unlike the Model column, so view names can be
      // renamed through _tlTB_NodeName.
      _tlView_Views.AddColumn( new TLColumn( "Views", 200, true, true ) );
      _tlView_Views.ActiveColumnIndex    = 0;

      // Wheel, key and selection input on both trees first checks for changed data, so the user
      // never scrolls or selects inside a tree that is out of date.
      _tlView_Views.OnBeforeMouseWheel   += new TLView.MouseEventBoolHandler( CheckForDataChange );
      _tlView_Views.OnKeyDownExtra       += new KeyEventHandler( CheckForDataChange );
      _tlView_Views.OnKeyUpExtra         += new KeyEventHandler( TLView_OnKeyUpExtra );
      _tlView_Views.OnVorHScroll         += new TLView.TLHandler( TLView_OnVorHScroll );
      _tlView_Views.OnColumnResize       += new TLView.TLHandler( TLView_OnVorHScroll );
      _tlView_Views.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler( TLView_OnSelectedNodesChanged );
      _tlView_Views.MouseDown            += new MouseEventHandler( TLView_OnMouseDown );
      _tlView_Views.MouseUp              += new MouseEventHandler( TLView_OnMouseUp );
      _tlView_Views.OnSubItemMouseDown   += new TLView.TLSubItemMouseHandler( TLView_OnSubItemMouseDown );

      _classicCollapsePanel_Views.HeaderPaddingOffset         = 0;
      _classicCollapsePanel_CrossSection.HeaderPaddingOffset = 0;

      // This timer starts disabled and only enables when other code switches it on. Its 100 ms
      // interval batches updates instead of running one per event.
      _timerUpdate          = new Timer();
      _timerUpdate.Interval = 100;
      _timerUpdate.Tick    += new EventHandler( _timerUpdate_Tick );
      _timerUpdate.Enabled  = false;

      _tlView_Model.GroupStyle           = TLView.GroupStyleEnum.Tree;
      _tlView_Model.AllowTreeSelection   = false;
      _tlView_Model.ShowHeader           = false;

      _tlView_Model.AddColumn( new TLColumn( "Model", 200, true, false ) );
      _tlView_Model.ActiveColumnIndex    = 0;

      _tlView_Model.OnBeforeMouseWheel        += new TLView.MouseEventBoolHandler( CheckForDataChange );
      _tlView_Model.OnKeyDownExtra            += new KeyEventHandler( CheckForDataChange );
      _tlView_Model.OnKeyUpExtra              += new KeyEventHandler( TLView_OnKeyUpExtra );
      _tlView_Model.OnSelectedNodesChanged    += new TLView.TLNodeListMethodHandler( CheckForDataChange );
      _tlView_Model.OnSubItemCheckBoxCheckChanged +=new TLView.TLSubItemCheckBoxHandler( CheckForDataChange );
      _tlView_Model.OnSubItemMouseDown           += new TLView.TLSubItemMouseHandler( CheckForDataChange );

      // Core may be null, for example in the designer. In that case the tab builds its controls
      // but never receives document or annotation events.
      if ( Redline.Core != null ) {
        Redline.Core.OnColorUpdate                      += new DradeZa.Handler( Documents_OnColorUpdate );
        Redline.Core.OnAnnotation3DSwitch               += new DradeZa.Handler( Documents_On3DAnnotationSwitch );
        Redline.Core.OnAnnotation3DUpdateCrossSectionValues += new HandlerCSIDfloat( Documents_OnAnnotation3DUpdateCrossSectionValues );
        // Document, model, view and markup changes all route into CheckForDataChange so the trees
        // are rebuilt from the active scene. Deletions go to their own handler.
        Redline.Core.OnDocumentContextSwitch            += new HandlerDocumentContext( CheckForDataChange );
        Redline.Core.Documents.OnDocRebuild             += new HandlerDocument( CheckForDataChange );
        Redline.Core.Documents.OnAnnotation3DModelLoaded	+= new HandlerAnnotation3D( CheckForDataChange );
        Redline.Core.Documents.OnAnnotation3DAddView		+= new HandlerAnnotation3DView3D( CheckForDataChange );
        Redline.Core.Documents.OnAnnotation3DUpdateView		+= new HandlerAnnotation3DBool( CheckForDataChange );
        Redline.Core.Documents.OnAnnotation3DMarkupChanged	+= new HandlerAnnotation3DAnnotation( CheckForDataChange );
        Redline.Core.BatchAnnotationManager.OnEndBatch  += new BatchAnnotationManager.AnnotationListHandler( CheckForDataChange );
        Redline.Core.Documents.OnAnnotationAdd          += new HandlerAnnotation( CheckForDataChange );
        Redline.Core.Documents.OnAnnotationDelete       += new HandlerAnnotation( Documents_OnAnnotationDelete );
      }
      
      _classicCollapsePanel_Views.HeaderPaddingOffset = 0;
      _classicCollapsePanel_CrossSection.HeaderPaddingOffset = 0;

      // Runs the selection handler once with the current, normally empty, selection. This puts the
      // toolbar state in step with the views tree before any user input.
      TLView_OnSelectedNodesChanged( _tlView_Views.GetSelectedNodes() );

      // The edit tools stay hidden until UnlockEdit succeeds.
      _tsmi_EditAnnot.Visible = false;
      _tsmi_DeleteAnnots.Visible = false;
      _tsb_ViewSettings.Visible = false;
      // The cross-section panel is shown only while the Views panel is expanded.
      _classicCollapsePanel_CrossSection.Visible = !_classicCollapsePanel_Views.Collapsed;
      UpdateLights();
      UpdateModelRender();
    }

    /// <summary>
    /// Callback that is called every time a cross section of the corresponding type
    /// has been changed.
    /// </summary>
    /// <param name="pID">
    /// The pID.
    /// </param>
    /// <param name="pPercent">
    /// The p percent.
    /// </param>
    public void Documents_OnAnnotation3DUpdateCrossSectionValues(DradeZa.PDFGraphics3D.Scene.SectionPlane.CrossSectionValueID pID, float pPercent) {
      // Core events can be raised off the UI thread. The update is then posted with BeginInvoke so
      // that SetCrossSectionOffset only touches controls on the thread that owns them, and the
      // caller does not wait for it.
      if ( InvokeRequired )
        BeginInvoke( new HandlerCSIDfloat( SetCrossSectionOffset ), new object[] { pID, pPercent } );
      else SetCrossSectionOffset( pID, pPercent );
    }

    /// <summary>
    /// The initialize.
    /// </summary>
    /// <param name="pKey">
    /// The p key.
    /// </param>
    /// <param name="pText">
    /// The p text.
    /// </param>
    /// <param name="pExtender">
    /// The p extender.
    /// </param>
    public override void Initialize( String pKey, String pText, ADockTabExtender pExtender ) {
      base.Initialize( pKey, pText, pExtender );

      // Without an active document there is nothing to list. The trees are filled later by the
      // document switch event.
      if ( Redline.Core.ActiveDocumentContext != null ) {
        CheckForDataChange( false );
      }
    }

    /// <summary>
    /// The load user settings.
    /// </summary>
    /// <param name="pXmlNode">
    /// The p xml node.
    /// </param>
    public override void LoadUserSettings( XmlNode pXmlNode ) {
      XmlNode xmlNode = pXmlNode.SelectSingleNode( "ViewsPercent" );
      // FirstChild is dereferenced without a check, so an element with no child node throws here.
      // An element holding an empty value is skipped and the default is kept.
      if ( xmlNode != null && !String.IsNullOrEmpty( xmlNode.FirstChild.Value ) ) {
        // The saved percentage is written and read with PDFUtil.NFI, so the number format does not
        // depend on the user's culture. If parsing fails, TryParse sets _percentViewport to 0.
        // OnResize would then shrink the Views panel to zero height.
        Single.TryParse( xmlNode.FirstChild.Value, NumberStyles.Float, PDFUtil.NFI, out _percentViewport );
      }

      xmlNode = pXmlNode.SelectSingleNode( "ViewsCollapsed" );
      bool vCollapsed = false;
      if ( xmlNode != null && !String.IsNullOrEmpty( xmlNode.FirstChild.Value ) ) {
        // If parsing fails, TryParse writes false into vCollapsed, so the Views panel opens
        // expanded.
        Boolean.TryParse( xmlNode.FirstChild.Value, out vCollapsed );
      }
      _classicCollapsePanel_Views.Collapsed = vCollapsed;

      xmlNode = pXmlNode.SelectSingleNode( "CrossSectionCollapsed" );
      bool csCollapsed = true;
      if ( xmlNode != null && !String.IsNullOrEmpty( xmlNode.FirstChild.Value ) ) {
        // If parsing fails, TryParse writes false into csCollapsed. A missing element keeps the
        // default of true, so the cross-section panel starts collapsed.
        Boolean.TryParse( xmlNode.FirstChild.Value, out csCollapsed );
      }
      _classicCollapsePanel_CrossSection.Collapsed = csCollapsed;

      // The tab's own values are read before the base settings. SaveUserSettings writes them in
      // the same order.
      base.LoadUserSettings( pXmlNode );
    }

    /// <summary>
    /// The save user settings.
    /// </summary>
    /// <param name="pXmlTextWriter">
    /// The p xml text writer.
    /// </param>
    public override void SaveUserSettings( XmlTextWriter pXmlTextWriter ) {
      // The element names written here must match the names that LoadUserSettings reads back.
      pXmlTextWriter.WriteElementString( "ViewsPercent", _percentViewport.ToString( PDFUtil.NFI ) );
      pXmlTextWriter.WriteElementString( "ViewsCollapsed", _classicCollapsePanel_Views.Collapsed.ToString() );
      pXmlTextWriter.WriteElementString( "CrossSectionCollapsed", _classicCollapsePanel_CrossSection.Collapsed.ToString() );
      base.SaveUserSettings( pXmlTextWriter );
    }

    /// <summary>
    /// The unlock edit.
    /// </summary>
    /// <param name="pKey">
    /// The p key.
    /// </param>
    public void UnlockEdit( int pKey ) {
      // The edit and delete annotation buttons and the view settings button are shown only when
      // the key passes this check. Any other key hides them again, and the result also drives
      // _mouseDownTL.
      _bUnlockEdit = (pKey ^ 0x474e454) == 777777777;
      _tsmi_EditAnnot.Visible     = _bUnlockEdit;
      _tsmi_DeleteAnnots.Visible  = _bUnlockEdit;
      _tsb_ViewSettings.Visible   = _bUnlockEdit;
    }    

    /// <summary>
    /// The on resize.
    /// </summary>
    /// <param name="e">
    /// The e.
    /// </param>
    protected override void OnResize( EventArgs e ) {
      if ( _classicCollapsePanel_Views != null && Height > 0 ) {
        // The Views panel height is a fraction of the whole tab, so it scales with every resize.
        // With the default 0.25 and a tab 800 pixels high, the panel gets 200 pixels. The Height >
        // 0 check skips sizing while the tab is minimised or not yet laid out.
        _classicCollapsePanel_Views.SetHeight( (int) (_percentViewport * Height) );
      }
      base.OnResize( e );
    }

    

    private ToolStripMenuItem GenerateToolStripMenuItem_Tag3DMode( String pText, System.Drawing.Image pImage, Annotation3D.BB3DNavigateType pTag ) {
      // The navigation mode is carried in Tag. The shared click handler reads it back, so every
      // item built here must keep a BB3DNavigateType tag.
      return new ToolStripMenuItem( pText, pImage, new EventHandler( toolStripMenuItem_SwitchNavigationMode_Click ) ) {
        Tag = pTag
      };
    }

    private ToolStripMenuItem GenerateToolStripMenuItem_TagRenderMode( String pText, RenderMode3D.RenderModeEnum pTag ) {
      // All render mode items share one handler that reads the RenderModeEnum from Tag.
      return new ToolStripMenuItem( pText, null, new EventHandler( toolStripMenuItem_SetAnnotation3DRender ) ) {
        Tag = pTag
      };
    }

    private ToolStripMenuItem GenerateToolStripMenuItem_DisabledTagRenderMode( String pText, RenderMode3D.RenderModeEnum pTag ) {
      // This item is listed but starts disabled. Its tag still lets the shared handler treat it
      // like the others once it is enabled.
      return new ToolStripMenuItem( pText, null, new EventHandler( toolStripMenuItem_SetAnnotation3DRender ) ) {
        Tag = pTag,
        Enabled = false
      };
    }

    private ToolStripItem GenerateToolStripMenuItem_TagLightSource( String pText, Lighting3D.Lighting3DEnum pTag ) {
      // All lighting items share one handler that reads the Lighting3DEnum from Tag.
      return new ToolStripMenuItem( pText, null, new EventHandler( tlsb_LightingMode_button_Click ) ) {
        Tag = pTag
      };
    }
  }
}
