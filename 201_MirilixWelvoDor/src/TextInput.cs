/*
 * Small modal text-entry dialog with a label, a text box and OK/Cancel buttons whose
 * `DialogResult` closes it when shown with `ShowDialog`. Callers preload text with `SetInputText`
 * and read it back with `GetInputText`. Layout comes from resources, then captions are replaced by
 * localized strings.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace Mirilix.WelvoDor
{
    public class TextInput : Form
    {
        private IContainer components;
        private TextBox textBox;
        private Label labelName;
        private Button buttonOK;
        private Button buttonCancel;

        public TextInput()
        {
            this.InitializeComponent();
            // Must follow `InitializeComponent`, since resource application there sets the
            // captions that this overwrites.
            LocalizeTextContent();
        }

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_TextInput;
            this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.labelName.Text = CoreLoc.Translated.LabelName;
        }

        public string GetInputText()
        {
            return (this.textBox.Text);
        }

        public void SetInputText(string text)
        {
            this.textBox.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextInput));
            this.textBox = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // TextInput
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextInput";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
