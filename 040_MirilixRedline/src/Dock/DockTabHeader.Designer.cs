namespace Mirilix.Redline.Dock
{
    partial class DockTabHeader
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ToolTip toolTip;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // DockTabHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.DoubleBuffered = true;
            this.Name = "DockTabHeader";
            this.Size = new System.Drawing.Size(58, 16);
            this.Resize += new System.EventHandler(this.On_TabHeader_Resize);
            this.MouseEnter += new System.EventHandler(this.DockTabHeader_MouseEnter);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DockTabHeader_Paint);
            this.MouseLeave += new System.EventHandler(this.DockTabHeader_MouseLeave);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
