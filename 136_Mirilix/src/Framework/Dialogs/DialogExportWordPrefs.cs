/*
 * Presents the word-processor export settings. Two combo box positions are cast straight to and
 * from library enums, so the numeric values of those enums must follow the item order. Each combo
 * change swaps in a resource string that describes the chosen option. Two check boxes pass their
 * Checked state straight through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// Convert From PDF preferences for .docx output
	/// </summary>
	public class DialogExportWordPrefs : Mirilix.Framework.Dialogs.Dialog
	{
		private IContainer components = null;

		#region Dialog property accesors
		///////////////////////////////////////////////////////////////////////////////
		internal DradeZa.APreferences.WordReconstructionEnu WordReconstructionMode
		{
			// The value is cast directly in both directions. Three items are loaded, so only enum
			// values 0 to 2 can be set, and before any selection the getter casts -1.
			get { return (DradeZa.APreferences.WordReconstructionEnu)this.comboBoxReconstructionMode.SelectedIndex; }
			set { this.comboBoxReconstructionMode.SelectedIndex = (Int32)value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal DradeZa.APreferences.WordHeadersFooters WordHeadersFootersMode
		{
			// Uses the same direct cast and the same three-item range as the reconstruction mode.
			get { return (DradeZa.APreferences.WordHeadersFooters)this.comboBoxHeadersAndFooters.SelectedIndex; }
			set { this.comboBoxHeadersAndFooters.SelectedIndex = (Int32)value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean WordCreateTables
		{
			// Backed by a check box that is added straight to the form, outside both group boxes.
			get { return this.checkBoxDetectListsAndTables.Checked; }
			set { this.checkBoxDetectListsAndTables.Checked = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean DocIncludeMarkups
		{
			get { return this.checkBoxIncludeMarkups.Checked; }
			set { this.checkBoxIncludeMarkups.Checked = value; }
		}
		#endregion

		///////////////////////////////////////////////////////////////////////////////
		public DialogExportWordPrefs()
		{
			InitializeComponent();
		}

		///////////////////////////////////////////////////////////////////////////////
		private void comboBoxReconstructionMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Each of the three positions shows its own description. Any other index, such as -1
			// after the selection is cleared, leaves the previous text in place.
			switch (comboBoxReconstructionMode.SelectedIndex)
			{
				case 0:
					this.labelReconstructionMode.Text = Resources.StrWordReconstructionFlowing;
					break;
				case 1:
					this.labelReconstructionMode.Text = Resources.StrWordReconstructionContinuous;
					break;
				case 2:
					this.labelReconstructionMode.Text = Resources.StrWordReconstructionExact;
					break;
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		private void comboBoxHeadersAndFooters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Follows the same pattern as the reconstruction label, with positions 0 to 2 choosing
			// the retain, add and remove texts. Any other index leaves the label unchanged.
			switch (this.comboBoxHeadersAndFooters.SelectedIndex)
			{
				case 0:
					this.labelHeadersAndFooters.Text = Resources.StrWordHeadersRetain;
					break;
				case 1:
					this.labelHeadersAndFooters.Text = Resources.StrWordHeadersAdd;
					break;
				case 2:
					this.labelHeadersAndFooters.Text = Resources.StrWordHeadersRemove;
					break;
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogExportWordPrefs));
			this.groupBoxHeadersAndFooters = new System.Windows.Forms.GroupBox();
			this.labelHeadersAndFooters = new System.Windows.Forms.Label();
			this.comboBoxHeadersAndFooters = new System.Windows.Forms.ComboBox();
			this.labelReconstructionMode = new System.Windows.Forms.Label();
			this.groupBoxReconstructionMode = new System.Windows.Forms.GroupBox();
			this.comboBoxReconstructionMode = new System.Windows.Forms.ComboBox();
			this.checkBoxDetectListsAndTables = new System.Windows.Forms.CheckBox();
			this.checkBoxIncludeMarkups = new System.Windows.Forms.CheckBox();
			this.groupBoxHeadersAndFooters.SuspendLayout();
			this.groupBoxReconstructionMode.SuspendLayout();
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
			// groupBoxHeadersAndFooters
			// 
			resources.ApplyResources(this.groupBoxHeadersAndFooters, "groupBoxHeadersAndFooters");
			this.groupBoxHeadersAndFooters.Controls.Add(this.labelHeadersAndFooters);
			this.groupBoxHeadersAndFooters.Controls.Add(this.comboBoxHeadersAndFooters);
			this.groupBoxHeadersAndFooters.Name = "groupBoxHeadersAndFooters";
			this.groupBoxHeadersAndFooters.TabStop = false;
			// 
			// labelHeadersAndFooters
			// 
			resources.ApplyResources(this.labelHeadersAndFooters, "labelHeadersAndFooters");
			this.labelHeadersAndFooters.Name = "labelHeadersAndFooters";
			// 
			// comboBoxHeadersAndFooters
			// 
			this.comboBoxHeadersAndFooters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxHeadersAndFooters.FormattingEnabled = true;
			this.comboBoxHeadersAndFooters.Items.AddRange(new object[] {
            resources.GetString("comboBoxHeadersAndFooters.Items"),
            resources.GetString("comboBoxHeadersAndFooters.Items1"),
            resources.GetString("comboBoxHeadersAndFooters.Items2")});
			resources.ApplyResources(this.comboBoxHeadersAndFooters, "comboBoxHeadersAndFooters");
			this.comboBoxHeadersAndFooters.Name = "comboBoxHeadersAndFooters";
			this.comboBoxHeadersAndFooters.SelectedIndexChanged += new System.EventHandler(this.comboBoxHeadersAndFooters_SelectedIndexChanged);
			// 
			// labelReconstructionMode
			// 
			resources.ApplyResources(this.labelReconstructionMode, "labelReconstructionMode");
			this.labelReconstructionMode.Name = "labelReconstructionMode";
			// 
			// groupBoxReconstructionMode
			// 
			resources.ApplyResources(this.groupBoxReconstructionMode, "groupBoxReconstructionMode");
			this.groupBoxReconstructionMode.Controls.Add(this.comboBoxReconstructionMode);
			this.groupBoxReconstructionMode.Controls.Add(this.labelReconstructionMode);
			this.groupBoxReconstructionMode.Name = "groupBoxReconstructionMode";
			this.groupBoxReconstructionMode.TabStop = false;
			// 
			// comboBoxReconstructionMode
			// 
			this.comboBoxReconstructionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxReconstructionMode.FormattingEnabled = true;
			this.comboBoxReconstructionMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxReconstructionMode.Items"),
            resources.GetString("comboBoxReconstructionMode.Items1"),
            resources.GetString("comboBoxReconstructionMode.Items2")});
			resources.ApplyResources(this.comboBoxReconstructionMode, "comboBoxReconstructionMode");
			this.comboBoxReconstructionMode.Name = "comboBoxReconstructionMode";
			this.comboBoxReconstructionMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxReconstructionMode_SelectedIndexChanged);
			// 
			// checkBoxDetectListsAndTables
			// 
			resources.ApplyResources(this.checkBoxDetectListsAndTables, "checkBoxDetectListsAndTables");
			this.checkBoxDetectListsAndTables.Name = "checkBoxDetectListsAndTables";
			this.checkBoxDetectListsAndTables.UseVisualStyleBackColor = true;
			// 
			// checkBoxIncludeMarkups
			// 
			resources.ApplyResources(this.checkBoxIncludeMarkups, "checkBoxIncludeMarkups");
			this.checkBoxIncludeMarkups.Name = "checkBoxIncludeMarkups";
			this.checkBoxIncludeMarkups.UseVisualStyleBackColor = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBoxIncludeMarkups);
			this.Controls.Add(this.checkBoxDetectListsAndTables);
			this.Controls.Add(this.groupBoxHeadersAndFooters);
			this.Controls.Add(this.groupBoxReconstructionMode);
			this.Name = "DialogExportWordPrefs";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxReconstructionMode, 0);
			this.Controls.SetChildIndex(this.groupBoxHeadersAndFooters, 0);
			this.Controls.SetChildIndex(this.checkBoxDetectListsAndTables, 0);
			this.Controls.SetChildIndex(this.checkBoxIncludeMarkups, 0);
			this.groupBoxHeadersAndFooters.ResumeLayout(false);
			this.groupBoxReconstructionMode.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// These controls are created in InitializeComponent, which wires both combo boxes to the
		/// label-updating handlers above.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBoxHeadersAndFooters;
		private System.Windows.Forms.ComboBox comboBoxHeadersAndFooters;
		private System.Windows.Forms.Label labelReconstructionMode;
		private System.Windows.Forms.GroupBox groupBoxReconstructionMode;
		private System.Windows.Forms.ComboBox comboBoxReconstructionMode;
		private System.Windows.Forms.Label labelHeadersAndFooters;
		private System.Windows.Forms.CheckBox checkBoxDetectListsAndTables;
		private System.Windows.Forms.CheckBox checkBoxIncludeMarkups;
	}
}
