using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    partial class DialogPageNumbering
    {
        private IContainer components = null;
        private GroupBox m_oGroupBoxNumbering;
        private NumericUpDown m_oNumericUpDownStart;
        private Label m_oLabelStart;
        private TextBox m_oTextBoxPrefix;
        private Label m_oLabelPrefix;
        private ComboBox m_oComboBoxStyle;
        private Label m_oLabelStyle;
        private GroupBox groupBoxPageRange;
        private Button m_oButtonClear;
        private ToolTip components2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DialogPageNumbering));
            components = new System.ComponentModel.Container();
            m_oGroupBoxNumbering = new System.Windows.Forms.GroupBox();
            m_oNumericUpDownStart = new System.Windows.Forms.NumericUpDown();
            m_oLabelStart = new System.Windows.Forms.Label();
            m_oTextBoxPrefix = new System.Windows.Forms.TextBox();
            m_oLabelPrefix = new System.Windows.Forms.Label();
            m_oComboBoxStyle = new System.Windows.Forms.ComboBox();
            m_oLabelStyle = new System.Windows.Forms.Label();
            groupBoxPageRange = new System.Windows.Forms.GroupBox();
            m_oButtonClear = new System.Windows.Forms.Button();
            components2 = new System.Windows.Forms.ToolTip(components);
            m_oGroupBoxNumbering.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_oNumericUpDownStart)).BeginInit();
            SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(labelPagesOf, "labelPagesOf");
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(textBoxEndPage, "textBoxEndPage");
            // 
            // labelPageTo
            // 
            resources.ApplyResources(labelPageTo, "labelPageTo");
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(textBoxStartPage, "textBoxStartPage");
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(radioButtonPages, "radioButtonPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(radioButtonAllPages2, "radioButtonAllPages2");
            // 
            // radioButtonCurrentPage
            // 
            resources.ApplyResources(radioButtonCurrentPage, "radioButtonCurrentPage");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Click += new System.EventHandler(ButtonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            // 
            // groupBoxNumbering
            // 
            resources.ApplyResources(m_oGroupBoxNumbering, "groupBoxNumbering");
            m_oGroupBoxNumbering.Controls.Add(m_oNumericUpDownStart);
            m_oGroupBoxNumbering.Controls.Add(m_oLabelStart);
            m_oGroupBoxNumbering.Controls.Add(m_oTextBoxPrefix);
            m_oGroupBoxNumbering.Controls.Add(m_oLabelPrefix);
            m_oGroupBoxNumbering.Controls.Add(m_oComboBoxStyle);
            m_oGroupBoxNumbering.Controls.Add(m_oLabelStyle);
            m_oGroupBoxNumbering.Name = "groupBoxNumbering";
            m_oGroupBoxNumbering.TabStop = false;
            // 
            // numericUpDownStart
            // 
            resources.ApplyResources(m_oNumericUpDownStart, "numericUpDownStart");
            m_oNumericUpDownStart.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_oNumericUpDownStart.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_oNumericUpDownStart.Name = "numericUpDownStart";
            m_oNumericUpDownStart.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelStart
            // 
            resources.ApplyResources(m_oLabelStart, "labelNumberingStart");
            m_oLabelStart.Name = "labelNumberingStart";
            // 
            // textBoxPrefix
            // 
            resources.ApplyResources(m_oTextBoxPrefix, "textBoxPrefix");
            m_oTextBoxPrefix.Name = "textBoxPrefix";
            // 
            // labelPrefix
            // 
            resources.ApplyResources(m_oLabelPrefix, "labelNumberingPrefix");
            m_oLabelPrefix.Name = "labelNumberingPrefix";
            // 
            // comboBoxStyle
            // 
            m_oComboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_oComboBoxStyle.FormattingEnabled = true;
            m_oComboBoxStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxStyle.Items"),
            resources.GetString("comboBoxStyle.Items1"),
            resources.GetString("comboBoxStyle.Items2"),
            resources.GetString("comboBoxStyle.Items3"),
            resources.GetString("comboBoxStyle.Items4"),
            resources.GetString("comboBoxStyle.Items5")});
            resources.ApplyResources(m_oComboBoxStyle, "comboBoxStyle");
            m_oComboBoxStyle.Name = "comboBoxStyle";
            // 
            // labelStyle
            // 
            resources.ApplyResources(m_oLabelStyle, "labelNumberingStyle");
            m_oLabelStyle.Name = "labelNumberingStyle";
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(groupBoxPageRange, "groupBoxPageRange");
            groupBoxPageRange.Name = "groupBoxPageRange";
            groupBoxPageRange.TabStop = false;
            // 
            // m_oButtonClear
            // 
            m_oButtonClear.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(m_oButtonClear, "buttonClear");
            m_oButtonClear.Name = "buttonClear";
            components2.SetToolTip(m_oButtonClear, resources.GetString("buttonClear.ToolTip"));
            m_oButtonClear.UseVisualStyleBackColor = true;
            m_oButtonClear.Click += new System.EventHandler(m_oButtonClear_Click);
            // 
            // DialogPageNumbering
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(m_oGroupBoxNumbering);
            Controls.Add(m_oButtonClear);
            Controls.Add(groupBoxPageRange);
            Name = "DialogPageNumbering";
            Controls.SetChildIndex(groupBoxPageRange, 0);
            Controls.SetChildIndex(textBoxEndPage, 0);
            Controls.SetChildIndex(labelPagesOf, 0);
            Controls.SetChildIndex(labelPageTo, 0);
            Controls.SetChildIndex(m_oButtonClear, 0);
            Controls.SetChildIndex(textBoxStartPage, 0);
            Controls.SetChildIndex(radioButtonPages, 0);
            Controls.SetChildIndex(radioButtonCurrentView, 0);
            Controls.SetChildIndex(radioButtonAllPages2, 0);
            Controls.SetChildIndex(radioButtonCurrentPage, 0);
            Controls.SetChildIndex(m_oGroupBoxNumbering, 0);
            Controls.SetChildIndex(buttonOK, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            Controls.SetChildIndex(radioButtonSelectedPages, 0);
            m_oGroupBoxNumbering.ResumeLayout(false);
            m_oGroupBoxNumbering.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(m_oNumericUpDownStart)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
