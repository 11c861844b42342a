/*
 * Shows a title and description inside a group box as an IBbExpressPanel. Its only real work is in
 * Submit, which launches the stored URL through Process.Start. Switch reports the panel's button
 * as valid to any subscriber. The remaining panel members do nothing or return fixed values.
 */
using System.Diagnostics;
using Mirilix.Plugin.Localization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace SelviDex.GUI.Express
{
    public class CustomExpressControl : UserControl, IBbExpressPanel
    {
        private string m_sURL;

        public CustomExpressControl()
        {
            InitializeComponent();
        }

        public string Title
        {
            get => this.groupBoxMain.Text;
            set => this.groupBoxMain.Text = value;
        }

        public string Description
        {
            get => this.labelDescription.Text;
            set => this.labelDescription.Text = value;
        }

        public string URL
        {
            get => this.m_sURL;
            set => this.m_sURL = value;
        }

        public void OnOk()
        {
        }

        public void OnHelp()
        {
        }

        public string GetButtonText()
        {
            return CoreLoc.Translated.MirilixMsgButtonText;
        }

        public bool Start(nint pHwnd, int pPDFCount)
        {
            return true;
        }

        public bool Submit(nint pHwnd)
        {
            try
            {
                // A null URL launches nothing, and any exception from launching is swallowed, so
                // Submit still returns true.
                if (this.m_sURL != null)
                    Process.Start(this.m_sURL);
            }
            catch
            {
            }

            return true;
        }

        public bool Cancel(nint pHwnd, bool pError)
        {
            return true;
        }

        public XmlTextWriter XmlDataFile => (XmlTextWriter)null;

        public void Switch()
        {
            // OnButtonValid has no default handler, so it is null until something subscribes.
            if (this.OnButtonValid == null)
                return;
            this.OnButtonValid(true);
        }

        public string OrderTempDir => (string)null;

        public bool OpenInViewer => false;

        public bool ProcessFiles => false;

        public bool PDFOnly => false;

        /// <summary>
        /// The empty default handler means OnSend is never null, unlike OnButtonValid.
        /// </summary>
        public event OnSendDelegate OnSend = () => { };

        public event OnButtonValidDelegate OnButtonValid;
        private IContainer components = null;
        private GroupBox groupBoxMain;
        private Label labelDescription;

        protected override void Dispose(
          bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomExpressControl));
            this.groupBoxMain = new GroupBox();
            this.labelDescription = new Label();
            this.groupBoxMain.SuspendLayout();
            this.SuspendLayout();
            this.groupBoxMain.AccessibleDescription = (string)null;
            this.groupBoxMain.AccessibleName = (string)null;
            resources.ApplyResources((object)this.groupBoxMain, "groupBoxMain");
            this.groupBoxMain.BackgroundImage = (Image)null;
            this.groupBoxMain.Controls.Add((Control)this.labelDescription);
            this.groupBoxMain.Font = (Font)null;
            this.groupBoxMain.Name = "groupBoxMain";
            this.groupBoxMain.TabStop = false;
            this.labelDescription.AccessibleDescription = (string)null;
            this.labelDescription.AccessibleName = (string)null;
            resources.ApplyResources((object)this.labelDescription, "labelDescription");
            this.labelDescription.Font = (Font)null;
            this.labelDescription.Name = "labelDescription";
            this.AccessibleDescription = (string)null;
            this.AccessibleName = (string)null;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources((object)this, "$this");
            this.BackgroundImage = (Image)null;
            this.Controls.Add((Control)this.groupBoxMain);
            this.Font = (Font)null;
            this.Name = "CustomExpressControl";
            this.groupBoxMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
