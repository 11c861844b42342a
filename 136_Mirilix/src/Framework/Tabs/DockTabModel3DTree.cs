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

    private int   apd     = -1;
    private bool  app        = false;
    private Point apr    = Point.Empty;
    private int   aps    = 0;
    private float apt = 0.25f;
    private Point apu    = Point.Empty;
    private bool  apv        = false;
    private bool  apq         = false;
    private Timer apw;

    private BBVector3 apx;
    private String apy;
    private View3D apz;
    private bool apo;

    private NorraReltripDropDownButton ape;
    private NorraReltripDropDownButton apf;

    private NorraReltripSplitButton apg;
    private ToolStripButton aph;

    private NorraReltripDropDownButton api;
    private NorraReltripDropDownButton apj;
    private NorraReltripDropDownButton apk;
    private NorraReltripSplitButton apl;
    private ToolStripButton apm;

    private ToolStripMenuItem apn;

    private IContainer aqa;
    private CollapsePanel aqb;
    private TLView aqc;
    private ColorUtil.MirilixToolStrip aqd;
    private ToolStripButton aqe;
    private ToolStripButton aqf;
    private ToolStripButton aqg;
    private ToolStripButton aqh;
    private ToolStripButton aqi;
    private ToolStripButton aqj;
    private TLView aqk;
    private ColorUtil.MirilixToolStrip aql;
    private CollapsePanel aqm;
    private CollapsePanel aqn;
    private NumericUpDown aqo;
    private NumericUpDown aqp;
    private NumericUpDown aqq;
    private ComboBox aqr;
    private Label aqs;
    private Label aqt;
    private Label aqu;
    private Label aqv;
    private Button aqw;
    private Label aqx;
    private Label aqy;
    private Label aqz;
    private TextBox ara;
    private CollapsePanel arb;
    private Label ard;
    private NumericUpDown are;
    private NumericUpDown arf;
    private NumericUpDown arg;
    private NumericUpDown arh;
    private NumericUpDown ari;
    private NumericUpDown arj;
    private Label ark;
    private Label arl;
    private Label arm;
    private Label arn;
    private Label aro;
    private Button arp;
    private Label arq;
    private Label arr;
    private Label ars;
    private Label art;
    private Label aru;
    private Label arv;
    private Button arw;
    private Button arx;

    /// <summary>
    /// Returns true if this tab is currently in the middle of loading.
    /// </summary>
    public bool IsLoading { get { return app; } }

    /// <summary>
    /// The tree for the View manager.
    /// </summary>
    public TLView TLViewManageViews { get { return aqc; } }

    /// <summary>
    /// State variable to determine if annotation3d can be edited.
    /// </summary>
    internal bool _mouseDownTL {
      get {
        // This does not track the mouse. It only reports whether UnlockEdit last succeeded.
        return apo;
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
      aps       = 0;
      apt    = 0.25f;
      apd        = -1;

      InitializeComponent();

      apq            = false;
      app           = false;
      apr       = Point.Empty;
      apu       = Point.Empty;
      apo      = false;

      // This shared text box stays hidden until a cell is edited. Enter, Escape or losing focus
      // end the edit through these handlers.
      ara.Visible = false;
      ara.KeyDown += new KeyEventHandler( ᐃ );
      ara.Leave   += new EventHandler( ᐒ );

      aqn.BackColor = SystemColors.Control;
      aqn.Collapsed = true;

      aqd.Renderer                    = ColorUtil.BB_RENDERER_TOOLBAR;
      aqd.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
      aqd.BackColor                   = Color.Transparent;

      aql.Renderer                        = ColorUtil.BB_RENDERER_TOOLBAR;
      aql.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
      aql.BackColor                       = Color.Transparent;

      aqc.GroupStyle           = TLView.GroupStyleEnum.Manual;
      aqc.AllowTreeSelection   = false;
      aqc.ShowHeader           = false;

      // The Views column is created editable, unlike the Model column, so view names can be
      // renamed through ara.
      aqc.AddColumn( new TLColumn( "Views", 200, true, true ) );
      aqc.ActiveColumnIndex    = 0;

      // Wheel, key and selection input on both trees first checks for changed data, so the user
      // never scrolls or selects inside a tree that is out of date.
      aqc.OnBeforeMouseWheel   += new TLView.MouseEventBoolHandler( ᐁ );
      aqc.OnKeyDownExtra       += new KeyEventHandler( ᐁ );
      aqc.OnKeyUpExtra         += new KeyEventHandler( ᐂ );
      aqc.OnVorHScroll         += new TLView.TLHandler( ᐇ );
      aqc.OnColumnResize       += new TLView.TLHandler( ᐇ );
      aqc.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler( ᐂ );
      aqc.MouseDown            += new MouseEventHandler( ᐅ );
      aqc.MouseUp              += new MouseEventHandler( ᐇ );
      aqc.OnSubItemMouseDown   += new TLView.TLSubItemMouseHandler( ᐆ );

      aqm.HeaderPaddingOffset         = 0;
      aqn.HeaderPaddingOffset = 0;

      // This timer starts disabled and only enables when other code switches it on. Its 100 ms
      // interval batches updates instead of running one per event.
      apw          = new Timer();
      apw.Interval = 100;
      apw.Tick    += new EventHandler( ᐑ );
      apw.Enabled  = false;

      aqk.GroupStyle           = TLView.GroupStyleEnum.Manual;
      aqk.AllowTreeSelection   = false;
      aqk.ShowHeader           = false;

      aqk.AddColumn( new TLColumn( "Model", 200, true, false ) );
      aqk.ActiveColumnIndex    = 0;

      aqk.OnBeforeMouseWheel        += new TLView.MouseEventBoolHandler( ᐁ );
      aqk.OnKeyDownExtra            += new KeyEventHandler( ᐁ );
      aqk.OnKeyUpExtra              += new KeyEventHandler( ᐂ );
      aqk.OnSelectedNodesChanged    += new TLView.TLNodeListMethodHandler( ᐁ );
      aqk.OnSubItemCheckBoxCheckChanged +=new TLView.TLSubItemCheckBoxHandler( ᐁ );
      aqk.OnSubItemMouseDown           += new TLView.TLSubItemMouseHandler( ᐁ );

      // Core may be null, for example in the designer. In that case the tab builds its controls
      // but never receives document or annotation events.
      if ( Redline.Core != null ) {
        Redline.Core.OnColorUpdate                      += new DradeZa.Handler( ᐆ );
        Redline.Core.OnAnnotation3DSwitch               += new DradeZa.Handler( ᐅ );
        Redline.Core.OnAnnotation3DUpdateCrossSectionValues += new HandlerCSIDfloat( Documents_OnAnnotation3DUpdateCrossSectionValues );
        // Document, model, view and markup changes all route into the rebuild handlers so the trees
        // are rebuilt from the active scene. Deletions go to their own handler.
        Redline.Core.OnDocumentContextSwitch            += new HandlerDocumentContext( ᐁ );
        Redline.Core.Documents.OnDocRebuild             += new HandlerDocument( ᐁ );
        Redline.Core.Documents.OnAnnotation3DModelLoaded	+= new HandlerAnnotation3DRenderer( ᐁ );
        Redline.Core.Documents.OnAnnotation3DAddView		+= new HandlerAnnotation3DView3D( ᐁ );
        Redline.Core.Documents.OnAnnotation3DUpdateView		+= new HandlerAnnotation3DBool( ᐁ );
        Redline.Core.Documents.OnAnnotation3DMarkupChanged	+= new HandlerAnnotation3DAnnotation( ᐁ );
        Redline.Core.BatchAnnotationManager.OnEndBatch  += new BatchAnnotationManager.AnnotationListHandler( ᐁ );
        Redline.Core.Documents.OnAnnotationAdd          += new HandlerAnnotation( ᐁ );
        Redline.Core.Documents.OnAnnotationDelete       += new HandlerAnnotation( ᐂ );
      }
      
      aqm.HeaderPaddingOffset = 0;
      aqn.HeaderPaddingOffset = 0;
      // The view toolbar is built before the edit buttons below are hidden.
      BuildViewToolbar();

      // Runs the selection handler once with the current, normally empty, selection. This puts the
      // toolbar state in step with the views tree before any user input.
      ᐂ( aqc.SelectedNodes, TLView.ChangeMethodEnum.Unknown );

      // The edit tools stay hidden until UnlockEdit succeeds.
      aqe.Visible = false;
      aqf.Visible = false;
      aqj.Visible = false;
      // The cross-section panel is shown only while the Views panel is expanded.
      aqn.Visible = !aqm.Collapsed;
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
        ᐁ( false );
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
        // depend on the user's culture. If parsing fails, TryParse sets apt to 0.
        // OnResize would then shrink the Views panel to zero height.
        Single.TryParse( xmlNode.FirstChild.Value, NumberStyles.Float, PDFUtil.NFI, out apt );
      }

      xmlNode = pXmlNode.SelectSingleNode( "ViewsCollapsed" );
      bool vCollapsed = false;
      if ( xmlNode != null && !String.IsNullOrEmpty( xmlNode.FirstChild.Value ) ) {
        // If parsing fails, TryParse writes false into vCollapsed, so the Views panel opens
        // expanded.
        Boolean.TryParse( xmlNode.FirstChild.Value, out vCollapsed );
      }
      aqm.Collapsed = vCollapsed;

      xmlNode = pXmlNode.SelectSingleNode( "CrossSectionCollapsed" );
      bool csCollapsed = true;
      if ( xmlNode != null && !String.IsNullOrEmpty( xmlNode.FirstChild.Value ) ) {
        // If parsing fails, TryParse writes false into csCollapsed. A missing element keeps the
        // default of true, so the cross-section panel starts collapsed.
        Boolean.TryParse( xmlNode.FirstChild.Value, out csCollapsed );
      }
      aqn.Collapsed = csCollapsed;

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
      pXmlTextWriter.WriteElementString( "ViewsPercent", apt.ToString( PDFUtil.NFI ) );
      pXmlTextWriter.WriteElementString( "ViewsCollapsed", aqm.Collapsed.ToString() );
      pXmlTextWriter.WriteElementString( "CrossSectionCollapsed", aqn.Collapsed.ToString() );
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
      apo = (pKey ^ 74731092) == 777777777;
      aqe.Visible     = apo;
      aqf.Visible  = apo;
      aqj.Visible   = apo;
    }    

    /// <summary>
    /// The on resize.
    /// </summary>
    /// <param name="e">
    /// The e.
    /// </param>
    protected override void OnResize( EventArgs e ) {
      if ( aqm != null && Height > 0 ) {
        // The Views panel height is a fraction of the whole tab, so it scales with every resize.
        // With the default 0.25 and a tab 800 pixels high, the panel gets 200 pixels. The Height >
        // 0 check skips sizing while the tab is minimised or not yet laid out.
        aqm.SetHeight( (int) (apt * Height) );
      }
      base.OnResize( e );
    }

    

    private ToolStripMenuItem GenerateToolStripMenuItem_Tag3DMode( String pText, System.Drawing.Image pImage, Annotation3D.BB3DNavigateType pTag ) {
      // The navigation mode is carried in Tag. The shared click handler reads it back, so every
      // item built here must keep a BB3DNavigateType tag.
      return new ToolStripMenuItem( pText, pImage, new EventHandler( toolRotateMode_Click ) ) {
        Tag = pTag
      };
    }

    private ToolStripMenuItem GenerateToolStripMenuItem_TagRenderMode( String pText, RenderMode3D.RenderModeEnum pTag ) {
      // All render mode items share one handler that reads the RenderModeEnum from Tag.
      return new ToolStripMenuItem( pText, null, new EventHandler( toolRenderMode_Click ) ) {
        Tag = pTag
      };
    }

    private ToolStripMenuItem GenerateToolStripMenuItem_DisabledTagRenderMode( String pText, RenderMode3D.RenderModeEnum pTag ) {
      // This item is listed but starts disabled. Its tag still lets the shared handler treat it
      // like the others once it is enabled.
      return new ToolStripMenuItem( pText, null, new EventHandler( toolRenderMode_Click ) ) {
        Tag = pTag,
        Enabled = false
      };
    }

    private ToolStripItem GenerateToolStripMenuItem_TagLightSource( String pText, Lighting3D.Lighting3DEnum pTag ) {
      // All lighting items share one handler that reads the Lighting3DEnum from Tag.
      return new ToolStripMenuItem( pText, null, new EventHandler( toolLightMode_Click ) ) {
        Tag = pTag
      };
    }
  }
}
