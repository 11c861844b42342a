/*
 * Edits one custom column: its name, its type, and type-specific options kept in a string
 * dictionary that is shared with the caller and changed in place. Picking a type in the combo box
 * creates that type's option panel once, caches it, shows it and loads the dictionary into it,
 * while every other cached panel is hidden. On OK the name is checked, the visible panel writes
 * its options into the same dictionary, and the Name and Subtype keys are added. OnLoad records
 * the panel's starting X position before it selects the initial type, because the type-change
 * handler needs that position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.Markup.Column.Panels;
using DradeZa.Columns;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
    public class DialogCustomColumn2 : Dialog
    {
        public string ColumnName => nameTxtBox.Text;

        /// <summary>
        /// Reads the type from the selected combo item, so the combo box must have a selection
        /// before this is read.
        /// </summary>
        public BSIColumnItem.BSIColumnItemType ColumnType => (typeCmbBox.SelectedItem as DialogManageColumns.BSIColumnItemTypeItem).Type;

        public Dictionary<string, string> Data => data;

        /// <summary>
        /// Same instance the caller passed in and gets back through Data, so every write below is
        /// visible to the caller even if the dialog is cancelled after a panel saved.
        /// </summary>
        private Dictionary<string, string> data;

        /// <summary>
        /// One panel per column type, created the first time that type is picked and reused after
        /// that.
        /// </summary>
        private Dictionary<BSIColumnItem.BSIColumnItemType, AColumnPanel> typeToPanel;

        private List<string> formulaColumns;

        /// <summary>
        /// Stays null until the first type selection, which OnLoad triggers; onOkClicked calls
        /// SaveData on it without a null check.
        /// </summary>
        private AColumnPanel currentPanel;

        private BSIColumnItem.BSIColumnItemType initialType;

        /// <summary>
        /// Left offset of the panel host as laid out in the designer, captured in OnLoad and used
        /// for panels that keep their margin.
        /// </summary>
        private int panelPosition;

        public DialogCustomColumn2(string pText, BSIColumnItem.BSIColumnItemType pType, Dictionary<string, string> pData, 
            List<string> pFormulaColumns)
        {
            InitializeComponent();

            initialType = pType;
            nameTxtBox.Text = pText;
            data = pData;
            formulaColumns = pFormulaColumns;
            typeToPanel = new Dictionary<BSIColumnItem.BSIColumnItemType, AColumnPanel>();
            currentPanel = null;
            panelPosition = 0;
            // Filling the items selects nothing, so onTypeChanged does not run until OnLoad sets
            // SelectedItem.
            typeCmbBox.Items.AddRange(DialogManageColumns.columnList.ToArray());
        }

        /// <summary>
        /// Setting DialogResult to None inside the click handler cancels the close that the OK
        /// button would otherwise cause, so each failed check leaves the dialog open with its input
        /// intact.
        /// </summary>
        private void onOkClicked(object pSender, EventArgs pArgs)
        {
            if (string.IsNullOrEmpty(nameTxtBox.Text))
            {
                DialogResult = DialogResult.None;
                Redline.Core.DoErrorMessage(Properties.Resources.ErrStrColumnNameIsRequired);

                return;
            }

            if (!nameIsLegitimate(nameTxtBox.Text))
            {
                DialogResult = DialogResult.None;
                Redline.Core.DoErrorMessage(Properties.Resources.ErrStrTheChosenNameContainsInvalidCharacters);
                return;
            }

            // The name checks run first, so a rejected name never reaches the panel; a panel
            // returning false is expected to have shown its own message.
            if (currentPanel.SaveData(data) == false)
            {
                DialogResult = DialogResult.None;
                return;
            }

            // Name and Subtype are written only after every check has passed.
            data["Name"] = nameTxtBox.Text;

            // Subtype is the type's name as text; a type outside these six cases gets no Subtype
            // entry.
            switch (ColumnType)
            {
                case BSIColumnItem.BSIColumnItemType.Checkmark:
                    data["Subtype"] = "Checkmark";
                    break;

                case BSIColumnItem.BSIColumnItemType.Choice:
                    data["Subtype"] = "Choice";
                    break;

                case BSIColumnItem.BSIColumnItemType.Date:
                    data["Subtype"] = "Date";
                    break;

                case BSIColumnItem.BSIColumnItemType.Formula:
                    data["Subtype"] = "Formula";
                    break;

                case BSIColumnItem.BSIColumnItemType.Number:
                    data["Subtype"] = "Number";
                    break;

                case BSIColumnItem.BSIColumnItemType.Text:
                    data["Subtype"] = "Text";
                    break;
            }
        }

        /// <summary>
        /// Accepts letters and digits (Unicode ones included, e.g. "é") plus the listed
        /// punctuation; "Cost (USD)" passes, while "a/b" fails at '/'. An empty string returns
        /// true, which is why onOkClicked checks for empty text first.
        /// </summary>
        private bool nameIsLegitimate(string pName)
        {
            foreach (char c in pName)
            {
                if (!(char.IsLetterOrDigit(c)
                    || c == ' '
                    || c == '-'
                    || c == '#'
                    || c == '\''
                    || c == '('
                    || c == ')'
                    || c == '['
                    || c == ']'
                    || c == '{'
                    || c == '}'
                    || c == '+'
                    || c == ','
                    || c == '.'
                    || c == ';'
                    || c == ':'
                    || c == '*'
                    || c == '|'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on every selection change, including the programmatic one in OnLoad.
        /// </summary>
        private void onTypeChanged(object pSender, EventArgs pArgs)
        {
            BSIColumnItem.BSIColumnItemType columnType = ColumnType;
            AColumnPanel panel = null;

            // A cached panel still gets LoadData below, so each switch refreshes the panel from
            // the dictionary as it stands.
            if (typeToPanel.TryGetValue(columnType, out panel))
            {
                currentPanel = panel;
            }
            else
            {
                switch (columnType)
                {
                    case BSIColumnItem.BSIColumnItemType.Checkmark:
                        currentPanel = new ColumnPanelCheckmark();
                        break;

                    case BSIColumnItem.BSIColumnItemType.Choice:
                        currentPanel = new ColumnPanelChoice();
                        break;

                    case BSIColumnItem.BSIColumnItemType.Date:
                        currentPanel = new ColumnPanelDate();
                        break;

                    case BSIColumnItem.BSIColumnItemType.Formula:
                        // Only the formula panel needs to know the formula columns that can be
                        // referenced.
                        currentPanel = new ColumnPanelFormula(formulaColumns);
                        break;

                    case BSIColumnItem.BSIColumnItemType.Number:
                        currentPanel = new ColumnPanelNumber();
                        break;

                    case BSIColumnItem.BSIColumnItemType.Text:
                        currentPanel = new ColumnPanelText();
                        break;
                }

                // The new panel fills the host panel and is added to the cache and to the host
                // exactly once.
                currentPanel.Dock = DockStyle.Fill;
                typeToPanel.Add(columnType, currentPanel);
                panelType.Controls.Add(currentPanel);
            }

            // With panelPosition 12 and a 300-pixel group box, a margin-keeping panel gets x = 12
            // and width 300 - 24 = 276; a panel with a left margin of 3 that skips it gets x = 3
            // and width 294.
            int finalPanelPosition = currentPanel.IncludeMargin ? panelPosition : currentPanel.Margin.Left;
            int x = finalPanelPosition;
            int y = panelType.Location.Y;
            panelType.Width = groupBoxOptions.Width - (finalPanelPosition * 2);
            panelType.Location = new Point(x, y);
            
            currentPanel.Visible = true;
            currentPanel.LoadData(data);

            // The current panel is shown before the others are hidden, so only one cached panel is
            // visible after a switch.
            foreach (AColumnPanel tmpPanel in typeToPanel.Values)
            {
                if (tmpPanel != currentPanel)
                    tmpPanel.Visible = false;
            }
        }

        protected override void OnLoad(EventArgs pArgs)
        {
            base.OnLoad(pArgs);

            // Captured before the type is selected below, because onTypeChanged moves the host
            // panel and depends on this original X.
            panelPosition = panelType.Location.X;

            // A 10 ms timer defers focusing the name box until after the form has loaded; onLoaded
            // stops it on its first tick.
            Timer tmpTimer = new Timer();
            tmpTimer.Interval = 10;
            tmpTimer.Tick += onLoaded;
            tmpTimer.Start();

            // Setting SelectedItem raises SelectedIndexChanged, which builds and shows the panel
            // for the initial type.
            typeCmbBox.SelectedItem = DialogManageColumns.ColumntypeToItemType(initialType);
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(pDisposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCustomColumn2));
            this.labelName = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.nameTxtBox = new System.Windows.Forms.TextBox();
            this.typeCmbBox = new System.Windows.Forms.ComboBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.panelType = new System.Windows.Forms.Panel();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.onOkClicked);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // nameTxtBox
            // 
            resources.ApplyResources(this.nameTxtBox, "textBoxName");
            this.nameTxtBox.Name = "textBoxName";
            // 
            // typeCmbBox
            // 
            resources.ApplyResources(this.typeCmbBox, "comboBoxType");
            this.typeCmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeCmbBox.FormattingEnabled = true;
            this.typeCmbBox.Name = "comboBoxType";
            this.typeCmbBox.SelectedIndexChanged += new System.EventHandler(this.onTypeChanged);
            // 
            // groupBoxOptions
            // 
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Controls.Add(this.panelType);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // panelType
            // 
            resources.ApplyResources(this.panelType, "panelType");
            this.panelType.Name = "panelType";
            // 
            // DialogCustomColumn2
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.nameTxtBox);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.typeCmbBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogCustomColumn2";
            this.Controls.SetChildIndex(this.typeCmbBox, 0);
            this.Controls.SetChildIndex(this.labelType, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.nameTxtBox, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.TextBox nameTxtBox;
        private System.Windows.Forms.ComboBox typeCmbBox;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.Panel panelType;

        /// <summary>
        /// Stops the timer on its first tick so the focus is set only once.
        /// </summary>
        private void onLoaded(object pSender, EventArgs pE)
        {
            (pSender as Timer).Stop();
            nameTxtBox.Focus();
        }
    }
}
