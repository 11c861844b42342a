/*
 * A dialog that edits a scan interval either as a period in seconds or as a day, hour and minute.
 * Each value is a string property: it is null when its checkbox is clear, and for Day when the
 * first item "Daily" is shown or the combo is disabled. Checking Period disables the other inputs
 * and remembers which of Minute and Hour were checked, so clearing Period puts them back. The OK
 * override checks the inputs before the dialog closes.
 */
using System.Windows.Forms;

namespace Server_Config_Tool {


	public class FormSubInterval : ASub {


		#region Instance Fields


		/// <summary>
		/// Saved by checkBoxPeriod_CheckedChanged when Period is checked, and read back when it is
		/// cleared.
		/// </summary>
		private bool	m_bMinuteWasChecked;
		private bool	m_bHourWasChecked;


		#endregion


		#region Windows Forms Designer Generated Instance Fields


		private System.ComponentModel.IContainer		components;

		private System.Windows.Forms.NumericUpDown		numericUpDownPeriod;
		private System.Windows.Forms.NumericUpDown		numericUpDownMinute;
		private System.Windows.Forms.NumericUpDown		numericUpDownHour;
		private System.Windows.Forms.ComboBox			comboBoxDay;

		private System.Windows.Forms.CheckBox			checkBoxPeriod;
		private System.Windows.Forms.CheckBox			checkBoxHour;
		private System.Windows.Forms.CheckBox			checkBoxMinute;
		private System.Windows.Forms.Label				labelDay;
		private System.Windows.Forms.ToolTip toolTipInterval;


		#endregion


		#region Instance Properties


		public string		Period {
			get {
				return ( checkBoxPeriod.Checked ? numericUpDownPeriod.Value.ToString() : null );
			}
			// A null value leaves the control unchanged. The box is checked before parsing, which
			// also disables the other inputs. Text that fails to parse, or lies outside 1 to
			// 1000000, is swallowed and leaves the box checked.
			set {
				if ( value != null ) {
					try {
						checkBoxPeriod.Checked = true;
						numericUpDownPeriod.Value	= decimal.Parse( value );
					} catch { }
				}
			}
		}


		public string		Hour {
			get {
				return ( checkBoxHour.Checked ? numericUpDownHour.Value.ToString() : null );
			}
			set {
				if ( value != null ) {
					try {
						checkBoxHour.Checked = true;
						numericUpDownHour.Value	= decimal.Parse( value );
					} catch { }
				}
			}
		}


		public string		Minute {
			get {
				return ( checkBoxMinute.Checked ? numericUpDownMinute.Value.ToString() : null );
			}
			set {
				if ( value != null ) {
					try {
						checkBoxMinute.Checked = true;
						numericUpDownMinute.Value	= decimal.Parse( value );
					} catch { }
				}
			}
		}


		/// <summary>
		/// Item 0 ("Daily") stands for no specific day. The getter also returns null while Period
		/// has the combo disabled, and a null set resets the combo to "Daily".
		/// </summary>
		public string		Day {
			get {
				string	madeupValue = (string) comboBoxDay.Items[0];

				return ( ( ! comboBoxDay.Enabled || comboBoxDay.Text == madeupValue ) ? null : comboBoxDay.Text );
			}
			set {
				if ( value != null )
					comboBoxDay.Text = value;
				else
					comboBoxDay.Text = (string) comboBoxDay.Items[0];
			}
		}


		#endregion


		#region Constructors


		/// <summary>
		/// Scales the client area by the DPI factor and replaces the designer size; for example, a
		/// factor of 1.5 gives 360 by 225.
		/// </summary>
		public FormSubInterval( float pDpiFactor ) {
			InitializeComponent();

			int		width	= (int)( 240f * pDpiFactor );
			int		height	= (int)( 150f * pDpiFactor );

			ClientSize = new System.Drawing.Size( width, height );

			comboBoxDay.Text = (string) comboBoxDay.Items [0];
		}


		#endregion


		#region Instance Methods


		/// <summary>
		/// With Period checked, the dialog only warns that a set minute, hour or non-Daily day is
		/// ignored and still closes. Otherwise, setting DialogResult to None keeps it open until
		/// something is set.
		/// </summary>
		protected override void buttonOK_Click( object sender, System.EventArgs e ) {
			if ( checkBoxPeriod.Checked ) {
				if ( numericUpDownMinute.Value > 0M || numericUpDownHour.Value > 0M || comboBoxDay.Text != (string) comboBoxDay.Items[0] )
					MessageBox.Show( this, "Please be aware that when a Period is specified, other interval parameters are ignored.", "Interval Editor Warning" );
			} else {
				if ( ! ( checkBoxMinute.Checked || checkBoxHour.Checked || comboBoxDay.Text != (string) comboBoxDay.Items[0] ) ) {
					DialogResult = DialogResult.None;

					MessageBox.Show( this, "At least 1 interval parameter must be specified!", "Interval Editor Error" );
				}
			}
		}


		private void checkBoxPeriod_CheckedChanged( object sender, System.EventArgs e ) {
			if ( checkBoxPeriod.Checked ) {
				numericUpDownPeriod.Enabled	= true;

				// Each flag is recorded before its box is cleared; clearing a box also disables
				// its numeric field through its own handler.
				if ( checkBoxMinute.Checked ) {
					m_bMinuteWasChecked = true;
					checkBoxMinute.Checked = false;
				} else {
					m_bMinuteWasChecked = false;
				}

				if ( checkBoxHour.Checked ) {
					checkBoxHour.Checked = false;

					m_bHourWasChecked = true;
				} else {
					m_bHourWasChecked = false;
				}

				checkBoxMinute.Enabled		= false;
				checkBoxHour.Enabled		= false;
				comboBoxDay.Enabled			= false;
			} else {
				numericUpDownPeriod.Enabled	= false;

				checkBoxMinute.Enabled		= true;
				checkBoxHour.Enabled		= true;
				comboBoxDay.Enabled			= true;

				if ( m_bMinuteWasChecked )
					checkBoxMinute.Checked = true;

				if ( m_bHourWasChecked )
					checkBoxHour.Checked = true;
			}
		}


		private void checkBoxMinute_CheckedChanged( object sender, System.EventArgs e ) {
			numericUpDownMinute.Enabled = ( checkBoxMinute.Checked ? true : false );
		}


		private void checkBoxHour_CheckedChanged( object sender, System.EventArgs e ) {
			numericUpDownHour.Enabled = ( checkBoxHour.Checked ? true : false );
		}


		/// <summary>
		/// The components container owns the tooltip.
		/// </summary>
		protected override void Dispose( bool pDisposing ) {
			if ( pDisposing && components != null ) components.Dispose();

			base.Dispose( pDisposing );
		}


		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSubInterval));
			this.numericUpDownPeriod = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownMinute = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownHour = new System.Windows.Forms.NumericUpDown();
			this.comboBoxDay = new System.Windows.Forms.ComboBox();
			this.checkBoxPeriod = new System.Windows.Forms.CheckBox();
			this.checkBoxHour = new System.Windows.Forms.CheckBox();
			this.checkBoxMinute = new System.Windows.Forms.CheckBox();
			this.labelDay = new System.Windows.Forms.Label();
			this.toolTipInterval = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeriod)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinute)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHour)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDownPeriod
			// 
			this.numericUpDownPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDownPeriod.Enabled = false;
			this.numericUpDownPeriod.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownPeriod.Location = new System.Drawing.Point(150, 332);
			this.numericUpDownPeriod.Margin = new System.Windows.Forms.Padding(2);
			this.numericUpDownPeriod.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.numericUpDownPeriod.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownPeriod.Name = "numericUpDownPeriod";
			this.numericUpDownPeriod.Size = new System.Drawing.Size(249, 20);
			this.numericUpDownPeriod.TabIndex = 23;
			this.toolTipInterval.SetToolTip(this.numericUpDownPeriod, resources.GetString("numericUpDownPeriod.ToolTip"));
			this.numericUpDownPeriod.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// numericUpDownMinute
			// 
			this.numericUpDownMinute.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDownMinute.Enabled = false;
			this.numericUpDownMinute.Location = new System.Drawing.Point(150, 307);
			this.numericUpDownMinute.Margin = new System.Windows.Forms.Padding(2);
			this.numericUpDownMinute.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
			this.numericUpDownMinute.Name = "numericUpDownMinute";
			this.numericUpDownMinute.Size = new System.Drawing.Size(249, 20);
			this.numericUpDownMinute.TabIndex = 24;
			this.toolTipInterval.SetToolTip(this.numericUpDownMinute, "Specify the minute of each hour to scan on (0-59).");
			// 
			// numericUpDownHour
			// 
			this.numericUpDownHour.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDownHour.Enabled = false;
			this.numericUpDownHour.Location = new System.Drawing.Point(150, 284);
			this.numericUpDownHour.Margin = new System.Windows.Forms.Padding(2);
			this.numericUpDownHour.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
			this.numericUpDownHour.Name = "numericUpDownHour";
			this.numericUpDownHour.Size = new System.Drawing.Size(249, 20);
			this.numericUpDownHour.TabIndex = 25;
			this.toolTipInterval.SetToolTip(this.numericUpDownHour, "Specify the hour of day to scan on (0-23).");
			// 
			// comboBoxDay
			// 
			this.comboBoxDay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDay.FormattingEnabled = true;
			this.comboBoxDay.Items.AddRange(new object[] {
            "Daily",
            "Sunday",
            "Monday",
            "Tuesday",
            "Wednesday",
            "Thursday",
            "Friday",
            "Saturday"});
			this.comboBoxDay.Location = new System.Drawing.Point(87, 257);
			this.comboBoxDay.Margin = new System.Windows.Forms.Padding(2);
			this.comboBoxDay.Name = "comboBoxDay";
			this.comboBoxDay.Size = new System.Drawing.Size(312, 21);
			this.comboBoxDay.TabIndex = 26;
			this.toolTipInterval.SetToolTip(this.comboBoxDay, "The day of the week to scan on. If day is set, hour and minute\r\nspecify the hour" +
        " and minute of the day to scan on.  ");
			// 
			// checkBoxPeriod
			// 
			this.checkBoxPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxPeriod.AutoSize = true;
			this.checkBoxPeriod.Location = new System.Drawing.Point(19, 332);
			this.checkBoxPeriod.Margin = new System.Windows.Forms.Padding(2);
			this.checkBoxPeriod.Name = "checkBoxPeriod";
			this.checkBoxPeriod.Size = new System.Drawing.Size(108, 17);
			this.checkBoxPeriod.TabIndex = 27;
			this.checkBoxPeriod.Text = "Period (seconds):";
			this.checkBoxPeriod.UseVisualStyleBackColor = true;
			this.checkBoxPeriod.CheckedChanged += new System.EventHandler(this.checkBoxPeriod_CheckedChanged);
			// 
			// checkBoxHour
			// 
			this.checkBoxHour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxHour.AutoSize = true;
			this.checkBoxHour.Location = new System.Drawing.Point(19, 284);
			this.checkBoxHour.Margin = new System.Windows.Forms.Padding(2);
			this.checkBoxHour.Name = "checkBoxHour";
			this.checkBoxHour.Size = new System.Drawing.Size(52, 17);
			this.checkBoxHour.TabIndex = 28;
			this.checkBoxHour.Text = "Hour:";
			this.checkBoxHour.UseVisualStyleBackColor = true;
			this.checkBoxHour.CheckedChanged += new System.EventHandler(this.checkBoxHour_CheckedChanged);
			// 
			// checkBoxMinute
			// 
			this.checkBoxMinute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxMinute.AutoSize = true;
			this.checkBoxMinute.Location = new System.Drawing.Point(19, 309);
			this.checkBoxMinute.Margin = new System.Windows.Forms.Padding(2);
			this.checkBoxMinute.Name = "checkBoxMinute";
			this.checkBoxMinute.Size = new System.Drawing.Size(61, 17);
			this.checkBoxMinute.TabIndex = 29;
			this.checkBoxMinute.Text = "Minute:";
			this.checkBoxMinute.UseVisualStyleBackColor = true;
			this.checkBoxMinute.CheckedChanged += new System.EventHandler(this.checkBoxMinute_CheckedChanged);
			// 
			// labelDay
			// 
			this.labelDay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelDay.AutoSize = true;
			this.labelDay.Location = new System.Drawing.Point(19, 259);
			this.labelDay.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelDay.Name = "labelDay";
			this.labelDay.Size = new System.Drawing.Size(29, 13);
			this.labelDay.TabIndex = 30;
			this.labelDay.Text = "Day:";
			// 
			// toolTipInterval
			// 
			this.toolTipInterval.Active = false;
			// 
			// FormSubInterval
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(418, 395);
			this.Controls.Add(this.labelDay);
			this.Controls.Add(this.checkBoxMinute);
			this.Controls.Add(this.checkBoxHour);
			this.Controls.Add(this.checkBoxPeriod);
			this.Controls.Add(this.comboBoxDay);
			this.Controls.Add(this.numericUpDownPeriod);
			this.Controls.Add(this.numericUpDownMinute);
			this.Controls.Add(this.numericUpDownHour);
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.Name = "FormSubInterval";
			this.Text = "Interval Configuration Editor";
			this.Controls.SetChildIndex(this.numericUpDownHour, 0);
			this.Controls.SetChildIndex(this.numericUpDownMinute, 0);
			this.Controls.SetChildIndex(this.numericUpDownPeriod, 0);
			this.Controls.SetChildIndex(this.comboBoxDay, 0);
			this.Controls.SetChildIndex(this.checkBoxPeriod, 0);
			this.Controls.SetChildIndex(this.checkBoxHour, 0);
			this.Controls.SetChildIndex(this.checkBoxMinute, 0);
			this.Controls.SetChildIndex(this.labelDay, 0);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeriod)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinute)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHour)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#endregion


	}


}
