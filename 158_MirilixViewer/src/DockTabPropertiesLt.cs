/*
 * Shows a properties dock tab that decides from core viewer events which annotations are current
 * and shows the file property panel when nothing editable is selected. The constructor subscribes
 * handlers on Redline.Core, its Documents and InputManager, and on APreferences.Keg, and Dispose
 * removes the same set. Every handler ends up in the RefreshDisplay overloads: the parameterless
 * one picks a source list, and the list overload records it and, unless refresh is suspended, sets
 * the file panel's visibility. SuspendRefresh and ResumeRefresh nest through a counter, and the
 * last list requested while suspended is applied on the final resume.
 */
#region --Using Statements

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows;
using Mirilix.Framework.Dock;
using Mirilix.Framework;
using Mirilix.Windows.UI.Themes;
using Mirilix.Framework.View;

#endregion

namespace Mirilix.Viewer
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// User control for the properties dock-tab.
    /// </summary>
    public class DockTabPropertiesLt : DockTab
    {
        #region Constants

        private const string KEY_COLLAPSE_GENERAL = "CollapseGeneral";
        private const string KEY_COLLAPSE_CUSTOM = "CollapseCustom";
        private const string KEY_COLLAPSE_APPEARANCE = "CollapseAppearance";
        private const string KEY_COLLAPSE_LAYOUT = "CollapseLayout";
        private const string KEY_COLLAPSE_OPTIONS = "CollapseOptions";
        private const string KEY_COLLAPSE_FILE_ATTACHMENTS = "CollapseFileAttachments";
        private const string KEY_COLLAPSE_FILE_PROPERTIES = "CollapseFileProperties";
        private const string KEY_COLLAPSE_CUSTOM_PROPERTIES = "CollapseCustomProperties";

        #endregion Constants

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DockTabPropertiesLt()
        {
            // Refresh starts unsuspended at depth zero; m_oSuspendedAnnotations keeps the last
            // list given to RefreshDisplay so ResumeRefresh can apply it later.
            m_bSuspendRefresh = false;
            m_oSuspendedAnnotations = null;
            m_iSuspendRefreshCounter = 0;

            InitializeComponent();

            // These flags must be set before anything reads the FilePropertyPanel property,
            // because its getter copies them into the panel when it first creates it.
            m_bCollapseFileAttachments = false;
            m_bCollapseFileProperties = false;
            m_bCollapseCustomProperties = false;

            // Stays false until the first color update event, so a file panel created after that
            // event knows it must call OnColorUpdate itself.
            m_bDidColorUpdate = false;

            this.BackColor = BBTheme.Theme.CanvasColor;

            m_oPropertyPanels = new List<PropertyPanel>();

            // Subscriptions are made only when the core exists, and Dispose checks the same
            // condition; a handler added here but not removed there would stay attached to the
            // core after this tab is disposed.
            if (Redline.Core != null)
            {
                Redline.Core.OnAnnotationsSwitch += m_oRedline_OnAnnotationsSwitch;
                Redline.Core.OnViewRefresh += m_oRedline_OnViewRefresh;
                Redline.Core.OnDocumentPropertiesUpdate += m_oRedline_OnDocumentPropertiesUpdate;
                Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
                Redline.Core.InputManager.OnBeforeInteractionModeSwitch += m_oRedline_OnBeforeInteractionModeSwitch;
                Redline.Core.InputManager.OnAfterInteractionModeSwitch += m_oRedline_OnAfterInteractionModeSwitch;
                Redline.Core.OnSuspendRefresh += m_oRedline_OnSuspendRefresh;
                Redline.Core.OnResumeRefresh += m_oRedline_OnResumeRefresh;
                Redline.Core.OnColorUpdate += m_oRedline_OnColorUpdate;
                Redline.Core.OnDocumentContextSwitch += Core_OnDocumentContextSwitch;
                Redline.Core.OnBeforeDocumentContextClose += Core_OnBeforeDocumentContextClose;
                Redline.Core.OnPackageDocumentSwitch += Core_OnPackageDocumentSwitch;
                Redline.Core.OnBeforePackageDocumentClose += Core_OnBeforePackageDocumentClose;
                Redline.Core.OnDocumentCustomColumnsUpdated += Core_OnDocumentCustomColumnsUpdated;
            }
            // Every activation of the tab runs the parameterless RefreshDisplay, which picks the
            // current annotation source.
            OnActivate += new DockTabHandler(DockTabProperties_OnActivate);

            // This subscription sits outside the core check, so Dispose removes it outside that
            // check as well.
            APreferences.Keg.OnUnitsChanged += UnitsManager_OnUnitsChanged;
        }

        #endregion

        #region Member Variables

        private System.ComponentModel.IContainer components;
        private List<PropertyPanel> m_oPropertyPanels;
        private FilePropertyPanel m_oFilePropertyPanel;
        

        private bool m_bSuspendRefresh;

        /// <summary>
        /// The list most recently passed to RefreshDisplay(List), which may be null; ResumeRefresh
        /// passes it back in when the last suspension ends.
        /// </summary>
        private List<Annotation> m_oSuspendedAnnotations;
        /// <summary>
        /// Nesting depth of SuspendRefresh calls; only when it drops to zero or below does
        /// ResumeRefresh end the suspension.
        /// </summary>
        private int m_iSuspendRefreshCounter;

        private bool m_bCollapseFileAttachments;
        private bool m_bCollapseFileProperties;
        private bool m_bCollapseCustomProperties;

        private bool m_bDidColorUpdate;

        #endregion Member Variables

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only on the managed disposing path; when disposing is false
            // only base.Dispose runs.
            if (disposing)
            {
                if (Redline.Core != null)
                {
                    Redline.Core.OnAnnotationsSwitch -= m_oRedline_OnAnnotationsSwitch;
                    Redline.Core.OnViewRefresh -= m_oRedline_OnViewRefresh;
                    Redline.Core.OnDocumentPropertiesUpdate -= m_oRedline_OnDocumentPropertiesUpdate;
                    Redline.Core.Documents.OnDocClosed -= Documents_OnDocClosed;
                    Redline.Core.InputManager.OnBeforeInteractionModeSwitch -= m_oRedline_OnBeforeInteractionModeSwitch;
                    Redline.Core.InputManager.OnAfterInteractionModeSwitch -= m_oRedline_OnAfterInteractionModeSwitch;
                    Redline.Core.OnSuspendRefresh -= m_oRedline_OnSuspendRefresh;
                    Redline.Core.OnResumeRefresh -= m_oRedline_OnResumeRefresh;
                    Redline.Core.OnColorUpdate -= m_oRedline_OnColorUpdate;
                    Redline.Core.OnDocumentContextSwitch -= Core_OnDocumentContextSwitch;
                    Redline.Core.OnBeforeDocumentContextClose -= Core_OnBeforeDocumentContextClose;
                    Redline.Core.OnPackageDocumentSwitch -= Core_OnPackageDocumentSwitch;
                    Redline.Core.OnBeforePackageDocumentClose -= Core_OnBeforePackageDocumentClose;
                    Redline.Core.OnDocumentCustomColumnsUpdated -= Core_OnDocumentCustomColumnsUpdated;
                }
                APreferences.Keg.OnUnitsChanged -= UnitsManager_OnUnitsChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposal

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabPropertiesLt));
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

        #endregion Component Designer generated code

        #region Properties

        /// <summary>
        /// The <see cref="FilePropertyPanel"/> is lazily loaded because the user may not ever utilize
        /// this panel so we do not need to create a new instance and layout the control.
        /// </summary>
        private FilePropertyPanel FilePropertyPanel
        {
            get
            {
                // The first read creates the panel, adds it hidden through InitPropertyPanel, then
                // makes it visible at once, so any caller that touches this property, including
                // LoadFileProperties, leaves the panel shown.
                if (m_oFilePropertyPanel == null)
                {
                    SuspendLayout();
                    m_oFilePropertyPanel = new FilePropertyPanel();
                    m_oFilePropertyPanel.CollapseFileAttachments = m_bCollapseFileAttachments;
                    m_oFilePropertyPanel.CollapseFileProperties = m_bCollapseFileProperties;
                    m_oFilePropertyPanel.CollapseCustomProperties = m_bCollapseCustomProperties;
                    InitPropertyPanel(m_oFilePropertyPanel);
                    m_oFilePropertyPanel.Visible = true;

                    // A color update that arrived before the panel existed is applied now, so the
                    // new panel matches the current theme.
                    if (m_bDidColorUpdate)
                    {
                        m_oFilePropertyPanel.OnColorUpdate();
                    }

                    // Layout is deferred here; RefreshDisplay calls PerformLayout once its own
                    // changes are done.
                    ResumeLayout(performLayout: false);
                }

                return m_oFilePropertyPanel;
            }
        }

        #endregion Properties

        public bool CertificateFocused
        {
            get { return false; }
        }

        /// <summary>
        /// Adds a panel hidden and docked to fill this tab, and records it in m_oPropertyPanels;
        /// callers decide when it becomes visible.
        /// </summary>
        private void InitPropertyPanel(PropertyPanel pPropertyPanel)
        {
            // Initialize the new panel
            pPropertyPanel.Visible = false;
            pPropertyPanel.Dock = DockStyle.Fill;

            Controls.Add(pPropertyPanel);
            m_oPropertyPanels.Add(pPropertyPanel);
        }

        #region Overridden Functions

        /// <summary>
        /// Gets the default dock side (Left) for this docking tab.
        /// </summary>
        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Left; }
        }

        /// <summary>
        /// Only the tab's own back color is changed here, and the flag is set so a file panel
        /// created later calls OnColorUpdate when it is built.
        /// </summary>
        private void m_oRedline_OnColorUpdate()
        {
            this.BackColor = BBTheme.Theme.UIBackgroundColor;
            m_bDidColorUpdate = true;
        }

        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
        }

        public override void OnUndockedFormDeactivate()
        {
        }

        public override void OnUndockedFormActivate()
        {
        }

        /// <summary>
        /// A change of units redraws through the parameterless refresh, so values are shown in the
        /// new units.
        /// </summary>
        private void UnitsManager_OnUnitsChanged(UnitsEnu pNewUnits)
        {
            RefreshDisplay();
        }

        #endregion Overridden Functions

        #region Event Handlers

        private void m_oRedline_OnSuspendRefresh()
        {
            SuspendRefresh();
        }

        private void m_oRedline_OnResumeRefresh()
        {
            ResumeRefresh();
        }

        private void DockTabProperties_OnActivate()
        {
            RefreshDisplay();
        }

        private void Documents_OnDocClosed(Document pDocument, bool pExiting)
        {
            // Runs only when the last document closes and the application isn't exiting; the null
            // list then hides the file panel if there is no active document.
            if (!pExiting && Redline.Core.Documents.Count == 0)
            {
                RefreshDisplay((List<Annotation>)null);
            }
        }

        private void m_oRedline_OnViewRefresh(DocumentView pDocumentView)
        {
            // Refreshes for other views are ignored; only the active document view drives this
            // tab.
            if (pDocumentView == Redline.Core.ActiveDocumentView)
            {
                RefreshDisplay();
            }
        }

        /// <summary>
        /// A mode switch is bracketed: suspend here, then refresh and resume after the switch, so
        /// intermediate selections during the switch are not drawn.
        /// </summary>
        private void m_oRedline_OnBeforeInteractionModeSwitch(string pOldInteractionMode, string pNewInteractionMode, bool pPush)
        {
            SuspendRefresh();
        }

        private void m_oRedline_OnAfterInteractionModeSwitch(string pInteractionMode)
        {
            // Because refresh is still suspended, this call only stores the chosen list; the
            // following ResumeRefresh applies it. Example: counter 0, before switch makes it 1,
            // this stores the list, resume brings it to 0 and displays that list.
            RefreshDisplay();
            ResumeRefresh();
        }

        private void m_oRedline_OnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            RefreshDisplay(pAnnotations);
        }


        public void SuspendRefresh()
        {
            // Each call adds one level; every call must be matched by one ResumeRefresh.
            m_bSuspendRefresh = true;
            m_iSuspendRefreshCounter++;
        }

        public void ResumeRefresh()
        {
            // Example: two suspends give a counter of 2; the first resume leaves 1 and stays
            // suspended, the second reaches 0 and applies the stored list. Resetting to 0 keeps an
            // extra resume from leaving the counter negative.
            m_iSuspendRefreshCounter--;
            if (m_iSuspendRefreshCounter <= 0)
            {
                m_bSuspendRefresh = false;
                RefreshDisplay(m_oSuspendedAnnotations);
                m_iSuspendRefreshCounter = 0;
            }
        }

        public void RefreshDisplay()
        {
            // Source priority: temp annotations when the current interaction supports them and
            // there are some, else the active context's annotations, else the temp annotations
            // even when empty; nothing happens without a core.
            if (Redline.Core != null)
            {
                if (Redline.Core.InputManager.CurrentInteraction.SupportsTempAnnotations && Redline.Core.TempAnnotations.Count > 0)
                {
                    RefreshDisplay(Redline.Core.TempAnnotations);
                    return;
                }
                else if (Redline.Core.ActiveDocumentContext != null)
                {
                    RefreshDisplay(Redline.Core.ActiveDocumentContext.ActiveAnnotations);
                    return;
                }
                else
                {
                    RefreshDisplay(Redline.Core.TempAnnotations);
                }
            }
        }

        private void RefreshDisplay(Annotation pAnnotation)
        {
            List<Annotation> oAnnotations = new List<Annotation>();
            if (pAnnotation != null)
            {
                oAnnotations.Add(pAnnotation);
            }
            RefreshDisplay(oAnnotations);
        }

        private void RefreshDisplay(List<Annotation> pAnnotations)
        {
            // A single widget whose form field does not allow editing is treated as no selection,
            // so the file panel can be shown instead.
            if (pAnnotations != null && pAnnotations.Count == 1 && pAnnotations[0] is AnnotationWidget && !(pAnnotations[0] as AnnotationWidget).FormField.AllowEditing)
            {
                pAnnotations = null;
            }

            // Stored before the suspension check, so the latest request, including a null one, is
            // what ResumeRefresh applies.
            m_oSuspendedAnnotations = pAnnotations;

            if (m_bSuspendRefresh)
            {
                return;
            }

            SuspendLayout();

            bool boHasAnnotationsOrMeasureScaleToDisplay = (pAnnotations != null) && (pAnnotations.Count > 0);

            // With no active document and nothing to show, the file panel is hidden only if it
            // already exists; reading the property here would create it.
            if ((Redline.Core.ActiveDocument == null)
                && !boHasAnnotationsOrMeasureScaleToDisplay)
            {
                if(m_oFilePropertyPanel != null)
                    m_oFilePropertyPanel.Visible = false;
            }
            else
            {
                AnnotationMarkup oMarkup = null;
                if (pAnnotations != null && pAnnotations.Count == 1)
                {
                    oMarkup = pAnnotations[0] as AnnotationMarkup;
                }
                // The file panel is shown when nothing is selected or the single selection is a
                // markup that is a reply; in other cases, such as two selected annotations, its
                // visibility is left as it was.
                if ((pAnnotations == null) || pAnnotations.Count == 0 || (oMarkup != null && oMarkup.InReplyTo != null))
                {
                    FilePropertyPanel.Visible = true;
                }
            }

            // Layout was suspended for the visibility change and is resumed without layout, then
            // laid out once explicitly.
            ResumeLayout(performLayout: false);
            PerformLayout();
        }


        #endregion Event Handlers

        #region Public Methods


        private void Core_OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            // Old values are cleared first so a null context leaves empty panels; otherwise they
            // are reloaded from the new context's document before refreshing.
            ClearFileProperties();
            ClearCustomColumns();

            if (pDocumentContext != null)
            {
                LoadFileProperties(pDocumentContext.Document);
                LoadCustomColumns(pDocumentContext.Document);
            }

            RefreshDisplay();
        }

        private void Core_OnBeforeDocumentContextClose(DocumentContext pDocumentContext)
        {
            ClearFileProperties();
            ClearCustomColumns();
        }

        private void Core_OnPackageDocumentSwitch(PackageDocument pPackage)
        {
            // Custom columns are cleared but, unlike a context switch, only file properties are
            // reloaded, from the package's own document.
            ClearFileProperties();
            ClearCustomColumns();

            if (pPackage != null)
            {
                LoadFileProperties(pPackage.PackageDoc);
            }
            RefreshDisplay();
        }

        private void Core_OnBeforePackageDocumentClose(PackageDocument pPackage)
        {
            ClearFileProperties();
        }

        private void m_oRedline_OnDocumentPropertiesUpdate()
        {
            // Reloads from the active document; LoadFileProperties ignores a null document.
            ClearFileProperties();
            LoadFileProperties(Redline.Core.ActiveDocument);
        }

        private void Core_OnDocumentCustomColumnsUpdated(Document pDoc)
        {
            LoadCustomColumns(pDoc);
        }

        #endregion Public Methods

        #region

        private void ClearFileProperties()
        {
            if (m_oFilePropertyPanel != null)
            {
                m_oFilePropertyPanel.ClearItems();
            }
        }

        public void LoadFileProperties(Document pDoc)
        {
            // A non-null document goes through the FilePropertyPanel property, which creates the
            // panel on first use.
            if (pDoc != null)
            {
                FilePropertyPanel.LoadItems(pDoc);
            }
        }

        private void DockTabProperties_Load(object sender, EventArgs e)
        {
            // At load time the panels are filled from whatever document is already active, since
            // the switch events only cover changes from then on.
            if (Redline.Core != null)
            {
                Document oDocument = Redline.Core.ActiveDocument;
                if (oDocument != null)
                {
                    LoadFileProperties(oDocument);
                    LoadCustomColumns(oDocument);
                }
            }
        }

        public void ClearCustomColumns()
        {
        }

        public void LoadCustomColumns(Document pDoc)
        {
        }
        #endregion
    }
}
