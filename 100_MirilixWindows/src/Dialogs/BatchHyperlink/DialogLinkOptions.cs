using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization.Properties;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Dialogs.BatchHyperlink
{
	/// <summary>
	/// The link options of a batch link run: how the terms are matched (case, whole words), what
	/// happens where a link already stands, and how the new links look. OK writes the choices to
	/// the controller's search data; Cancel leaves it as it was.
	/// </summary>
	public class DialogLinkOptions : Form
	{
		// The style list stands in the order of the controller's stored BorderStyle index:
		// 0 solid, 1 dashed, 2 underline, 3 fill, 4 highlight.
		private const int STYLE_FILL_INDEX = 3;
		private const int STYLE_HIGHLIGHT_INDEX = 4;

		private readonly BatchSearchController m_oController;
		private Color m_oHighlightColor;

		private TableLayoutPanel tableLayoutPanel;
		private GroupBox groupBoxSearchOptions;
		private FlowLayoutPanel flowLayoutPanelSearchOptions;
		private CheckBox checkBoxCaseSensitive;
		private CheckBox checkBoxWholeWordsOnly;
		private Label labelBehavior;
		private ComboBox comboBoxBehavior;
		private GroupBox groupBoxAppearance;
		private TableLayoutPanel tableLayoutPanelAppearance;
		private CheckBox checkBoxHighlight;
		private Label labelColor;
		private BBColorPickerButton buttonColor;
		private Label labelStyle;
		private ComboBox comboBoxStyle;
		private Label labelLineWidth;
		private NumericUpDown numericUpDownLineWidth;
		private Label labelFlatten;
		private CheckBox checkBoxFlatten;
		private FlowLayoutPanel flowLayoutPanelButtons;
		private Button buttonOK;
		private Button buttonCancel;

		public DialogLinkOptions(BatchSearchController pController)
		{
			m_oController = pController;
			InitializeComponent();
			LoadOptions();
		}

		private void InitializeComponent()
		{
			tableLayoutPanel = new TableLayoutPanel();
			groupBoxSearchOptions = new GroupBox();
			flowLayoutPanelSearchOptions = new FlowLayoutPanel();
			checkBoxCaseSensitive = new CheckBox();
			checkBoxWholeWordsOnly = new CheckBox();
			labelBehavior = new Label();
			comboBoxBehavior = new ComboBox();
			groupBoxAppearance = new GroupBox();
			tableLayoutPanelAppearance = new TableLayoutPanel();
			checkBoxHighlight = new CheckBox();
			labelColor = new Label();
			buttonColor = new BBColorPickerButton();
			labelStyle = new Label();
			comboBoxStyle = new ComboBox();
			labelLineWidth = new Label();
			numericUpDownLineWidth = new NumericUpDown();
			labelFlatten = new Label();
			checkBoxFlatten = new CheckBox();
			flowLayoutPanelButtons = new FlowLayoutPanel();
			buttonOK = new Button();
			buttonCancel = new Button();
			((System.ComponentModel.ISupportInitialize)numericUpDownLineWidth).BeginInit();
			tableLayoutPanel.SuspendLayout();
			groupBoxSearchOptions.SuspendLayout();
			flowLayoutPanelSearchOptions.SuspendLayout();
			groupBoxAppearance.SuspendLayout();
			tableLayoutPanelAppearance.SuspendLayout();
			flowLayoutPanelButtons.SuspendLayout();
			SuspendLayout();

			// tableLayoutPanel: search options, behavior, appearance, buttons
			tableLayoutPanel.AutoSize = true;
			tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanel.ColumnCount = 2;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.Location = new Point(9, 9);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 4;

			// groupBoxSearchOptions
			checkBoxCaseSensitive.AutoSize = true;
			checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
			checkBoxCaseSensitive.Text = Resources.StrCaseSensitive;
			checkBoxCaseSensitive.UseVisualStyleBackColor = true;

			checkBoxWholeWordsOnly.AutoSize = true;
			checkBoxWholeWordsOnly.Name = "checkBoxWholeWordsOnly";
			checkBoxWholeWordsOnly.Text = Resources.StrWholeWordsOnly;
			checkBoxWholeWordsOnly.UseVisualStyleBackColor = true;

			flowLayoutPanelSearchOptions.AutoSize = true;
			flowLayoutPanelSearchOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanelSearchOptions.Dock = DockStyle.Fill;
			flowLayoutPanelSearchOptions.FlowDirection = FlowDirection.TopDown;
			flowLayoutPanelSearchOptions.Name = "flowLayoutPanelSearchOptions";
			flowLayoutPanelSearchOptions.Controls.Add(checkBoxCaseSensitive);
			flowLayoutPanelSearchOptions.Controls.Add(checkBoxWholeWordsOnly);

			groupBoxSearchOptions.AutoSize = true;
			groupBoxSearchOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			groupBoxSearchOptions.Dock = DockStyle.Fill;
			groupBoxSearchOptions.Name = "groupBoxSearchOptions";
			groupBoxSearchOptions.Text = Resources.StrSearchOptions;
			groupBoxSearchOptions.Controls.Add(flowLayoutPanelSearchOptions);
			tableLayoutPanel.Controls.Add(groupBoxSearchOptions, 0, 0);
			tableLayoutPanel.SetColumnSpan(groupBoxSearchOptions, 2);

			// Behavior: the items stand in the order of HyperlinkBehaviorEnum.
			labelBehavior.Anchor = AnchorStyles.Left;
			labelBehavior.AutoSize = true;
			labelBehavior.Name = "labelBehavior";
			labelBehavior.Text = Resources.StrBehaviorColon;
			tableLayoutPanel.Controls.Add(labelBehavior, 0, 1);

			comboBoxBehavior.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxBehavior.Items.AddRange(new object[] {
				Resources.StrOverwriteExisting,
				Resources.StrMaintainExisting});
			comboBoxBehavior.Name = "comboBoxBehavior";
			comboBoxBehavior.Width = 180;
			tableLayoutPanel.Controls.Add(comboBoxBehavior, 1, 1);

			// groupBoxAppearance
			tableLayoutPanelAppearance.AutoSize = true;
			tableLayoutPanelAppearance.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelAppearance.ColumnCount = 2;
			tableLayoutPanelAppearance.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanelAppearance.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanelAppearance.Dock = DockStyle.Fill;
			tableLayoutPanelAppearance.Name = "tableLayoutPanelAppearance";
			tableLayoutPanelAppearance.RowCount = 5;

			checkBoxHighlight.AutoSize = true;
			checkBoxHighlight.Name = "checkBoxHighlight";
			checkBoxHighlight.Text = Resources.StrHighlight;
			checkBoxHighlight.UseVisualStyleBackColor = true;
			checkBoxHighlight.CheckedChanged += new EventHandler(checkBoxHighlight_CheckedChanged);
			tableLayoutPanelAppearance.Controls.Add(checkBoxHighlight, 0, 0);
			tableLayoutPanelAppearance.SetColumnSpan(checkBoxHighlight, 2);

			labelColor.Anchor = AnchorStyles.Left;
			labelColor.AutoSize = true;
			labelColor.Name = "labelColor";
			labelColor.Text = Resources.StrColorColon;
			tableLayoutPanelAppearance.Controls.Add(labelColor, 0, 1);

			buttonColor.Name = "buttonColor";
			buttonColor.Size = new Size(40, 21);
			buttonColor.SelectedColorChanged += new ColorChangeDelegate(buttonColor_SelectedColorChanged);
			tableLayoutPanelAppearance.Controls.Add(buttonColor, 1, 1);

			labelStyle.Anchor = AnchorStyles.Left;
			labelStyle.AutoSize = true;
			labelStyle.Name = "labelStyle";
			labelStyle.Text = Resources.StrStyleColon;
			tableLayoutPanelAppearance.Controls.Add(labelStyle, 0, 2);

			comboBoxStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxStyle.Items.AddRange(new object[] {
				Resources.StrLineStyleSolid,
				Resources.StrDashed,
				Resources.StrUnderline,
				Resources.StrFill,
				Resources.StrHighlight});
			comboBoxStyle.Name = "comboBoxStyle";
			comboBoxStyle.Width = 140;
			comboBoxStyle.SelectedIndexChanged += new EventHandler(comboBoxStyle_SelectedIndexChanged);
			tableLayoutPanelAppearance.Controls.Add(comboBoxStyle, 1, 2);

			labelLineWidth.Anchor = AnchorStyles.Left;
			labelLineWidth.AutoSize = true;
			labelLineWidth.Name = "labelLineWidth";
			labelLineWidth.Text = Resources.StrLineWidthColon;
			tableLayoutPanelAppearance.Controls.Add(labelLineWidth, 0, 3);

			numericUpDownLineWidth.DecimalPlaces = 2;
			numericUpDownLineWidth.Increment = 0.25M;
			numericUpDownLineWidth.Maximum = 12M;
			numericUpDownLineWidth.Minimum = 0.25M;
			numericUpDownLineWidth.Name = "numericUpDownLineWidth";
			numericUpDownLineWidth.Value = 1M;
			numericUpDownLineWidth.Width = 60;
			tableLayoutPanelAppearance.Controls.Add(numericUpDownLineWidth, 1, 3);

			labelFlatten.Anchor = AnchorStyles.Left;
			labelFlatten.AutoSize = true;
			labelFlatten.Name = "labelFlatten";
			labelFlatten.Text = Resources.StrFlattenColon;
			tableLayoutPanelAppearance.Controls.Add(labelFlatten, 0, 4);

			checkBoxFlatten.Anchor = AnchorStyles.Left;
			checkBoxFlatten.AutoSize = true;
			checkBoxFlatten.Name = "checkBoxFlatten";
			checkBoxFlatten.UseVisualStyleBackColor = true;
			tableLayoutPanelAppearance.Controls.Add(checkBoxFlatten, 1, 4);

			groupBoxAppearance.AutoSize = true;
			groupBoxAppearance.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			groupBoxAppearance.Dock = DockStyle.Fill;
			groupBoxAppearance.Name = "groupBoxAppearance";
			groupBoxAppearance.Text = Resources.StrAppearance;
			groupBoxAppearance.Controls.Add(tableLayoutPanelAppearance);
			tableLayoutPanel.Controls.Add(groupBoxAppearance, 0, 2);
			tableLayoutPanel.SetColumnSpan(groupBoxAppearance, 2);

			// OK and Cancel, right to left
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Text = Resources.StrCancel;
			buttonCancel.UseVisualStyleBackColor = true;

			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Name = "buttonOK";
			buttonOK.Text = Resources.StrOK;
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new EventHandler(buttonOK_Click);

			flowLayoutPanelButtons.Anchor = AnchorStyles.Right;
			flowLayoutPanelButtons.AutoSize = true;
			flowLayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanelButtons.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanelButtons.Margin = new Padding(3, 12, 0, 0);
			flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
			flowLayoutPanelButtons.Controls.Add(buttonCancel);
			flowLayoutPanelButtons.Controls.Add(buttonOK);
			tableLayoutPanel.Controls.Add(flowLayoutPanelButtons, 0, 3);
			tableLayoutPanel.SetColumnSpan(flowLayoutPanelButtons, 2);

			// DialogLinkOptions
			AcceptButton = buttonOK;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CancelButton = buttonCancel;
			Controls.Add(tableLayoutPanel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DialogLinkOptions";
			Padding = new Padding(9);
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.StrLinkOptions;
			((System.ComponentModel.ISupportInitialize)numericUpDownLineWidth).EndInit();
			tableLayoutPanelAppearance.ResumeLayout(false);
			tableLayoutPanelAppearance.PerformLayout();
			groupBoxAppearance.ResumeLayout(false);
			groupBoxAppearance.PerformLayout();
			flowLayoutPanelSearchOptions.ResumeLayout(false);
			flowLayoutPanelSearchOptions.PerformLayout();
			groupBoxSearchOptions.ResumeLayout(false);
			groupBoxSearchOptions.PerformLayout();
			flowLayoutPanelButtons.ResumeLayout(false);
			flowLayoutPanelButtons.PerformLayout();
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Shows the options of the controller's search data. A stored behavior or style the lists
		/// lack shows the first entry, and a line width outside the box's range is brought inside it.
		/// </summary>
		private void LoadOptions()
		{
			var oData = m_oController.Data;

			checkBoxCaseSensitive.Checked = oData.CaseSensitive;
			checkBoxWholeWordsOnly.Checked = oData.WholeWordsOnly;
			comboBoxBehavior.SelectedIndex = ((int)oData.HyperlinkBehavior >= 0 && (int)oData.HyperlinkBehavior < comboBoxBehavior.Items.Count) ? (int)oData.HyperlinkBehavior : 0;

			m_oHighlightColor = oData.HighlightColor;
			buttonColor.BackColor = m_oHighlightColor;
			comboBoxStyle.SelectedIndex = (oData.BorderStyle >= 0 && oData.BorderStyle < comboBoxStyle.Items.Count) ? oData.BorderStyle : 0;
			numericUpDownLineWidth.Value = Math.Max(numericUpDownLineWidth.Minimum, Math.Min(numericUpDownLineWidth.Maximum, oData.LineWidth));
			checkBoxFlatten.Checked = oData.FlattenLinks;
			checkBoxHighlight.Checked = oData.HighlightLinks;

			UpdateControls();
		}

		/// <summary>
		/// The appearance only counts when the links are highlighted. The line width counts for the
		/// outlined styles (solid, dashed, underline); flattening only for the highlight style,
		/// whose coloured squares are flattened under the links.
		/// </summary>
		private void UpdateControls()
		{
			bool bHighlight = checkBoxHighlight.Checked;
			int iStyle = comboBoxStyle.SelectedIndex;

			labelColor.Enabled = buttonColor.Enabled = bHighlight;
			labelStyle.Enabled = comboBoxStyle.Enabled = bHighlight;
			labelLineWidth.Enabled = numericUpDownLineWidth.Enabled = bHighlight && iStyle >= 0 && iStyle < STYLE_FILL_INDEX;
			labelFlatten.Enabled = checkBoxFlatten.Enabled = bHighlight && iStyle == STYLE_HIGHLIGHT_INDEX;
		}

		private void checkBoxHighlight_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void comboBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void buttonColor_SelectedColorChanged(Color pColor)
		{
			m_oHighlightColor = pColor;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			var oData = m_oController.Data;

			m_oController.SetCaseSensitive(checkBoxCaseSensitive.Checked);
			m_oController.SetWholeWordsOnly(checkBoxWholeWordsOnly.Checked);
			oData.HyperlinkBehavior = (HyperlinkBehaviorEnum)comboBoxBehavior.SelectedIndex;

			oData.HighlightLinks = checkBoxHighlight.Checked;
			m_oController.SetHighlightColor(m_oHighlightColor);
			oData.BorderStyle = comboBoxStyle.SelectedIndex;
			oData.LineWidth = numericUpDownLineWidth.Value;
			oData.FlattenLinks = checkBoxFlatten.Checked;
		}
	}
}
