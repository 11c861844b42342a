/*
 * Presents the image export settings through internal properties that translate between combo box
 * positions and the values used for output. Colorspace positions map to ImageColorspace values in
 * both directions. Resolution positions map to fixed numbers, and the setter rounds any other
 * number up to the next listed one. The remaining properties pass check box states, a text box
 * string and a raw compression index straight through. No event handlers are attached, so the
 * controls do not affect each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using ImageColorspace = DradeZa.APreferences.ImageColorspace;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// Convert From PDF preferences for image output
	/// </summary>
	public class DialogExportImagePrefs : Mirilix.Framework.Dialogs.Dialog
	{
		private IContainer components = null;

		#region Dialog property accesors
		///////////////////////////////////////////////////////////////////////////////
		internal ImageColorspace OutputColorspace
		{
			get
			{
				// Positions 1 to 3 map to the three other colorspaces. Position 0, the -1 of an
				// empty selection and any other index all fall through to Monochrome.
				switch (this.comboBoxExportColorspace.SelectedIndex)
				{
					case 1:
						return ImageColorspace.Grayscale8bit;
					case 2:
						return ImageColorspace.Color8bit;
					case 3:
						return ImageColorspace.TrueColor;
					case 0:
					default:
						return ImageColorspace.Monochrome;
				}
			}
			set
			{
				// Mirrors the getter, so each listed value survives a set followed by a get. Any
				// enum value not listed selects position 0, which reads back as Monochrome.
				switch (value)
				{
					case ImageColorspace.Grayscale8bit:
						this.comboBoxExportColorspace.SelectedIndex = 1;
						break;
					case ImageColorspace.Color8bit:
						this.comboBoxExportColorspace.SelectedIndex = 2;
						break;
					case ImageColorspace.TrueColor:
						this.comboBoxExportColorspace.SelectedIndex = 3;
						break;
					case ImageColorspace.Monochrome:
					default:
						this.comboBoxExportColorspace.SelectedIndex = 0;
						break;
				}
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Int32 OutputResolution
		{
			get 
			{
				// Position 0 and an empty selection both return -1, the same value the setter
				// keeps for negative input. Fifteen items are loaded, so positions 0 to 14 can all
				// be chosen.
				switch (this.comboBoxExportResolution.SelectedIndex) 
				{
					case 1: return 72;
					case 2: return 96;
					case 3: return 100;
					case 4: return 120;
					case 5: return 150;
					case 6: return 200;
					case 7: return 250;
					case 8: return 300;
					case 9: return 350;
					case 10: return 400;
					case 11: return 450;
					case 12: return 600;
					case 13: return 1200;
					case 14: return 2400;
					default: return -1;
				}
			}
			set 
			{
				// The checks run in ascending order, so each value lands on the smallest listed
				// resolution that is not below it. For example, 130 fails the 120 check and passes
				// 150, selecting position 5. A value of 0 selects position 1 and reads back as 72,
				// and anything above 1200 selects 2400. Only a negative value reaches position 0.
				if (value < 0)
				{
					this.comboBoxExportResolution.SelectedIndex = 0;
				}
				else if (value <= 72)
				{
					this.comboBoxExportResolution.SelectedIndex = 1;
				}
				else if (value <= 96)
				{
					this.comboBoxExportResolution.SelectedIndex = 2;
				}
				else if (value <= 100)
				{
					this.comboBoxExportResolution.SelectedIndex = 3;
				}
				else if (value <= 120)
				{
					this.comboBoxExportResolution.SelectedIndex = 4;
				}
				else if (value <= 150)
				{
					this.comboBoxExportResolution.SelectedIndex = 5;
				}
				else if (value <= 200)
				{
					this.comboBoxExportResolution.SelectedIndex = 6;
				}
				else if (value <= 250)
				{
					this.comboBoxExportResolution.SelectedIndex = 7;
				}
				else if (value <= 300)
				{
					this.comboBoxExportResolution.SelectedIndex = 8;
				}
				else if (value <= 350)
				{
					this.comboBoxExportResolution.SelectedIndex = 9;
				}
				else if (value <= 400)
				{
					this.comboBoxExportResolution.SelectedIndex = 10;
				}
				else if (value <= 450)
				{
					this.comboBoxExportResolution.SelectedIndex = 11;
				}
				else if (value <= 600)
				{
					this.comboBoxExportResolution.SelectedIndex = 12;
				}
				else if (value <= 1200)
				{
					this.comboBoxExportResolution.SelectedIndex = 13;
				}
				else
				{
					this.comboBoxExportResolution.SelectedIndex = 14;
				}
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		internal String ExportFileNamingFormat
		{
			// The text is returned exactly as typed, and this dialog applies no format rules to
			// it.
			get { return this.textBoxExportPageNumberingFormat.Text; }
			set { this.textBoxExportPageNumberingFormat.Text = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Int32 MonochromeTiffCompression
		{
			// This is a raw position in a two-item list, so only -1, 0 or 1 can be set; any other
			// value makes the combo box throw.
			get { return this.comboBoxMonochromeTiffCompression.SelectedIndex; }
			set { this.comboBoxMonochromeTiffCompression.SelectedIndex = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean MultiPageTiffsSingleFile
		{
			get { return this.checkBoxCreateMultiPageTIFFs.Checked; }
			set { this.checkBoxCreateMultiPageTIFFs.Checked = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean OpenInViewer
		{
			get { return this.checkBoxExportOpenInViewer.Checked; }
			set { this.checkBoxExportOpenInViewer.Checked = value; }
		}
		#endregion

		///////////////////////////////////////////////////////////////////////////////
		public DialogExportImagePrefs()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the container only on an explicit dispose, then always hands on to the base
			// dialog.
			if ( disposing && components != null )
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogExportImagePrefs));
			this.groupBoxConvertFromPDF = new System.Windows.Forms.GroupBox();
			this.checkBoxCreateMultiPageTIFFs = new System.Windows.Forms.CheckBox();
			this.labelExportTiffCompression = new System.Windows.Forms.Label();
			this.comboBoxMonochromeTiffCompression = new System.Windows.Forms.ComboBox();
			this.checkBoxExportOpenInViewer = new System.Windows.Forms.CheckBox();
			this.textBoxExportPageNumberingFormat = new System.Windows.Forms.TextBox();
			this.comboBoxExportResolution = new System.Windows.Forms.ComboBox();
			this.comboBoxExportColorspace = new System.Windows.Forms.ComboBox();
			this.labelExportPageNumbering = new System.Windows.Forms.Label();
			this.labelExportResolution = new System.Windows.Forms.Label();
			this.labelExportColorspace = new System.Windows.Forms.Label();
			this.groupBoxConvertFromPDF.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxConvertFromPDF
			// 
			resources.ApplyResources(this.groupBoxConvertFromPDF, "groupBoxConvertFromPDF");
			this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxCreateMultiPageTIFFs);
			this.groupBoxConvertFromPDF.Controls.Add(this.labelExportTiffCompression);
			this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxMonochromeTiffCompression);
			this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxExportOpenInViewer);
			this.groupBoxConvertFromPDF.Controls.Add(this.textBoxExportPageNumberingFormat);
			this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxExportResolution);
			this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxExportColorspace);
			this.groupBoxConvertFromPDF.Controls.Add(this.labelExportPageNumbering);
			this.groupBoxConvertFromPDF.Controls.Add(this.labelExportResolution);
			this.groupBoxConvertFromPDF.Controls.Add(this.labelExportColorspace);
			this.groupBoxConvertFromPDF.Name = "groupBoxConvertFromPDF";
			this.groupBoxConvertFromPDF.TabStop = false;
			// 
			// checkBoxCreateMultiPageTIFFs
			// 
			resources.ApplyResources(this.checkBoxCreateMultiPageTIFFs, "checkBoxCreateMultiPageTIFFs");
			this.checkBoxCreateMultiPageTIFFs.Name = "checkBoxCreateMultiPageTIFFs";
			this.checkBoxCreateMultiPageTIFFs.UseVisualStyleBackColor = true;
			// 
			// labelExportTiffCompression
			// 
			resources.ApplyResources(this.labelExportTiffCompression, "labelExportTiffCompression");
			this.labelExportTiffCompression.Name = "labelExportTiffCompression";
			// 
			// comboBoxMonochromeTiffCompression
			// 
			this.comboBoxMonochromeTiffCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMonochromeTiffCompression.FormattingEnabled = true;
			this.comboBoxMonochromeTiffCompression.Items.AddRange(new object[] {
            resources.GetString("comboBoxMonochromeTiffCompression.Items"),
            resources.GetString("comboBoxMonochromeTiffCompression.Items1")});
			resources.ApplyResources(this.comboBoxMonochromeTiffCompression, "comboBoxMonochromeTiffCompression");
			this.comboBoxMonochromeTiffCompression.Name = "comboBoxMonochromeTiffCompression";
			// 
			// checkBoxExportOpenInViewer
			// 
			resources.ApplyResources(this.checkBoxExportOpenInViewer, "checkBoxExportOpenInViewer");
			this.checkBoxExportOpenInViewer.Name = "checkBoxExportOpenInViewer";
			this.checkBoxExportOpenInViewer.UseVisualStyleBackColor = true;
			// 
			// textBoxExportPageNumberingFormat
			// 
			resources.ApplyResources(this.textBoxExportPageNumberingFormat, "textBoxExportPageNumberingFormat");
			this.textBoxExportPageNumberingFormat.Name = "textBoxExportPageNumberingFormat";
			// 
			// comboBoxExportResolution
			// 
			this.comboBoxExportResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxExportResolution.FormattingEnabled = true;
			this.comboBoxExportResolution.Items.AddRange(new object[] {
            resources.GetString("comboBoxExportResolution.Items"),
            resources.GetString("comboBoxExportResolution.Items1"),
            resources.GetString("comboBoxExportResolution.Items2"),
            resources.GetString("comboBoxExportResolution.Items3"),
            resources.GetString("comboBoxExportResolution.Items4"),
            resources.GetString("comboBoxExportResolution.Items5"),
            resources.GetString("comboBoxExportResolution.Items6"),
            resources.GetString("comboBoxExportResolution.Items7"),
            resources.GetString("comboBoxExportResolution.Items8"),
            resources.GetString("comboBoxExportResolution.Items9"),
            resources.GetString("comboBoxExportResolution.Items10"),
            resources.GetString("comboBoxExportResolution.Items11"),
            resources.GetString("comboBoxExportResolution.Items12"),
            resources.GetString("comboBoxExportResolution.Items13"),
            resources.GetString("comboBoxExportResolution.Items14")});
			resources.ApplyResources(this.comboBoxExportResolution, "comboBoxExportResolution");
			this.comboBoxExportResolution.Name = "comboBoxExportResolution";
			// 
			// comboBoxExportColorspace
			// 
			this.comboBoxExportColorspace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxExportColorspace.FormattingEnabled = true;
			this.comboBoxExportColorspace.Items.AddRange(new object[] {
            resources.GetString("comboBoxExportColorspace.Items"),
            resources.GetString("comboBoxExportColorspace.Items1"),
            resources.GetString("comboBoxExportColorspace.Items2"),
            resources.GetString("comboBoxExportColorspace.Items3")});
			resources.ApplyResources(this.comboBoxExportColorspace, "comboBoxExportColorspace");
			this.comboBoxExportColorspace.Name = "comboBoxExportColorspace";
			// 
			// labelExportPageNumbering
			// 
			resources.ApplyResources(this.labelExportPageNumbering, "labelExportPageNumbering");
			this.labelExportPageNumbering.Name = "labelExportPageNumbering";
			// 
			// labelExportResolution
			// 
			resources.ApplyResources(this.labelExportResolution, "labelExportResolution");
			this.labelExportResolution.Name = "labelExportResolution";
			// 
			// labelExportColorspace
			// 
			resources.ApplyResources(this.labelExportColorspace, "labelExportColorspace");
			this.labelExportColorspace.Name = "labelExportColorspace";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxConvertFromPDF);
			this.Name = "DialogExportImagePrefs";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxConvertFromPDF, 0);
			this.groupBoxConvertFromPDF.ResumeLayout(false);
			this.groupBoxConvertFromPDF.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These controls are built in InitializeComponent and all sit inside one group box.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBoxConvertFromPDF;
		private System.Windows.Forms.CheckBox checkBoxCreateMultiPageTIFFs;
		private System.Windows.Forms.Label labelExportTiffCompression;
		private System.Windows.Forms.ComboBox comboBoxMonochromeTiffCompression;
		private System.Windows.Forms.CheckBox checkBoxExportOpenInViewer;
		private System.Windows.Forms.TextBox textBoxExportPageNumberingFormat;
		private System.Windows.Forms.ComboBox comboBoxExportResolution;
		private System.Windows.Forms.ComboBox comboBoxExportColorspace;
		private System.Windows.Forms.Label labelExportPageNumbering;
		private System.Windows.Forms.Label labelExportResolution;
		private System.Windows.Forms.Label labelExportColorspace;
	}
}
