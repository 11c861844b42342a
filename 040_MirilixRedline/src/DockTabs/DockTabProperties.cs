/*
 * Runs the docked properties tab, which shows one property panel for the current selection: a
 * per-type annotation panel, a shared multi-selection panel, the document's file properties or a
 * text-edit panel. Most Redline events, such as selection changes, view refreshes,
 * interaction-mode and unit changes, lead to OnActiveAnnotationsSwitch, which records the
 * selection in m_oCurrentAnnotations and decides which panel is visible. Panels are built lazily
 * on first need, docked to fill the tab and cached, and GetPropertyPanel registers one shape or
 * line panel under several annotation types. SuspendRefresh and ResumeRefresh defer the switching
 * in counted pairs, and the last resume replays the latest selection. Collapse state is carried
 * from panel to panel in shared flags, and SaveUserSettings and LoadUserSettings write it to and
 * read it from XML user settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using DradeZa.Annotations;
using DradeZa;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline;
using Mirilix.Redline.Dock;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using Mirilix.Types.Core.Enums;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.DockTabs
{
    using Redline = Mirilix.Framework.Redline;
    using DockTab = Mirilix.Framework.Dock.DockTab;
    using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
    using IHatchComboContainer = Mirilix.Windows.Tabs.PropertyPanels.Hatch.IHatchComboContainer;
    using ILineStyleComboContainer = Mirilix.Windows.Tabs.PropertyPanels.Line.ILineStyleComboContainer;
    using AnnotationWidgetPropertyPanel = Mirilix.Windows.Tabs.PropertyPanels.AnnotationWidgetPropertyPanel;
    using AnnotationMultiPropertyPanel = Mirilix.Windows.Tabs.PropertyPanels.AnnotationMultiPropertyPanel;
    using AnnotationRedactPropertyPanel = Mirilix.Windows.Redaction.AnnotationRedactPropertyPanel;
    using IShowMessage = Mirilix.Windows.IShowMessage;
    using CollapsePanelCustomColumns = Mirilix.Windows.Tabs.PropertyPanels.UserControls.CollapsePanelCustomColumns;

    public class DockTabProperties : DockTab
    {
        /// <summary>
        /// Designer component container, disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // This dictionary contains the list of all valid property maps
        // They are filtered based on the annotation type
        private Dictionary<String, FilteredPropertyItem> m_oPropertyMaps = new Dictionary<string, FilteredPropertyItem>();

        // This is the list of all property panels
        private List<PropertyPanel> m_oPropertyPanels = new List<PropertyPanel>();

        // List of all annotation property panels, indexed by the type of annotation
        // that it supports
        private Dictionary<Type, AnnotationPropertyPanel> m_oAnnotationPropertyPanels = new Dictionary<Type, AnnotationPropertyPanel>();
        
        // This is the currently active annotation property panel
        private AnnotationPropertyPanel m_oActiveAnnotationPanel = null;

        /// <summary>
        /// Typed references to the panels GetPropertyPanel creates. Each stays null until its
        /// annotation type is first shown, and the shape and line references each serve several
        /// annotation types through the dictionary above.
        /// </summary>
        private AnnotationShapePropertyPanel m_oAnnotationShapePropertyPanel = null;

        private AnnotationImagePropertyPanel m_oAnnotationImagePropertyPanel = null;

        private AnnotationLinePropertyPanel m_oAnnotationLinePropertyPanel = null;

        private AnnotationInkPropertyPanel m_oAnnotationInkPropertyPanel = null;

        private AnnotationFreeTextPropertyPanel m_oAnnotationFreeTextPropertyPanel = null;

        private AnnotationLinkPropertyPanel m_oAnnotationHyperlinkPropertyPanel = null;

        private AnnotationNotePropertyPanel m_oAnnotationNotePropertyPanel = null;

        private AnnotationMeasureCountPropertyPanel m_oAnnotationMeasureCountPropertyPanel = null;

        /// <summary>
        /// Not in m_oAnnotationPropertyPanels; OnActiveAnnotationsSwitch builds it on the first
        /// multi-selection and hides it separately.
        /// </summary>
        private AnnotationMultiPropertyPanel m_oAnnotationMultiPropertyPanel = null;

        private AnnotationRedactPropertyPanel m_oAnnotationRedactPropertyPanel = null;

        private AnnotationStampPropertyPanel m_oAnnotationStampPropertyPanel = null;

        private AnnotationHighlightPropertyPanel m_oAnnotationHighlightPropertyPanel = null;

        private AnnotationUnderlinePropertyPanel m_oAnnotationUnderlinePropertyPanel = null;

        private AnnotationStrikeOutPropertyPanel m_oAnnotationStrikeOutPropertyPanel = null;

        private AnnotationCaretPropertyPanel m_oAnnotationCaretPropertyPanel = null;

        private AnnotationWidgetPropertyPanel m_oAnnotationWidgetPropertyPanel = null;

        private AnnotationFileAttachmentPropertyPanel m_oAnnotationFileAttachmentPropertyPanel = null;

        /// <summary>
        /// Built on first use by the FilePropertyPanel getter; code that must not create it tests
        /// this field instead.
        /// </summary>
        private FilePropertyPanel m_oFilePropertyPanel = null;

        /// <summary>
        /// Built on first use by the EditPropertyPanel getter; stays null until text editing or an
        /// outside caller needs it.
        /// </summary>
        private EditPropertyPanel m_oEditPropertyPanel = null;

        // The custom columns of the active document, shown below the markup panel
        private CollapsePanelCustomColumns m_oCustomColumnsPanel = null;

        /// <summary>
        /// True while at least one SuspendRefresh is unmatched; OnActiveAnnotationsSwitch then
        /// stores the selection but changes no panel.
        /// </summary>
        private bool m_bSuspendRefresh = false;

        /// <summary>
        /// Set by SetRedline; GetPropertyPanel returns null while it is null.
        /// </summary>
        private Redline m_oRedline;

        // Shows the messages of the form field and multi-selection panels
        private IShowMessage m_oMessageManager;

        // The list of current annotations
        private List<Annotation> m_oCurrentAnnotations = null;

        /// <summary>
        /// count the number of suspends to make sure that they are balanced
        /// </summary>
        int mSuspendCount = 0;

        /// <summary>
        /// Collapse flags shared by all annotation panels (the first four) and applied to the file
        /// panel when it is created (the last three); they carry one panel's sections state over to
        /// the next.
        /// </summary>
        bool mCollapseGeneral, mCollapseAppearance, mCollapseLayout, mCollapseOptions, mCollapseFileAttachments, mCollapseFileProperties, mCollapseCustomProperties;

        // Set once the color scheme has been updated, so new panels pick it up
        private bool bColorUpdated = false;

        public DockTabProperties(IShowMessage pMessageManager)
        {
            // Stored before anything else, because the form field and multi-selection panels
            // receive it when they are created.
            m_oMessageManager = pMessageManager;
            InitializeComponent();

            // Defaults for every collapse flag; LoadUserSettings can replace them before any panel
            // is built.
            mCollapseGeneral = false;
            mCollapseAppearance = false;
            mCollapseLayout = false;
            mCollapseOptions = false;
            mCollapseFileAttachments = false;
            mCollapseFileProperties = false;
            mCollapseCustomProperties = false;

            this.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;

            // Events are wired only when a Redline core already exists; otherwise no handler is
            // attached here and panels cannot be built until SetRedline is called.
            if (Redline.Core != null)
            {
                SetRedline(Redline.Core);
                Initialize();
            }
        }

        public new string Key
        {
            // Because this hides the base Key instead of overriding it, code holding a DockTab
            // reference reads the base value rather than "Properties".
            get
            {
                return "Properties";
            }
        }

        private FilePropertyPanel FilePropertyPanel
        {
            get
            {
                // The panel is created once; the saved collapse flags are applied before
                // InitializePropertyPanel so it starts in the stored state, and it is made visible
                // right after InitializePropertyPanel hides it.
                if (m_oFilePropertyPanel == null)
                {
                    this.SuspendLayout();
                    m_oFilePropertyPanel = new FilePropertyPanel();
                    m_oFilePropertyPanel.CollapseFileAttachments = mCollapseFileAttachments;
                    m_oFilePropertyPanel.CollapseFileProperties = mCollapseFileProperties;
                    m_oFilePropertyPanel.CollapseCustomProperties = mCollapseCustomProperties;
                    InitializePropertyPanel(m_oFilePropertyPanel);
                    m_oFilePropertyPanel.Visible = true;
                    m_oFilePropertyPanel.SetRedline(m_oRedline);
                    // A theme change that happened before this panel existed is applied now.
                    if (bColorUpdated)
                    {
                        m_oFilePropertyPanel.OnColorUpdate();
                    }
                    this.ResumeLayout(false);
                }
                return m_oFilePropertyPanel;
            }
        }

        private CollapsePanelCustomColumns CustomColumnsPanel
        {
            get
            {
                // Controls.Add places the section behind any fill panels already added, so it is
                // still docked at the bottom before they fill the rest, even when created after
                // them.
                if (m_oCustomColumnsPanel == null)
                {
                    // The section is docked at the bottom of the tab and shows only while a
                    // markup panel is active and the document has custom columns.
                    m_oCustomColumnsPanel = new CollapsePanelCustomColumns();
                    m_oCustomColumnsPanel.Visible = false;
                    m_oCustomColumnsPanel.Dock = DockStyle.Bottom;
                    this.Controls.Add(m_oCustomColumnsPanel);
                }
                return m_oCustomColumnsPanel;
            }
        }

        #region Dynamic Loading 

        // This function is responsible for returning a valid annotation property panel
        // for the given type
        private AnnotationPropertyPanel GetPropertyPanel(Type oType)
        {
            // Without a Redline no panel is built, so StampPropertyPanel and ShapePropertiesPanel
            // also return null until SetRedline has run.
            if (m_oRedline == null)
            {
                return null;
            }

            // TryGetValue leaves this null on a miss, so a type matched by no branch below makes
            // the method return null; nothing is cached for such a type, and the next call tests
            // the branches again.
            AnnotationPropertyPanel oPropertyPanel;


            // The property panel has already been created, we can just return it
            if (m_oAnnotationPropertyPanels.TryGetValue(oType, out oPropertyPanel))
            {
                // A hit covers every type registered with a shared panel: after one
                // AnnotationCircle has been shown, an AnnotationArc gets the same shape panel with
                // no new instance.
                return oPropertyPanel;
            }

            // Layout stays suspended while a new panel is added to Controls and is resumed and
            // performed once at the end, also when no panel was built.
            this.SuspendLayout();

            // Need to create a new property panel for the given type.
            if (oType == typeof(AnnotationSquare) || oType == typeof(AnnotationCircle) || oType == typeof(AnnotationMeasureDiameter) || oType == typeof(AnnotationArc) || oType == typeof(AnnotationPolygon) || oType == typeof(AnnotationMeasureArea))
            {
                // The one shape panel is registered under all six shape and measurement types
                // together, so this branch runs only once and Add never meets one of these keys
                // twice.
                m_oAnnotationShapePropertyPanel = new AnnotationShapePropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationSquare), m_oAnnotationShapePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationCircle), m_oAnnotationShapePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationMeasureDiameter), m_oAnnotationShapePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationArc), m_oAnnotationShapePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationPolygon), m_oAnnotationShapePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationMeasureArea), m_oAnnotationShapePropertyPanel);
                InitializePropertyPanel(m_oAnnotationShapePropertyPanel);
                oPropertyPanel = m_oAnnotationShapePropertyPanel;
            }
            else if (oType == typeof(AnnotationBBImage))
            {
                m_oAnnotationImagePropertyPanel = new AnnotationImagePropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationBBImage), m_oAnnotationImagePropertyPanel);
                InitializePropertyPanel(m_oAnnotationImagePropertyPanel);
                oPropertyPanel = m_oAnnotationImagePropertyPanel;
            }
            else if (oType == typeof(AnnotationLine) || oType == typeof(AnnotationPolyline) || oType == typeof(AnnotationMeasurePerimeter) || oType == typeof(AnnotationMeasureAngle))
            {
                // Like the shape panel, one line panel serves four types and is registered under
                // all of them in one pass.
                m_oAnnotationLinePropertyPanel = new AnnotationLinePropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationLine), m_oAnnotationLinePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationPolyline), m_oAnnotationLinePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationMeasurePerimeter), m_oAnnotationLinePropertyPanel);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationMeasureAngle), m_oAnnotationLinePropertyPanel);
                InitializePropertyPanel(m_oAnnotationLinePropertyPanel);
                oPropertyPanel = m_oAnnotationLinePropertyPanel;
            }
            else if (oType == typeof(AnnotationInk))
            {
                m_oAnnotationInkPropertyPanel = new AnnotationInkPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationInk), m_oAnnotationInkPropertyPanel);
                InitializePropertyPanel(m_oAnnotationInkPropertyPanel);
                oPropertyPanel = m_oAnnotationInkPropertyPanel;
            }
            else if (oType == typeof(AnnotationFreeText))
            {
                m_oAnnotationFreeTextPropertyPanel = new AnnotationFreeTextPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationFreeText), m_oAnnotationFreeTextPropertyPanel);
                InitializePropertyPanel(m_oAnnotationFreeTextPropertyPanel);
                oPropertyPanel = m_oAnnotationFreeTextPropertyPanel;
            }
            else if( oType == typeof(AnnotationHyperlink))
            {
                m_oAnnotationHyperlinkPropertyPanel = new AnnotationLinkPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationHyperlink), m_oAnnotationHyperlinkPropertyPanel);
                InitializePropertyPanel(m_oAnnotationHyperlinkPropertyPanel);
                oPropertyPanel = m_oAnnotationHyperlinkPropertyPanel;
            }
            else if (oType == typeof(AnnotationText))
            {
                m_oAnnotationNotePropertyPanel = new AnnotationNotePropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationText), m_oAnnotationNotePropertyPanel);
                InitializePropertyPanel(m_oAnnotationNotePropertyPanel);
                oPropertyPanel = m_oAnnotationNotePropertyPanel;
            }
            else if (oType == typeof(AnnotationMeasureCount))
            {
                m_oAnnotationMeasureCountPropertyPanel = new AnnotationMeasureCountPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationMeasureCount), m_oAnnotationMeasureCountPropertyPanel);
                InitializePropertyPanel(m_oAnnotationMeasureCountPropertyPanel);
                oPropertyPanel = m_oAnnotationMeasureCountPropertyPanel;
            }
            else if (oType == typeof(AnnotationRedact))
            {
                m_oAnnotationRedactPropertyPanel = new AnnotationRedactPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationRedact), m_oAnnotationRedactPropertyPanel);
                InitializePropertyPanel(m_oAnnotationRedactPropertyPanel);
                oPropertyPanel = m_oAnnotationRedactPropertyPanel;
            }
            else if (oType == typeof(AnnotationBRXStamp))
            {
                m_oAnnotationStampPropertyPanel = new AnnotationStampPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationBRXStamp), m_oAnnotationStampPropertyPanel);
                InitializePropertyPanel(m_oAnnotationStampPropertyPanel);
                oPropertyPanel = m_oAnnotationStampPropertyPanel;
            }
            else if (oType == typeof(AnnotationHighlight))
            {
                m_oAnnotationHighlightPropertyPanel = new AnnotationHighlightPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationHighlight), m_oAnnotationHighlightPropertyPanel);
                InitializePropertyPanel(m_oAnnotationHighlightPropertyPanel);
                oPropertyPanel = m_oAnnotationHighlightPropertyPanel;
            }
            else if (oType == typeof(AnnotationUnderline))
            {
                m_oAnnotationUnderlinePropertyPanel = new AnnotationUnderlinePropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationUnderline), m_oAnnotationUnderlinePropertyPanel);
                InitializePropertyPanel(m_oAnnotationUnderlinePropertyPanel);
                oPropertyPanel = m_oAnnotationUnderlinePropertyPanel;
            }
            else if (oType == typeof(AnnotationStrikeOut))
            {
                m_oAnnotationStrikeOutPropertyPanel = new AnnotationStrikeOutPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationStrikeOut), m_oAnnotationStrikeOutPropertyPanel);
                InitializePropertyPanel(m_oAnnotationStrikeOutPropertyPanel);
                oPropertyPanel = m_oAnnotationStrikeOutPropertyPanel;
            }
            else if (oType == typeof(AnnotationCaret))
            {
                m_oAnnotationCaretPropertyPanel = new AnnotationCaretPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationCaret), m_oAnnotationCaretPropertyPanel);
                InitializePropertyPanel(m_oAnnotationCaretPropertyPanel);
                oPropertyPanel = m_oAnnotationCaretPropertyPanel;
            }
            else if (oType == typeof(AnnotationWidget))
            {
                // The form field panel receives the message manager passed to the constructor, as
                // does the multi-selection panel.
                m_oAnnotationWidgetPropertyPanel = new AnnotationWidgetPropertyPanel(m_oMessageManager);
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationWidget), m_oAnnotationWidgetPropertyPanel);
                InitializePropertyPanel(m_oAnnotationWidgetPropertyPanel);
                oPropertyPanel = m_oAnnotationWidgetPropertyPanel;
            }
            else if (oType == typeof(AnnotationFileAttachment))
            {
                m_oAnnotationFileAttachmentPropertyPanel = new AnnotationFileAttachmentPropertyPanel();
                m_oAnnotationPropertyPanels.Add(typeof(AnnotationFileAttachment), m_oAnnotationFileAttachmentPropertyPanel);
                InitializePropertyPanel(m_oAnnotationFileAttachmentPropertyPanel);
                oPropertyPanel = m_oAnnotationFileAttachmentPropertyPanel;
            }

            // SetRedline and the theme catch-up run only for a panel built in this call, after
            // InitializePropertyPanel has added it hidden to the tab.
            if (oPropertyPanel != null)
            {
                oPropertyPanel.SetRedline(m_oRedline);
                if (bColorUpdated)
                {
                    oPropertyPanel.OnColorUpdate();
                }
            }
            this.ResumeLayout(false);
            this.PerformLayout();
            return oPropertyPanel;
        }

        private void InitializePropertyPanel(PropertyPanel pPropertyPanel)
        {
            // PostInit runs before the panel is hidden, docked and added. Every panel, including
            // the file, edit and multi-selection panels, comes through here and is recorded in
            // m_oPropertyPanels, the list ResetHatchState and ResetLineState walk.
            pPropertyPanel.PostInit();
            pPropertyPanel.Visible = false;
            pPropertyPanel.Dock = DockStyle.Fill;
            this.Controls.Add(pPropertyPanel);
            // Brought to the front so that it fills the space the custom columns section leaves.
            pPropertyPanel.BringToFront();
            m_oPropertyPanels.Add(pPropertyPanel);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaches the handlers that SetRedline and Initialize attached to the stored Redline
            // and to the preference keg, so those sources stop calling into a disposed tab.
            if (disposing && m_oRedline != null)
            {
                m_oRedline.OnDocumentContextSwitch -= Redline_OnDocumentTabSwitch;
                m_oRedline.OnBeforeDocumentContextClose -= Redline_OnBeforeDocumentTabClose;
                m_oRedline.OnAnnotationsSwitch -= Redline_OnActiveAnnotationsSwitch;
                m_oRedline.OnViewRefresh -= Redline_OnViewTabSwitch;
                m_oRedline.OnDocumentPropertiesUpdate -= Redline_OnDocumentPropertiesUpdate;
                m_oRedline.OnDocumentCustomColumnsUpdated -= Redline_OnDocumentCustomColumnsUpdated;
                m_oRedline.Documents.OnDocClosed -= Documents_OnDocClosed;
                m_oRedline.InputManager.OnAfterInteractionModeSwitch -= Redline_OnInteractionModeSwitch;
                m_oRedline.OnSuspendRefresh -= Redline_OnSuspendRefresh;
                m_oRedline.OnResumeRefresh -= Redline_OnResumeRefresh;
                APreferences.Keg.OnUnitsChanged -= PreferenceKeg_OnUnitsChanged;
                m_oRedline.OnColorUpdate -= Redline_OnColorUpdate;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabProperties));
            this.SuspendLayout();
            // 
            // DockTabProperties
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.Name = "DockTabProperties";
            this.Load += new System.EventHandler(this.DockTabProperties_Load);
            this.ResumeLayout(false);

        }

        #endregion


        /// <summary>
        /// Returns the stamp property panel, useful for handling stamp settings results that 
        /// should not trigger an annotation's appearance update
        /// </summary>
        public AnnotationStampPropertyPanel StampPropertyPanel
        {
            get
            {
                // Building it through GetPropertyPanel also registers it for AnnotationBRXStamp,
                // so a later stamp selection reuses this instance; with no Redline set the getter
                // returns null.
                if(m_oAnnotationStampPropertyPanel == null)
                    GetPropertyPanel(typeof(AnnotationBRXStamp));

                return m_oAnnotationStampPropertyPanel;
            }
        }

        /// <summary>
        /// Returns the shape property panel, useful for handling shape settings results that 
        /// should not trigger an annotation's appearance update
        /// </summary>
        public AnnotationShapePropertyPanel ShapePropertiesPanel
        {
            get
            {
                // Any of the six shape types would build the same shared panel; AnnotationPolygon
                // serves only as the key for it.
                if (m_oAnnotationShapePropertyPanel == null)
                    GetPropertyPanel(typeof(AnnotationPolygon));
                return m_oAnnotationShapePropertyPanel;
            }
        }

        /// <summary>
        /// Returns the form field property panel once a form field has been shown, else null
        /// </summary>
        public AnnotationWidgetPropertyPanel GetWidgetPropertyPanel()
        {
            return m_oAnnotationWidgetPropertyPanel;
        }

        /// <summary>
        /// Returns the Edit property panel, useful for handling text editing events
        /// </summary>
        public EditPropertyPanel EditPropertyPanel
        {
            get
            {
                if (m_oEditPropertyPanel == null)
                {
                    // Unlike the file panel getter, this leaves layout unsuspended and the new
                    // panel hidden; OnActiveAnnotationsSwitch shows it during the EditText
                    // interaction.
                    m_oEditPropertyPanel = new EditPropertyPanel();
                    InitializePropertyPanel(m_oEditPropertyPanel);
                    m_oEditPropertyPanel.SetRedline(m_oRedline);
                    if (bColorUpdated)
                    {
                        m_oEditPropertyPanel.OnColorUpdate();
                    }

                }
                return m_oEditPropertyPanel;
            }
        }


        #region DockTab Members

        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Right; }
        }

        public Keys KeyboardShortcut
        {
            get
            {
                return Keys.P | Keys.Alt;
            }
        }

        private void Initialize()
        {
            // These two handlers are attached only here, and Initialize runs only from the
            // constructor, so a tab wired later through SetRedline alone does not react to
            // document switches or closes.
            m_oRedline.OnDocumentContextSwitch += new HandlerDocumentContext(Redline_OnDocumentTabSwitch);
            m_oRedline.OnBeforeDocumentContextClose += new HandlerDocumentContext(Redline_OnBeforeDocumentTabClose);
        }

        public void SetRedline(Redline pRedline)
        {
            // Each call attaches another set of handlers, and Dispose detaches one set from the
            // Redline stored here, so one call per tab keeps them balanced.
            m_oRedline = pRedline;
            m_oRedline.PreferenceManager.Register("FileProperties", this, false);
            m_oRedline.OnAnnotationsSwitch += new HandlerAnnotationList(Redline_OnActiveAnnotationsSwitch);
            m_oRedline.OnViewRefresh += new Mirilix.Framework.HandlerDocumentView(Redline_OnViewTabSwitch);
            m_oRedline.OnDocumentPropertiesUpdate += new DradeZa.Handler(Redline_OnDocumentPropertiesUpdate);
            m_oRedline.OnDocumentCustomColumnsUpdated += new DradeZa.HandlerDocument(Redline_OnDocumentCustomColumnsUpdated);
            m_oRedline.Documents.OnDocClosed += new HandlerDocumentBool(Documents_OnDocClosed);
            m_oRedline.InputManager.OnAfterInteractionModeSwitch += Redline_OnInteractionModeSwitch;
            // Activating the tab re-runs the panel switch, so the panel matches the selection that
            // was current while the tab was hidden.
            this.OnActivate += new DockTabHandler(DockTabProperties_OnActivate);
            m_oRedline.OnSuspendRefresh += new DradeZa.Handler(Redline_OnSuspendRefresh);
            m_oRedline.OnResumeRefresh += new DradeZa.Handler(Redline_OnResumeRefresh);
            APreferences.Keg.OnUnitsChanged += new APreferences.UnitsHandler(PreferenceKeg_OnUnitsChanged);
            m_oRedline.OnColorUpdate += new DradeZa.Handler(Redline_OnColorUpdate);
        }

        private void Redline_OnColorUpdate()
        {
            // Resets the tab background and header icon for the current scheme;
            // USE_ALTERNATE_ICONS chooses the dark-theme icon.
            BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            if (Header != null)
                Header.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.iBB_DarkTheme_Properties : Properties.Resources.iBB_Properties);
            // From now on every panel built afterwards calls OnColorUpdate at creation, through
            // the bColorUpdated checks in the getters and GetPropertyPanel.
            bColorUpdated = true;
        }

        public override void OnMouseWheel(Object sender, MouseEventArgs e)
        {
            if (m_oActiveAnnotationPanel != null)
            {
                // The wheel event is forwarded only when an annotation panel is active; with the
                // file or edit panel showing it is dropped.
                Control oSender = sender as Control;
                if (oSender != null)
                {
                    // The location is moved from the sender's client coordinates through the
                    // screen into the panel's: a sender at screen (100,200) with the event at
                    // (10,20) gives screen (110,220), and a panel whose origin is at screen
                    // (100,250) then receives (10,-30). A sender that is not a Control passes the
                    // event on unchanged.
                    Point screen = oSender.PointToScreen(e.Location);
                    Point dest = m_oActiveAnnotationPanel.PointToClient(screen);
                    e = new MouseEventArgs(e.Button, e.Clicks, dest.X, dest.Y, e.Delta);
                }
                m_oActiveAnnotationPanel.OnMouseWheel(m_oActiveAnnotationPanel, e);
            }
        }

        public override void OnUndockedFormDeactivate()
        {
            if (m_oActiveAnnotationPanel != null)
            {
                m_oActiveAnnotationPanel.OnUndockedFormDeactivate();
            }
        }

        public override void OnUndockedFormActivate()
        {
            if (m_oActiveAnnotationPanel != null)
            {
                m_oActiveAnnotationPanel.OnUndockedFormActivate();
            }
        }

        void PreferenceKeg_OnUnitsChanged(UnitsEnu eCurrentValue)
        {
            // A units change re-runs the panel switch for the current selection, which calls
            // RefreshDisplay on the visible panel again.
            RefreshDisplay();
        }

        void Redline_OnSuspendRefresh()
        {
            SuspendRefresh();
        }

        void Redline_OnResumeRefresh()
        {
            ResumeRefresh();
        }

        void DockTabProperties_OnActivate()
        {
            RefreshDisplay();
        }

        void Documents_OnDocClosed(Document pDocument, bool pExiting)
        {
            // Only the close of the last document clears the selection; closing one of several
            // leaves it to the document switch handler.
            if (m_oRedline.Documents.Count == 0)
            {
                // No documents opened
                OnActiveAnnotationsSwitch(null);
            }
        }

        void Redline_OnViewTabSwitch(DocumentView View)
        {
            // Refreshes of views other than the active one are ignored, since the tab shows only
            // the active view's selection.
            if (View == m_oRedline.ActiveDocumentView)
            {
                RefreshDisplay();
            }
        }

        void Redline_OnInteractionModeSwitch(string Mode)
        {
            RefreshDisplay();
        }

        void Redline_OnActiveAnnotationsSwitch(List<Annotation> Annots)
        {
            OnActiveAnnotationsSwitch(Annots);
        }
        #endregion

        public AnnotationPropertyPanel ActiveAnnotationPropertyPanel
        {
            get
            {
                return m_oActiveAnnotationPanel;
            }
        }

        /// <summary>
        /// this functions suspends the refresh of the property panels, used as a pair with resumeRefresh
        /// </summary>
        public void SuspendRefresh()
        {
            // Calls nest: each one raises the count, and refreshing stays off until as many
            // ResumeRefresh calls have been made.
            m_bSuspendRefresh = true;
            mSuspendCount++;
        }

        /// <summary>
        /// this functions resumes the refresh of the property panels, used as a pair with suspendRefresh
        /// </summary>
        public void ResumeRefresh()
        {
            // When the count reaches zero the latest stored selection is applied once. A surplus
            // call drives the count below zero, still takes this branch and sets the count back to
            // zero, so a later suspend starts from one.
            mSuspendCount--;
            if (mSuspendCount <= 0)
            {
                m_bSuspendRefresh = false;
                OnActiveAnnotationsSwitch(m_oCurrentAnnotations);
                mSuspendCount = 0;
            }
        }

        public void RefreshDisplay()
        {
            // An interaction that uses temporary annotations takes precedence, and the tab shows
            // those instead of the document selection.
            if (m_oRedline.InputManager.CurrentInteraction.SupportsTempAnnotations)
            {
                OnActiveAnnotationsSwitch(m_oRedline.TempAnnotations);
                return;
            }

            // With no active document context the switch receives null and treats it as no
            // selection.
            DocumentContext oActiveTab = m_oRedline.ActiveDocumentContext;
            if (oActiveTab != null)
            {
                OnActiveAnnotationsSwitch(oActiveTab.ActiveAnnotations);
            }
            else
            {
                OnActiveAnnotationsSwitch(null);
            }
        }

        /// <summary>
        /// Redraws the tab and the panel it shows, without switching or reloading panels.
        /// </summary>
        public void LightRefresh()
        {
            // Invalidate(true) also marks the child panels, and Update paints them at once instead
            // of waiting for the message loop.
            this.Invalidate(true);
            this.Update();
        }

        /// <summary>
        /// This method clears the panel and sets visibility on to show the annotation properties panel rather than the file one
        /// </summary>
        /// <param name="a"></param>
        private void OnActiveAnnotationSwitch(Annotation a)
        {
            // A null annotation becomes an empty list, which OnActiveAnnotationsSwitch handles
            // like no selection.
            List<Annotation> oAnnots = new List<Annotation>();
            if (a != null)
            {
                oAnnots.Add(a);
            }
            OnActiveAnnotationsSwitch(oAnnots);
        }

        /// <summary>
        /// This method clears the panel and sets visibility on to show the annotation properties panel rather than the file one
        /// </summary>
        /// <param name="Annots"></param>
        private void OnActiveAnnotationsSwitch(List<Annotation> Annots)
        {
            // A single form field that can't be edited is treated as no selection
            if (Annots != null && Annots.Count == 1 && Annots[0] is AnnotationWidget && !(Annots[0] as AnnotationWidget).FormField.AllowEditing)
            {
                // This happens before the selection is stored, so a later ResumeRefresh also
                // replays it as no selection.
                Annots = null;
            }

            // Stored even while refresh is suspended, so ResumeRefresh replays only the latest
            // selection.
            m_oCurrentAnnotations = Annots;

            if (m_bSuspendRefresh)
                return;


            this.SuspendLayout();
            // With no active document every panel built so far is hidden and none is made active;
            // m_oActiveAnnotationPanel keeps its old value.
            if (m_oRedline.ActiveDocument == null)
            {
                foreach( AnnotationPropertyPanel oPanel in m_oAnnotationPropertyPanels.Values)
                {
                    oPanel.Visible = false;
                }
                if (m_oAnnotationMultiPropertyPanel != null) m_oAnnotationMultiPropertyPanel.Visible = false;
                if (m_oFilePropertyPanel != null) m_oFilePropertyPanel.Visible = false;
                if (m_oEditPropertyPanel != null) m_oEditPropertyPanel.Visible = false;
            }
            else
            {
                // Save the collapse settings of the current panel
                if (m_oActiveAnnotationPanel != null)
                {
                    // The sections state of the outgoing panel is read back into the shared flags,
                    // so the next panel opens with the same sections collapsed.
                    m_oActiveAnnotationPanel.GetCollapse(out mCollapseGeneral, out mCollapseAppearance, out mCollapseLayout, out mCollapseOptions);
                }

                AnnotationMarkup oSelMarkup = null;

                // Only a single selection is tested for a reply; in a multi-selection replies are
                // passed on to the chosen panel.
                if (Annots != null && Annots.Count == 1)
                {
                    oSelMarkup = Annots[0] as AnnotationMarkup;
                }

                // No selection, an empty list or a single reply markup all lead to the file or
                // edit panel. For example, selecting just one reply shows the file properties, not
                // a markup panel.
                if (Annots == null || Annots.Count == 0 || (oSelMarkup != null && oSelMarkup.InReplyTo != null))
                {
                    // The edit panel replaces the file panel only while the EditText interaction
                    // is current.
                    if (m_oRedline.InputManager.CurrentInteraction.Key == "EditText")
                    {
                        // we are editing, display the edit panel and hide document properties
                        EditPropertyPanel oEdit = EditPropertyPanel;
                        oEdit.Visible = true;
                        oEdit.RefreshDisplay();
                        FilePropertyPanel.Visible = false;
                    }
                    else 
                    {
                        // Show the file props panel
                        FilePropertyPanel.Visible = true;
                        // Hide the edit panel if it's showing
                        if (m_oEditPropertyPanel != null)
                        {
                            m_oEditPropertyPanel.Visible = false;
                        }
                    }

                    // No panel is active now
                    m_oActiveAnnotationPanel = null;

                    // Hide all the annotation proeprty panels
                    foreach (AnnotationPropertyPanel o in m_oAnnotationPropertyPanels.Values)
                    {
                        o.Visible = false;
                    }
                    if (m_oAnnotationMultiPropertyPanel != null)
                        m_oAnnotationMultiPropertyPanel.Visible = false;
                }
                else
                {
                    // Stays null when GetPropertyPanel has no panel for the type or no Redline is
                    // set; then the old panel and the file panel are still hidden, no panel shows
                    // and the tab has no active panel.
                    AnnotationPropertyPanel oActive = null;

                    // A single annotation, or any list whose first item is an
                    // AnnotationMeasureCount, uses the panel for the first item's type; a list of
                    // a count and two squares therefore shows the count panel, not the
                    // multi-selection panel.
                    if (Annots.Count == 1 || Annots[0] is AnnotationMeasureCount)
                    {
                        Annotation a = Annots[0];
                        oActive = GetPropertyPanel(a.GetType());
                    }
                    else
                    {
                        // The multi-selection panel is built on the first selection of two or more
                        // and then reused.
                        if (m_oAnnotationMultiPropertyPanel == null)
                        {
                            m_oAnnotationMultiPropertyPanel = new AnnotationMultiPropertyPanel(m_oMessageManager);
                            InitializePropertyPanel(m_oAnnotationMultiPropertyPanel);
                            m_oAnnotationMultiPropertyPanel.SetRedline(m_oRedline);
                            if (bColorUpdated)
                            {
                                m_oAnnotationMultiPropertyPanel.OnColorUpdate();
                            }
                        }
                        oActive = m_oAnnotationMultiPropertyPanel;
                    }
                    if (oActive != null)
                    {
                        // The shared collapse flags are applied before the panel is shown and
                        // reloaded, so it appears already in the stored sections state.
                        SetCollapse(oActive);
                        oActive.Visible = true;
                        oActive.RefreshDisplay();
                    }
                    // The old panel is hidden only when it differs from the new one, which avoids
                    // a flicker when two squares are selected in turn and both use the shape
                    // panel.
                    if (m_oActiveAnnotationPanel != null && m_oActiveAnnotationPanel != oActive)
                        m_oActiveAnnotationPanel.Visible = false;
                    // Reading FilePropertyPanel here creates the file panel if it did not yet
                    // exist, only to hide it.
                    FilePropertyPanel.Visible = false;
                    if (m_oEditPropertyPanel != null)
                        m_oEditPropertyPanel.Visible = false;

                    m_oActiveAnnotationPanel = oActive;
                }
            }
            // Runs after m_oActiveAnnotationPanel is updated, because the custom columns section
            // shows only while an annotation panel is active.
            RefreshCustomColumns(Annots);
            // The layout suspended above is resumed on every path, including the one with no
            // active document.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Brings the hatch pattern lists of the created panels in line with the hatch sets, after
        /// a set is added, removed or hidden.
        /// </summary>
        public void ResetHatchState()
        {
            // Only panels already built are reached; panels not yet created are not touched.
            foreach (PropertyPanel oPanel in m_oPropertyPanels)
            {
                if (oPanel is IHatchComboContainer oContainer)
                    oContainer.ResetHatchState();
            }
        }

        /// <summary>
        /// Brings the line style lists of the created panels in line with the line sets, after a
        /// set is added, removed or hidden.
        /// </summary>
        public void ResetLineState()
        {
            foreach (PropertyPanel oPanel in m_oPropertyPanels)
            {
                if (oPanel is ILineStyleComboContainer oContainer)
                    oContainer.ResetLineState();
            }
        }

        private void SetCollapse(AnnotationPropertyPanel pPanel)
        {
            // All annotation panels share these four flags; the file panel's flags are kept apart.
            pPanel.SetCollapse(mCollapseGeneral, mCollapseAppearance, mCollapseLayout, mCollapseOptions);
        }

        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // The active panel's current state is read first so the values written reflect what
            // the user sees now.
            if (m_oActiveAnnotationPanel != null)
            {
                m_oActiveAnnotationPanel.GetCollapse(out mCollapseGeneral, out mCollapseAppearance, out mCollapseLayout, out mCollapseOptions);
            }
            pXmlTextWriter.WriteElementString("CollapseGeneral", mCollapseGeneral.ToString());
            pXmlTextWriter.WriteElementString("CollapseAppearance", mCollapseAppearance.ToString());
            pXmlTextWriter.WriteElementString("CollapseLayout", mCollapseLayout.ToString());
            pXmlTextWriter.WriteElementString("CollapseOptions", mCollapseOptions.ToString());
            // When the file panel was never built, the stored flags, possibly those read by
            // LoadUserSettings, are written back unchanged.
            pXmlTextWriter.WriteElementString("CollapseFileAttachments", m_oFilePropertyPanel != null ? m_oFilePropertyPanel.CollapseFileAttachments.ToString() : mCollapseFileAttachments.ToString());
            pXmlTextWriter.WriteElementString("CollapseFileProperties", m_oFilePropertyPanel != null ? m_oFilePropertyPanel.CollapseFileProperties.ToString() : mCollapseFileProperties.ToString());
            pXmlTextWriter.WriteElementString("CollapseCustomProperties", m_oFilePropertyPanel != null ? m_oFilePropertyPanel.CollapseCustomProperties.ToString() : mCollapseCustomProperties.ToString());
        }

        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode oNode = pXmlNode.SelectSingleNode("CollapseGeneral");
            // A missing element yields false. Boolean.Parse accepts the "True" and "False" text
            // that SaveUserSettings writes. The file flags affect only a file panel built
            // afterwards; the annotation flags are applied at the next switch, unless an active
            // panel's state is read back over them first.
            mCollapseGeneral = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false;
            oNode = pXmlNode.SelectSingleNode("CollapseAppearance");
            mCollapseAppearance = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false;
            oNode = pXmlNode.SelectSingleNode("CollapseLayout");
            mCollapseLayout = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false;
            oNode = pXmlNode.SelectSingleNode("CollapseOptions");
            mCollapseOptions = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false; ;
            oNode = pXmlNode.SelectSingleNode("CollapseFileAttachments");
            mCollapseFileAttachments = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false;
            oNode = pXmlNode.SelectSingleNode("CollapseFileProperties");
            mCollapseFileProperties = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false;
            oNode = pXmlNode.SelectSingleNode("CollapseCustomProperties");
            mCollapseCustomProperties = oNode != null ? Boolean.Parse(oNode.FirstChild.Value) : false;
        }

        private void Redline_OnBeforeDocumentTabClose(DocumentContext pTab)
        {
            // Clears the file properties and the custom columns section before the document goes;
            // neither panel is created for this.
            ClearItems();
            ClearCustomColumns();
        }

        private void Redline_OnDocumentTabSwitch(DocumentContext Tab)
        {
            // The file panel is cleared first, so a switch to no document leaves it empty.
            ClearItems();
            ClearCustomColumns();
            // A null context skips loading, and RefreshDisplay then shows whatever the remaining
            // Redline state selects.
            if (Tab != null)
            {
                LoadFileProperties(Tab.Document);
                LoadCustomColumns(Tab.Document);
            }
            RefreshDisplay();
        }

        private void Redline_OnDocumentCustomColumnsUpdated(Document pDoc)
        {
            // Only the active document's columns are shown, so changes to another are ignored.
            if (pDoc == m_oRedline.ActiveDocument)
                LoadCustomColumns(pDoc);
        }

        private void Redline_OnDocumentPropertiesUpdate()
        {
            // Reloads from the active document; with none active the file panel stays cleared,
            // since LoadFileProperties ignores null.
            ClearItems();
            LoadFileProperties(m_oRedline.ActiveDocument);
        }

        private void ClearItems()
        {
            // Tested through the field so that clearing never creates the panel.
            if (m_oFilePropertyPanel != null)
            {
                m_oFilePropertyPanel.ClearItems();
            }
        }

        public void LoadFileProperties(Document pDoc)
        {
            // The first load builds the file panel through its getter, which makes it visible at
            // once; the next OnActiveAnnotationsSwitch sets its visibility for the selection.
            if (pDoc != null)
            {
                FilePropertyPanel.LoadItems(pDoc);
            }
        }

        private void ClearCustomColumns()
        {
            if (m_oCustomColumnsPanel != null)
            {
                // The section stays hidden until LoadCustomColumns fills it again and
                // RefreshCustomColumns decides to show it.
                m_oCustomColumnsPanel.Clear();
                m_oCustomColumnsPanel.Visible = false;
            }
        }

        /// <summary>
        /// Builds the custom columns section for the custom columns of the document and fills it
        /// with the values of the selected markups. A null document leaves the section as it is.
        /// </summary>
        public void LoadCustomColumns(Document pDoc)
        {
            // A document without a catalog is also skipped, leaving the section as it was.
            if (pDoc == null || pDoc.DocCatalog == null)
                return;

            this.SuspendLayout();
            // The first call creates the section and adds it docked at the bottom.
            CustomColumnsPanel.Load(pDoc);
            // While refreshes are suspended, ResumeRefresh fills the section with the selection.
            if (!m_bSuspendRefresh)
                RefreshCustomColumns(m_oCurrentAnnotations);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Shows the custom columns section while a markup panel is active and the active
        /// document has custom columns, filled with the values of the selected markups; hides it
        /// otherwise.
        /// </summary>
        private void RefreshCustomColumns(List<Annotation> pAnnots)
        {
            if (m_oCustomColumnsPanel == null)
                return;

            // Every condition must hold: an active markup panel, a non-empty selection, fields to
            // show, and columns loaded for the active document. For example, after a switch to
            // another document whose columns are not yet loaded, the Document test fails and the
            // section stays hidden.
            bool bShow = m_oActiveAnnotationPanel != null && pAnnots != null && pAnnots.Count > 0 &&
                m_oCustomColumnsPanel.HasFields && m_oCustomColumnsPanel.Document != null &&
                m_oCustomColumnsPanel.Document == m_oRedline.ActiveDocument;
            if (bShow)
                m_oCustomColumnsPanel.RefreshDisplay(pAnnots);
            // Visibility is set on every call, so a section shown for an earlier selection is
            // hidden as soon as a condition fails.
            m_oCustomColumnsPanel.Visible = bShow;
        }

        private void DockTabProperties_Load(object sender, EventArgs e)
        {
            // Fills the file properties and custom columns for a document that was already open
            // before the tab loaded, since no switch event reports it.
            if (m_oRedline != null)
            {
                Document oActiveDoc = m_oRedline.ActiveDocument;
                if (oActiveDoc != null)
                {
                    LoadFileProperties(oActiveDoc);
                    LoadCustomColumns(oActiveDoc);
                }
            }
        }
    }
}
