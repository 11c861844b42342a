/*
 * Edits spell-check preferences: an enable flag, an upper-case-words flag, the underline color
 * held as the color button's BackColor, the chosen dictionary, and a custom word list for each
 * dictionary. LoadSettings copies values out of PreferenceKeg and fills the dictionary combo from
 * the host's SpellingTools, so SetRedline must have run first. The list view shows one
 * dictionary's words at a time. On each switch, the list being left is cached in m_custom_words
 * under its dictionary name, and the new dictionary's list is read from that cache or from
 * PreferenceKeg. SaveSettings writes the flags, the color, the chosen dictionary and every cached
 * list back to PreferenceKeg.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    using DradeZa.Actions;
    using DradeZa.Util;
    using Mirilix.Redline.Support.SpellCheck;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Redline.DropDown;
    using Mirilix.Redline.Properties;
    using System.ComponentModel;

    public class PreferencePanelSpelling : APreferencePanel
    {
        /// <summary>
        /// Edited word lists keyed by dictionary Name. A dictionary gets an entry only once its
        /// list has been cached, so dictionaries never shown on this page keep their stored words
        /// when settings are saved.
        /// </summary>
        private Dictionary<string, string[]> m_custom_words;
        /// <summary>
        /// The dictionary whose words the list view currently shows. It is null until the first
        /// combo selection, so the first CacheCustomWords call stores nothing.
        /// </summary>
        private SpellDictionary m_selected_dictionary;
        private IContainer components;
        private GroupBox groupBoxSpelling;
        private GroupBox groupBoxDictionaries;
        private Label labelSpellCheckColor;
        private Button buttonSpellCheckColor;
        private CheckBox checkBoxEnableSpellCheck;
        private Button buttonImport;
        private Button buttonDelete;
        private Button buttonModify;
        private Button buttonAdd;
        private Label labelCustomWords;
        private Label labelDictionaryCurrent;
        private ListView listViewCustomWords;
        private ColumnHeader columnHeaderCustomWords;
        private ComboBox comboBoxDictionaries;
        private CheckBox checkBoxCheckSpellingOfUpperCaseWords;

        public PreferencePanelSpelling()
        {
            InitializeComponent();
            // Attaches the color drop-down to the color button. LoadSettings and SaveSettings pass
            // the color in and out through that button's BackColor.
            ColorDropDown.AttachButton(this.buttonSpellCheckColor, false, true, false, null);
            m_custom_words = new Dictionary<string, string[]>();
            m_selected_dictionary = null;
        }

        #region Overrides
        public override string Category
        {
            get
            {
                return Resources.STR_PREF_SPELLING;
            }
        }

        private void EnableDisableCheckBoxChecked()
        {
            // The color label and button follow the enable checkbox, so the color can't be changed
            // while spell checking is off. Modify and Delete need a selected word, and MultiSelect
            // is off, so there is at most one.
            this.labelSpellCheckColor.Enabled = this.buttonSpellCheckColor.Enabled = this.checkBoxEnableSpellCheck.Checked;
            bool selected = this.listViewCustomWords.SelectedItems != null && this.listViewCustomWords.SelectedItems.Count > 0;
            this.buttonModify.Enabled = selected;
            this.buttonDelete.Enabled = selected;
        }

        internal override void LoadSettings()
        {
            this.checkBoxEnableSpellCheck.Checked = PreferenceKeg.SpellingEnableSpellCheck;
            this.checkBoxCheckSpellingOfUpperCaseWords.Checked = PreferenceKeg.SpellingCheckUppercase;
            this.buttonSpellCheckColor.BackColor = Color.FromArgb(
                PreferenceKeg.SpellingSpellCheckColor);
            foreach (SpellDictionary dict in m_oRedline.SpellingTools)
            {
                comboBoxDictionaries.Items.Add(dict);
            }
            // When this changes the selection, SelectedIndexChanged fires and loads that
            // dictionary's custom words into the list view.
            comboBoxDictionaries.SelectedItem = m_oRedline.SpellingTools.Dictionary;
            // Runs after the checkbox and selection are set, so the enabled states match the
            // loaded values even when CheckedChanged did not fire because the value was unchanged.
            EnableDisableCheckBoxChecked();
        }

        internal override void SaveSettings()
        {
            PreferenceKeg.SpellingEnableSpellCheck = this.checkBoxEnableSpellCheck.Checked;
            PreferenceKeg.SpellingCheckUppercase = this.checkBoxCheckSpellingOfUpperCaseWords.Checked;
            PreferenceKeg.SpellingSpellCheckColor = this.buttonSpellCheckColor.BackColor.ToArgb();

            // The cast yields null when nothing is selected, and the stored dictionary name is
            // then left as it was.
            SpellDictionary dict = comboBoxDictionaries.SelectedItem as SpellDictionary;
            if (dict != null)
            {
                PreferenceKeg.SpellingDictionary = dict.Name;
            }
            // Caches the list shown now, so edits to the current dictionary are included in the
            // loop below; the current list has not been through a combo switch.
            CacheCustomWords();

            foreach (string key in m_custom_words.Keys)
            {
                PreferenceKeg.SetSpellingCustomWords(key, m_custom_words[key]);
            }
            // Called only after PreferenceKeg already holds the new dictionary name and word
            // lists.
            m_oRedline.SpellingTools.Unload();
        }

        /// <summary>
        /// Copies the list view text into a new array under the selected dictionary's name,
        /// replacing any earlier entry. The list view sorts ascending, so words are stored in
        /// sorted order, not entry order. An empty list stores an empty array rather than null.
        /// </summary>
        private void CacheCustomWords()
        {
            string[] words = null;
            if (m_selected_dictionary != null)
            {
                words = new string[listViewCustomWords.Items.Count];
                for (int word_index = 0; word_index < listViewCustomWords.Items.Count; word_index++)
                {
                    words[word_index] = listViewCustomWords.Items[word_index].Text;
                }
                m_custom_words[m_selected_dictionary.Name] = words;
            }
        }
        #endregion

        #region Event Handlers
        private void PreferencePanelSpelling_Load(object sender, EventArgs e)
        {
            // Lays out Add, Modify and Delete as a vertical column beside the word list; Import is
            // not part of this set.
            FormsUtil.LayoutVerticalButtons(this.listViewCustomWords,
                false, false, new Button[] {
                    buttonAdd,
                    buttonModify,
                    buttonDelete});
        }

        private void checkBoxEnableSpellCheck_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableCheckBoxChecked();
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Resources.STR_DICTIONARY_FILTER;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // A null result means no dictionary came from the import, and the combo is left
                // unchanged.
                SpellDictionary new_dict = m_oRedline.SpellingTools.ImportDictionary(openFileDialog.FileName);
                if (new_dict == null)
                {
                    return;
                }
                comboBoxDictionaries.Items.Add(new_dict);
                // Selecting the new dictionary raises SelectedIndexChanged, which caches the
                // previous list and shows the new dictionary's words.
                comboBoxDictionaries.SelectedItem = new_dict;
            }
        }

        private void comboBoxDictionaries_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Must run before m_selected_dictionary is reassigned below, so the words still shown
            // are saved under the dictionary being left. Example: with A selected and "foo" added,
            // switching to B stores A -> ["foo"] and then loads B. Switching back reads A from the
            // cache rather than from PreferenceKeg, so "foo" is still listed.
            CacheCustomWords();

            SpellDictionary dictionary = comboBoxDictionaries.SelectedItem as SpellDictionary;
            listViewCustomWords.Items.Clear();
            // Words already edited on this page come from the cache; null means no custom words
            // are stored for this dictionary.
            string[] words = m_custom_words.ContainsKey(dictionary.Name) ? m_custom_words[dictionary.Name] : PreferenceKeg.GetSpellingCustomWords(dictionary.Name);
            if (words != null)
            {
                foreach (string word in words)
                {
                    listViewCustomWords.Items.Add(word);
                }
            }
            m_selected_dictionary = dictionary;
        }

        private void listViewCustomWords_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableDisableCheckBoxChecked();
        }

        private void listViewCustomWords_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a word opens the same edit dialog as the Modify button.
            buttonModify_Click(sender, e);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            DialogInputBox f = new DialogInputBox(m_oRedline, Resources.STR_DICT_ADD_WORD, "",
                Resources.STR_DICT_CUSTOM_WORD + " " + Resources.STR_DICT_MESSAGE_INPUT);
            f.Image = Dialog.DialogBoxImageEnu.Message;
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                string word = f.Value;
                // Only the space character is rejected; other whitespace passes this check.
                if (word.Contains(" "))
                {
                    // Word cannot contain spaces, 
                    m_oRedline.DoErrorMessage(Resources.STR_DICT_WORD_CONTAINS_SPACE);
                    return;
                }
                // The duplicate test is an exact, case-sensitive string comparison, so "Foo" and
                // "foo" can both be added.
                foreach (ListViewItem item in listViewCustomWords.Items)
                {
                    if (item.Text == word)
                    {
                        m_oRedline.DoErrorMessage(string.Format(Resources.STR_DICT_WORD_ALREADY_EXISTS, word));
                        return;
                    }
                }
                listViewCustomWords.Items.Add(word);
            }
        }

        private void buttonModify_Click(object sender, EventArgs e)
        {
            if (listViewCustomWords.SelectedItems != null &&
                listViewCustomWords.SelectedItems.Count > 0)
            {
                ListViewItem item = listViewCustomWords.SelectedItems[0];

                DialogInputBox f = new DialogInputBox(m_oRedline, Resources.STR_DICT_MODIFY_WORD, "",
                    Resources.STR_DICT_CUSTOM_WORD + " " + Resources.STR_DICT_MESSAGE_INPUT);
                f.Image = Dialog.DialogBoxImageEnu.Message;
                // Pre-fills the dialog with the word being edited.
                f.Value = item.Text;
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    string word = f.Value;
                    if (word.Contains(" "))
                    {
                        // Word cannot contain spaces, 
                        m_oRedline.DoErrorMessage(Resources.STR_DICT_WORD_CONTAINS_SPACE);
                        return;
                    }
                    foreach (ListViewItem current_item in listViewCustomWords.Items)
                    {
                        // The edited item itself is skipped, so confirming without a change is
                        // accepted rather than reported as a duplicate.
                        if (current_item != item && current_item.Text == word)
                        {
                            m_oRedline.DoErrorMessage(string.Format(Resources.STR_DICT_WORD_ALREADY_EXISTS, word));
                            return;
                        }
                    }
                    item.Text = word;
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listViewCustomWords.SelectedItems != null &&
                listViewCustomWords.SelectedItems.Count > 0)
            {
                ListViewItem item = listViewCustomWords.SelectedItems[0];
                // Only the list view changes here; PreferenceKeg sees the removal when this list
                // is cached and saved.
                listViewCustomWords.Items.Remove(item);
            }
        }
        #endregion

        #region Windows Designer Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSpelling));
            this.groupBoxSpelling = new System.Windows.Forms.GroupBox();
            this.checkBoxCheckSpellingOfUpperCaseWords = new System.Windows.Forms.CheckBox();
            this.labelSpellCheckColor = new System.Windows.Forms.Label();
            this.buttonSpellCheckColor = new System.Windows.Forms.Button();
            this.checkBoxEnableSpellCheck = new System.Windows.Forms.CheckBox();
            this.groupBoxDictionaries = new System.Windows.Forms.GroupBox();
            this.listViewCustomWords = new System.Windows.Forms.ListView();
            this.columnHeaderCustomWords = new System.Windows.Forms.ColumnHeader();
            this.comboBoxDictionaries = new System.Windows.Forms.ComboBox();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelCustomWords = new System.Windows.Forms.Label();
            this.labelDictionaryCurrent = new System.Windows.Forms.Label();
            this.groupBoxSpelling.SuspendLayout();
            this.groupBoxDictionaries.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSpelling
            // 
            this.groupBoxSpelling.Controls.Add(this.checkBoxCheckSpellingOfUpperCaseWords);
            this.groupBoxSpelling.Controls.Add(this.labelSpellCheckColor);
            this.groupBoxSpelling.Controls.Add(this.buttonSpellCheckColor);
            this.groupBoxSpelling.Controls.Add(this.checkBoxEnableSpellCheck);
            resources.ApplyResources(this.groupBoxSpelling, "groupBoxSpelling");
            this.groupBoxSpelling.Name = "groupBoxSpelling";
            this.groupBoxSpelling.TabStop = false;
            // 
            // checkBoxCheckSpellingOfUpperCaseWords
            // 
            resources.ApplyResources(this.checkBoxCheckSpellingOfUpperCaseWords, "checkBoxCheckSpellingOfUpperCaseWords");
            this.checkBoxCheckSpellingOfUpperCaseWords.Name = "checkBoxCheckSpellingOfUpperCaseWords";
            this.checkBoxCheckSpellingOfUpperCaseWords.UseVisualStyleBackColor = true;
            // 
            // labelSpellCheckColor
            // 
            resources.ApplyResources(this.labelSpellCheckColor, "labelSpellCheckColor");
            this.labelSpellCheckColor.Name = "labelSpellCheckColor";
            // 
            // buttonSpellCheckColor
            // 
            resources.ApplyResources(this.buttonSpellCheckColor, "buttonSpellCheckColor");
            this.buttonSpellCheckColor.Name = "buttonSpellCheckColor";
            this.buttonSpellCheckColor.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableSpellCheck
            // 
            resources.ApplyResources(this.checkBoxEnableSpellCheck, "checkBoxEnableSpellCheck");
            this.checkBoxEnableSpellCheck.Name = "checkBoxEnableSpellCheck";
            this.checkBoxEnableSpellCheck.UseVisualStyleBackColor = true;
            this.checkBoxEnableSpellCheck.CheckedChanged += new System.EventHandler(this.checkBoxEnableSpellCheck_CheckedChanged);
            // 
            // groupBoxDictionaries
            // 
            this.groupBoxDictionaries.Controls.Add(this.listViewCustomWords);
            this.groupBoxDictionaries.Controls.Add(this.comboBoxDictionaries);
            this.groupBoxDictionaries.Controls.Add(this.buttonImport);
            this.groupBoxDictionaries.Controls.Add(this.buttonDelete);
            this.groupBoxDictionaries.Controls.Add(this.buttonModify);
            this.groupBoxDictionaries.Controls.Add(this.buttonAdd);
            this.groupBoxDictionaries.Controls.Add(this.labelCustomWords);
            this.groupBoxDictionaries.Controls.Add(this.labelDictionaryCurrent);
            resources.ApplyResources(this.groupBoxDictionaries, "groupBoxDictionaries");
            this.groupBoxDictionaries.Name = "groupBoxDictionaries";
            this.groupBoxDictionaries.TabStop = false;
            // 
            // listViewCustomWords
            // 
            resources.ApplyResources(this.listViewCustomWords, "listViewCustomWords");
            this.listViewCustomWords.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCustomWords});
            this.listViewCustomWords.FullRowSelect = true;
            this.listViewCustomWords.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewCustomWords.HideSelection = false;
            this.listViewCustomWords.MultiSelect = false;
            this.listViewCustomWords.Name = "listViewCustomWords";
            this.listViewCustomWords.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewCustomWords.UseCompatibleStateImageBehavior = false;
            this.listViewCustomWords.View = System.Windows.Forms.View.Details;
            this.listViewCustomWords.SelectedIndexChanged += new System.EventHandler(this.listViewCustomWords_SelectedIndexChanged);
            this.listViewCustomWords.DoubleClick += new System.EventHandler(this.listViewCustomWords_DoubleClick);
            // 
            // columnHeaderCustomWords
            // 
            resources.ApplyResources(this.columnHeaderCustomWords, "columnHeaderCustomWords");
            // 
            // comboBoxDictionaries
            // 
            this.comboBoxDictionaries.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDictionaries.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDictionaries, "comboBoxDictionaries");
            this.comboBoxDictionaries.Name = "comboBoxDictionaries";
            this.comboBoxDictionaries.Sorted = true;
            this.comboBoxDictionaries.SelectedIndexChanged += new System.EventHandler(this.comboBoxDictionaries_SelectedIndexChanged);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = global::Mirilix.Redline.Properties.Resources.DELETE_HS;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Image = global::Mirilix.Redline.Properties.Resources.TypeProperties_16x;
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Image = global::Mirilix.Redline.Properties.Resources.STDMENU_OPEN_IL;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // labelCustomWords
            // 
            resources.ApplyResources(this.labelCustomWords, "labelCustomWords");
            this.labelCustomWords.Name = "labelCustomWords";
            // 
            // labelDictionaryCurrent
            // 
            resources.ApplyResources(this.labelDictionaryCurrent, "labelDictionaryCurrent");
            this.labelDictionaryCurrent.Name = "labelDictionaryCurrent";
            // 
            // PreferencePanelSpelling
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxDictionaries);
            this.Controls.Add(this.groupBoxSpelling);
            this.Name = "PreferencePanelSpelling";
            this.Load += new System.EventHandler(this.PreferencePanelSpelling_Load);
            this.groupBoxSpelling.ResumeLayout(false);
            this.groupBoxSpelling.PerformLayout();
            this.groupBoxDictionaries.ResumeLayout(false);
            this.groupBoxDictionaries.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
