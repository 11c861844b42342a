using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.Enums;
using DradeZa;
using DradeZa.Util;
using Mirilix.Components.BroadcastMessenger;
using Mirilix.Windows.Forms.Attachments;

using Mirilix.Redline.Dock;
using Mirilix.Redline.View;
using Mirilix.Redline.Support.KeyBoard;
using Mirilix.Redline.Support.Tools;
using Mirilix.Redline.Support.RibbonBar;

using Mirilix.Redline.Support.Files;
using Mirilix.Redline.Support.DockTabTalks;
using Mirilix.Interops.Redline.Adapter.SBV;
using DradeZa.DocView;
using DradeZa.DocView.Toolbars.CustomToolbarButton;
using Mirilix.Redline.Support.Settings;
using DradeZa.Contents;
using Mirilix.Redline.Support.Misc;
using DradeZa.DocView.Panels;
using Mirilix.Redline.View.DocumentTab;

namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// Dock tab for the file-attachments panel.
    /// </summary>
    public class DockTabFileAttach : DockTab
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public DockTabFileAttach()
        {
            InitializeComponent();

            // The header icon is set after InitializeComponent, so it replaces whatever the
            // designer resources applied to the header.
            m_oDockTabHeader.Image = Properties.Resources.miFileAttachment16.ToBitmap();

        }

        /// <summary>
        /// Alt+A opens this tab; another tab using the same combination would clash with it.
        /// </summary>
        public override Keys KeyboardShortcut
        {
            get { return Keys.A | Keys.Alt; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabFileAttach));
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            this.m_oDockTabHeader.AccessibleDescription = null;
            this.m_oDockTabHeader.AccessibleName = null;
            resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
            this.m_oDockTabHeader.BackgroundImage = null;
            this.m_oDockTabHeader.Font = null;
            // 
            // DockTabFileAttach
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.Name = "DockTabFileAttach";
            this.ResumeLayout(false);
        }

        #endregion

    
    }
}
