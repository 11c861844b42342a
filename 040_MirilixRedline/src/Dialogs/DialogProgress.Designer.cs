using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
    partial class DialogProgress
    {
        private IContainer components = null;
        private ProgressBar m_oProgressBar;
        private Label m_oLabelMessage;
        private Label m_oLabelMessage2;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogProgress));
            m_oProgressBar = new System.Windows.Forms.ProgressBar();
            m_oLabelMessage = new System.Windows.Forms.Label();
            m_oLabelMessage2 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.AccessibleDescription = null;
            buttonOK.AccessibleName = null;
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.BackgroundImage = null;
            buttonOK.Font = null;
            // 
            // buttonCancel
            // 
            buttonCancel.AccessibleDescription = null;
            buttonCancel.AccessibleName = null;
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.BackgroundImage = null;
            buttonCancel.Font = null;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // m_oProgressBar
            // 
            m_oProgressBar.AccessibleDescription = null;
            m_oProgressBar.AccessibleName = null;
            resources.ApplyResources(m_oProgressBar, "progressBar");
            m_oProgressBar.BackgroundImage = null;
            m_oProgressBar.Font = null;
            m_oProgressBar.Name = "progressBar";
            // 
            // m_oLabelMessage
            // 
            m_oLabelMessage.AccessibleDescription = null;
            m_oLabelMessage.AccessibleName = null;
            resources.ApplyResources(m_oLabelMessage, "labelMessage");
            m_oLabelMessage.Font = null;
            m_oLabelMessage.Name = "labelMessage";
            // 
            // m_oLabelMessage2
            // 
            m_oLabelMessage2.AccessibleDescription = null;
            m_oLabelMessage2.AccessibleName = null;
            resources.ApplyResources(m_oLabelMessage2, "labelMessage2");
            m_oLabelMessage2.Font = null;
            m_oLabelMessage2.Name = "labelMessage2";
            // 
            // DialogProgress
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            BackgroundImage = null;
            Controls.Add(m_oProgressBar);
            Controls.Add(m_oLabelMessage);
            Controls.Add(m_oLabelMessage2);
            Font = null;
            Icon = null;
            Name = "DialogProgress";
            Shown += new System.EventHandler(DialogProgress_Shown);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(DialogProgress_FormClosing);
            Load += new System.EventHandler(DialogProgress_Load);
            Controls.SetChildIndex(m_oLabelMessage, 0);
            Controls.SetChildIndex(m_oLabelMessage2, 0);
            Controls.SetChildIndex(m_oProgressBar, 0);
            Controls.SetChildIndex(buttonOK, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
