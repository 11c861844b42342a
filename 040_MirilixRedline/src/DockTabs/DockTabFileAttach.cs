using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa;
using DradeZa.Util;

using Mirilix.Framework.Dock;
using Mirilix.Redline.View;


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
        }

        /// <summary>
        /// The header is attached by the tab registry once the tab is loaded; a colour update gives
        /// it the attachment icon again, after whatever the registry applied to the header.
        /// </summary>
        protected override void OnColorUpdate()
        {
            base.OnColorUpdate();
            if (Header != null)
                Header.Image = Properties.Resources.miFileAttachment16.ToBitmap();
        }

        /// <summary>
        /// Alt+A opens this tab; another tab using the same combination would clash with it.
        /// </summary>
        public Keys KeyboardShortcut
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
