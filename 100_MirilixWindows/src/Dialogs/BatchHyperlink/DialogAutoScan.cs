using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Windows.Dialogs.BatchHyperlink
{
	/// <summary>
	/// The advanced auto scan settings of the batch link dialog: how the scanned text (file name,
	/// page label or page region) is cut down to the search term. First from start keeps the text
	/// before the first filter character, first from end the text after the last one, no filter
	/// keeps it whole. The sample of the controller and its filtered result follow the choices as
	/// they are made; OK keeps them on the controller, Cancel puts the former ones back.
	/// </summary>
	public class DialogAutoScan : Form
	{
		private readonly BatchSearchController m_oController;

		private FilterMode m_eFormerFilterMode;
		private char m_cFormerDelimiter;
		private string m_sSample;
		private bool m_bLoading;

		private TableLayoutPanel tableLayoutPanel;
		private Label labelDescription;
		private Label labelFilterMode;
		private ComboBox comboBoxFilterMode;
		private Label labelFilterCharacter;
		private TextBox textBoxFilterCharacter;
		private Label labelSample;
		private Label labelSampleString;
		private Label labelScanResult;
		private Label labelScanResultString;
		private FlowLayoutPanel flowLayoutPanelButtons;
		private Button buttonOK;
		private Button buttonCancel;

		public DialogAutoScan(BatchSearchController pController)
		{
			m_oController = pController;
			InitializeComponent();
			LoadFilter();
		}

		private void InitializeComponent()
		{
			tableLayoutPanel = new TableLayoutPanel();
			labelDescription = new Label();
			labelFilterMode = new Label();
			comboBoxFilterMode = new ComboBox();
			labelFilterCharacter = new Label();
			textBoxFilterCharacter = new TextBox();
			labelSample = new Label();
			labelSampleString = new Label();
			labelScanResult = new Label();
			labelScanResultString = new Label();
			flowLayoutPanelButtons = new FlowLayoutPanel();
			buttonOK = new Button();
			buttonCancel = new Button();
			tableLayoutPanel.SuspendLayout();
			flowLayoutPanelButtons.SuspendLayout();
			SuspendLayout();

			// tableLayoutPanel: a label column and a value column
			tableLayoutPanel.AutoSize = true;
			tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanel.ColumnCount = 2;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.Location = new Point(9, 9);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 6;

			labelDescription.AutoSize = true;
			labelDescription.MaximumSize = new Size(360, 0);
			labelDescription.Margin = new Padding(3, 3, 3, 9);
			labelDescription.Name = "labelDescription";
			labelDescription.Text = Resources.StrSpecifyAFilterModeAndFilterCharacterFirstFrom;
			tableLayoutPanel.Controls.Add(labelDescription, 0, 0);
			tableLayoutPanel.SetColumnSpan(labelDescription, 2);

			labelFilterMode.Anchor = AnchorStyles.Left;
			labelFilterMode.AutoSize = true;
			labelFilterMode.Name = "labelFilterMode";
			labelFilterMode.Text = Resources.StrFilterModeColon;
			tableLayoutPanel.Controls.Add(labelFilterMode, 0, 1);

			// The items stand in the order of FilterMode, so the selected index is the mode.
			comboBoxFilterMode.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxFilterMode.Items.AddRange(new object[] {
				Resources.StrFirstFromStart,
				Resources.StrFirstFromEnd,
				Resources.StrNoFilter});
			comboBoxFilterMode.Name = "comboBoxFilterMode";
			comboBoxFilterMode.Width = 160;
			comboBoxFilterMode.SelectedIndexChanged += new EventHandler(comboBoxFilterMode_SelectedIndexChanged);
			tableLayoutPanel.Controls.Add(comboBoxFilterMode, 1, 1);

			labelFilterCharacter.Anchor = AnchorStyles.Left;
			labelFilterCharacter.AutoSize = true;
			labelFilterCharacter.Name = "labelFilterCharacter";
			labelFilterCharacter.Text = Resources.StrFilterCharacterColon;
			tableLayoutPanel.Controls.Add(labelFilterCharacter, 0, 2);

			textBoxFilterCharacter.MaxLength = 1;
			textBoxFilterCharacter.Name = "textBoxFilterCharacter";
			textBoxFilterCharacter.Width = 30;
			textBoxFilterCharacter.TextChanged += new EventHandler(textBoxFilterCharacter_TextChanged);
			tableLayoutPanel.Controls.Add(textBoxFilterCharacter, 1, 2);

			labelSample.Anchor = AnchorStyles.Left;
			labelSample.AutoSize = true;
			labelSample.Margin = new Padding(3, 9, 3, 3);
			labelSample.Name = "labelSample";
			labelSample.Text = Resources.StrSampleColon;
			tableLayoutPanel.Controls.Add(labelSample, 0, 3);

			labelSampleString.Anchor = AnchorStyles.Left;
			labelSampleString.AutoSize = true;
			labelSampleString.Margin = new Padding(3, 9, 3, 3);
			labelSampleString.MaximumSize = new Size(240, 0);
			labelSampleString.Name = "labelSampleString";
			tableLayoutPanel.Controls.Add(labelSampleString, 1, 3);

			labelScanResult.Anchor = AnchorStyles.Left;
			labelScanResult.AutoSize = true;
			labelScanResult.Name = "labelScanResult";
			labelScanResult.Text = Resources.StrScanResultColon;
			tableLayoutPanel.Controls.Add(labelScanResult, 0, 4);

			labelScanResultString.Anchor = AnchorStyles.Left;
			labelScanResultString.AutoSize = true;
			labelScanResultString.MaximumSize = new Size(240, 0);
			labelScanResultString.Name = "labelScanResultString";
			tableLayoutPanel.Controls.Add(labelScanResultString, 1, 4);

			// OK and Cancel, right to left
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Text = Resources.StrCancel;
			buttonCancel.UseVisualStyleBackColor = true;

			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Name = "buttonOK";
			buttonOK.Text = Resources.StrOK;
			buttonOK.UseVisualStyleBackColor = true;

			flowLayoutPanelButtons.Anchor = AnchorStyles.Right;
			flowLayoutPanelButtons.AutoSize = true;
			flowLayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanelButtons.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanelButtons.Margin = new Padding(3, 12, 0, 0);
			flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
			flowLayoutPanelButtons.Controls.Add(buttonCancel);
			flowLayoutPanelButtons.Controls.Add(buttonOK);
			tableLayoutPanel.Controls.Add(flowLayoutPanelButtons, 0, 5);
			tableLayoutPanel.SetColumnSpan(flowLayoutPanelButtons, 2);

			// DialogAutoScan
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
			Name = "DialogAutoScan";
			Padding = new Padding(9);
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.StrAutoScan;
			flowLayoutPanelButtons.ResumeLayout(false);
			flowLayoutPanelButtons.PerformLayout();
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Takes a new sample from the controller (its scan mode or search locations may have
		/// changed since the dialog was last shown) and shows the controller's current filter.
		/// </summary>
		public void UpdateExampleString()
		{
			m_sSample = m_oController.GetSampleScanString();
			LoadFilter();
		}

		/// <summary>
		/// Shows the controller's filter mode and character without writing them back. A stored
		/// mode the list lacks shows no selection.
		/// </summary>
		private void LoadFilter()
		{
			int iMode = (int)m_oController.FilterMode;

			m_bLoading = true;
			comboBoxFilterMode.SelectedIndex = (iMode >= 0 && iMode < comboBoxFilterMode.Items.Count) ? iMode : -1;
			textBoxFilterCharacter.Text = m_oController.FilterDelimiter.ToString();
			m_bLoading = false;

			UpdateControls();
		}

		/// <summary>
		/// The dialog is shown again and again; each showing notes what Cancel puts back.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (Visible)
			{
				m_eFormerFilterMode = m_oController.FilterMode;
				m_cFormerDelimiter = m_oController.FilterDelimiter;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
			{
				m_oController.FilterMode = m_eFormerFilterMode;
				m_oController.FilterDelimiter = m_cFormerDelimiter;
			}

			base.OnFormClosed(e);
		}

		private void comboBoxFilterMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bLoading || comboBoxFilterMode.SelectedIndex < 0)
				return;

			m_oController.FilterMode = (FilterMode)comboBoxFilterMode.SelectedIndex;
			UpdateControls();
		}

		/// <summary>
		/// An empty box keeps the former filter character, so the delimiter always holds one.
		/// </summary>
		private void textBoxFilterCharacter_TextChanged(object sender, EventArgs e)
		{
			if (m_bLoading || textBoxFilterCharacter.Text.Length == 0)
				return;

			m_oController.FilterDelimiter = textBoxFilterCharacter.Text[0];
			UpdateControls();
		}

		/// <summary>
		/// The filter character only counts for the two first-from modes. With no sample the
		/// result stays empty.
		/// </summary>
		private void UpdateControls()
		{
			textBoxFilterCharacter.Enabled = m_oController.FilterMode != FilterMode.NoFilter;

			if (string.IsNullOrEmpty(m_sSample))
			{
				labelSampleString.Font = new Font(Font, FontStyle.Italic);
				labelSampleString.ForeColor = Color.Gray;
				labelSampleString.Text = Resources.StrNoResultsFound;
				labelScanResultString.Text = "";
				return;
			}

			labelSampleString.Font = Font;
			labelSampleString.ForeColor = ForeColor;
			labelSampleString.Text = "\"" + m_sSample + "\"";
			labelScanResultString.Text = "\"" + m_oController.FilterString(m_sSample) + "\"";
		}
	}
}
