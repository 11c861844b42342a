/*
 * Dialog that edits a stamp's size and optional transparent color. It keeps the size in pixels in
 * two fields, while letting the user view and type it in pixels, inches or centimetres. Both
 * constructors run the designer setup and then Init, which loads the fields and starts in pixel
 * mode. Switching units rewrites the text boxes from the stored pixel values. Leaving a box parses
 * its text back into pixels using whichever unit is checked. The OK handler re-reads both boxes
 * and keeps the dialog open when the size is out of range; afterwards the caller reads the four
 * public getters.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.StampEditor.Properties;

namespace Mirilix.StampEditor
{
    public class FormStampAttributes : System.Windows.Forms.Form
    {
        #region Variables Declaration
        private System.Windows.Forms.GroupBox groupBoxUnits;
        private System.Windows.Forms.GroupBox groupBoxSize;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.RadioButton radioButtonPixels;
        private System.Windows.Forms.RadioButton radioButtonInches;
        private System.Windows.Forms.RadioButton radioButtonCm;
        private System.Windows.Forms.TextBox textBoxWidth;
        private System.Windows.Forms.TextBox textBoxHeight;
        private System.Windows.Forms.Label labelDPI;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Current width in pixels; the text boxes only show a unit-converted copy of it, and it
        /// changes only through Init or the Leave handlers.
        /// </summary>
        private double dStampWidth;
        private System.Windows.Forms.GroupBox groupBoxStampProperties;
        private System.Windows.Forms.CheckBox checkBoxTransparentColor;
        private System.Windows.Forms.Button buttonColor;
        private System.Windows.Forms.ColorDialog colorDialogTransparent;
        /// <summary>
        /// Height counterpart of dStampWidth, kept in pixels under the same rules.
        /// </summary>
        private double dStampHeight;
		#endregion

		#region Constructor/Destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pTitle">Dialog Title</param>
        public FormStampAttributes(string pTitle)
        {
            InitializeComponent();

            // Defaults for a new stamp: 300 by 100 pixels with the transparent color option turned
            // on.
            this.Init(pTitle, new Size(300, 100), true, Color.FromArgb(255, 0, 255));
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pTitle">Dialog Title</param>
        /// <param name="pSize">Stamp Width/Height</param>
        public FormStampAttributes(string pTitle, Size pSize, bool pTransparentColorSet, Color pTransparentColor)
        {
            InitializeComponent();

            this.Init(pTitle, pSize, pTransparentColorSet, pTransparentColor);
        }

        /// <summary>
        /// Init dialog
        /// </summary>
        /// <param name="pTitle"></param>
        /// <param name="pSize"></param>
        private void Init(string pTitle, Size pSize, bool pTransparentColorSet, Color pTransparentColor)
        {
            this.Text = pTitle;
            // Width and height arrive as whole pixels but are held as doubles, so inch and
            // centimetre entries can give fractional pixel values.
            this.dStampWidth = pSize.Width;
            this.dStampHeight = pSize.Height;

            this.textBoxWidth.Text = this.dStampWidth.ToString();
            this.textBoxHeight.Text = this.dStampHeight.ToString();
            // Pixels must be the checked unit, so that the text just written, which is in pixels,
            // matches what the Leave handlers assume when converting it back.
            this.radioButtonPixels.Checked = true;
            this.radioButtonInches.Checked = false;
            this.radioButtonCm.Checked = false;
            // The color button starts with the supplied color, and TransparentColor returns it
            // unchanged unless the user picks a new one.
            this.checkBoxTransparentColor.Checked = pTransparentColorSet;
            this.buttonColor.BackColor = pTransparentColor;
        }

        /// <summary>
        /// Cleans any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

		#endregion
        
		#region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStampAttributes));
            this.groupBoxUnits = new System.Windows.Forms.GroupBox();
            this.radioButtonCm = new System.Windows.Forms.RadioButton();
            this.radioButtonInches = new System.Windows.Forms.RadioButton();
            this.radioButtonPixels = new System.Windows.Forms.RadioButton();
            this.groupBoxSize = new System.Windows.Forms.GroupBox();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.labelDPI = new System.Windows.Forms.Label();
            this.groupBoxStampProperties = new System.Windows.Forms.GroupBox();
            this.buttonColor = new System.Windows.Forms.Button();
            this.checkBoxTransparentColor = new System.Windows.Forms.CheckBox();
            this.colorDialogTransparent = new System.Windows.Forms.ColorDialog();
            this.groupBoxUnits.SuspendLayout();
            this.groupBoxSize.SuspendLayout();
            this.groupBoxStampProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxUnits
            // 
            this.groupBoxUnits.AccessibleDescription = null;
            this.groupBoxUnits.AccessibleName = null;
            resources.ApplyResources(this.groupBoxUnits, "groupBoxUnits");
            this.groupBoxUnits.BackgroundImage = null;
            this.groupBoxUnits.Controls.Add(this.radioButtonCm);
            this.groupBoxUnits.Controls.Add(this.radioButtonInches);
            this.groupBoxUnits.Controls.Add(this.radioButtonPixels);
            this.groupBoxUnits.Font = null;
            this.groupBoxUnits.Name = "groupBoxUnits";
            this.groupBoxUnits.TabStop = false;
            // 
            // radioButtonCm
            // 
            this.radioButtonCm.AccessibleDescription = null;
            this.radioButtonCm.AccessibleName = null;
            resources.ApplyResources(this.radioButtonCm, "radioButtonCm");
            this.radioButtonCm.BackgroundImage = null;
            this.radioButtonCm.Font = null;
            this.radioButtonCm.Name = "radioButtonCm";
            this.radioButtonCm.CheckedChanged += new System.EventHandler(this.radioButtonCm_CheckedChanged);
            // 
            // radioButtonInches
            // 
            this.radioButtonInches.AccessibleDescription = null;
            this.radioButtonInches.AccessibleName = null;
            resources.ApplyResources(this.radioButtonInches, "radioButtonInches");
            this.radioButtonInches.BackgroundImage = null;
            this.radioButtonInches.Font = null;
            this.radioButtonInches.Name = "radioButtonInches";
            this.radioButtonInches.CheckedChanged += new System.EventHandler(this.radioButtonInches_CheckedChanged);
            // 
            // radioButtonPixels
            // 
            this.radioButtonPixels.AccessibleDescription = null;
            this.radioButtonPixels.AccessibleName = null;
            resources.ApplyResources(this.radioButtonPixels, "radioButtonPixels");
            this.radioButtonPixels.BackgroundImage = null;
            this.radioButtonPixels.Font = null;
            this.radioButtonPixels.Name = "radioButtonPixels";
            this.radioButtonPixels.CheckedChanged += new System.EventHandler(this.radioButtonPixels_CheckedChanged);
            // 
            // groupBoxSize
            // 
            this.groupBoxSize.AccessibleDescription = null;
            this.groupBoxSize.AccessibleName = null;
            resources.ApplyResources(this.groupBoxSize, "groupBoxSize");
            this.groupBoxSize.BackgroundImage = null;
            this.groupBoxSize.Controls.Add(this.textBoxHeight);
            this.groupBoxSize.Controls.Add(this.textBoxWidth);
            this.groupBoxSize.Controls.Add(this.labelHeight);
            this.groupBoxSize.Controls.Add(this.labelWidth);
            this.groupBoxSize.Font = null;
            this.groupBoxSize.Name = "groupBoxSize";
            this.groupBoxSize.TabStop = false;
            // 
            // textBoxHeight
            // 
            this.textBoxHeight.AccessibleDescription = null;
            this.textBoxHeight.AccessibleName = null;
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            this.textBoxHeight.BackgroundImage = null;
            this.textBoxHeight.Font = null;
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
            // 
            // textBoxWidth
            // 
            this.textBoxWidth.AccessibleDescription = null;
            this.textBoxWidth.AccessibleName = null;
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.BackgroundImage = null;
            this.textBoxWidth.Font = null;
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
            // 
            // labelHeight
            // 
            this.labelHeight.AccessibleDescription = null;
            this.labelHeight.AccessibleName = null;
            resources.ApplyResources(this.labelHeight, "labelHeight");
            this.labelHeight.Font = null;
            this.labelHeight.Name = "labelHeight";
            // 
            // labelWidth
            // 
            this.labelWidth.AccessibleDescription = null;
            this.labelWidth.AccessibleName = null;
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Font = null;
            this.labelWidth.Name = "labelWidth";
            // 
            // buttonOk
            // 
            this.buttonOk.AccessibleDescription = null;
            this.buttonOk.AccessibleName = null;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.BackgroundImage = null;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Font = null;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleDescription = null;
            this.buttonHelp.AccessibleName = null;
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.BackgroundImage = null;
            this.buttonHelp.Font = null;
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // labelDPI
            // 
            this.labelDPI.AccessibleDescription = null;
            this.labelDPI.AccessibleName = null;
            resources.ApplyResources(this.labelDPI, "labelDPI");
            this.labelDPI.Font = null;
            this.labelDPI.Name = "labelDPI";
            // 
            // groupBoxStampProperties
            // 
            this.groupBoxStampProperties.AccessibleDescription = null;
            this.groupBoxStampProperties.AccessibleName = null;
            resources.ApplyResources(this.groupBoxStampProperties, "groupBoxStampProperties");
            this.groupBoxStampProperties.BackgroundImage = null;
            this.groupBoxStampProperties.Controls.Add(this.buttonColor);
            this.groupBoxStampProperties.Controls.Add(this.checkBoxTransparentColor);
            this.groupBoxStampProperties.Font = null;
            this.groupBoxStampProperties.Name = "groupBoxStampProperties";
            this.groupBoxStampProperties.TabStop = false;
            // 
            // buttonColor
            // 
            this.buttonColor.AccessibleDescription = null;
            this.buttonColor.AccessibleName = null;
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.BackgroundImage = null;
            this.buttonColor.Font = null;
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // checkBoxTransparentColor
            // 
            this.checkBoxTransparentColor.AccessibleDescription = null;
            this.checkBoxTransparentColor.AccessibleName = null;
            resources.ApplyResources(this.checkBoxTransparentColor, "checkBoxTransparentColor");
            this.checkBoxTransparentColor.BackgroundImage = null;
            this.checkBoxTransparentColor.Font = null;
            this.checkBoxTransparentColor.Name = "checkBoxTransparentColor";
            this.checkBoxTransparentColor.CheckedChanged += new System.EventHandler(this.checkBoxTransparentColor_CheckChanged);
            // 
            // FormStampAttributes
            // 
            this.AcceptButton = this.buttonOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxStampProperties);
            this.Controls.Add(this.labelDPI);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.groupBoxSize);
            this.Controls.Add(this.groupBoxUnits);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "FormStampAttributes";
            this.ShowInTaskbar = false;
            this.groupBoxUnits.ResumeLayout(false);
            this.groupBoxSize.ResumeLayout(false);
            this.groupBoxSize.PerformLayout();
            this.groupBoxStampProperties.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region Functions / Events handling
        /// <summary>
        /// Gets the width (In Pixels)
        /// </summary>
        public double StampWidth
        {
            get
            {
                // Always pixels, whatever unit the dialog last showed; after an accepted OK it is
                // above 0 and at most 1728 (24 × 72).
                return this.dStampWidth;
            }
        }

        /// <summary>
        /// Gets the height (In Pixels)
        /// </summary>
        public double StampHeight
        {
            get
            {
                return this.dStampHeight;
            }
        }

        /// <summary>
        /// Gets the transparent color set
        /// </summary>
        public bool TransparentColorSet
        {
            get
            {
                // Read straight from the check box, so it reflects the dialog's state even when
                // Cancel closed it.
                return this.checkBoxTransparentColor.Checked;
            }
        }

        /// <summary>
        /// Gets the transparent color
        /// </summary>
        public Color TransparentColor
        {
            get
            {
                return this.buttonColor.BackColor;
            }
        }

        /// <summary>
        /// Event triggered for check change on Pixels
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonPixels_CheckedChanged(object sender, System.EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked, so only the newly checked
            // unit rewrites the text.
            if (this.radioButtonPixels.Checked == true)
            {
                this.textBoxWidth.Text = this.dStampWidth.ToString();
                this.textBoxHeight.Text = this.dStampHeight.ToString();
            }
        }

        /// <summary>
        /// Event triggered for check change on inches
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonInches_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.radioButtonInches.Checked == true)
            {
                // Converts at 72 pixels per inch with two decimals, e.g. 300 becomes 4.17.
                this.textBoxWidth.Text = (this.dStampWidth / 72d).ToString("0.00");
                this.textBoxHeight.Text = (this.dStampHeight / 72d).ToString("0.00");
            }
        }

        /// <summary>
        /// Event triggered for check change on cm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonCm_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.radioButtonCm.Checked == true)
            {
                // Inches times 2.54 gives centimetres: 300 pixels is 4.1667 inches, shown as
                // 10.58.
                this.textBoxWidth.Text = (this.dStampWidth / 72d * 2.54).ToString("0.00");
                this.textBoxHeight.Text = (this.dStampHeight / 72d * 2.54).ToString("0.00");
            }
        }

        /// <summary>
        /// Event triggered when the width text box lostfocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxWidth_Leave(object sender, System.EventArgs e)
        {
            double dWidth;

            try
            {
                // Parses with FormStampEditor.NFI as the number format; any text that fails to
                // parse, including an empty box, counts as 0, which the OK check then rejects.
                dWidth = Double.Parse(this.textBoxWidth.Text, FormStampEditor.NFI);
            }
            catch (Exception)
            {
                dWidth = 0;
            }

            // The text is read in whichever unit is checked; because inch and centimetre values
            // are shown rounded, leaving a box unchanged can still move the stored size, e.g. 300
            // pixels shown as 4.17 inches comes back as 300.24.
            if (this.radioButtonPixels.Checked == true)
            {
                this.dStampWidth = dWidth;
            }
            else if (this.radioButtonInches.Checked == true)
            {
                this.dStampWidth = dWidth * 72d;
            }
            else if (this.radioButtonCm.Checked == true)
            {
                // Centimetres to pixels: 10 cm becomes 10 / 2.54 × 72, about 283.46.
                this.dStampWidth = (dWidth / 2.54) * 72d;
            }
        }


        /// <summary>
        /// Event triggered when the height text box lostfocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxHeight_Leave(object sender, System.EventArgs e)
        {
            double dHeight;

            try
            {
                // Same parsing and zero fallback as the width box, so both dimensions follow
                // identical rules.
                dHeight = Double.Parse(this.textBoxHeight.Text, FormStampEditor.NFI);
            }
            catch (Exception )
            {
                dHeight = 0;
            }

            if (this.radioButtonPixels.Checked == true)
            {
                this.dStampHeight = dHeight;
            }
            else if (this.radioButtonInches.Checked == true)
            {
                this.dStampHeight = dHeight * 72d;
            }
            else if (this.radioButtonCm.Checked == true)
            {
                this.dStampHeight = (dHeight / 2.54) * 72d;
            }
        }

        /// <summary>
        /// Event triggered when the OK button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            // Re-reads both boxes first because pressing Enter fires the accept button without
            // focus leaving a text box, so the last edit would otherwise not reach the stored
            // size; the handlers ignore their arguments, so null is passed.
            this.textBoxWidth_Leave(null, null);
            this.textBoxHeight_Leave(null, null);

            // Accepts sizes above 0 and up to 24 inches, that is 1728 pixels, in each direction;
            // for instance 25 inches (1800) or a zero width is refused.
            if (this.dStampWidth <= 0 || this.dStampHeight <= 0 || this.dStampWidth > 24 * 72 || this.dStampHeight > 24 * 72)
            {
                FormStampEditor.MsgBox(this.Handle, "SE_INVALID_DIMENSIONS");
                // The OK button's DialogResult would otherwise close the form; setting None keeps
                // it open so the user can correct the values.
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Event triggered when the transparent color is checked or unchecked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxTransparentColor_CheckChanged(object sender, System.EventArgs e)
        {
            // The color can only be changed while the transparent option is on.
            this.buttonColor.Enabled = this.checkBoxTransparentColor.Checked;
        }

        /// <summary>
        /// Event triggered when the transparent color button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColor_Click(object sender, System.EventArgs e)
        {
            // Seeds the picker with the current color, so cancelling the picker leaves it
            // unchanged.
            this.colorDialogTransparent.Color = this.buttonColor.BackColor;
            DialogResult result = this.colorDialogTransparent.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                this.buttonColor.BackColor = this.colorDialogTransparent.Color;
            }
        }

        /// <summary>
        /// Event triggered when the Help button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any failure from the help call is swallowed so the dialog stays usable.
                FormStampEditor.bbMsgBox.ShowHelp(this, 12);
            }    
            catch(Exception )
            {
            }
        }
        #endregion

    }
}
