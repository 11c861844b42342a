/*
 * A Windows Forms user control that wraps one TSPreview child, docked to fill it, and forwards its
 * properties and methods to that child. The constructor creates the child in InitializeComponent
 * before any member can be used, since every property dereferences it. Setting PubDocStamp
 * converts the stamp with AsTSAnnotation and gives the result to the child as its annotation.
 */
namespace SelviDex.GUI
{
    using Mirilix.Utilities.Stamp;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    [Obsolete("Use the StampPreviewer in DradeZa instead, it supports the New 2.0 Stamp Format")]
    public class StampPreview : UserControl
    {
        private Mirilix.Utilities.Stamp.Preview.TSPreview atp;

        /// <summary>
        /// Constructor
        /// </summary>
        public StampPreview()
        {
            this.InitializeComponent();
        }

        public bool KeepAnnotAlive
        {
            get
            {
                return this.atp.KeepAnnotAlive;
            }
            set
            {
                this.atp.KeepAnnotAlive = value;
            }
        }

        /// <summary>
        /// Write-only property: the stamp cannot be read back from here.
        /// </summary>
        public PubDocStamp PubDocStamp
        {
            set
            {
                this.atp.Annotation = value.AsTSAnnotation();
            }
        }

        public System.Drawing.Bitmap PreviewBitmap
        {
            get
            {
                return this.atp.PreviewBitmap;
            }
        }

        public System.Drawing.Point HotSpot
        {
            get
            {
                return this.atp.HotSpot;
            }
        }

        public float Rotation
        {
            get
            {
                return this.atp.Rotation;
            }
            set
            {
                this.atp.Rotation = value;
            }
        }

        public void ResetAnnotation()
        {
            this.atp.ResetAnnotation();
        }

        public void RefreshPreview()
        {
            this.atp.RefreshPreview();
        }

        private void InitializeComponent()
        {
            this.atp = new Mirilix.Utilities.Stamp.Preview.TSPreview();
            this.SuspendLayout();
            this.atp.Annotation = null;
            this.atp.Dock = DockStyle.Fill;
            this.atp.Location = new Point(0, 0);
            this.atp.Name = ᐡ.ᐁ("ᓝᓜᒹᓛᓎᓟᓒᓎᓠ");
            this.atp.Rotation = 0.0f;
            this.atp.TabIndex = 0;
            this.Controls.Add(this.atp);
            this.Name = ᐡ.ᐁ("ᒼᓝᓊᓖᓙᒹᓛᓎᓟᓒᓎᓠ");
            this.ResumeLayout(false);
        }
    }
}
