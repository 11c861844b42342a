/*
 * Lets the user pick one value from a drop-down list. In lookup mode a sorted map of integer IDs
 * to display strings backs the list, and SelectedChoiceID maps the chosen text back to its ID.
 * Choices are filled by SetChoices or SetLookupChoices before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.DMSDialogs {
    public class DialogSharePointDocPropsComboChoice : Dialog {
        private SortedDictionary<int, string> _dictionary;

        private bool _isLookup;
        private IContainer components;
        private ComboBox comboBoxChoices;
        private Label labelName;

        public DialogSharePointDocPropsComboChoice() {
            InitializeComponent();
        }

        public DialogSharePointDocPropsComboChoice(string pCaption, string pName, bool pLookup) {
            InitializeComponent();
            Text = pCaption;
            labelName.Text = pName;
            _isLookup = pLookup;
            if (pLookup) {
                _dictionary = new SortedDictionary<int, string>();
            }
        }

        public string SelectedChoice {
            get {
                string blankString = string.Format("({0})", Properties.Resources.StrNone);
                // In lookup mode, a "(None)" entry at index 0, built from StrNone, is reported as
                // an empty string rather than as its display text.
                if (_isLookup && (comboBoxChoices.SelectedIndex == 0) && (comboBoxChoices.Text == blankString)) {
                    return "";
                }
                return comboBoxChoices.Text;
            }
            set {
                try {
                    // Values not in the list are ignored and leave the selection unchanged.
                    if (comboBoxChoices.Items.Contains(value)) {
                        comboBoxChoices.SelectedIndex = comboBoxChoices.Items.IndexOf(value);
                    }
                }
                catch {
                }
            }
        }

        public string SelectedChoiceID {
            get {
                // Returns the first key, in ascending order, whose text matches the selection, or
                // "" if none matches.
                foreach (int key in _dictionary.Keys) {
                    if (_dictionary[key] == comboBoxChoices.Text) {
                        return key.ToString();
                    }
                }
                return "";
            }
        }

        public void SetChoices(List<string> pChoices) {
            comboBoxChoices.Items.Clear();
            foreach (string sChoice in pChoices) {
                comboBoxChoices.Items.Add(sChoice);
            }
        }

        /// <summary>
        /// Items appear in ascending key order. For example, {3:"B", 1:"A"} gives the rows "A" then
        /// "B", and choosing "B" yields the ID "3".
        /// </summary>
        public void SetLookupChoices(SortedDictionary<int, string> pChoices) {
            _dictionary = pChoices;
            comboBoxChoices.Items.Clear();
            foreach (int iChoice in pChoices.Keys) {
                comboBoxChoices.Items.Add(pChoices[iChoice]);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSharePointDocPropsComboChoice));
            comboBoxChoices = new ComboBox();
            labelName = new Label();
            SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            // 
            // comboBoxChoices
            // 
            comboBoxChoices.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxChoices.FormattingEnabled = true;
            resources.ApplyResources(comboBoxChoices, "comboBoxChoices");
            comboBoxChoices.Name = "comboBoxChoices";
            // 
            // labelName
            // 
            resources.ApplyResources(labelName, "labelName");
            labelName.Name = "labelName";
            // 
            // dialogSharePointDocPropsComboChoice
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(comboBoxChoices);
            Controls.Add(labelName);
            Name = "DialogSharePointDocPropsComboChoice";
            Controls.SetChildIndex(labelName, 0);
            Controls.SetChildIndex(comboBoxChoices, 0);
            Controls.SetChildIndex(buttonOK, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
