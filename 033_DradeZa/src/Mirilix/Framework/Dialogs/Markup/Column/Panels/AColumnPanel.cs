/*
 * Base control for the per-type option panels: LoadData does nothing, SaveData accepts, and
 * IncludeMargin is true unless a subclass overrides it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
    public class AColumnPanel : UserControl
    {
        public AColumnPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads this panel's options from the dictionary shared by all panels; the base version
        /// leaves the controls as they are.
        /// </summary>
        public virtual void LoadData(Dictionary<string, string> pData)
        {
        }

        /// <summary>
        /// Returning false keeps the column dialog open and stops Name and Subtype from being
        /// written.
        /// </summary>
        public virtual bool SaveData(Dictionary<string, string> pData)
        {
            return true;
        }

        /// <summary>
        /// True places the panel at the host's designer offset; false places it at the panel's own
        /// left margin instead.
        /// </summary>
        public virtual bool IncludeMargin
        {
            get { return true; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AColumnPanel));
            this.SuspendLayout();
            // 
            // AColumnPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AColumnPanel";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;
    }
}
