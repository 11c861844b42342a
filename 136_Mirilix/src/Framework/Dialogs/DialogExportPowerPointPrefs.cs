/*
 * Holds the slide export options as two check boxes, with internal properties that read and write
 * their Checked state directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// Convert From PDF preferences for .pptx output
	/// </summary>
	public class DialogExportPowerPointPrefs : Dialog
	{
		private IContainer components = null;

		#region Dialog property accesors
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean PowerPointSplitTextIntoLinesParagraphs
		{
			// Backed by checkBoxDetectListsAndTables, which InitializeComponent places inside the
			// options group box.
			get { return this.checkBoxDetectListsAndTables.Checked; }
			set { this.checkBoxDetectListsAndTables.Checked = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean PptIncludeMarkups
		{
			// Backed by a check box that is added straight to the form rather than to the group
			// box, so moving the group does not move it.
			get { return this.checkBoxIncludeMarkups.Checked; }
			set { this.checkBoxIncludeMarkups.Checked = value; }
		}
		#endregion

		///////////////////////////////////////////////////////////////////////////////
		public DialogExportPowerPointPrefs()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogExportPowerPointPrefs));
			this.checkBoxDetectListsAndTables = new System.Windows.Forms.CheckBox();
			this.groupBoxPptOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxIncludeMarkups = new System.Windows.Forms.CheckBox();
			this.groupBoxPptOptions.SuspendLayout();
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
			// checkBoxDetectListsAndTables
			// 
			resources.ApplyResources(this.checkBoxDetectListsAndTables, "checkBoxDetectListsAndTables");
			this.checkBoxDetectListsAndTables.Name = "checkBoxDetectListsAndTables";
			this.checkBoxDetectListsAndTables.UseVisualStyleBackColor = true;
			// 
			// groupBoxPptOptions
			// 
			resources.ApplyResources(this.groupBoxPptOptions, "groupBoxPptOptions");
			this.groupBoxPptOptions.Controls.Add(this.checkBoxDetectListsAndTables);
			this.groupBoxPptOptions.Name = "groupBoxPptOptions";
			this.groupBoxPptOptions.TabStop = false;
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
			this.Controls.Add(this.groupBoxPptOptions);
			this.Name = "DialogExportPowerPointPrefs";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxPptOptions, 0);
			this.Controls.SetChildIndex(this.checkBoxIncludeMarkups, 0);
			this.groupBoxPptOptions.ResumeLayout(false);
			this.groupBoxPptOptions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// These controls are created in InitializeComponent. Neither check box has an event
		/// handler, so they do not affect each other.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxDetectListsAndTables;
		private System.Windows.Forms.GroupBox groupBoxPptOptions;
		private System.Windows.Forms.CheckBox checkBoxIncludeMarkups;
	}
}
