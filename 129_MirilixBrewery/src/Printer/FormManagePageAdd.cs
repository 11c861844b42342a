/*
 * Dialog that collects a named page size, holding width and height as text in either inches or
 * millimetres and converting both boxes whenever the unit radio buttons change. The constructor
 * builds the controls, applies translated captions, then seeds a 10 by 12 size through FormWidth
 * and FormHeight while inches are selected. Callers set FormName, IsMetric and the sizes, show the
 * dialog, and read the values back; the size getters return inches in both modes. The OK handler
 * checks the name and the size range, keeps the dialog open on failure, and swaps parsed sizes so
 * width does not exceed height.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Mirilix.Plugin.Localization;

namespace Mirilix.Brewery.Printer
{
    public class FormManagePageAdd : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBoxFormName;
        private System.Windows.Forms.TextBox textBoxWidth;
        private System.Windows.Forms.TextBox textBoxHeight;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.RadioButton radioButtonMetric;
        private System.Windows.Forms.RadioButton radioButtonEnglish;
        private System.Windows.Forms.Label labelFormName;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.Label labelUnitsWidth;
        private System.Windows.Forms.Label labelUnitsHeight;
        private System.Windows.Forms.Label labelUnits;
        private System.Windows.Forms.Label labelPageSize;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public FormManagePageAdd()
		{
			// Controls must exist before LocalizeTextContent writes their captions, and those
			// captions replace the texts applied from resources.
			InitializeComponent();
            LocalizeTextContent();

			// Inches are checked by default, so these setters store "10.00" and "12.00" without
			// conversion.
			this.FormWidth = 10;
			this.FormHeight = 12;
		}


        /// <summary>
        /// The unit labels set here keep their translated text only until a radio button changes,
        /// because the unit handlers overwrite them with "in" or "mm".
        /// </summary>
        private void LocalizeTextContent()
        {
            this.buttonOK.Text =    CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.radioButtonMetric.Text = CoreLoc.Translated.RadioButtonMetric;
            this.radioButtonEnglish.Text = CoreLoc.Translated.RadioButtonEnglish;
            this.labelFormName.Text = CoreLoc.Translated.LabelFormName;
            this.labelWidth.Text = CoreLoc.Translated.Width;
            this.labelHeight.Text = CoreLoc.Translated.Height;
            this.labelUnitsWidth.Text = CoreLoc.Translated.LabelUnitsWidth;
            this.labelUnitsHeight.Text = CoreLoc.Translated.LabelUnitsWidth;
            this.labelUnits.Text = CoreLoc.Translated.LabelDrawingUnits;
            this.labelPageSize.Text = CoreLoc.Translated.LabelPageSizeAcad;
            this.Text = CoreLoc.Translated.Text_FormManagePageAdd;
        }


        

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose call, not on the finalizer path
			// where disposing is false.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormManagePageAdd));
            this.textBoxFormName = new System.Windows.Forms.TextBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.radioButtonMetric = new System.Windows.Forms.RadioButton();
            this.radioButtonEnglish = new System.Windows.Forms.RadioButton();
            this.labelFormName = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelUnitsWidth = new System.Windows.Forms.Label();
            this.labelUnitsHeight = new System.Windows.Forms.Label();
            this.labelUnits = new System.Windows.Forms.Label();
            this.labelPageSize = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxFormName
            // 
            resources.ApplyResources(this.textBoxFormName, "textBoxFormName");
            this.textBoxFormName.Name = "textBoxFormName";
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxWidth_KeyPress);
            // 
            // textBoxHeight
            // 
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxWidth_KeyPress);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            // 
            // radioButtonMetric
            // 
            resources.ApplyResources(this.radioButtonMetric, "radioButtonMetric");
            this.radioButtonMetric.Name = "radioButtonMetric";
            this.radioButtonMetric.CheckedChanged += new System.EventHandler(this.radioButtonMetric_CheckedChanged);
            // 
            // radioButtonEnglish
            // 
            this.radioButtonEnglish.Checked = true;
            resources.ApplyResources(this.radioButtonEnglish, "radioButtonEnglish");
            this.radioButtonEnglish.Name = "radioButtonEnglish";
            this.radioButtonEnglish.TabStop = true;
            this.radioButtonEnglish.CheckedChanged += new System.EventHandler(this.radioButtonEnglish_CheckedChanged);
            // 
            // labelFormName
            // 
            resources.ApplyResources(this.labelFormName, "labelFormName");
            this.labelFormName.Name = "labelFormName";
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Name = "labelWidth";
            // 
            // labelHeight
            // 
            resources.ApplyResources(this.labelHeight, "labelHeight");
            this.labelHeight.Name = "labelHeight";
            // 
            // labelUnitsWidth
            // 
            resources.ApplyResources(this.labelUnitsWidth, "labelUnitsWidth");
            this.labelUnitsWidth.Name = "labelUnitsWidth";
            // 
            // labelUnitsHeight
            // 
            resources.ApplyResources(this.labelUnitsHeight, "labelUnitsHeight");
            this.labelUnitsHeight.Name = "labelUnitsHeight";
            // 
            // labelUnits
            // 
            resources.ApplyResources(this.labelUnits, "labelUnits");
            this.labelUnits.Name = "labelUnits";
            // 
            // labelPageSize
            // 
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
            this.labelPageSize.Name = "labelPageSize";
            // 
            // FormManagePageAdd
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelPageSize);
            this.Controls.Add(this.labelUnitsHeight);
            this.Controls.Add(this.labelUnitsWidth);
            this.Controls.Add(this.labelHeight);
            this.Controls.Add(this.labelWidth);
            this.Controls.Add(this.labelFormName);
            this.Controls.Add(this.radioButtonEnglish);
            this.Controls.Add(this.textBoxHeight);
            this.Controls.Add(this.textBoxWidth);
            this.Controls.Add(this.textBoxFormName);
            this.Controls.Add(this.radioButtonMetric);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelUnits);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormManagePageAdd";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// A unit switch raises CheckedChanged on both buttons, and each handler acts only on the
		/// button becoming checked. Inches become whole millimetres, so 8.5 in gives 215.9, shown
		/// as "216.0". A box that fails to parse keeps its text while the other is still converted.
		/// "_MM" is appended to the name only once.
		/// </summary>
		private void radioButtonMetric_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( this.radioButtonMetric.Checked )
			{
				this.labelUnitsHeight.Text = "mm";
				this.labelUnitsWidth.Text = "mm";

				try
				{
					double vWidth, vHeight;

					// Thousands separators are accepted, so pasted text such as "1,000" reads as
					// 1000 even though the KeyPress filter blocks typing a comma.
					if ( Double.TryParse(this.textBoxWidth.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out vWidth) )
						this.textBoxWidth.Text = Math.Round(vWidth * 25.4).ToString("0.0", CultureInfo.InvariantCulture);
					if ( Double.TryParse(this.textBoxHeight.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out vHeight) )
						this.textBoxHeight.Text = Math.Round(vHeight * 25.4).ToString("0.0", CultureInfo.InvariantCulture);

					// fix name

					if ( !this.textBoxFormName.Text.Contains("_MM") )
						this.textBoxFormName.Text += "_MM";
				}
				catch(Exception )
				{
				}
			}
		}


		/// <summary>
		/// Mirror of the metric handler: millimetres are divided by 25.4 and shown to two decimals
		/// without rounding to whole units, so 216 becomes "8.50" (8.5039). Replace removes every
		/// "_MM" in the name, not just a trailing one.
		/// </summary>
		private void radioButtonEnglish_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( this.radioButtonEnglish.Checked )
			{
				this.labelUnitsHeight.Text = "in";
				this.labelUnitsWidth.Text = "in";

				try
				{
					double vWidth, vHeight;

					if ( Double.TryParse(this.textBoxWidth.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out vWidth) )
						this.textBoxWidth.Text = (vWidth/ 25.4).ToString("0.00", CultureInfo.InvariantCulture);
					if ( Double.TryParse(this.textBoxHeight.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out vHeight) )
						this.textBoxHeight.Text = (vHeight/ 25.4).ToString("0.00", CultureInfo.InvariantCulture);

					// fix name

					if ( this.textBoxFormName.Text.Contains("_MM") )
						this.textBoxFormName.Text = this.textBoxFormName.Text.Replace("_MM", "");
				}
				catch(Exception )
				{
				}
			}
		}

        /// <summary>
        /// Shared by both size boxes, with sender giving the box being edited. Only digits,
        /// backspace and a first decimal point get through; a second '.', a minus sign or a letter
        /// is swallowed by setting Handled.
        /// </summary>
        private void textBoxWidth_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '.':
                    if ( ((TextBox) sender).Text.IndexOf('.') >= 0 )
                        e.Handled = true;
                    break;
                case '\b':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The OK button's DialogResult closes the dialog once this handler returns, so each
        /// failure path resets DialogResult to None to keep it open.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if ( this.textBoxFormName.Text.Trim().Length == 0 )
            {
                MessageBox.Show(this, CoreLoc.Translated.ErrMsgInvalidFormName, CoreLoc.Translated.ErrTitleFormError, 
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
				return;
            }

			bool vbError = false;

			try
			{
				// Empty text or a lone "." throws here and is reported as a size error through the
				// catch below.
				double vWidth = Double.Parse(this.textBoxWidth.Text, CultureInfo.InvariantCulture);
				double vHeight = Double.Parse(this.textBoxHeight.Text, CultureInfo.InvariantCulture);

				// Limits differ by unit: 25.4 to 3276.6 mm, or 1 to 129 in, inclusive at both ends
				// for each side.
				if ( this.radioButtonMetric.Checked )
					vbError = vWidth < 25.4 || vWidth > 3276.6 || vHeight < 25.4 || vHeight > 3276.6;
				else
					vbError = vWidth < 1 || vWidth > 129 || vHeight < 1 || vHeight > 129;

				// The swap runs even when the range check failed, so an entry of 11 by 8.5 shows
				// as 8.5 by 11 whether or not the dialog then closes.
				if ( vWidth > vHeight )
				{
					string vTempValue = this.textBoxWidth.Text;
					this.textBoxWidth.Text = this.textBoxHeight.Text;
					this.textBoxHeight.Text = vTempValue;
				}
			}
			catch(Exception )
			{
				vbError = true;
			}

			if ( vbError )
            {
                string vMsg = this.radioButtonMetric.Checked ? CoreLoc.Translated.ErrMsgInvalidPageSizeMetric 
                                                            : CoreLoc.Translated.ErrMsgInvalidPageSizeEnglish;

                // Turns any literal backslash-n pair in the translated text into a real line break
                // for the message box.
                vMsg = vMsg.Replace("\\n", "\n");

                MessageBox.Show(this, vMsg, CoreLoc.Translated.ErrTitleFormError, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

				this.DialogResult = DialogResult.None;
				return;
            }
			
        }

		internal string FormName
		{
			get { return this.textBoxFormName.Text; }
			set { this.textBoxFormName.Text = value; }
		}

		/// <summary>
		/// Set-only; checking a radio button raises its CheckedChanged handler, which converts the
		/// current box texts. Setting the unit that is already checked converts nothing, since
		/// CheckedChanged fires only on a change.
		/// </summary>
		internal bool IsMetric
		{
			set { 
				if ( value )
					this.radioButtonMetric.Checked = true;
				else
					this.radioButtonEnglish.Checked = true;
			}
		}

		/// <summary>
		/// Returns inches in both modes: in metric mode the millimetre text is divided by 25.4, so
		/// "216.00" gives about 8.5039. Throws if the box text does not parse.
		/// </summary>
		internal double FormHeight
		{
			get
			{
				double vHeight = Double.Parse(this.textBoxHeight.Text, CultureInfo.InvariantCulture);

				if ( this.radioButtonMetric.Checked )
					vHeight = vHeight / 25.4;

				return vHeight;
			}
			// Takes inches and converts using the unit checked at that moment, so call order
			// matters: with metric set first, 8.5 is stored as "216.00"; with the size set first
			// and IsMetric true afterwards, the handler turns "8.50" into "216.0" and appends
			// "_MM" to the name.
			set
			{
				double vHeight = value;

				if ( this.radioButtonMetric.Checked )
					vHeight = Math.Round(vHeight * 25.4);


				this.textBoxHeight.Text = vHeight.ToString("0.00", CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Same conversion and rounding as FormHeight, applied to the width box.
		/// </summary>
		internal double FormWidth
		{
			get
			{
				double vWidth = Double.Parse(this.textBoxWidth.Text, CultureInfo.InvariantCulture);

				if ( this.radioButtonMetric.Checked )
					vWidth = vWidth / 25.4;

				return vWidth;
			}
			set
			{
				double vWidth = value;

				if ( this.radioButtonMetric.Checked )
					vWidth = Math.Round(vWidth * 25.4);

				this.textBoxWidth.Text = vWidth.ToString("0.00", CultureInfo.InvariantCulture);
			}
		}
	}
}
