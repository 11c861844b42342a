/*
 * A preferences panel for spell checking. LoadSettings copies the stored flags, the highlight
 * color and the available dictionaries into the controls. The dictionary combo's change handler
 * swaps the custom-word list between dictionaries. Words edited for each dictionary are kept in
 * mCustomWordDictionaries, keyed by dictionary name, until SaveSettings writes every entry back.
 * syncDictionary must run before the shown dictionary changes, so the list on screen is always
 * stored under the name of the dictionary it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public class PreferencePanelSpelling : APreferencePanel
    {
        // state
        private Dictionary<string, String[]> mCustomWordDictionaries;
        /// <summary>
        /// The dictionary whose words the list view currently shows. It stays null until the combo
        /// first changes selection, so the first syncDictionary call stores nothing.
        /// </summary>
        private SpellDictionary mSelectedDictionary;

        public PreferencePanelSpelling()
            : base()
        {
            InitializeComponent();

            // The boolean and null arguments are passed to ColorDropDown.AttachButton as they
            // stand; the button's BackColor is the value that LoadSettings sets and SaveSettings
            // reads.
            ColorDropDown.AttachButton(this.mSpellCheckColorButton, false, true, false, null);

            mCustomWordDictionaries = new Dictionary<string, string[]>();
            mSelectedDictionary = null;
        }

        #region PreferencePanel Overrides

        public override String Category
        {
            get { return Properties.Resources.StrPreferencePanelSpelling; }
        }

        public override String Key
        {
            // A fixed identifier, unlike Category, which comes from localized resources.
            get { return "Spelling"; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps the controls consistent. The color label and button follow the enable checkbox,
        /// and Modify and Remove work only while a word is selected.
        /// </summary>
        private void updateControls()
        {
            this.mSpellCheckColorLabel.Enabled =
                this.mSpellCheckColorButton.Enabled = this.mCheckBoxEnableSpellCheck.Checked;

            bool hasSelection = this.mListViewCustomWords.SelectedItems != null && this.mListViewCustomWords.SelectedItems.Count > 0;
            this.mRemoveButton.Enabled = hasSelection;
            this.mModifyButton.Enabled = hasSelection;
        }

        #endregion

        #region Load/Save Support

        public override void LoadSettings()
        {
            this.mCheckBoxEnableSpellCheck.Checked = DradeZa.APreferences.Keg.SpellingEnableSpellCheck;
            this.mCheckSpellingUppercase.Checked = DradeZa.APreferences.Keg.SpellingCheckUppercase;
            // The color is stored as an ARGB integer, so the alpha channel round-trips through
            // ToArgb in SaveSettings.
            this.mSpellCheckColorButton.BackColor = Color.FromArgb(DradeZa.APreferences.Keg.SpellingSpellCheckColor);

            // Any exception while reading or listing dictionaries is ignored, so the checkbox and
            // color settings above still apply and updateControls still runs.
            try
            {
                SpellDictionary current = Redline.Core.SpellManager.Dictionary;
                foreach (SpellDictionary dictionary in Redline.Core.SpellManager)
                {
                    this.mDictionaryCombo.Items.Add(dictionary);
                }
                // Setting SelectedItem raises SelectedIndexChanged, which fills the word list for
                // the current dictionary. If current is not in the combo, nothing is selected and
                // the list stays empty.
                this.mDictionaryCombo.SelectedItem = current;
            }
            catch
            {
            }

            this.updateControls();
        }

        public override void SaveSettings()
        {
            DradeZa.APreferences.Keg.SpellingEnableSpellCheck = this.mCheckBoxEnableSpellCheck.Checked;
            DradeZa.APreferences.Keg.SpellingCheckUppercase = this.mCheckSpellingUppercase.Checked;
            DradeZa.APreferences.Keg.SpellingSpellCheckColor = this.mSpellCheckColorButton.BackColor.ToArgb();

            // If no dictionary is selected, the stored dictionary name is left unchanged.
            SpellDictionary selected = this.mDictionaryCombo.SelectedItem as SpellDictionary;
            if (selected != null) DradeZa.APreferences.Keg.SpellingDictionary = selected.Name;

            // Captures the words currently on screen. Without this step, edits to the dictionary
            // shown at save time would not reach the map and would be lost.
            this.syncDictionary();

            foreach (String key in this.mCustomWordDictionaries.Keys) DradeZa.APreferences.Keg.SetSpellingCustomWords(key, this.mCustomWordDictionaries[key]);

            // Runs last, after the dictionary name and all word lists have been stored.
            Redline.Core.SpellManager.Unload();
        }

        /// <summary>
        /// Copies the list view's texts, in display order, into a new array under the selected
        /// dictionary's name. Because the list sorts ascending, showing "foo" and "bar" stores
        /// ["bar", "foo"]. An empty list stores an empty array, not null, and this replaces any
        /// earlier entry.
        /// </summary>
        private void syncDictionary()
        {
            String[] words = null;

            if (this.mSelectedDictionary != null)
            {
                int count = this.mListViewCustomWords.Items.Count;
                words = new String[count];
                for (int i = 0; i < count; i++)
                {
                    words[i] = this.mListViewCustomWords.Items[i].Text;
                }

                this.mCustomWordDictionaries[this.mSelectedDictionary.Name] = words;
            }
        }
        #endregion

        #region EventHandlers

        private void resizeContent(object sender, EventArgs e)
        {
            // Runs on the panel's Load event and hands the list view and the three word buttons to
            // FormsUtil.LayoutVerticalButtons.
            FormsUtil.LayoutVerticalButtons(this.mListViewCustomWords, false, false, mAddButton, mModifyButton, mRemoveButton);
        }
        private void enableChecked(object sender, EventArgs e)
        {
            this.updateControls();
        }

        private void buttonImportClick(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = Properties.Resources.StrFilterDictionaryZip };
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // A null result leaves the combo unchanged. Otherwise the new dictionary is
                // selected, and the change handler stores the previous dictionary's words and
                // shows the saved words for the import.
                SpellDictionary importedDictionary = Redline.Core.SpellManager.ImportDictionary(dialog.FileName);
                if (importedDictionary == null) return;
                this.mDictionaryCombo.Items.Add(importedDictionary);
                this.mDictionaryCombo.SelectedItem = importedDictionary;
            }
        }

        private void comboBoxDictionariesSelectedIndexChanged(object sender, EventArgs e)
        {
            // The order matters: this runs while mSelectedDictionary still names the old
            // dictionary. If mSelectedDictionary were updated first, the old words would be stored
            // under the new name.
            this.syncDictionary();

            SpellDictionary dictionary = this.mDictionaryCombo.SelectedItem as SpellDictionary;

            this.mListViewCustomWords.Items.Clear();
            // Words already edited on this page are read from the map; a dictionary not shown yet
            // shows what was last saved for it.
            String[] words = this.mCustomWordDictionaries.ContainsKey(dictionary.Name) ? this.mCustomWordDictionaries[dictionary.Name] : DradeZa.APreferences.Keg.GetSpellingCustomWords(dictionary.Name);
            if (words != null)
            {
                foreach (String word in words)
                {
                    this.mListViewCustomWords.Items.Add(word);
                }
            }

            // Updated only after the list is filled, so the next sync stores these words under
            // this dictionary's name.
            this.mSelectedDictionary = dictionary;
        }

        private void listViewCustomWordsSelectedIndexChanged(object sender, EventArgs e)
        {
            this.updateControls();
        }
        /// <summary>
        /// Forwards to the double-click handler, which is also wired directly to the Modify button;
        /// both paths run the same edit logic.
        /// </summary>
        private void buttonModifyClick(object sender, EventArgs e)
        {
            listViewCustomWordsDoubleClick(sender, e);
        }

        private void buttonAddClick(object sender, EventArgs e)
        {
            // The input box starts empty; the Modify path uses the same dialog but fills in the
            // selected word.
            DialogInputBox inputBox = new DialogInputBox(Properties.Resources.StrNewCustomWord, "", Properties.Resources.StrWord + Properties.Resources.StrColon)
            {
                Image = Dialog.DialogBoxImageEnu.Message
            };

            if (inputBox.ShowDialog(this) == DialogResult.OK)
            {
                String word = inputBox.Value;
                // Words containing a space are rejected with an error, and the list is left
                // unchanged.
                if (word.Contains(" "))
                {
                    Redline.Core.DoErrorMessage(Properties.Resources.StrCustomWordsCannotContainSpace);

                    return;
                }

                // The duplicate check uses ordinal string equality, so it is case-sensitive:
                // "Word" and "word" can both be added.
                foreach (ListViewItem item in mListViewCustomWords.Items)
                {
                    if (item.Text == word)
                    {
                        Redline.Core.DoErrorMessage(String.Format(Properties.Resources.StrCustomWordAlreadyExists, word));
                        return;
                    }
                }
                this.mListViewCustomWords.Items.Add(word);
            }

        }
        /// <summary>
        /// Edits the first selected word, which is the only one possible because MultiSelect is
        /// off. It applies the same space and duplicate rules as Add.
        /// </summary>
        private void listViewCustomWordsDoubleClick(object sender, EventArgs e)
        {
            if (this.mListViewCustomWords.SelectedItems != null && this.mListViewCustomWords.SelectedItems.Count > 0)
            {
                ListViewItem item = this.mListViewCustomWords.SelectedItems[0];

                DialogInputBox inputBox = new DialogInputBox(Properties.Resources.StrModifyCustomWord, "", Properties.Resources.StrWord + Properties.Resources.StrColon)
                {
                    Image = Dialog.DialogBoxImageEnu.Message
                };

                inputBox.Value = item.Text;
                if (inputBox.ShowDialog(this) == DialogResult.OK)
                {
                    String word = inputBox.Value;
                    if (word.Contains(" "))
                    {
                        Redline.Core.DoErrorMessage(Properties.Resources.StrCustomWordsCannotContainSpace);
                        return;
                    }

                    foreach (ListViewItem newItem in mListViewCustomWords.Items)
                    {
                        // The edited item itself is skipped, so confirming the word unchanged is
                        // not reported as a duplicate.
                        if (newItem != item && newItem.Text == word)
                        {
                            Redline.Core.DoErrorMessage(String.Format(Properties.Resources.StrCustomWordAlreadyExists, word));
                            return;
                        }
                    }
                    item.Text = word;
                }
            }
        }

        private void buttonRemoveClick(object sender, EventArgs e)
        {
            if (this.mListViewCustomWords.SelectedItems != null && this.mListViewCustomWords.SelectedItems.Count > 0)
            {
                ListViewItem item = this.mListViewCustomWords.SelectedItems[0];
                // Removing a word clears the selection, but nothing here calls updateControls;
                // whether Modify and Remove get disabled depends on the list's
                // SelectedIndexChanged handler running.
                this.mListViewCustomWords.Items.Remove(item);
            }
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
 new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSpelling));
            this.mGroupBoxSpelling = new System.Windows.Forms.GroupBox();
            this.mCheckSpellingUppercase = new System.Windows.Forms.CheckBox();
            this.mSpellCheckColorLabel = new System.Windows.Forms.Label();
            this.mSpellCheckColorButton = new System.Windows.Forms.Button();
            this.mCheckBoxEnableSpellCheck = new System.Windows.Forms.CheckBox();
            this.mGroupBoxDictionaries = new System.Windows.Forms.GroupBox();
            this.mListViewCustomWords = new System.Windows.Forms.ListView();
            this.columnHeaderCustomWords = new System.Windows.Forms.ColumnHeader();
            this.mDictionaryCombo = new System.Windows.Forms.ComboBox();
            this.mButtonImport = new System.Windows.Forms.Button();
            this.mRemoveButton = new System.Windows.Forms.Button();
            this.mModifyButton = new System.Windows.Forms.Button();
            this.mAddButton = new System.Windows.Forms.Button();
            this.mCustomWordsLabel = new System.Windows.Forms.Label();
            this.mCurrentDictionaryLabel = new System.Windows.Forms.Label();
            this.mGroupBoxSpelling.SuspendLayout();
            this.mGroupBoxDictionaries.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGroupBoxSpelling
            // 
            this.mGroupBoxSpelling.Controls.Add(this.mCheckSpellingUppercase);
            this.mGroupBoxSpelling.Controls.Add(this.mSpellCheckColorLabel);
            this.mGroupBoxSpelling.Controls.Add(this.mSpellCheckColorButton);
            this.mGroupBoxSpelling.Controls.Add(this.mCheckBoxEnableSpellCheck);
            resources.ApplyResources(this.mGroupBoxSpelling, "groupBoxSpelling");
            this.mGroupBoxSpelling.Name = "groupBoxSpelling";
            this.mGroupBoxSpelling.TabStop = false;
            // 
            // mCheckSpellingUppercase
            // 
            resources.ApplyResources(this.mCheckSpellingUppercase, "checkBoxCheckSpellingOfUpperCaseWords");
            this.mCheckSpellingUppercase.Name = "checkBoxCheckSpellingOfUpperCaseWords";
            this.mCheckSpellingUppercase.UseVisualStyleBackColor = true;
            // 
            // mSpellCheckColorLabel
            // 
            resources.ApplyResources(this.mSpellCheckColorLabel, "labelSpellCheckColor");
            this.mSpellCheckColorLabel.Name = "labelSpellCheckColor";
            // 
            // mSpellCheckColorButton
            // 
            resources.ApplyResources(this.mSpellCheckColorButton, "buttonSpellCheckColor");
            this.mSpellCheckColorButton.Name = "buttonSpellCheckColor";
            this.mSpellCheckColorButton.UseVisualStyleBackColor = true;
            // 
            // mCheckBoxEnableSpellCheck
            // 
            resources.ApplyResources(this.mCheckBoxEnableSpellCheck, "checkBoxEnableSpellCheck");
            this.mCheckBoxEnableSpellCheck.Name = "checkBoxEnableSpellCheck";
            this.mCheckBoxEnableSpellCheck.UseVisualStyleBackColor = true;
            this.mCheckBoxEnableSpellCheck.CheckedChanged += new System.EventHandler(this.enableChecked);
            // 
            // mGroupBoxDictionaries
            // 
            this.mGroupBoxDictionaries.Controls.Add(this.mListViewCustomWords);
            this.mGroupBoxDictionaries.Controls.Add(this.mDictionaryCombo);
            this.mGroupBoxDictionaries.Controls.Add(this.mButtonImport);
            this.mGroupBoxDictionaries.Controls.Add(this.mRemoveButton);
            this.mGroupBoxDictionaries.Controls.Add(this.mModifyButton);
            this.mGroupBoxDictionaries.Controls.Add(this.mAddButton);
            this.mGroupBoxDictionaries.Controls.Add(this.mCustomWordsLabel);
            this.mGroupBoxDictionaries.Controls.Add(this.mCurrentDictionaryLabel);
            resources.ApplyResources(this.mGroupBoxDictionaries, "groupBoxDictionaries");
            this.mGroupBoxDictionaries.Name = "groupBoxDictionaries";
            this.mGroupBoxDictionaries.TabStop = false;
            // 
            // mListViewCustomWords
            // 
            resources.ApplyResources(this.mListViewCustomWords, "listViewCustomWords");
            this.mListViewCustomWords.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCustomWords});
            this.mListViewCustomWords.FullRowSelect = true;
            this.mListViewCustomWords.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.mListViewCustomWords.HideSelection = false;
            this.mListViewCustomWords.MultiSelect = false;
            this.mListViewCustomWords.Name = "listViewCustomWords";
            this.mListViewCustomWords.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.mListViewCustomWords.UseCompatibleStateImageBehavior = false;
            this.mListViewCustomWords.View = System.Windows.Forms.View.Details;
            this.mListViewCustomWords.SelectedIndexChanged += new System.EventHandler(this.listViewCustomWordsSelectedIndexChanged);
            this.mListViewCustomWords.DoubleClick += new System.EventHandler(this.buttonModifyClick);
            // 
            // columnHeaderCustomWords
            // 
            resources.ApplyResources(this.columnHeaderCustomWords, "columnHeaderCustomWords");
            // 
            // mDictionaryCombo
            // 
            this.mDictionaryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mDictionaryCombo.FormattingEnabled = true;
            resources.ApplyResources(this.mDictionaryCombo, "comboBoxDictionaries");
            this.mDictionaryCombo.Name = "comboBoxDictionaries";
            this.mDictionaryCombo.Sorted = true;
            this.mDictionaryCombo.SelectedIndexChanged += new System.EventHandler(this.comboBoxDictionariesSelectedIndexChanged);
            // 
            // mButtonImport
            // 
            resources.ApplyResources(this.mButtonImport, "buttonImport");
            this.mButtonImport.Name = "buttonImport";
            this.mButtonImport.UseVisualStyleBackColor = true;
            this.mButtonImport.Click += new System.EventHandler(this.buttonImportClick);
            // 
            // mRemoveButton
            // 
            resources.ApplyResources(this.mRemoveButton, "buttonDelete");
            this.mRemoveButton.Image = global::Mirilix.Properties.Resources.delete;
            this.mRemoveButton.Name = "buttonDelete";
            this.mRemoveButton.UseVisualStyleBackColor = true;
            this.mRemoveButton.Click += new System.EventHandler(this.buttonRemoveClick);
            // 
            // mModifyButton
            // 
            resources.ApplyResources(this.mModifyButton, "buttonModify");
            this.mModifyButton.Image = global::Mirilix.Properties.Resources.properties;
            this.mModifyButton.Name = "buttonModify";
            this.mModifyButton.UseVisualStyleBackColor = true;
            this.mModifyButton.Click += new System.EventHandler(this.listViewCustomWordsDoubleClick);
            // 
            // mAddButton
            // 
            resources.ApplyResources(this.mAddButton, "buttonAdd");
            this.mAddButton.Image = global::Mirilix.Properties.Resources.plus;
            this.mAddButton.Name = "buttonAdd";
            this.mAddButton.UseVisualStyleBackColor = true;
            this.mAddButton.Click += new System.EventHandler(this.buttonAddClick);
            // 
            // mCustomWordsLabel
            // 
            resources.ApplyResources(this.mCustomWordsLabel, "labelCustomWords");
            this.mCustomWordsLabel.Name = "labelCustomWords";
            // 
            // mCurrentDictionaryLabel
            // 
            resources.ApplyResources(this.mCurrentDictionaryLabel, "labelDictionaryCurrent");
            this.mCurrentDictionaryLabel.Name = "labelDictionaryCurrent";
            // 
            // PreferencePanelSpelling
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mGroupBoxDictionaries);
            this.Controls.Add(this.mGroupBoxSpelling);
            this.Name = "PreferencePanelSpelling";
            this.Load += new System.EventHandler(this.resizeContent);
            this.mGroupBoxSpelling.ResumeLayout(false);
            this.mGroupBoxSpelling.PerformLayout();
            this.mGroupBoxDictionaries.ResumeLayout(false);
            this.mGroupBoxDictionaries.PerformLayout();
            this.ResumeLayout(false);

        }

        // panel 
        private System.ComponentModel.IContainer components;
        private GroupBox mGroupBoxSpelling;
        private GroupBox mGroupBoxDictionaries;
        private Label mSpellCheckColorLabel;
        private Button mSpellCheckColorButton;
        private CheckBox mCheckBoxEnableSpellCheck;
        private ComboBox mDictionaryCombo;
        private Button mButtonImport;
        private Label mCustomWordsLabel;
        private Label mCurrentDictionaryLabel;
        private Button mAddButton;
        private Button mRemoveButton;
        private Button mModifyButton;
        /// <summary>
        /// Sorted ascending in the designer, so the position of an added word depends on its text,
        /// not on the order it was entered.
        /// </summary>
        private ListView mListViewCustomWords;
        private ColumnHeader columnHeaderCustomWords;
        private CheckBox mCheckSpellingUppercase;

        #endregion
    }
}
