using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Core.Utilities.MediaFoundation;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using Mirilix.Windows.UI.Themes.BBTheme;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
    partial class CameraDropDownControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraDropDownControl));
            this.picSnapshot = new System.Windows.Forms.PictureBox();
            this.labelPlaceholder = new System.Windows.Forms.Label();
            this.pnlPreview = new Mirilix.Core.Utilities.MediaFoundation.MFCameraPreviewPanel(APreferences.Keg.CameraDevice);
            ((System.ComponentModel.ISupportInitialize)(this.picSnapshot)).BeginInit();
            resources.ApplyResources(this.picSnapshot, "picSnapshot");
            this.picSnapshot.BackColor = System.Drawing.Color.Black;
            this.picSnapshot.Size = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PREVIEW_HEIGHT);
            this.picSnapshot.Name = "picSnapshot";
            this.picSnapshot.TabStop = false;
            resources.ApplyResources(this.labelPlaceholder, "labelPlaceholder");
            this.labelPlaceholder.Location = new System.Drawing.Point(FormsUtil.ScaleUIHiRes(436), CameraDropDown.PANEL_HEIGHT - FormsUtil.ScaleUIHiRes(16));
            this.labelPlaceholder.Size = new System.Drawing.Size(FormsUtil.ScaleUIHiRes(30), FormsUtil.ScaleUIHiRes(16));
            this.labelPlaceholder.Name = "labelPlaceholder";
            resources.ApplyResources(this.pnlPreview, "pnlPreview");
            this.pnlPreview.Size = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PREVIEW_HEIGHT);
            this.pnlPreview.BackColor = System.Drawing.Color.Black;
            this.pnlPreview.CameraDeviceName = "";
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Resolution = Mirilix.Core.Utilities.MediaFoundation.CameraResolution._0_5Mpx;
            resources.ApplyResources(this, "$this");
            this.DoubleBuffered = true;
            this.AutoSize = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Size = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PANEL_HEIGHT);
            this.Bounds = new System.Drawing.Rectangle(0, 0, CameraDropDown.PREVIEW_WIDTH,CameraDropDown.PANEL_HEIGHT);
            this.MinimumSize = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PANEL_HEIGHT);
            this.Controls.Add(this.labelPlaceholder);
            this.Controls.Add(this.pnlPreview);
            this.Controls.Add(this.picSnapshot);
            this.Name = "CameraDropDownControl";
            ((System.ComponentModel.ISupportInitialize)(this.picSnapshot)).EndInit();
        }

        private MFCameraPreviewPanel pnlPreview;
        private PictureBox picSnapshot;
        private Label labelPlaceholder;

        #endregion
    }
}
