using System;
using System.Windows.Forms;

namespace Mirilix.Studio.Administration.ControlPanel.Dialogs
{
  /// <summary>
  /// Shows the product's name and version text with an OK button.
  /// </summary>
  public class AboutDialog : Form
  {
    private Label m_oTextLabel;
    private Button m_oOKButton;

    public AboutDialog(string pText)
    {
      this.InitializeComponent();
      this.m_oTextLabel.Text = pText;
    }

    private void InitializeComponent()
    {
      this.m_oTextLabel = new System.Windows.Forms.Label();
      this.m_oOKButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // m_oTextLabel
      // 
      this.m_oTextLabel.Location = new System.Drawing.Point(12, 12);
      this.m_oTextLabel.Name = "m_oTextLabel";
      this.m_oTextLabel.Size = new System.Drawing.Size(360, 80);
      this.m_oTextLabel.TabIndex = 0;
      // 
      // m_oOKButton
      // 
      this.m_oOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_oOKButton.Location = new System.Drawing.Point(297, 100);
      this.m_oOKButton.Name = "m_oOKButton";
      this.m_oOKButton.Size = new System.Drawing.Size(75, 26);
      this.m_oOKButton.TabIndex = 1;
      this.m_oOKButton.Text = "OK";
      // 
      // AboutDialog
      // 
      this.AcceptButton = this.m_oOKButton;
      this.ClientSize = new System.Drawing.Size(384, 138);
      this.Controls.Add(this.m_oTextLabel);
      this.Controls.Add(this.m_oOKButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AboutDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "About";
      this.ResumeLayout(false);
    }
  }
}
