/*
 * A docked tab that shows the active 3D annotation's model tree and its list of views, with
 * toolbars and cross-section panels for working on that annotation. The constructor sets up both
 * trees and their toolbars, wires their mouse, key and selection events, and, when the core
 * exists, subscribes to core and document notifications so the trees follow the active document
 * and annotation. The tab saves and restores the views panel's share of its height and the
 * collapsed state of two panels, and applies that share again on every resize. Cross-section
 * updates that arrive off the UI thread are queued onto it with BeginInvoke.
 */
namespace Mirilix.Framework.Tabs
{
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Event.Arguments;
    using Mirilix.Framework.View;
    using Mirilix.Framework.View.BB3D;
    using Mirilix.Framework.View.DocumentCanvas;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Graphics;
    using DradeZa.PDFGraphics3D;
    using DradeZa.Resources;
    using DradeZa.Util;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.TreeListView;
    using Mirilix.Utilities.Helpers;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Xml;

    public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
    {
        public const string MODELTREE = "3D Model Tree";

        /// <summary>
        /// Starts at -1 in the constructor, before any control is created.
        /// </summary>
        private int m_SelectedIndex;

        private NorraReltripDropDownButton m_DropDownButton1;

        private NorraReltripDropDownButton m_DropDownButton2;

        private NorraReltripSplitButton m_SplitButton1;

        private System.Windows.Forms.ToolStripButton m_ToolButton1;

        private NorraReltripDropDownButton m_DropDownButton3;

        private NorraReltripDropDownButton m_DropDownButton4;

        private NorraReltripDropDownButton m_DropDownButton5;

        private NorraReltripSplitButton m_SplitButton2;

        private System.Windows.Forms.ToolStripButton m_ToolButton2;

        private System.Windows.Forms.ToolStripMenuItem m_MenuItem;

        /// <summary>
        /// Set only by UnlockEdit, and mirrored at once into the visibility of the three edit
        /// buttons, which the constructor hides to start with.
        /// </summary>
        private bool m_EditUnlocked;

        /// <summary>
        /// Exposed read-only through IsLoading; the constructor sets it to false.
        /// </summary>
        private bool m_Loading;

        private bool m_Updating;

        private Point m_MouseDownPoint;

        private int m_ResizeOffset;

        /// <summary>
        /// Fraction of the tab's height given to the views panel, 0.25 by default, read from and
        /// written to the user settings. OnResize turns it into pixels.
        /// </summary>
        private float m_ViewsPercent;

        private Point m_LastMousePoint;

        private bool m_Resizing;

        /// <summary>
        /// A 100 ms Windows Forms timer that the constructor creates disabled, with Timer_Tick as
        /// its handler.
        /// </summary>
        private Timer m_Timer;

        private Mirilix.NORTEVEX.BBVector3 m_Vector;

        private string m_EditText;

        private DradeZa.PDFGraphics3D.View3D m_View3D;

        private System.ComponentModel.IContainer components;

        private CollapsePanel m_ModelPanel;

        private TLView m_ViewsTree;

        private ColorUtil.MirilixToolStrip m_ViewsToolStrip;

        private System.Windows.Forms.ToolStripButton m_EditButton1;

        private System.Windows.Forms.ToolStripButton m_EditButton2;

        private System.Windows.Forms.ToolStripButton m_ViewButton1;

        private System.Windows.Forms.ToolStripButton m_ViewButton2;

        private System.Windows.Forms.ToolStripButton m_ViewButton3;

        private System.Windows.Forms.ToolStripButton m_EditButton3;

        private TLView m_ModelTree;

        private ColorUtil.MirilixToolStrip m_ModelToolStrip;

        private CollapsePanel m_ViewsPanel;

        private CollapsePanel m_CrossSectionPanel;

        private NumericUpDown m_Numeric1;

        private NumericUpDown m_Numeric2;

        private NumericUpDown m_Numeric3;

        private ComboBox m_ComboBox;

        private System.Windows.Forms.Label m_Label1;

        private System.Windows.Forms.Label m_Label2;

        private System.Windows.Forms.Label m_Label3;

        private System.Windows.Forms.Label m_Label4;

        private System.Windows.Forms.Button m_Button1;

        private System.Windows.Forms.Label m_Label5;

        private System.Windows.Forms.Label m_Label6;

        private System.Windows.Forms.Label m_Label7;

        private System.Windows.Forms.TextBox m_RenameTextBox;

        private CollapsePanel m_SectionPanel;

        private System.Windows.Forms.Label m_Label8;

        private NumericUpDown m_Numeric4;

        private NumericUpDown m_Numeric5;

        private NumericUpDown m_Numeric6;

        private NumericUpDown m_Numeric7;

        private NumericUpDown m_Numeric8;

        private NumericUpDown m_Numeric9;

        private System.Windows.Forms.Label m_Label9;

        private System.Windows.Forms.Label m_Label10;

        private System.Windows.Forms.Label m_Label11;

        private System.Windows.Forms.Label m_Label12;

        private System.Windows.Forms.Label m_Label13;

        private System.Windows.Forms.Button m_Button2;

        private System.Windows.Forms.Label m_Label14;

        private System.Windows.Forms.Label m_Label15;

        private System.Windows.Forms.Label m_Label16;

        private System.Windows.Forms.Label m_Label17;

        private System.Windows.Forms.Label m_Label18;

        private System.Windows.Forms.Label m_Label19;

        private System.Windows.Forms.Button m_Button3;

        private System.Windows.Forms.Button m_Button4;

        public bool IsLoading
        {
            get
            {
                return m_Loading;
            }
        }

        public TLView TLViewManageViews
        {
            get
            {
                return m_ViewsTree;
            }
        }

        /// <summary>
        /// Resolved on every read from the core's active document context, so it follows context
        /// switches without being stored. It is null when there is no active context or that
        /// context has no document canvas.
        /// </summary>
        public Annotation3D Annot3D
        {
            get
            {
                DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null && activeDocumentContext.DocumentCanvas != null)
                {
                    return activeDocumentContext.ActiveAnnotation3D;
                }
                return null;
            }
        }

        internal bool IsEditUnlocked
        {
            get
            {
                return m_EditUnlocked;
            }
        }

        /// <summary>
        /// Default values are set first, then InitializeComponent runs before any control field is
        /// used, because every later statement configures or subscribes to those controls.
        /// </summary>
        public DockTabModel3DTree()
        {
            m_ResizeOffset = 0;
            m_ViewsPercent = 0.25f;
            m_SelectedIndex = -1;
            InitializeComponent();
            m_Updating = false;
            m_Loading = false;
            m_MouseDownPoint = Point.Empty;
            m_LastMousePoint = Point.Empty;
            m_Resizing = false;
            // The rename box stays hidden until needed; its key and focus-loss handlers decide
            // when an edit ends.
            m_RenameTextBox.Visible = false;
            m_RenameTextBox.KeyDown += new KeyEventHandler(RenameTextBox_KeyDown);
            m_RenameTextBox.Leave += new EventHandler(RenameTextBox_Leave);
            m_CrossSectionPanel.BackColor = SystemColors.Control;
            m_CrossSectionPanel.Collapsed = true;
            m_ViewsToolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            m_ViewsToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            m_ViewsToolStrip.BackColor = Color.Transparent;
            m_ModelToolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            m_ModelToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            m_ModelToolStrip.BackColor = Color.Transparent;
            // Both trees get the same basic setup: no grouping, no tree selection, no header, and
            // a single 200-pixel column that becomes the active column. The two columns differ
            // only in their last constructor flag.
            m_ViewsTree.GroupStyle = TLView.GroupStyleEnum.None;
            m_ViewsTree.AllowTreeSelection = false;
            m_ViewsTree.ShowHeader = false;
            m_ViewsTree.AddColumn(new TLColumn("Views", 200, true, true));
            m_ViewsTree.ActiveColumnIndex = 0;
            // Both trees share the wheel and key handlers, but each has its own selection and
            // sub-item mouse handlers. Only the views tree reacts to scrolling, column resizing
            // and plain mouse down and up.
            m_ViewsTree.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(Tree_OnBeforeMouseWheel);
            m_ViewsTree.OnKeyDownExtra += new KeyEventHandler(Tree_OnKeyDownExtra);
            m_ViewsTree.OnKeyUpExtra += new KeyEventHandler(Tree_OnKeyUpExtra);
            m_ViewsTree.OnVorHScroll += new TLView.TLHandler(ViewsTree_OnScrollOrResize);
            m_ViewsTree.OnColumnResize += new TLView.TLHandler(ViewsTree_OnScrollOrResize);
            m_ViewsTree.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(ViewsTree_OnSelectedNodesChanged);
            m_ViewsTree.MouseDown += new MouseEventHandler(ViewsTree_MouseDown);
            m_ViewsTree.MouseUp += new MouseEventHandler(ViewsTree_MouseUp);
            m_ViewsTree.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(ViewsTree_OnSubItemMouseDown);
            m_Timer = new Timer();
            m_Timer.Interval = 100;
            m_Timer.Tick += new EventHandler(Timer_Tick);
            m_Timer.Enabled = false;
            m_ModelTree.GroupStyle = TLView.GroupStyleEnum.None;
            m_ModelTree.AllowTreeSelection = false;
            m_ModelTree.ShowHeader = false;
            m_ModelTree.AddColumn(new TLColumn("Model", 200, true, false));
            m_ModelTree.ActiveColumnIndex = 0;
            m_ModelTree.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(Tree_OnBeforeMouseWheel);
            m_ModelTree.OnKeyDownExtra += new KeyEventHandler(Tree_OnKeyDownExtra);
            m_ModelTree.OnKeyUpExtra += new KeyEventHandler(Tree_OnKeyUpExtra);
            m_ModelTree.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(ModelTree_OnSelectedNodesChanged);
            m_ModelTree.OnSubItemCheckBoxCheckChanged += new TLView.TLSubItemCheckBoxHandler(ModelTree_OnSubItemCheckBoxCheckChanged);
            m_ModelTree.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(ModelTree_OnSubItemMouseDown);
            // When Redline.Core is null, none of these subscriptions are made, so the tab gets no
            // notice of document, annotation, color or cross-section changes.
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate+= new Handler(UpdateColors);
                Redline.Core.OnAnnotation3DSwitch+= new HandlerAnnotation3D(Core_OnAnnotation3DSwitch);
                Redline.Core.OnAnnotation3DUpdateCrossSectionValues+= new HandlerCSIDfloat(Documents_OnAnnotation3DUpdateCrossSectionValues);
                Redline.Core.OnDocumentContextSwitch+= new HandlerDocumentContext(Core_OnDocumentContextSwitch);
                // These handlers attach to the document collection rather than to the core itself,
                // so they cover rebuilds, loaded models, added and updated views, markup changes
                // and deleted annotations.
                Redline.Core.Documents.OnDocRebuild+= new HandlerDocument(Documents_OnDocRebuild);
                Redline.Core.Documents.OnAnnotation3DModelLoaded+= new HandlerAnnotation3D(Documents_OnAnnotation3DModelLoaded);
                Redline.Core.Documents.OnAnnotation3DAddView+= new HandlerAnnotation3DView3D(Documents_OnAnnotation3DAddView);
                Redline.Core.Documents.OnAnnotation3DUpdateView+= new HandlerAnnotation3DBool(Documents_OnAnnotation3DUpdateView);
                Redline.Core.Documents.OnAnnotation3DMarkupChanged+= new HandlerAnnotation3DAnnotation(Documents_OnAnnotation3DMarkupChanged);
                Redline.Core.Documents.OnAnnotationDelete+= new HandlerAnnotation(Documents_OnAnnotationDelete);
            }
            m_ViewsPanel.HeaderPaddingOffset = 0;
            m_ModelPanel.HeaderPaddingOffset = 0;
            InitializeToolbars();
            m_EditButton1.Visible = false;
            m_EditButton2.Visible = false;
            m_EditButton3.Visible = false;
            // Sets the section panel's visibility from the cross-section panel's visibility only
            // once, at construction; later changes to either panel are not linked here.
            m_SectionPanel.Visible = !m_CrossSectionPanel.Visible;
            // Colors and button states are refreshed once, after all controls and toolbars exist,
            // so the tab starts out consistent.
            UpdateColors();
            UpdateButtons();
        }

        /// <summary>
        /// This notification can be raised from a thread other than the UI thread. In that case
        /// BeginInvoke queues SetCrossSectionOffset with the same two arguments on the control's
        /// thread and returns at once, so the caller does not wait and the value is applied later.
        /// On the UI thread the offset is applied directly.
        /// </summary>
        public void Documents_OnAnnotation3DUpdateCrossSectionValues(SectionPlane.CrossSectionValueID pID, float pPercent)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerCSIDfloat(SetCrossSectionOffset), new object[]
                {
                    pID,
                    pPercent
                });
                return;
            }
            SetCrossSectionOffset(pID, pPercent);
        }

        /// <summary>
        /// The base initialization runs first. The trees are rebuilt right away only when a
        /// document context is already active; otherwise they stay empty until a later notification
        /// fills them.
        /// </summary>
        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);
            if (Redline.Core.ActiveDocumentContext != null)
            {
                RebuildTrees(false);
            }
        }

        /// <summary>
        /// Each of the three settings is optional and is read only when its element exists with
        /// non-empty text. ViewsCollapsed starts from false and CrossSectionCollapsed from true
        /// before parsing. The views percent uses PDFUtil.NFI, the same number format
        /// SaveUserSettings writes, so a value written under one culture reads back the same under
        /// another.
        /// </summary>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode xmlNode = pXmlNode.SelectSingleNode("ViewsPercent");
            if (xmlNode != null && !string.IsNullOrEmpty(xmlNode.FirstChild.Value))
            {
                float.TryParse(xmlNode.FirstChild.Value, NumberStyles.Float, PDFUtil.NFI, out m_ViewsPercent);
            }
            bool pValue = false;
            xmlNode = pXmlNode.SelectSingleNode("ViewsCollapsed");
            if (xmlNode != null && !string.IsNullOrEmpty(xmlNode.FirstChild.Value))
            {
                bool.TryParse(xmlNode.FirstChild.Value, out pValue);
            }
            m_ViewsPanel.Collapsed = pValue;
            bool pValue2 = true;
            xmlNode = pXmlNode.SelectSingleNode("CrossSectionCollapsed");
            if (xmlNode != null && !string.IsNullOrEmpty(xmlNode.FirstChild.Value))
            {
                bool.TryParse(xmlNode.FirstChild.Value, out pValue2);
            }
            m_CrossSectionPanel.Collapsed = pValue2;
            // The base settings are loaded after the tab's own three values.
            base.LoadUserSettings(pXmlNode);
        }

        /// <summary>
        /// Writes the same three element names that LoadUserSettings looks up, then lets the base
        /// class append its own settings.
        /// </summary>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("ViewsPercent", m_ViewsPercent.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("ViewsCollapsed", m_ViewsPanel.Collapsed.ToString());
            pXmlTextWriter.WriteElementString("CrossSectionCollapsed", m_CrossSectionPanel.Collapsed.ToString());
            base.SaveUserSettings(pXmlTextWriter);
        }

        /// <summary>
        /// Each call works the value out again: the key is XOR-ed with one constant and compared
        /// with another. A non-matching key sets the flag to false and hides the three edit
        /// buttons, even if an earlier call had shown them.
        /// </summary>
        public void UnlockEdit(int pKey)
        {
            m_EditUnlocked = (pKey ^ 74731092) == 777777777;
            m_EditButton1.Visible = m_EditUnlocked;
            m_EditButton2.Visible = m_EditUnlocked;
            m_EditButton3.Visible = m_EditUnlocked;
        }

        /// <summary>
        /// Recomputes the views panel height from the stored fraction on every resize. For example,
        /// 0.25 of a 600-pixel tab gives 150, and 0.25 of 401 gives 100.25, which the cast cuts to
        /// 100. A height of zero is skipped, as is a resize that happens before the views panel
        /// exists.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (m_ViewsPanel != null && Height > 0)
            {
                m_ViewsPanel.SetHeight((int)(m_ViewsPercent * Height));
            }
            base.OnResize(e);
        }

        /// <summary>
        /// The navigate type goes into Tag, so the single NavigateItem_Click handler can tell the
        /// menu items apart.
        /// </summary>
        private ToolStripMenuItem CreateNavigateItem(string pText, Image pImage, Annotation3D.BB3DNavigateType pType)
        {
            return new ToolStripMenuItem(pText, pImage, NavigateItem_Click)
            {
                Tag = pType
            };
        }

        /// <summary>
        /// Like CreateNavigateItem, but the render mode goes into Tag for the shared
        /// RenderModeItem_Click handler, and the item has no image.
        /// </summary>
        private ToolStripMenuItem CreateRenderModeItem(string pText, RenderMode3D.RenderModeEnum pRender)
        {
            return new ToolStripMenuItem(pText, null, RenderModeItem_Click)
            {
                Tag = pRender
            };
        }

        /// <summary>
        /// The same as CreateRenderModeItem, except the item starts disabled, so it is shown in the
        /// menu but cannot be clicked until something enables it.
        /// </summary>
        private ToolStripMenuItem CreateDisabledRenderModeItem(string pText, RenderMode3D.RenderModeEnum pRender)
        {
            return new ToolStripMenuItem(pText, null, RenderModeItem_Click)
            {
                Tag = pRender,
                Enabled = false
            };
        }

        /// <summary>
        /// The lighting value goes into Tag for the shared LightingItem_Click handler; the return
        /// type is the base ToolStripItem, although the object built is a menu item.
        /// </summary>
        private System.Windows.Forms.ToolStripItem CreateLightingItem(string pText, Lighting3D.Lighting3DEnum pLighting)
        {
            return new ToolStripMenuItem(pText, null, LightingItem_Click)
            {
                Tag = pLighting
            };
        }
    }
}
