namespace Mirilix.Preview
{
    partial class PreviewControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.promptForPasswordControl1 = new Mirilix.Preview.View.Dialogs.PromptForPasswordControl();
            this.displayErrorMessageDialog1 = new Mirilix.Preview.View.Dialogs.DisplayErrorMessageDialog();
            this.SuspendLayout();
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.AutomaticDelay = 1000;
            this.toolTipProvider.AutoPopDelay = 10000;
            this.toolTipProvider.InitialDelay = 1000;
            this.toolTipProvider.ReshowDelay = 1000;
            // 
            // promptForPasswordControl1
            // 
            this.promptForPasswordControl1.BackColor = System.Drawing.Color.FromArgb(30, 32, 34);
            this.promptForPasswordControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.promptForPasswordControl1.Location = new System.Drawing.Point(44, 54);
            this.promptForPasswordControl1.Margin = new System.Windows.Forms.Padding(2);
            this.promptForPasswordControl1.Name = "promptForPasswordControl1";
            this.promptForPasswordControl1.Size = new System.Drawing.Size(600, 240);
            this.promptForPasswordControl1.TabIndex = 2;
            // 
            // displayErrorMessageDialog1
            // 
            this.displayErrorMessageDialog1.BackColor = System.Drawing.Color.FromArgb(30, 32, 34);
            this.displayErrorMessageDialog1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.displayErrorMessageDialog1.Location = new System.Drawing.Point(44, 329);
            this.displayErrorMessageDialog1.Margin = new System.Windows.Forms.Padding(2);
            this.displayErrorMessageDialog1.Name = "displayErrorMessageDialog1";
            this.displayErrorMessageDialog1.Size = new System.Drawing.Size(800, 260);
            this.displayErrorMessageDialog1.TabIndex = 3;
            // 
            // PreviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(50, 52, 54);
            this.Controls.Add(this.displayErrorMessageDialog1);
            this.Controls.Add(this.promptForPasswordControl1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PreviewControl";
            this.Size = new System.Drawing.Size(1785, 1314);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTipProvider;
        private Mirilix.Preview.View.Dialogs.PromptForPasswordControl promptForPasswordControl1;
        private Mirilix.Preview.View.Dialogs.DisplayErrorMessageDialog displayErrorMessageDialog1;
    }
}
