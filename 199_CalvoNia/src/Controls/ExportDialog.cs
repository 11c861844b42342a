/*
 * Shows an export progress dialog whose rows are driven step by step by a caller through public
 * Set* methods. Each "start" call turns a row's label italic with the Highlight colour and an
 * "...ing" text. The next call resets that row to regular ControlText, swaps its icon for image 1
 * of the image list ("CheckBlue.png"), and starts the following row. Failure calls put image 3
 * ("Close.png") on the failed row and its group, then show a red message. Each call ends with
 * Application.DoEvents so queued paint messages are handled before the caller's work goes on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using CalvoNia.Utils;
using Color = System.Drawing.Color;

namespace CalvoNia.Controls
{
    public partial class ExportDialog : Form
    {
        private ExportController _bimProcController;

        /// <summary>
        /// When areSheetsSelected is false, the four sheet rows are hidden and the upload row takes
        /// the sheets group's place, so no empty gap is left on the form.
        /// </summary>
        public ExportDialog(Boolean areSheetsSelected)

        {
            InitializeComponent();

            if (areSheetsSelected == false)
            {
                this.sheetsGroupLabel.Visible = false;
                this.sheetsPictureBox.Visible = false;

                this.collectSheetsMetadataLabel.Visible = false;
                this.collectSheetMetadataPictureBox.Visible = false;

                this.processSheetsLabel.Visible = false;
                this.processSheetsPictureBox.Visible = false;

                this.saveSheetDataLabel.Visible = false;
                this.saveSheetDataPictureBox.Visible = false;

                // Only the Location is copied. The upload row keeps its own size and text, and the
                // sheets group label stays hidden.
                this.uploadDrawing2BimLabel.Location = this.sheetsGroupLabel.Location;
                this.uploadDrawing2BimPictureBox.Location = this.sheetsPictureBox.Location;
            }
        }

        /// <summary>
        /// The controller is only stored here and is not read anywhere else in this class.
        /// </summary>
        public void SetController(ExportController bimProcController)
        {
            _bimProcController = bimProcController;
        }

        #region Update UI
        /// <summary>
        /// Bold is kept together with italic so the group header stays bold while its steps run.
        /// SetFinishBIMDataAnd3DModelProcessing later drops only the italic.
        /// </summary>
        public void SetStartBimDataAnd3DModelProcessing()
        {
            bimDataAnd3DModelGroupLabel.Font = new Font(bimDataAnd3DModelGroupLabel.Font, FontStyle.Italic | FontStyle.Bold);
            bimDataAnd3DModelGroupLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);

            Application.DoEvents();
        }

        public void SetStartProcessBIMData()
        {
            this.processBimDataLabel.Font = new Font(this.processBimDataLabel.Font, FontStyle.Italic);
            this.processBimDataLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.processBimDataLabel.Text = "Processing BIM Data ...";

            Application.DoEvents();
        }

        /// <summary>
        /// This and the following Set* methods each close the step that the previous call opened.
        /// Calling them out of order leaves a row italic or with its old text. For BIM data the
        /// order is SetStartProcessBIMData, SetStartProcess3DModel, SetStartSavingBIMData, then
        /// SetFinishBIMDataAnd3DModelProcessing.
        /// </summary>
        public void SetStartProcess3DModel()
        {
            this.processBimDataLabel.Font = new Font(this.processBimDataLabel.Font, FontStyle.Regular);
            this.processBimDataLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.processBimDataLabel.Text = "Processed BIM Data";
            // Image index 1 is keyed "CheckBlue.png" in the designer. Index 0 ("CheckGrey.png") is
            // not set here.
            this.processBimDataPictureBox.Image = this.imageList.Images[1];

            this.process3DModelLabel.Font = new Font(this.process3DModelLabel.Font, FontStyle.Italic);
            this.process3DModelLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.process3DModelLabel.Text = "Processing 3D Model ...";

            Application.DoEvents();
        }

        public void SetStartSavingBIMData()
        {
            this.process3DModelLabel.Font = new Font(this.process3DModelLabel.Font, FontStyle.Regular);
            this.process3DModelLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.process3DModelLabel.Text = "Processed 3D Model";
            this.process3DModelPictureBox.Image = this.imageList.Images[1];

            this.saveBimDataLabel.Font = new Font(this.saveBimDataLabel.Font, FontStyle.Italic);
            this.saveBimDataLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.saveBimDataLabel.Text = "Saving Data ...";

            Application.DoEvents();
        }

        /// <summary>
        /// This ticks both the last BIM step and its group header, so it should follow
        /// SetStartSavingBIMData.
        /// </summary>
        public void SetFinishBIMDataAnd3DModelProcessing()
        {
            this.saveBimDataLabel.Font = new Font(this.saveBimDataLabel.Font, FontStyle.Regular);
            this.saveBimDataLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.saveBimDataLabel.Text = "Saved Data";
            this.saveBimDataPictureBox.Image = this.imageList.Images[1];

            bimDataAnd3DModelGroupLabel.Font = new Font(bimDataAnd3DModelGroupLabel.Font, FontStyle.Bold);
            bimDataAnd3DModelGroupLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            bimDataAnd3DModelPictureBox.Image = this.imageList.Images[1];

            Application.DoEvents();
        }

        /// <summary>
        /// The sheet methods act on controls that the constructor hides when no sheets are
        /// selected. Calling them then changes only invisible controls.
        /// </summary>
        public void SetStartSheetsProcessing()
        {
            sheetsGroupLabel.Font = new Font(sheetsGroupLabel.Font, FontStyle.Italic | FontStyle.Bold);
            sheetsGroupLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);

            Application.DoEvents();
        }

        public void SetCollectingSheetsMetadata()
        {
            this.collectSheetsMetadataLabel.Font = new Font(this.collectSheetsMetadataLabel.Font, FontStyle.Italic);
            this.collectSheetsMetadataLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.collectSheetsMetadataLabel.Text = "Collecting Sheets Metadata ...";

            Application.DoEvents();
        }

        /// <summary>
        /// The new fonts are built from processBimDataLabel and process3DModelLabel. All of these
        /// labels start as 12pt Microsoft Sans Serif in the designer, so only the style differs.
        /// </summary>
        public void SetProcessingSheets()
        {
            this.collectSheetsMetadataLabel.Font = new Font(this.processBimDataLabel.Font, FontStyle.Regular);
            this.collectSheetsMetadataLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.collectSheetsMetadataLabel.Text = "Collected Sheets Metadata";
            this.collectSheetMetadataPictureBox.Image = this.imageList.Images[1];

            this.processSheetsLabel.Font = new Font(this.process3DModelLabel.Font, FontStyle.Italic);
            this.processSheetsLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.processSheetsLabel.Text = "Processing Sheets ...";

            Application.DoEvents();
        }

        public void SetSavingSheetsData()
        {
            this.processSheetsLabel.Font = new Font(this.processSheetsLabel.Font, FontStyle.Regular);
            this.processSheetsLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.processSheetsLabel.Text = "Processed Sheets";
            this.processSheetsPictureBox.Image = this.imageList.Images[1];

            this.saveSheetDataLabel.Font = new Font(this.saveSheetDataLabel.Font, FontStyle.Italic);
            this.saveSheetDataLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.saveSheetDataLabel.Text = "Saving Data ...";

            Application.DoEvents();
        }

        public void SetFinishSheetProcessing()
        {
            this.saveSheetDataLabel.Font = new Font(this.saveSheetDataLabel.Font, FontStyle.Regular);
            this.saveSheetDataLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.saveSheetDataLabel.Text = "Saved Data";
            this.saveSheetDataPictureBox.Image = this.imageList.Images[1];

            sheetsGroupLabel.Font = new Font(sheetsGroupLabel.Font, FontStyle.Bold);
            sheetsGroupLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.sheetsPictureBox.Image = this.imageList.Images[1];

            Application.DoEvents();
        }


        public void SetUploadingDrawings2BIM()
        {
            uploadDrawing2BimLabel.Font = new Font(uploadDrawing2BimLabel.Font, FontStyle.Italic|FontStyle.Bold);
            uploadDrawing2BimLabel.ForeColor = Color.FromKnownColor(KnownColor.Highlight);
            this.uploadDrawing2BimLabel.Text = "Uploading to Mirilix Labs ...";

            Application.DoEvents();
        }

        /// <summary>
        /// msgTextBox keeps its designer text "Successfully exported!" on its green background. It
        /// is only made visible here, so it should not follow ShowErrorMessage, which overwrites
        /// that text and colour.
        /// </summary>
        public void SetFinishUploadDrawings2BIM()
        {
            uploadDrawing2BimLabel.Font = new Font(uploadDrawing2BimLabel.Font, FontStyle.Bold);
            this.uploadDrawing2BimLabel.Text = "Uploaded to Mirilix Labs";
            uploadDrawing2BimLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            uploadDrawing2BimPictureBox.Image = this.imageList.Images[1];

            this.msgTextBox.Visible = true;

            // button1 starts disabled in the designer. Enabling it only here and in
            // ShowErrorMessage keeps the dialog open until the export has either finished or
            // failed.
            this.button1.Enabled = true;
            button1.BackColor = Color.DodgerBlue;

            Application.DoEvents();
        }

        /// <summary>
        /// The message box and the Close button are reused for errors. The text is replaced, and
        /// the back colour changes from green to red.
        /// </summary>
        public void ShowErrorMessage(String msg)
        {
            this.msgTextBox.Visible = true;
            this.msgTextBox.Text = msg;
            this.msgTextBox.BackColor = Color.Red;

            this.button1.Enabled = true;
            button1.BackColor = Color.DodgerBlue;

            Application.DoEvents();
        }

        #endregion
        #region Failure functions
        /// <summary>
        /// The label text is not changed, so it still reads "Processing 3D Model ..." from
        /// SetStartProcess3DModel, but with regular style. Image 3 is keyed "Close.png".
        /// </summary>
        public void SetProcess3DModelFailed()
        {
            this.process3DModelLabel.Font = new Font(this.process3DModelLabel.Font, FontStyle.Regular);
            this.process3DModelLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.process3DModelPictureBox.Image = this.imageList.Images[3];

            bimDataAnd3DModelGroupLabel.Font = new Font(bimDataAnd3DModelGroupLabel.Font, FontStyle.Bold);
            bimDataAnd3DModelGroupLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            bimDataAnd3DModelPictureBox.Image = this.imageList.Images[3];

            ShowErrorMessage("Export failed!");
        }

        public void SetSaveBIMDataFailed()
        {

            // The font is rebuilt from process3DModelLabel rather than saveBimDataLabel. Both are
            // 12pt in the designer, so the result is the same size.
            this.saveBimDataLabel.Font = new Font(process3DModelLabel.Font, FontStyle.Regular);
            this.saveBimDataLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.saveBimDataPictureBox.Image = this.imageList.Images[3];


            bimDataAnd3DModelGroupLabel.Font = new Font(bimDataAnd3DModelGroupLabel.Font, FontStyle.Bold);
            bimDataAnd3DModelGroupLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            bimDataAnd3DModelPictureBox.Image = this.imageList.Images[3];
            ShowErrorMessage("Export failed!");
        }
        #endregion

        #region Shared

        /// <summary>
        /// This can be called with or without the sheet rows, since it touches only the upload row,
        /// which the constructor may have moved up.
        /// </summary>
        public void SetUpdateDrawing2BIMFailed()
        {
            this.uploadDrawing2BimLabel.Font = new Font(uploadDrawing2BimLabel.Font, FontStyle.Bold);
            this.uploadDrawing2BimLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            this.uploadDrawing2BimPictureBox.Image = this.imageList.Images[3];

            ShowErrorMessage("Export failed!");
        }
        #endregion

        /// <summary>
        /// This is the close path offered by the dialog itself, because CreateParams removes the
        /// title-bar Close button.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This lets the caller pump pending window messages between long steps without changing
        /// any row's state.
        /// </summary>
        public void RefreshUI()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// CreateParams is read when the window handle is created. The added class style therefore
        /// applies from the first display onward.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle = cp.ClassStyle | CP_NOCLOSE_BUTTON;
                return cp;
            }
        }

        /// <summary>
        /// 0x200 is the Win32 CS_NOCLOSE class style, which disables the Close entry of the window
        /// menu and the title-bar Close button.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x200;
    }
}
