/*
 * Dialog that loads its public fields into a set of radio buttons, a checkbox and a delimiter box,
 * and writes the control states back into those fields only when OK is clicked. Callers set the
 * fields before showing it and read them afterwards. Closing any other way leaves the fields as
 * they were. The delimiter controls are enabled only while the append-layout-name option is
 * selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Plugin.Localization;

#nullable enable

namespace Mirilix.Tab;

public class WhatToPlotForm : Form
{
	/// <summary>
	/// Defaults to true, so the file-name-only option is preselected if the caller sets nothing.
	/// </summary>
	public bool m_bFileNameOnly = true;

	public bool m_bAppendLayoutName;

	public bool m_bLayoutNameOnly;

	public bool m_bAlphabeticalOrder;

	/// <summary>
	/// Left null unless the caller sets it; after OK it holds the text box content.
	/// </summary>
	public string m_sDelimiter;

	private IContainer? components;

	private Button buttonCancel;

	private Button buttonOK;

	private RadioButton radioButtonAppendLayoutName;

	private RadioButton radioButtonLayoutNameOnly;

	private CheckBox checkBoxAlphabeticalOrder;

	private GroupBox groupBoxLayoutName;

	private Label labelDelimiter;

	private TextBox textBoxDelimiter;

	private RadioButton radioButtonFileNameOnly;

	public WhatToPlotForm()
	{
		InitializeComponent();
		// Runs after InitializeComponent so the translated strings replace any text applied from
		// resources there.
		LocalizeTextContent();
	}

	private void WhatToPlotForm_Load(object sender, EventArgs e)
	{
		// These buttons share one group box, so if several fields are true, the last one set here
		// stays checked.
		radioButtonFileNameOnly.Checked = m_bFileNameOnly;
		radioButtonAppendLayoutName.Checked = m_bAppendLayoutName;
		radioButtonLayoutNameOnly.Checked = m_bLayoutNameOnly;
		textBoxDelimiter.Text = m_sDelimiter;
		checkBoxAlphabeticalOrder.Checked = m_bAlphabeticalOrder;
		// Setting these directly is needed because CheckedChanged does not fire when the option
		// stays unchecked.
		labelDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
		textBoxDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
	}

	private void buttonOK_Click(object sender, EventArgs e)
	{
		m_bFileNameOnly = radioButtonFileNameOnly.Checked;
		m_bAppendLayoutName = radioButtonAppendLayoutName.Checked;
		m_bLayoutNameOnly = radioButtonLayoutNameOnly.Checked;
		m_bAlphabeticalOrder = checkBoxAlphabeticalOrder.Checked;
		m_sDelimiter = textBoxDelimiter.Text;
	}

	private void radioButtonAppendLayoutName_CheckedChanged(object sender, EventArgs e)
	{
		labelDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
		textBoxDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
	}

	private void LocalizeTextContent()
	{
		Text = CoreLoc.Translated.Text_WhatToPlotForm;
		checkBoxAlphabeticalOrder.Text = CoreLoc.Translated.CheckBoxAlphabeticalOrder;
		groupBoxLayoutName.Text = CoreLoc.Translated.GroupBoxLayoutName;
		labelDelimiter.Text = CoreLoc.Translated.LabelDelimiter;
		radioButtonAppendLayoutName.Text = CoreLoc.Translated.RadioButtonAppendLayoutName;
		radioButtonFileNameOnly.Text = CoreLoc.Translated.RadioButtonFileNameOnly;
		radioButtonLayoutNameOnly.Text = CoreLoc.Translated.RadioButtonLayoutNameOnly;
		buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
		buttonOK.Text = CoreLoc.Translated.StrOK;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.Tab.WhatToPlotForm));
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonOK = new System.Windows.Forms.Button();
		this.radioButtonAppendLayoutName = new System.Windows.Forms.RadioButton();
		this.radioButtonLayoutNameOnly = new System.Windows.Forms.RadioButton();
		this.checkBoxAlphabeticalOrder = new System.Windows.Forms.CheckBox();
		this.groupBoxLayoutName = new System.Windows.Forms.GroupBox();
		this.radioButtonFileNameOnly = new System.Windows.Forms.RadioButton();
		this.textBoxDelimiter = new System.Windows.Forms.TextBox();
		this.labelDelimiter = new System.Windows.Forms.Label();
		this.groupBoxLayoutName.SuspendLayout();
		base.SuspendLayout();
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		resources.ApplyResources(this.buttonCancel, "buttonCancel");
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		resources.ApplyResources(this.buttonOK, "buttonOK");
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.UseVisualStyleBackColor = true;
		this.buttonOK.Click += new System.EventHandler(buttonOK_Click);
		resources.ApplyResources(this.radioButtonAppendLayoutName, "radioButtonAppendLayoutName");
		this.radioButtonAppendLayoutName.Name = "radioButtonAppendLayoutName";
		this.radioButtonAppendLayoutName.TabStop = true;
		this.radioButtonAppendLayoutName.UseVisualStyleBackColor = true;
		this.radioButtonAppendLayoutName.CheckedChanged += new System.EventHandler(radioButtonAppendLayoutName_CheckedChanged);
		resources.ApplyResources(this.radioButtonLayoutNameOnly, "radioButtonLayoutNameOnly");
		this.radioButtonLayoutNameOnly.Name = "radioButtonLayoutNameOnly";
		this.radioButtonLayoutNameOnly.TabStop = true;
		this.radioButtonLayoutNameOnly.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.checkBoxAlphabeticalOrder, "checkBoxAlphabeticalOrder");
		this.checkBoxAlphabeticalOrder.Name = "checkBoxAlphabeticalOrder";
		this.checkBoxAlphabeticalOrder.UseVisualStyleBackColor = true;
		this.groupBoxLayoutName.Controls.Add(this.radioButtonFileNameOnly);
		this.groupBoxLayoutName.Controls.Add(this.textBoxDelimiter);
		this.groupBoxLayoutName.Controls.Add(this.labelDelimiter);
		this.groupBoxLayoutName.Controls.Add(this.radioButtonAppendLayoutName);
		this.groupBoxLayoutName.Controls.Add(this.radioButtonLayoutNameOnly);
		resources.ApplyResources(this.groupBoxLayoutName, "groupBoxLayoutName");
		this.groupBoxLayoutName.Name = "groupBoxLayoutName";
		this.groupBoxLayoutName.TabStop = false;
		resources.ApplyResources(this.radioButtonFileNameOnly, "radioButtonFileNameOnly");
		this.radioButtonFileNameOnly.Name = "radioButtonFileNameOnly";
		this.radioButtonFileNameOnly.TabStop = true;
		this.radioButtonFileNameOnly.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.textBoxDelimiter, "textBoxDelimiter");
		this.textBoxDelimiter.Name = "textBoxDelimiter";
		resources.ApplyResources(this.labelDelimiter, "labelDelimiter");
		this.labelDelimiter.Name = "labelDelimiter";
		resources.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.CancelButton = this.buttonCancel;
		base.Controls.Add(this.groupBoxLayoutName);
		base.Controls.Add(this.checkBoxAlphabeticalOrder);
		base.Controls.Add(this.buttonOK);
		base.Controls.Add(this.buttonCancel);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "WhatToPlotForm";
		base.ShowInTaskbar = false;
		base.Load += new System.EventHandler(WhatToPlotForm_Load);
		this.groupBoxLayoutName.ResumeLayout(false);
		this.groupBoxLayoutName.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
