/*
 * Shows a dockable panel with one view per open remote package. SetRedline subscribes to the open,
 * close and activate events for remote packages and to colour updates. Opening a package adds a
 * RemotePackageView, docked to the top of the scroll panel, to both the panel and
 * _remotePackageViews. Closing one removes and disposes the matching view, and activating one
 * shows the tab and expands the matching view. A placeholder label is visible only while no view
 * exists, and mouse-wheel input is routed either to the scroll panel or to the core input manager.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Dock;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.DockTabs.RemoteFiles;
using DradeZa;
using Mirilix.Redline.Properties;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Framework.Dock;
using DocumentRemote = DradeZa.Remote.BFXRemoteDocument;
using DocumentRemotePackage = DradeZa.Remote.BFXRemoteDocumentPackage;

namespace Mirilix.Redline.DockTabs
{
    using Redline = Mirilix.Framework.Redline;
    public class DockTabRemoteFiles : DockTab
    {
        private IContainer components = null;
        private ScrollPanel scrollPanel;
        private Label labelBlankInformation;

        /// <summary>
        /// Kept in step with scrollPanel.Controls by the open and close handlers; RefreshAll and
        /// the activate handler walk it.
        /// </summary>
        private List<RemotePackageView> _remotePackageViews;
        private Redline m_oRedline;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabRemoteFiles));
            this.scrollPanel = new Mirilix.Redline.DockTabs.PropertyPanels.ScrollPanel();
            this.labelBlankInformation = new System.Windows.Forms.Label();
            this.scrollPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // scrollPanel
            // 
            resources.ApplyResources(this.scrollPanel, "scrollPanel");
            this.scrollPanel.Controls.Add(this.labelBlankInformation);
            this.scrollPanel.Name = "scrollPanel";
            // 
            // labelBlankInformation
            // 
            resources.ApplyResources(this.labelBlankInformation, "labelBlankInformation");
            this.labelBlankInformation.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labelBlankInformation.MinimumSize = new System.Drawing.Size(100, 100);
            this.labelBlankInformation.Name = "labelBlankInformation";
            // 
            // DockTabRemoteFiles
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Gray;
            this.Controls.Add(this.scrollPanel);
            this.Name = "DockTabRemoteFiles";
            this.scrollPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public DockTabRemoteFiles()
        {
            InitializeComponent();

            _remotePackageViews = new List<RemotePackageView>();

            scrollPanel.MouseWheel += new MouseEventHandler(scrollPanel_MouseWheel);

            // The shared colour table replaces the designer's gray, and m_oRedline_OnColorUpdate
            // applies it again when the colours change.
            this.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            labelBlankInformation.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            // The tabs are made after the core; without one the tab follows no package.
            if (Redline.Core != null)
                SetRedline(Redline.Core);
        }

        /// <summary>
        /// Declared with new, so code that holds this tab as a DockTab still gets the base Key.
        /// </summary>
        public new string Key
        {
            get { return "File Exchange"; }
        }

        public Keys KeyboardShortcut
        {
            get { return Keys.R | Keys.Alt; }
        }

        #region ScrollPanel - MouseWheel related

        private void scrollPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel events located outside the panel's client rectangle go to the core input
            // manager; inside it, the panel handles them itself.
            if (!scrollPanel.ClientRectangle.Contains(e.Location))
            {
                Redline.Core.InputManager.MouseWheel(scrollPanel, e);
            }
        }

        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The location is moved from the sender's coordinates to the panel's through screen
            // coordinates. With the sender at screen (100,200) and the panel at (90,150), the
            // point (10,20) becomes (20,70). If the sender is not a Control, the event is passed
            // on unchanged.
            Control c = sender as Control;
            if (c != null)
            {
                Point pt = c.PointToScreen(e.Location);
                Point retPt = scrollPanel.PointToClient(pt);
                e = new MouseEventArgs(e.Button, e.Clicks, retPt.X, retPt.Y, e.Delta);
            }
            scrollPanel.PerformMouseWheel(e);
        }

        #endregion

        public void SetRedline(Redline pRedline)
        {
            // The constructor calls this when a core exists. Without it, no package events reach
            // this tab.
            m_oRedline = pRedline;
            
            //Register events.
            m_oRedline.Documents.OnRemotePackageActivate += new HandlerRemotePackage(Documents_OnRemotePackageActivate);
            m_oRedline.Documents.OnRemotePackageOpen += new HandlerRemotePackage(Documents_OnRemotePackageOpen);
            m_oRedline.Documents.OnRemotePackageClose += new HandlerRemotePackage(Documents_OnRemotePackageClose);

            m_oRedline.OnColorUpdate += new Handler(m_oRedline_OnColorUpdate);
        }

        private void m_oRedline_OnColorUpdate()
        {
            BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            labelBlankInformation.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            // The header is attached by the tab registry once the tab is loaded; a colour update
            // gives it the small or the large icon.
            if (Header != null)
                Header.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.foldertraylarge : Resources.foldertray;
        }

        public void RefreshAll()
        {
            foreach (RemotePackageView rpView in _remotePackageViews)
            {
                rpView.Refresh();
            }
        }

        #region Event Handlers

        private void Documents_OnRemotePackageActivate(DocumentRemotePackage pPackage)
        {
            // Shows the tab on its default side, then expands every view whose Package is the
            // activated one.
            ShowTab(DefaultDockSide);

            foreach (RemotePackageView rpView in _remotePackageViews)
            {
                if (rpView.Package == pPackage)
                {
                    rpView.Collapsed = false;
                }
            }
        }

        private void Documents_OnRemotePackageOpen(DocumentRemotePackage pPackage)
        {
            RemotePackageView newView = new RemotePackageView(m_oRedline, pPackage);
            newView.Dock = DockStyle.Top;
            scrollPanel.Controls.Add(newView);
            _remotePackageViews.Add(newView);
            SetBlankInfoState();
        }

        private void Documents_OnRemotePackageClose(DocumentRemotePackage pPackage)
        {
            // Stops at the first matching view; the view is taken out of the list and the panel
            // before it is disposed. If nothing matches, only the placeholder state is refreshed.
            for (int i = 0; i < _remotePackageViews.Count; i++)
            {
                RemotePackageView rpview = _remotePackageViews[i];
                if (rpview.Package == pPackage)
                {
                    _remotePackageViews.Remove(rpview);
                    scrollPanel.Controls.Remove(rpview);
                    rpview.Dispose();
                    break;
                }
            }
            SetBlankInfoState();
        }

        #endregion

        private void SetBlankInfoState()
        {
            // The placeholder is shown only while there are no package views.
            labelBlankInformation.Visible = _remotePackageViews.Count == 0;
        }

        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Left; }
        }
    }
}
