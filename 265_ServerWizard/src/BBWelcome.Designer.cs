namespace Server_Wizard
{
    partial class BBWelcome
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
            this.labelWelcome = new System.Windows.Forms.Label();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.radioButtonWebReporting = new System.Windows.Forms.RadioButton();
            this.radioButtonAPI = new System.Windows.Forms.RadioButton();
            this.radioButtonPrinter = new System.Windows.Forms.RadioButton();
            this.radioButtonWatched = new System.Windows.Forms.RadioButton();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.Location = new System.Drawing.Point(31, 63);
            this.labelWelcome.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(520, 44);
            this.labelWelcome.TabIndex = 4;
            this.labelWelcome.Text = "Welcome to the Mirilix Conversion Server Setup Wizard.  Please select one of the options" +
                " below and then click Next.";
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.radioButtonWebReporting);
            this.groupBoxOptions.Controls.Add(this.radioButtonAPI);
            this.groupBoxOptions.Controls.Add(this.radioButtonPrinter);
            this.groupBoxOptions.Controls.Add(this.radioButtonWatched);
            this.groupBoxOptions.Location = new System.Drawing.Point(99, 111);
            this.groupBoxOptions.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxOptions.Size = new System.Drawing.Size(385, 155);
            this.groupBoxOptions.TabIndex = 5;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Wizard Options";
            // 
            // radioButtonWebReporting
            // 
            this.radioButtonWebReporting.AutoSize = true;
            this.radioButtonWebReporting.Location = new System.Drawing.Point(31, 123);
            this.radioButtonWebReporting.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonWebReporting.Name = "radioButtonWebReporting";
            this.radioButtonWebReporting.Size = new System.Drawing.Size(204, 21);
            this.radioButtonWebReporting.TabIndex = 3;
            this.radioButtonWebReporting.TabStop = true;
            this.radioButtonWebReporting.Text = "Setup Web Reporting Tools";
            this.radioButtonWebReporting.UseVisualStyleBackColor = true;
            this.radioButtonWebReporting.CheckedChanged += new System.EventHandler(this.radioButtonWebReporting_CheckedChanged);
            // 
            // radioButtonAPI
            // 
            this.radioButtonAPI.AutoSize = true;
            this.radioButtonAPI.Location = new System.Drawing.Point(31, 92);
            this.radioButtonAPI.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonAPI.Name = "radioButtonAPI";
            this.radioButtonAPI.Size = new System.Drawing.Size(155, 21);
            this.radioButtonAPI.TabIndex = 2;
            this.radioButtonAPI.TabStop = true;
            this.radioButtonAPI.Text = "Learn about the API";
            this.radioButtonAPI.UseVisualStyleBackColor = true;
            this.radioButtonAPI.CheckedChanged += new System.EventHandler(this.radioButtonAPI_CheckedChanged);
            // 
            // radioButtonPrinter
            // 
            this.radioButtonPrinter.AutoSize = true;
            this.radioButtonPrinter.Location = new System.Drawing.Point(31, 61);
            this.radioButtonPrinter.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonPrinter.Name = "radioButtonPrinter";
            this.radioButtonPrinter.Size = new System.Drawing.Size(298, 21);
            this.radioButtonPrinter.TabIndex = 1;
            this.radioButtonPrinter.TabStop = true;
            this.radioButtonPrinter.Text = "Learn about Deploying the Network Printer";
            this.radioButtonPrinter.UseVisualStyleBackColor = true;
            this.radioButtonPrinter.CheckedChanged += new System.EventHandler(this.radioButtonPrinter_CheckedChanged);
            // 
            // radioButtonWatched
            // 
            this.radioButtonWatched.AutoSize = true;
            this.radioButtonWatched.Location = new System.Drawing.Point(31, 30);
            this.radioButtonWatched.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonWatched.Name = "radioButtonWatched";
            this.radioButtonWatched.Size = new System.Drawing.Size(177, 21);
            this.radioButtonWatched.TabIndex = 0;
            this.radioButtonWatched.TabStop = true;
            this.radioButtonWatched.Text = "Setup Watched Folders";
            this.radioButtonWatched.UseVisualStyleBackColor = true;
            this.radioButtonWatched.CheckedChanged += new System.EventHandler(this.radioButtonWatched_CheckedChanged);
            // 
            // BBWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.labelWelcome);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "BBWelcome";
            this.Controls.SetChildIndex(this.labelWelcome, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
