/*
 * Edits a date column's settings: a display format picked from a fixed list, and a default style
 * of None, Current or Custom, with a date picker for the Custom case. LoadData reads the "Format",
 * "DefaultStyle" and "DefaultValue" keys, selects the matching list and combo entries, and then
 * enables the picker only for Custom. SaveData writes the same keys back and drops "DefaultValue"
 * unless the style is Custom. The constructor must fill the combo before LoadData runs, because
 * LoadData picks its selection from those items.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
    /// <summary>
    /// The <see cref="AColumnPanel"/> associated with the
    /// <see cref="DradeZa.Columns.BSIColumnItemDate"/> layout types.
    /// </summary>
    public class ColumnPanelDate : AColumnPanel
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ColumnPanelDate()
        {
            InitializeComponent();

            // LoadData can only select one of these three items, and SyncUIToDefaultStyle and
            // SaveData cast the combo's selection back to DefaultStyleItem to read its style.
            comboBoxDefaultStyle.Items.Add(new DefaultStyleItem(DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.None));
            comboBoxDefaultStyle.Items.Add(new DefaultStyleItem(DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Current));
            comboBoxDefaultStyle.Items.Add(new DefaultStyleItem(DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom));
        }

        /// <summary>
        /// Helper that syncs the UI's availability to the currently selected DefaultStyle.
        /// </summary>
        private void SyncUIToDefaultStyle()
        {
            // Needs a selected item; it runs after LoadData has chosen one, and again whenever the
            // combo's selection changes.
            var lStyle = (comboBoxDefaultStyle.SelectedItem as DefaultStyleItem).Style;
            // The chained assignment gives the label and the picker the same state: both are
            // enabled only for Custom and disabled for None and Current.
            labelCustom.Enabled = dateTimePicker.Enabled = (lStyle == DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom);
        }

        /// <summary>
        /// Required <see cref="AColumnPanel"/> override.
        /// </summary>
        /// <param name="pData">dictionary to load data from</param>
        public override void LoadData(Dictionary<string, string> pData)
        {
            //format
            string lFormat = "MM/dd/yy";
            // A stored format is used only if it matches one of the list's entries exactly; a
            // missing or unlisted value falls back to "MM/dd/yy".
            string lStoredFormat;
            if (pData.TryGetValue("Format", out lStoredFormat))
            {
                if (listBoxFormat.Items.Contains(lStoredFormat))
                {
                    lFormat = lStoredFormat;
                }
            }
            // Changing SelectedItem raises the list's SelectedIndexChanged, so formatTextChanged
            // copies the chosen format into the picker.
            listBoxFormat.SelectedItem = lFormat;

            //default style
            var lDefaultStyle = DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.None;
            string lDefaultStyleString;
            if (pData.TryGetValue("DefaultStyle", out lDefaultStyleString))
            {
                // A missing key leaves the style at None; otherwise the text is converted by
                // ParseDefaultStyle, which reads back the enum name SaveData writes.
                lDefaultStyle = DradeZa.Columns.BSIColumnItemDate.ParseDefaultStyle(lDefaultStyleString);
            }

            // Items are matched by their Style value, not by their display text, so localized
            // strings don't affect the match.
            foreach (DefaultStyleItem lItem in comboBoxDefaultStyle.Items)
            {
                if (lItem.Style == lDefaultStyle)
                {
                    comboBoxDefaultStyle.SelectedItem = lItem;
                    break;
                }
            }

            //custom default value
            if (lDefaultStyle == DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom)
            {
                // The stored date is read only for Custom; for other styles the picker keeps
                // whatever value it already had.
                string lCustomDefaultString;
                if (pData.TryGetValue("DefaultValue", out lCustomDefaultString))
                {
                    dateTimePicker.Value = DradeZa.Columns.BSIColumnItemDate.DecodeDate(lCustomDefaultString);
                }
            }

            // Called explicitly because setting SelectedItem to the item already selected raises
            // no change event, and the enable state must still match the loaded style.
            SyncUIToDefaultStyle();
        }

        /// <summary>
        /// Override saves data to the passed dictionary from the panel.
        /// </summary>
        /// <param name="pData">Data for the column to save.</param>
        /// <returns>True if the data was successfully saved.</returns>
        public override bool SaveData(Dictionary<string, string> pData)
        {
            //format
            pData["Format"] = listBoxFormat.SelectedItem.ToString();

            //default style
            var lDefaultStyle = (comboBoxDefaultStyle.SelectedItem as DefaultStyleItem).Style;
            // The enum name is stored, for example "Custom", which is the form ParseDefaultStyle
            // receives on the next load.
            pData["DefaultStyle"] = lDefaultStyle.ToString();

            //custom default value
            if (lDefaultStyle == DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom)
            {
                // EncodeDate is the counterpart of DecodeDate in LoadData, so a saved custom date
                // loads back into the picker.
                pData["DefaultValue"] = 

                    DradeZa.Columns.BSIColumnItemDate.EncodeDate(dateTimePicker.Value);
            }
            else
            {
                // Removing the key stops an old custom date from surviving after the style is
                // switched to None or Current.
                pData.Remove("DefaultValue");
            }

            // Nothing here is validated, so saving always reports success.
            return true;
        }

        /// <summary>
        /// Method called when the DefaultStyle selector index changes.
        /// </summary>
        /// <param name="pSender">The object representing the control.</param>
        /// <param name="pEvent">Event data.</param>
        private void defaultStyleChanged(object pSender, EventArgs pEvent)
        {
            SyncUIToDefaultStyle();
        }

        /// <summary>
        /// Method called when the Format text selector index changes.
        /// </summary>
        /// <param name="pSender">The object representing the control.</param>
        /// <param name="pEvent">Event data.</param>
        private void formatTextChanged(object pSender, EventArgs pEvent)
        {
            var lText = listBoxFormat.SelectedItem.ToString();

            // In .NET custom date formats, lowercase "mm" means minutes, so any listed format that
            // shows a time makes this true.
            var lUsesAmPm = lText.Contains("mm");
            dateTimePicker.CustomFormat = listBoxFormat.SelectedItem.ToString();
            // When true, the picker shows spin buttons instead of a drop-down calendar.
            dateTimePicker.ShowUpDown = lUsesAmPm;
        }

        #region clean up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region component designer code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelFormat;
        private System.Windows.Forms.ListBox listBoxFormat;
        private System.Windows.Forms.Label labelDefault;
        private System.Windows.Forms.ComboBox comboBoxDefaultStyle;
        private System.Windows.Forms.Label labelCustom;
        private System.Windows.Forms.DateTimePicker dateTimePicker;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelDate));
            this.labelFormat = new System.Windows.Forms.Label();
            this.listBoxFormat = new System.Windows.Forms.ListBox();
            this.labelDefault = new System.Windows.Forms.Label();
            this.comboBoxDefaultStyle = new System.Windows.Forms.ComboBox();
            this.labelCustom = new System.Windows.Forms.Label();
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            this.labelFormat.Name = "labelFormat";
            // 
            // listBoxFormat
            // 
            resources.ApplyResources(this.listBoxFormat, "listBoxFormat");
            this.listBoxFormat.FormattingEnabled = true;
            this.listBoxFormat.Items.AddRange(new object[] {
            resources.GetString("listBoxFormat.Items"),
            resources.GetString("listBoxFormat.Items1"),
            resources.GetString("listBoxFormat.Items2"),
            resources.GetString("listBoxFormat.Items3"),
            resources.GetString("listBoxFormat.Items4"),
            resources.GetString("listBoxFormat.Items5"),
            resources.GetString("listBoxFormat.Items6"),
            resources.GetString("listBoxFormat.Items7"),
            resources.GetString("listBoxFormat.Items8"),
            resources.GetString("listBoxFormat.Items9"),
            resources.GetString("listBoxFormat.Items10"),
            resources.GetString("listBoxFormat.Items11"),
            resources.GetString("listBoxFormat.Items12"),
            resources.GetString("listBoxFormat.Items13"),
            resources.GetString("listBoxFormat.Items14")});
            this.listBoxFormat.Name = "listBoxFormat";
            this.listBoxFormat.SelectedIndexChanged += new System.EventHandler(this.formatTextChanged);
            // 
            // labelDefault
            // 
            resources.ApplyResources(this.labelDefault, "labelDefault");
            this.labelDefault.Name = "labelDefault";
            // 
            // comboBoxDefaultStyle
            // 
            resources.ApplyResources(this.comboBoxDefaultStyle, "comboBoxDefaultStyle");
            this.comboBoxDefaultStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultStyle.FormattingEnabled = true;
            this.comboBoxDefaultStyle.Name = "comboBoxDefaultStyle";
            this.comboBoxDefaultStyle.SelectedIndexChanged += new System.EventHandler(this.defaultStyleChanged);
            // 
            // labelCustom
            // 
            resources.ApplyResources(this.labelCustom, "labelCustom");
            this.labelCustom.Name = "labelCustom";
            // 
            // dateTimePicker
            // 
            resources.ApplyResources(this.dateTimePicker, "dateTimePicker");
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker.Name = "dateTimePicker";
            // 
            // ColumnPanelDate
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dateTimePicker);
            this.Controls.Add(this.labelCustom);
            this.Controls.Add(this.comboBoxDefaultStyle);
            this.Controls.Add(this.labelDefault);
            this.Controls.Add(this.listBoxFormat);
            this.Controls.Add(this.labelFormat);
            this.Name = "ColumnPanelDate";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region component stuff

        /// <summary>
        /// Wraps a default style so the combo shows localized text through ToString, while code
        /// reads the enum through Style.
        /// </summary>
        private class DefaultStyleItem
        {
            private DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle _Style;

            public DefaultStyleItem(DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle pStyle)
            {
                _Style = pStyle;
            }

            public DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle Style
            {
                get
                {
                    return _Style;
                }
            }

            public override string ToString()
            {
                // Current and Custom get their own strings; every other value, None included, is
                // shown as StrNone.
                switch (_Style)
                {
                    case DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Current:
                        {
                            return Mirilix.Properties.Resources.StrCurrent;
                        }
                    case DradeZa.Columns.BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom:
                        {
                            return Mirilix.Properties.Resources.StrCustom;
                        }
                    default:
                        {
                            return Mirilix.Properties.Resources.StrNone;
                        }
                }
            }
        }

        #endregion
    }
}
