using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Controls;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tools
{
    /// <summary>
    /// The toolbar manager for the user toolbar
    /// </summary>
    public partial class ToolbarManager
    {
        #region Initialization
        //-----------------------------------------------------------------------
        /// <summary>
        /// Loads a customized user toolbar.
        /// </summary>
        /// <param name="pXmlNode"></param>
        /// <param name="pSkipMenuBarSettingLoad"></param>
        internal void LoadToolbarUserSetting( XmlNode pXmlNode, ref bool pSkipMenuBarSettingLoad, RevuControl pRevuControl = null ) {
            // Determine version (this goes in every time a preference changes, but is also used to preserve legacy behavior of old customized toolbars)
            var nodVersion      = pXmlNode.SelectSingleNode("Version");
            // A missing Version means 1.0, which makes every upgrade flag below true.
            var dVersion        = nodVersion != null ? double.Parse(nodVersion.FirstChild.Value, DradeZa.Util.PDFUtil.NFI) : 1.0;

            // LegacyConstants
            var nodScale = pXmlNode.SelectSingleNode("Scale");
            float fScale = 1.0f;
            if (nodScale != null) {
                fScale = float.Parse(nodScale.FirstChild.Value, DradeZa.Util.PDFUtil.NFI);
            } else {
                // Pre-10.0 settings saved a DPI value based on the machine it was saved on
                XmlNode nodDPI = pXmlNode.SelectSingleNode("DPI");
                if (nodDPI != null) {
                    int iDPI = int.Parse(nodDPI.FirstChild.Value);

                    // This proportioning places 120 dpi at 1.0
                    if (iDPI > 120) {
                        // Only DPI values above 120 change the scale, and they are divided by 96.
                        // For example, 144 dpi gives 1.5, while 120 dpi or less keeps 1.0.
                        fScale = (float)iDPI / 96.0f;
                    }
                }
            }

            // Legacy toolbar upgrading flags
            bool upgrade12 = dVersion < 1.2;
            // Each flag is true for every older version, so a 1.0 file runs all migrations.
            // upgrade16 compares against TOOLBAR_VERSION.
            bool upgrade13 = dVersion < 1.3;
            bool upgrade14 = dVersion < 1.4;
            bool upgrade15 = dVersion < 1.5;
            bool upgrade16 = dVersion < TOOLBAR_VERSION;
            
            // Determine which Revu modules are active
            var modules = new HashSet<string>();
            foreach ( XmlNode nodModule in pXmlNode.SelectNodes("Module") )
            {
                // Every Module element needs a Name attribute. Duplicate names collapse in the
                // set.
                modules.Add( nodModule.Attributes.GetNamedItem("Name").Value );
            }

            // The finally block restores Dock to Fill whether or not loading throws.
            try
            {
                // Dock must be None before Width and Height are set, because a Fill-docked control
                // is sized by its parent and would ignore them.
                Revu.Application.RevuControl.toolStripContainer.Dock = DockStyle.None;
                // Need to change size before language is applied from settings
                Revu.Application.RevuControl.toolStripContainer.Width = 4000;
                Revu.Application.RevuControl.toolStripContainer.Height = 3000;

                // Every panel's EndInit and the container's ResumeLayout further down pair with
                // these calls. Toolbars are added in between without relayout after each one.
                Revu.Application.RevuControl.toolStripContainer.SuspendLayout();
                Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.BeginInit();
                Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel.BeginInit();
                Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel.BeginInit();
                Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel.BeginInit();

                // Extract list of toolstrips
                var lstToolStrips = pXmlNode.SelectNodes("ToolStrip");

                // Initialize wrappers for each of the toolstrip panels ("joiners" to strip toolbars of their weird borders between one another)
                var wrapTop = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel);
                var wrapBottom = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel);
                var wrapLeft = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel);
                var wrapRight = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel);

                // Clear all of the previous items
                foreach ( Toolbar toolbar in m_oToolbarMap.Values )
                {
                    // The handlers are removed with new delegate instances, which works because
                    // delegates compare equal by target and method. They are re-added further down
                    // only to toolbars that are in the map after loading.
                    toolbar.ToolStrip.ParentChanged -= new EventHandler(ts_ParentChanged);
                    toolbar.ToolStrip.MouseUpRight -= new MouseEventHandler(ts_MouseUpRight);
                    toolbar.Free();
                }
                // After this Clear, TryGetValue in ProcessLoadToolbar only finds toolbars created
                // during this load: upgrade defaults, or earlier ToolStrip entries with the same
                // name.
                m_oToolbarMap.Clear();

                // Clear previous navbars
                if (m_oToolbarNavBarLeft != null) {
                    m_oToolbarNavBarLeft.Free();
                }
                m_oToolbarNavBarLeft = null;

                if (m_oToolbarNavBarMiddle != null) {
                    m_oToolbarNavBarMiddle.Free();
                }
                m_oToolbarNavBarMiddle = null;

                if (m_oToolbarNavBarRight != null) {
                    m_oToolbarNavBarRight.Free();
                }
                m_oToolbarNavBarRight = null;

                // Clear hover bar
                if (m_oHoverBar != null) {
                    m_oHoverBar.Free();
                    m_oHoverBar.ToolStrip.MouseUpRight -= new MouseEventHandler(ts_MouseUpRight);
                    m_oHoverBar.OnRebuild -= new Handler(m_oHoverBar_OnRebuild);
                }
                m_oHoverBar = null;

                // Upgrade to 1.3
                if (upgrade13)
                {
                    // These defaults must be in the map before the ToolStrip loop. With upgrade13,
                    // ProcessLoadToolbar only looks toolbars up by name and never builds them from
                    // Items. Toolbars the file doesn't mention are hidden afterwards.
                    LoadDefaultToolbar(KEY_TOOLBAR_FILE);
                    LoadDefaultToolbar(KEY_TOOLBAR_EDIT);
                    LoadDefaultToolbar(KEY_TOOLBAR_ROTATION);
                    LoadDefaultToolbar(KEY_TOOLBAR_ZOOM);
                    LoadDefaultToolbar(KEY_TOOLBAR_TEXT);
                    LoadDefaultToolbar(KEY_TOOLBAR_SHAPES);
                    LoadDefaultToolbar(KEY_TOOLBAR_ADVANCED);
                    LoadDefaultToolbar(KEY_TOOLBAR_LINE_STYLES);
                    LoadDefaultToolbar(KEY_TOOLBAR_FONT);
                    LoadDefaultToolbar(KEY_TOOLBAR_APPEARANCE);
                    LoadDefaultToolbar(KEY_TOOLBAR_ALIGNMENT);
                    LoadDefaultToolbar(KEY_TOOLBAR_DOCUMENT);
                    LoadDefaultToolbar(KEY_TOOLBAR_ADVANCED_TEXT);
                    LoadDefaultToolbar(KEY_TOOLBAR_DIGITAL_SIGNATURE);
                    LoadDefaultToolbar(KEY_TOOLBAR_CONTROL_POINT);
                    LoadDefaultToolbar(KEY_TOOLBAR_DMS);
                    LoadDefaultToolbar(KEY_TOOLBAR_ORDER);
                    LoadDefaultToolbar(KEY_TOOLBAR_SKETCH);
                }

                // The Form toolbar is also reset when AcroformsManager is set but the saved Module
                // list lacks EXTREME_FEATURE_ACROFORMS. The Redaction check below follows the same
                // rule.
                if (upgrade13 || (Revu.Application.AcroformsManager != null && !modules.Contains(EXTREME_FEATURE_ACROFORMS)))
                    LoadDefaultToolbar(KEY_TOOLBAR_FORM);
                if (upgrade13 || (Revu.Application.RedactionManager != null && !modules.Contains(EXTREME_FEATURE_REDACTION)))
                    LoadDefaultToolbar(KEY_TOOLBAR_REDACTION);

                // Load toolbars
                var extremeFeatures = Revu.Application.GetActiveExtremeFeatures();
                // Only toolbars placed from the file go into this set. Every other entry in the
                // map gets NEW_TAG and is hidden below.
                var loadedToolbars = new HashSet<Toolbar>();

                foreach ( XmlNode nodToolStrip in lstToolStrips )
                {
                    Toolbar toolbar = ProcessLoadToolbar(wrapTop, wrapLeft, wrapRight, wrapBottom, nodToolStrip, fScale, extremeFeatures,
                        upgrade13, upgrade14);
                    if (toolbar != null)
                        loadedToolbars.Add(toolbar);
                }
                
                // Hide any unlinked toolbars
                foreach (Toolbar toolbar in m_oToolbarMap.Values)
                {
                    if ( !loadedToolbars.Contains(toolbar) ) {
                        // NEW_TAG with Visible false marks the toolbar to be left alone, so it can
                        // be added at its default position.
                        toolbar.ToolStrip.Tag = NEW_TAG;
                        toolbar.ToolStrip.Visible = false;
                    }
                }
                
                // Join and add handlers to each node based on direction of the toolbar
                foreach ( Toolbar toolbar in m_oToolbarMap.Values )
                {
                    // Handlers are attached only after every strip has been placed, so the
                    // ParentChanged raised by wrap.Add during loading does not set minimum sizes.
                    toolbar.ToolStrip.ParentChanged += new EventHandler(ts_ParentChanged);
                    toolbar.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
                }

                // upgrade12 is passed to every Join call so that files older than 1.2 are handled
                // the same way on all four sides.
                wrapTop.Join(false, upgrade12);
                wrapBottom.Join(false, upgrade12);
                wrapLeft.Join(false, upgrade12);
                wrapRight.Join(false, upgrade12);

                Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.EndInit();
                Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel.EndInit();
                Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel.EndInit();
                Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel.EndInit();
                                
                // Load the locks
                XmlNode nodLock = pXmlNode.SelectSingleNode("Lock");
                // A missing Lock element, or one with no child, leaves the toolbars unlocked.
                Locked = nodLock != null && nodLock.FirstChild != null ? bool.Parse(nodLock.FirstChild.Value) : false;

                // Navigation bar
                var nodNavBarLeft   = pXmlNode.SelectSingleNode(KEY_NAV_BAR_LEFT);
                var nodNavBarMiddle = pXmlNode.SelectSingleNode(KEY_NAV_BAR_MIDDLE);
                var nodNavBarRight  = pXmlNode.SelectSingleNode(KEY_NAV_BAR_RIGHT);

                // Both the left and right bars must be present. If either is missing, both are
                // replaced by the defaults and the one that was present is dropped.
                if (nodNavBarLeft != null && nodNavBarRight != null)
                {
                    // Recreate navigation bar containers
                    // An empty left bar is to exist at all times
                    m_oToolbarNavBarLeft = new Toolbar(nodNavBarLeft, KEY_NAV_BAR_LEFT, CoreLoc.Translated.StrNavigationBarLeft, true);
                    m_oToolbarNavBarLeft.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);

                    m_oToolbarNavBarRight = new Toolbar(nodNavBarRight, KEY_NAV_BAR_RIGHT, CoreLoc.Translated.StrNavigationBarRight, true);
                    m_oToolbarNavBarRight.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);

                    // Certain navbar additions for compatibility with loading old navbar settings
                    if (upgrade16 && Array.IndexOf(m_oToolbarNavBarRight.Items, Items["View.InvertColors"]) < 0)
                    {
                        // The item is added only when it is missing, so files that already hold it
                        // don't get a second copy.
                        m_oToolbarNavBarRight.Add(Items["View.InvertColors"]);
                    }
                }
                else
                {
                    // To guard against potential corrupt files, load the defaults
                    LoadDefaultNavBar();
                }

                if (nodNavBarMiddle != null) {
                    m_oToolbarNavBarMiddle = new Toolbar(nodNavBarMiddle, KEY_NAV_BAR_MIDDLE, CoreLoc.Translated.StrNavigationBarMiddle, true);
                    m_oToolbarNavBarMiddle.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
                } else {
                    LoadDefaultNavBarMiddle();
                }

                var nodHoverBar  = pXmlNode.SelectSingleNode(KEY_HOVER_BAR);

                if (nodHoverBar != null)
                {
                    // Recreate container
                    m_oHoverBar = new Toolbar(nodHoverBar, KEY_HOVER_BAR, CoreLoc.Translated.StrFeatureFullScreen, null, true, false);

                    // Legacy upgrade check
                    if (upgrade15)
                    {
                        // Save the defaults
                        m_oHoverBar.Add(new ToolbarItemSeparator());
                        m_oHoverBar.Add(Items[KEY_TOGGLE_FULLSCREEN]);

                        // Without pRevuControl, only the separator and fullscreen toggle are
                        // added. The skip flag and the menu strip are left unchanged.
                        if (pRevuControl != null)
                        {
                            // Suppress menu bar change out of fullscreen
                            pSkipMenuBarSettingLoad = true;

                            // Before LoadComplete, the value goes into CachedMenuStripVisible
                            // instead of MenuStripVisible.
                            if (Revu.Application.LoadComplete)
                            {
                                pRevuControl.MenuStripVisible = true;
                            }
                            else
                            {
                                pRevuControl.CachedMenuStripVisible = true;
                            }
                        }
                    }
                }
                else
                {
                    // To guard against potential corrupt files, load the defaults
                    LoadDefaultHoverBar();
                }

                // This relies on both branches above leaving m_oHoverBar set.
                m_oHoverBar.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
                m_oHoverBar.OnRebuild += new Handler(m_oHoverBar_OnRebuild);

                // Set toolstripcontainer layout back so no toolbars are shifted
                Revu.Application.RevuControl.toolStripContainer.ResumeLayout(true);
            }
            finally
            {
                // Make toolstrip fill parent so Visual Studios doesn't throw open dozens of crummy annoying little windows
                Revu.Application.RevuControl.toolStripContainer.Dock = DockStyle.Fill;
            }

            // This is outside the try, so an exception during loading skips the menu rebuild and
            // OnLoaded.
            RebuildMenuLists();

            // Fire event
            if (OnLoaded != null) {
                OnLoaded();
            }
        }

        /// <summary>
        /// Loads a customized user toolbar.
        /// </summary>
        /// <param name="pXel"></param>
        /// <param name="pSkipMenuBarSettingLoad"></param>
        internal void LoadToolbarUserSetting( XElement pXel, ref bool pSkipMenuBarSettingLoad, RevuControl pRevuControl = null ) {
            // Determine version (this goes in every time a preference changes, but is also used to preserve legacy behavior of old customized toolbars)
            XElement elem       = pXel.Element("Version");
            // A missing Version means 1.0, which makes every upgrade flag below true.
            double   version     = elem != null ? double.Parse( elem.Value, DradeZa.Util.PDFUtil.NFI ) : 1.0;

            // LegacyConstants
            float fScale = 1.0f;
            elem = pXel.Element( "Scale" );
            if (elem != null) {
                fScale = float.Parse( elem.Value, DradeZa.Util.PDFUtil.NFI );
            } else {
                // Pre-10.0 settings saved a DPI value based on the machine it was saved on
                elem = pXel.Element( "DPI" );
                if (elem != null) {
                    int iDPI = int.Parse( elem.Value );

                    // This proportioning places 120 dpi at 1.0
                    if (iDPI > 120) {
                        // Only DPI values above 120 change the scale. For example, 144 dpi gives
                        // 1.5.
                        fScale = (float)iDPI / 96.0f;
                    }
                }
            }

            // Legacy toolbar upgrading flags
            bool upgrade12 = version < 1.2;
            bool upgrade13 = version < 1.3;
            bool upgrade14 = version < 1.4;
            bool upgrade15 = version < 1.5;
            bool upgrade16 = version < TOOLBAR_VERSION;
            
            // Determine which Revu modules are active
            var modules = new HashSet<string>();
            foreach ( XElement elemModule in pXel.Elements( "Module" ) )
            {
                modules.Add( elemModule.Attribute( "Name" ).Value );
            }

            try
            {
                // Dock must be None before Width and Height are set, or the parent's Fill sizing
                // overrides them.
                Revu.Application.RevuControl.toolStripContainer.Dock = DockStyle.None;
                // Need to change size before language is applied from settings
                Revu.Application.RevuControl.toolStripContainer.Width = 4000;
                Revu.Application.RevuControl.toolStripContainer.Height = 3000;

                Revu.Application.RevuControl.toolStripContainer.SuspendLayout();
                Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.BeginInit();
                Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel.BeginInit();
                Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel.BeginInit();
                Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel.BeginInit();

                // Extract list of toolstrips
                var lstToolStrips = pXel.Elements( "ToolStrip" );

                // Initialize wrappers for each of the toolstrip panels ("joiners" to strip toolbars of their weird borders between one another)
                var wrapTop = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel);
                var wrapBottom = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel);
                var wrapLeft = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel);
                var wrapRight = new ToolStripPanelWrapper(Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel);

                // Clear all of the previous items
                foreach ( Toolbar toolbar in m_oToolbarMap.Values )
                {
                    toolbar.ToolStrip.ParentChanged -= new EventHandler(ts_ParentChanged);
                    toolbar.ToolStrip.MouseUpRight -= new MouseEventHandler(ts_MouseUpRight);
                    toolbar.Free();
                }
                m_oToolbarMap.Clear();

                // Clear previous navbars
                if (m_oToolbarNavBarLeft != null) {
                    m_oToolbarNavBarLeft.Free();
                }
                m_oToolbarNavBarLeft = null;

                if (m_oToolbarNavBarMiddle != null) {
                    m_oToolbarNavBarMiddle.Free();
                }
                m_oToolbarNavBarMiddle = null;

                if (m_oToolbarNavBarRight != null) {
                    m_oToolbarNavBarRight.Free();
                }
                m_oToolbarNavBarRight = null;

                // Clear hover bar
                if (m_oHoverBar != null) {
                    m_oHoverBar.Free();
                    m_oHoverBar.ToolStrip.MouseUpRight -= new MouseEventHandler(ts_MouseUpRight);
                    m_oHoverBar.OnRebuild -= new Handler(m_oHoverBar_OnRebuild);
                }
                m_oHoverBar = null;

                // Upgrade to 1.3
                if (upgrade13)
                {
                    // These defaults must be in the map before the ToolStrip loop, because the
                    // upgrade13 path only looks toolbars up by name.
                    LoadDefaultToolbar(KEY_TOOLBAR_FILE);
                    LoadDefaultToolbar(KEY_TOOLBAR_EDIT);
                    LoadDefaultToolbar(KEY_TOOLBAR_ROTATION);
                    LoadDefaultToolbar(KEY_TOOLBAR_ZOOM);
                    LoadDefaultToolbar(KEY_TOOLBAR_TEXT);
                    LoadDefaultToolbar(KEY_TOOLBAR_SHAPES);
                    LoadDefaultToolbar(KEY_TOOLBAR_ADVANCED);
                    LoadDefaultToolbar(KEY_TOOLBAR_LINE_STYLES);
                    LoadDefaultToolbar(KEY_TOOLBAR_FONT);
                    LoadDefaultToolbar(KEY_TOOLBAR_APPEARANCE);
                    LoadDefaultToolbar(KEY_TOOLBAR_ALIGNMENT);
                    LoadDefaultToolbar(KEY_TOOLBAR_DOCUMENT);
                    LoadDefaultToolbar(KEY_TOOLBAR_ADVANCED_TEXT);
                    LoadDefaultToolbar(KEY_TOOLBAR_DIGITAL_SIGNATURE);
                    LoadDefaultToolbar(KEY_TOOLBAR_CONTROL_POINT);
                    LoadDefaultToolbar(KEY_TOOLBAR_DMS);
                    LoadDefaultToolbar(KEY_TOOLBAR_ORDER);
                    LoadDefaultToolbar(KEY_TOOLBAR_SKETCH);
                }

                if (upgrade13 || (Revu.Application.AcroformsManager != null && !modules.Contains(EXTREME_FEATURE_ACROFORMS)))
                    LoadDefaultToolbar(KEY_TOOLBAR_FORM);
                if (upgrade13 || (Revu.Application.RedactionManager != null && !modules.Contains(EXTREME_FEATURE_REDACTION)))
                    LoadDefaultToolbar(KEY_TOOLBAR_REDACTION);

                // Load toolbars
                var extremeFeatures = Revu.Application.GetActiveExtremeFeatures();
                var loadedToolbars = new HashSet<Toolbar>();

                foreach ( XElement elemToolStrip in lstToolStrips )
                {
                    Toolbar toolbar = ProcessLoadToolbar(wrapTop, wrapLeft, wrapRight, wrapBottom, elemToolStrip, fScale, extremeFeatures,
                        upgrade13, upgrade14);
                    if (toolbar != null)
                        loadedToolbars.Add(toolbar);
                }
                
                // Hide any unlinked toolbars
                foreach (Toolbar toolbar in m_oToolbarMap.Values)
                {
                    if ( !loadedToolbars.Contains(toolbar) ) {
                        toolbar.ToolStrip.Tag = NEW_TAG;
                        toolbar.ToolStrip.Visible = false;
                    }
                }
                
                // Join and add handlers to each node based on direction of the toolbar
                foreach ( Toolbar toolbar in m_oToolbarMap.Values )
                {
                    toolbar.ToolStrip.ParentChanged += new EventHandler(ts_ParentChanged);
                    toolbar.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
                }

                wrapTop.Join(false, upgrade12);
                wrapBottom.Join(false, upgrade12);
                wrapLeft.Join(false, upgrade12);
                wrapRight.Join(false, upgrade12);

                Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.EndInit();
                Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel.EndInit();
                Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel.EndInit();
                Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel.EndInit();
                                
                // Load the locks
                elem        = pXel.Element( "Lock" );
                Locked   = elem != null ? bool.Parse( elem.Value ) : false;               

                // Navigation bar
                var navBarLeftXel   = pXel.Element( KEY_NAV_BAR_LEFT );
                var navBarMiddleXel = pXel.Element( KEY_NAV_BAR_MIDDLE );
                var navBarRightXel  = pXel.Element( KEY_NAV_BAR_RIGHT );

                // Both bars must be present. Otherwise both are replaced by the defaults.
                if ( navBarLeftXel != null && navBarRightXel != null )
                {
                    // Recreate navigation bar containers
                    // An empty left bar is to exist at all times
                    m_oToolbarNavBarLeft = new Toolbar(navBarLeftXel, KEY_NAV_BAR_LEFT, CoreLoc.Translated.StrNavigationBarLeft, true);
                    m_oToolbarNavBarLeft.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);

                    m_oToolbarNavBarRight = new Toolbar(navBarRightXel, KEY_NAV_BAR_RIGHT, CoreLoc.Translated.StrNavigationBarRight, true);
                    m_oToolbarNavBarRight.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);

                    // Certain navbar additions for compatibility with loading old navbar settings
                    if (upgrade16 && Array.IndexOf(m_oToolbarNavBarRight.Items, Items["View.InvertColors"]) < 0)
                    {
                        m_oToolbarNavBarRight.Add(Items["View.InvertColors"]);
                    }
                }
                else
                {
                    // To guard against potential corrupt files, load the defaults
                    LoadDefaultNavBar();
                }

                if (navBarMiddleXel != null) {
                    m_oToolbarNavBarMiddle = new Toolbar(navBarMiddleXel, KEY_NAV_BAR_MIDDLE, CoreLoc.Translated.StrNavigationBarMiddle, true);
                    m_oToolbarNavBarMiddle.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
                } else {
                    LoadDefaultNavBarMiddle();
                }

                var hoverBarXel  = pXel.Element( KEY_HOVER_BAR );

                if ( hoverBarXel != null )
                {
                    // Recreate container
                    m_oHoverBar = new Toolbar(hoverBarXel, KEY_HOVER_BAR, CoreLoc.Translated.StrFeatureFullScreen, null, true, false);

                    // Legacy upgrade check
                    if (upgrade15)
                    {
                        // Save the defaults
                        m_oHoverBar.Add(new ToolbarItemSeparator());
                        m_oHoverBar.Add(Items[KEY_TOGGLE_FULLSCREEN]);

                        if (pRevuControl != null)
                        {
                            // Suppress menu bar change out of fullscreen
                            pSkipMenuBarSettingLoad = true;

                            if (Revu.Application.LoadComplete)
                            {
                                pRevuControl.MenuStripVisible = true;
                            }
                            else
                            {
                                pRevuControl.CachedMenuStripVisible = true;
                            }
                        }
                    }
                }
                else
                {
                    // To guard against potential corrupt files, load the defaults
                    LoadDefaultHoverBar();
                }

                // This relies on both branches above leaving m_oHoverBar set.
                m_oHoverBar.ToolStrip.MouseUpRight += new MouseEventHandler(ts_MouseUpRight);
                m_oHoverBar.OnRebuild += new Handler(m_oHoverBar_OnRebuild);

                // Set toolstripcontainer layout back so no toolbars are shifted
                Revu.Application.RevuControl.toolStripContainer.ResumeLayout(true);
            }
            finally
            {
                // Make toolstrip fill parent so Visual Studios doesn't throw open dozens of crummy annoying little windows
                Revu.Application.RevuControl.toolStripContainer.Dock = DockStyle.Fill;
            }

            // This is outside the try, so an exception during loading skips the menu rebuild and
            // OnLoaded.
            RebuildMenuLists();

            // Fire event
            if (OnLoaded != null) {
                OnLoaded();
            }
        }

        /// <summary>
        /// Toolstrip minimum size enforcer (when toolstrips are resized a bit anyway)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ts_ParentChanged(object sender, EventArgs e)
        {
            // This handler is attached only to toolbar strips, so the cast is expected to succeed.
            ToolStrip pToolstrip = sender as ToolStrip;

            Control parent = pToolstrip.Parent;
            if(parent != null)
            {
                switch (parent.Dock)
                {
                    // Top and Bottom use the horizontal minimum. Left and Right swap the
                    // dimensions. Any other Dock, such as None or Fill, keeps whatever MinimumSize
                    // the strip already had.
                    case DockStyle.Top:
                        pToolstrip.MinimumSize = new Size(MINIUM_TOOLBAR_WIDTH_H, MINIMUM_TOOLBAR_HEIGHT); break;
                    case DockStyle.Bottom:
                        pToolstrip.MinimumSize = new Size(MINIUM_TOOLBAR_WIDTH_H, MINIMUM_TOOLBAR_HEIGHT); break;
                    case DockStyle.Left:
                    case DockStyle.Right:
                        pToolstrip.MinimumSize = new Size(MINIMUM_TOOLBAR_HEIGHT, MINIUM_TOOLBAR_WIDTH_V); break;
                }
            }
        }

        /// <summary>
        /// Handles button click on the singular toolbar instance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ts_MouseUpRight( object sender, MouseEventArgs e )
        {
            // Record variables
            m_oMouseUpToolstrip = sender as NorraReltrip;
            // The menu is delayed until the timer ticks, so a double-click is not interrupted. A
            // sender that isn't a NorraReltrip leaves the field null, and the tick then shows
            // nothing.
            m_oMouseUpPoint = e.Location;

            // Start timer to allow for double-click
            m_oMouseUpRightTimer.Start();
        }

        /// <summary>
        /// Show context menu for right-clicks on toolstrips
        /// (allow for double click to not faulter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_oMouseUpRightTimer_Tick(object sender, EventArgs e)
        {
            // Stop timer
            m_oMouseUpRightTimer.Stop();

            // Show toolbar context menu
            if ( m_oMouseUpToolstrip != null )
            {
                ShowToolstripContextMenu(m_oMouseUpToolstrip, m_oMouseUpPoint);

                // Reset toolstrip item selection
                if ( m_oMouseUpToolstrip.GetItemAt( m_oMouseUpPoint ) != null )
                {
                    // The refresh happens only when the click landed on an item, to clear that
                    // item's highlight after the menu.
                    m_oMouseUpToolstrip.Refresh();
                }
            }
        }

        /// <summary>
        /// Shows toolbar pop-up menu.
        /// </summary>
        /// <param name="pControl"></param>
        /// <param name="pLocation"></param>
        internal void ShowToolstripContextMenu(Control pControl, Point pLocation)
        {
            // The menu is built on first use and reused for every later right-click.
            if (m_oContextMenuStripToolbars == null)
            {
                m_oContextMenuStripToolbars = new BBContextMenuStrip();
                BuildToolbarMenuItemList(m_oContextMenuStripToolbars.Items);
                m_oContextMenuStripToolbars.PerformLayout();
            }

            m_oContextMenuStripToolbars.Show(pControl, pLocation);
        }

        /// <summary>
        /// Loads a specific toolbar from a formatted xml document
        /// </summary>
        /// <param name="pXmlNode"></param>
        /// <param name="pScale"></param>
        /// <param name="pTopWrapper"></param>
        /// <param name="pLeftWrapper"></param>
        /// <param name="pRightWrapper"></param>
        /// <param name="pBottomWrapper"></param>
        /// <returns></returns>
        private Toolbar ProcessLoadToolbar(ToolStripPanelWrapper pTopWrapper, ToolStripPanelWrapper pLeftWrapper, ToolStripPanelWrapper pRightWrapper, ToolStripPanelWrapper pBottomWrapper, XmlNode pXmlNode, float pScale, HashSet<string> pModules, bool pMigrateToCustomizable, bool migrateTo11)
        {
            // Read base values
            var nodName         = pXmlNode.SelectSingleNode("Name");
            string name         = nodName != null ? nodName.FirstChild.Value : null;

            var nodModule       = pXmlNode.SelectSingleNode("Module");
            string moduleName   = nodModule != null ? nodModule.FirstChild.Value : null;

            // A Redaction toolbar saved without a Module is tied to EXTREME_FEATURE_REDACTION, so
            // it loads only when that feature is in pModules.
            if (string.IsNullOrEmpty(moduleName) && name == KEY_TOOLBAR_REDACTION) {
                moduleName = EXTREME_FEATURE_REDACTION;
            }

            Toolbar toolbar = null;

            // In this path, toolbars are only looked up, not built from Items, and the module
            // filter is not applied. If neither the saved name nor its alternate is in the map,
            // the entry is skipped and null is returned.
            if ( pMigrateToCustomizable ) 
            {
                // Try to look by the legacy name ("toolStrip..." always toolbar names)
                if (!m_oToolbarMap.TryGetValue(name, out toolbar))
                {
                    // Fall back on the newly created named and look for it in the map
                    name = LookupAlternateName(name);
                    // LookupAlternateName may return null, which leaves toolbar null.
                    if (name != null) m_oToolbarMap.TryGetValue(name, out toolbar);
                }
            }
            else if ( string.IsNullOrEmpty(moduleName) || pModules.Contains(moduleName) )
            {
                // If the name is already in the map, the existing toolbar is reused and this
                // entry's Items are ignored. Its position below is still applied, so a later
                // duplicate entry moves the earlier toolbar.
                if ( !m_oToolbarMap.TryGetValue(name, out toolbar) )
                {
                    // Read items
                    nodName = pXmlNode.SelectSingleNode("Items");
                    // An entry without Items creates no toolbar and returns null.
                    if (nodName != null) {
                        toolbar = new Toolbar(nodName, name, LookupLocalizedName(name), moduleName, false);
                        // Callers pass upgrade14 here, so these insertions apply only to files
                        // older than 1.4.
                        if (migrateTo11) {
                            switch (name)
                            {
                                case KEY_TOOLBAR_EDIT:
                                    // New "format painter" tool to the edit toolbar
                                    int iIndex = Array.IndexOf(toolbar.Items, Items["Edit.Paste"]);
                                    if (iIndex >= 0) {
                                        // If Paste isn't on the toolbar, the format painter is not
                                        // added.
                                        toolbar.Insert(Items["Markup.FormatPainter"], iIndex + 1);
                                    }
                                    break;

                                case KEY_TOOLBAR_FONT:
                                    // New "align" tools to the font toolbar
                                    int alignIndex = Array.IndexOf(toolbar.Items, Items[KEY_BUTTON_TEXT_ALIGN_RIGHT]);
                                    if (alignIndex >= 0) {
                                        // Pre-increment places the new items right after
                                        // align-right. If align-right is at index 5, the separator
                                        // goes to 6 and the top, middle and bottom tools go to 7,
                                        // 8 and 9.
                                        toolbar.Insert(new ToolbarItemSeparator(), ++alignIndex, false);
                                        toolbar.Insert(Items[KEY_BUTTON_TEXT_VALIGN_TOP], ++alignIndex, false);
                                        toolbar.Insert(Items[KEY_BUTTON_TEXT_VALIGN_MIDDLE], ++alignIndex, false);
                                        toolbar.Insert(Items[KEY_BUTTON_TEXT_VALIGN_BOTTOM], ++alignIndex, false);
                                    }
                                    break;
                            }
                        }
                        // Storing the toolbar by name lets later entries with the same name reuse
                        // it.
                        m_oToolbarMap[name] = toolbar;
                    }
                }
            }

            if ( toolbar != null )
            {
                // Read toolbar
                int iOffsetX            = 0;
                int iOffsetY            = 0;
                bool bVisible            = false;
                string location         = TOP_TAG;

                var nodOffsetX          = pXmlNode.SelectSingleNode("X");
                iOffsetX                = nodOffsetX != null ? int.Parse(nodOffsetX.FirstChild.Value) : 0;

                var nodOffsetY          = pXmlNode.SelectSingleNode("Y");
                iOffsetY                = nodOffsetY != null ? int.Parse(nodOffsetY.FirstChild.Value) : 0;

                var nodVisible          = pXmlNode.SelectSingleNode("Visible");
                // A missing Visible element means visible. A missing Location element means
                // TOP_TAG.
                bVisible                = nodVisible != null ? bool.Parse(nodVisible.FirstChild.Value) : true;

                var nodLocation         = pXmlNode.SelectSingleNode("Location");
                location                = nodLocation != null ? nodLocation.FirstChild.Value : TOP_TAG;

                var nodIsNew            = pXmlNode.SelectSingleNode(NEW_TAG);
                bool bIsNew             = nodIsNew != null ? bool.Parse(nodIsNew.FirstChild.Value) : false;

                var ts = toolbar.ToolStrip;

                // Scale values to custom DPI
                float fScale            = FormsUtil.ScaleFactorHiRes / pScale;
                // Offsets were saved at pScale and are converted here to the scale
                // FormsUtil.ScaleFactorHiRes reports now. For example, a saved scale of 1.5 and a
                // current factor of 1.0 give 0.667, so an X of 300 becomes 200. The cast truncates
                // the fraction.
                iOffsetX                = (int)(iOffsetX * fScale);
                iOffsetY                = (int)(iOffsetY * fScale);

                // Assert special "new" flag, hide means to leave it alone so it can be added at the default position at end of builder
                if ( bIsNew )
                {
                    // A toolbar flagged as new ignores its saved X, Y and Visible values.
                    ts.Tag = NEW_TAG;
                    ts.Visible = false;
                }
                else
                {
                    // Determine custom panel
                    ts.Tag = null;
                    ToolStripPanelWrapper wrap = null;         
                    switch ( location )
                    {
                        case TOP_TAG    : wrap = pTopWrapper; break;
                        case LEFT_TAG   : wrap = pLeftWrapper; break;
                        case RIGHT_TAG  : wrap = pRightWrapper; break;
                        case BOTTOM_TAG : wrap = pBottomWrapper; break;
                    }

                    // Location must be one of the four tags. The strip is added to the matching
                    // wrapper at the scaled offset.
                    wrap.Add(ts, new Point(iOffsetX, iOffsetY), bVisible);
                }
            }

            // A toolbar flagged as new is still returned. The caller then counts it as loaded and
            // does not hide it a second time.
            return toolbar;
        }
        //-----------------------------------------------------------------------
        #endregion
    }
}
