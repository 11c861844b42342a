/*
 * Keeps named word lists that text boxes offer as suggestions while typing, plus a dialog for
 * editing those lists. Each text box registered under a key gets that key's
 * AutoCompleteStringCollection as its custom source, so all boxes with the same key share one
 * list. Registrations made before the load-complete event are parked and replayed on the invoker
 * once the event fires. When a bound box loses focus, its non-empty text joins its list, but only
 * if the AutoComplete preference is on. The lists are read from and written to XML as Source
 * elements with Key attributes and Value children. The dialog edits the collections of the manager
 * held by Redline.Core directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Core.Utilities;

namespace Mirilix.Framework.Support.AutoComplete
{
    public class AutoCompleteManager : IUserSettings
    {
        /// <summary>
        /// The five built-in category keys; CategoryItem gives each one a localized name and shows
        /// any other key, such as a column key, as a custom category.
        /// </summary>
        public const String KEY_SUBJECT = "Subject";
        public const String KEY_AUTHOR = "Author";
        public const String KEY_LABEL = "Label";
        public const String KEY_SEARCH = "Search";
        public const String KEY_EMAIL = "Email";

        public const String KEY_EXPORT_HEADER = "RevuAutoCompleteDictionary";
        public const String KEY_EXPORT_VERSION = "Version";
        public const double EXPORT_VERSION = 1.0;

        /// <summary>
        /// One collection per key. RegisterTextBox, EnableAutoComplete, Add and LoadUserSettings
        /// create it when the key is missing, and every text box bound to that key receives this
        /// same object.
        /// </summary>
        private Dictionary<String, AutoCompleteStringCollection> _autoCompleteCollection;
        /// <summary>
        /// Each registered text box with its key; TextBox_Leave uses it to find the box's list, and
        /// Enable/DisableAutoComplete use it to reach every box.
        /// </summary>
        private Dictionary<TextBox, String> _textBoxes;
        /// <summary>
        /// False until the load-complete handler runs; while it is false, RegisterTextBox only
        /// records boxes in _tempBoxes.
        /// </summary>
        private bool _ready;
        /// <summary>
        /// Boxes registered before _ready; registering the same box again only replaces its key
        /// here. The dictionary is emptied once the boxes are replayed.
        /// </summary>
        private Dictionary<TextBox, String> _tempBoxes;

        /// <summary>
        /// With pRegister false neither hook is attached, so _ready stays false and RegisterTextBox
        /// only parks boxes; Add, Keys and the collections still work.
        /// </summary>
        public AutoCompleteManager( bool pRegister=true )
        {
            _autoCompleteCollection = new Dictionary<string, AutoCompleteStringCollection>();
            _textBoxes = new Dictionary<TextBox, string>();
            _ready = false;
            _tempBoxes = new Dictionary<TextBox,string>();

            if (pRegister)
            {
                Redline.Core.PreferenceManager.Register("AutoComplete", this, true);
                Redline.Core.OnRedlineLoadComplete += new DradeZa.Handler(Core_OnRedlineLoadCompleteAfterHandled);
            }
        }

        /// <summary>
        /// _ready is set before the replay is queued, so the RegisterTextBox calls made by the
        /// replay bind the boxes instead of parking them again; BeginInvoke runs the replay later
        /// on the invoker's thread, not inside the event.
        /// </summary>
        void Core_OnRedlineLoadCompleteAfterHandled()
        {
            _ready = true;
            Redline.Core.GetInvoker().BeginInvoke(new DradeZa.Handler(Core_OnRedlineLoadCompleteAfterHandledUpdate));
        }

        /// <summary>
        /// Enumerating _tempBoxes while calling RegisterTextBox is allowed because, with _ready
        /// true, RegisterTextBox never writes to _tempBoxes; clearing only after the loop avoids
        /// changing the dictionary during enumeration.
        /// </summary>
        void Core_OnRedlineLoadCompleteAfterHandledUpdate()
        {
            String key;
            foreach (TextBox t in _tempBoxes.Keys)
            {
                key = _tempBoxes[t];
                RegisterTextBox(t, key);
            }

            _tempBoxes.Clear();
        }

        /// <summary>
        /// True when no collection holds a word, including when there are no keys; for example,
        /// Subject with 0 words and Author with 2 words gives false.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                AutoCompleteStringCollection collection;
                foreach (String key in _autoCompleteCollection.Keys)
                {
                    collection = _autoCompleteCollection[key];
                    if (collection.Count > 0)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns a copy, so the caller can keep the list while new keys are added to the
        /// dictionary.
        /// </summary>
        internal List<String> Keys
        {
            get
            {
                List<String> keys = new List<string>();
                foreach (String key in _autoCompleteCollection.Keys)
                {
                    keys.Add(key);
                }
                return keys;
            }
        }

        /// <summary>
        /// Returns null for an unknown key and does not create a collection for it.
        /// </summary>
        internal AutoCompleteStringCollection GetAutoCompleteCollection(String key)
        {
            if (_autoCompleteCollection.ContainsKey(key))
                return _autoCompleteCollection[key];
            else
                return null;
        }

        /// <summary>
        /// Empties every list but keeps the keys and collection objects, so bound boxes keep their
        /// now-empty sources and Keys still lists each category.
        /// </summary>
        internal void ClearList()
        {
            AutoCompleteStringCollection collection;

            foreach (String key in _autoCompleteCollection.Keys)
            {
                collection = _autoCompleteCollection[key];
                collection.Clear();
            }
        }

        /// <summary>
        /// The dialog is modal and is disposed by the using declaration when this method returns.
        /// </summary>
        internal void ShowManageAutocomplete()
        {
            using DialogManageAutoComplete dlg = new DialogManageAutoComplete();
            dlg.ShowDialog();
        }

        /// <summary>
        /// The key under which the entries typed for a column are kept: a custom column's is
        /// "UserDefined_" with its name, so that it stays with the column when the columns are
        /// reordered.
        /// </summary>
        public static String GetColumnKey(DradeZa.Columns.BSIColumnItem pColumnItem)
        {
            String key = pColumnItem.SerializationKey;
            // A key that does not start with SERIALIZATION_KEY is returned unchanged.
            if (key.StartsWith(DradeZa.Columns.BSIColumnItem.SERIALIZATION_KEY))
            {
                key = String.Format("{0}_{1}", DradeZa.Columns.BSIColumnItem.SERIALIZATION_KEY, pColumnItem.Name);
            }
            return key;
        }

        /// <summary>
        /// A box registered while the AutoComplete preference is off is recorded with its key but
        /// gets no source; EnableAutoComplete binds it later. Registering a box again moves it to
        /// the new key.
        /// </summary>
        public void RegisterTextBox(TextBox pTextBox, String pKey)
        {
            if (!_ready)
            {
                _tempBoxes[pTextBox] = pKey;
                return;
            }

            // Read before the write below, so the Leave handler is attached only on the first
            // registration and a box never adds its text twice on one Leave.
            bool hasSet = _textBoxes.ContainsKey(pTextBox);

            _textBoxes[pTextBox] = pKey;

            if (DradeZa.APreferences.Keg.AutoComplete)
            {
                pTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
                pTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

                AutoCompleteStringCollection collection = null;
                if (!_autoCompleteCollection.TryGetValue(pKey, out collection))
                {
                    collection = new AutoCompleteStringCollection();
                    _autoCompleteCollection[pKey] = collection;
                }

                pTextBox.AutoCompleteCustomSource = collection;
            }

            if (!hasSet)
                pTextBox.Leave += new EventHandler(TextBox_Leave);

        }

        /// <summary>
        /// A box that was never bound is ignored; a box still parked in _tempBoxes is not removed
        /// from there and is bound on replay. The key's collection and its words stay in place.
        /// </summary>
        public void UnregisterTextBox(TextBox pTextBox)
        {
            if (_textBoxes.ContainsKey(pTextBox))
            {
                _textBoxes.Remove(pTextBox);

                pTextBox.AutoCompleteMode = AutoCompleteMode.None;
                pTextBox.AutoCompleteSource = AutoCompleteSource.None;

                pTextBox.Leave -= TextBox_Leave;
            }
        }

        /// <summary>
        /// Boxes stay in _textBoxes and the lists keep their words, so EnableAutoComplete can
        /// restore suggestions; the Leave handlers stay attached but check the preference
        /// themselves.
        /// </summary>
        public void DisableAutoComplete()
        {
            foreach (TextBox t in _textBoxes.Keys)
            {
                t.AutoCompleteMode = AutoCompleteMode.None;
                t.AutoCompleteSource = AutoCompleteSource.None;
            }
        }

        /// <summary>
        /// Rebinds every registered box and creates a missing list for its key, for example for a
        /// box that was registered while the preference was off.
        /// </summary>
        public void EnableAutoComplete()
        {
            foreach (TextBox t in _textBoxes.Keys)
            {
                t.AutoCompleteSource = AutoCompleteSource.CustomSource;
                t.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

                String key = _textBoxes[t];

                AutoCompleteStringCollection collection = null;
                if (!_autoCompleteCollection.TryGetValue(key, out collection))
                {
                    collection = new AutoCompleteStringCollection();
                    _autoCompleteCollection[key] = collection;
                }

                t.AutoCompleteCustomSource = collection;
            }
        }

        /// <summary>
        /// Does nothing while the preference is off or the box is empty; a word already in the list
        /// is not added again.
        /// </summary>
        private void TextBox_Leave(object sender, EventArgs e)
        {
            if (!DradeZa.APreferences.Keg.AutoComplete)
                return;

            TextBox t = sender as TextBox;
            String value = t.Text;

            if (!String.IsNullOrEmpty(value))
            {
                String key = _textBoxes[t];

                AutoCompleteStringCollection collection = _autoCompleteCollection[key];

                if (!collection.Contains(value))
                    collection.Add(value);
            }
        }

        /// <summary>
        /// Does the same as TextBox_Leave for any key, without needing a text box, and creates the
        /// key's list when it is missing; it does nothing while the preference is off or the text
        /// is empty.
        /// </summary>
        public void Add(String pKey, String pText)
        {
            if (!DradeZa.APreferences.Keg.AutoComplete)
                return;

            if (!String.IsNullOrEmpty(pText))
            {
                AutoCompleteStringCollection collection = null;
                if (!_autoCompleteCollection.TryGetValue(pKey, out collection))
                {
                    collection = new AutoCompleteStringCollection();
                    _autoCompleteCollection[pKey] = collection;
                }
                
                if (!collection.Contains(pText))
                    collection.Add(pText);
            }
        }

        /// <summary>
        /// Each Source element selects or creates its key's list, which is then cleared and
        /// refilled with the Value texts in document order, for example &lt;Source
        /// Key="Label"&gt;&lt;Value&gt;Draft&lt;/Value&gt;&lt;/Source&gt; leaves Label holding only
        /// "Draft". Keys absent from the XML keep their words, and duplicates in the XML are not
        /// filtered out.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNodeList sources = pXmlNode.SelectNodes("Source");
            foreach (XmlNode source in sources)
            {
                String key = source.Attributes.GetNamedItem("Key").Value;

                AutoCompleteStringCollection collection = null;
                if (!_autoCompleteCollection.TryGetValue(key, out collection))
                {
                    collection = new AutoCompleteStringCollection();
                    _autoCompleteCollection[key] = collection;
                }

                collection.Clear();
                
                XmlNodeList values = source.SelectNodes("Value");
                foreach (XmlNode v in values)
                {
                    String value = v.FirstChild.Value;
                    collection.Add(value);
                }
            }
        }

        /// <summary>
        /// Writes the layout that LoadUserSettings reads, inside whatever element the caller has
        /// opened: one Source per key, even when its list is empty, with the values in list order.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (String key in _autoCompleteCollection.Keys)
            {
                pXmlTextWriter.WriteStartElement("Source");
                pXmlTextWriter.WriteAttributeString("Key", key);

                AutoCompleteStringCollection collection = _autoCompleteCollection[key];

                foreach (String value in collection)
                {
                    pXmlTextWriter.WriteElementString("Value", value);
                }
                
                pXmlTextWriter.WriteEndElement();
            }
        }
    }
    /// <summary>
    /// Lists the stored auto-complete words of each category; words can be added to the chosen
    /// category, deleted one at a time, or all cleared.
    /// </summary>
    public class DialogManageAutoComplete : Dialog
    {
        private ComboBox comboBoxCategory;
        private ListBox listBoxWords;
        private TextBox textBoxWord;
        private Button buttonAdd;
        private Button buttonDelete;
        private Button buttonClear;
        private Button buttonClose;
        private AutoCompleteManager m_oManager;

        public DialogManageAutoComplete()
        {
            // The dialog works on this manager's own collections rather than copies, so each edit
            // takes effect at once and closing has nothing to commit.
            m_oManager = Redline.Core.AutoCompleteManager;

            comboBoxCategory = new ComboBox();
            comboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxCategory.SetBounds(12, 12, 260, 21);
            listBoxWords = new ListBox();
            listBoxWords.SetBounds(12, 42, 260, 180);
            textBoxWord = new TextBox();
            textBoxWord.SetBounds(12, 230, 180, 20);
            buttonAdd = new Button();
            buttonAdd.SetBounds(198, 228, 74, 23);
            buttonAdd.Text = Mirilix.Properties.Resources.StrAdd;
            buttonDelete = new Button();
            buttonDelete.SetBounds(12, 260, 84, 23);
            buttonDelete.Text = Mirilix.Properties.Resources.StrDelete;
            buttonClear = new Button();
            buttonClear.SetBounds(102, 260, 84, 23);
            buttonClear.Text = "Clear All";
            buttonClose = new Button();
            buttonClose.SetBounds(198, 260, 74, 23);
            // As AcceptButton, Close also answers Enter, including Enter pressed in the word box.
            buttonClose.DialogResult = DialogResult.OK;
            buttonClose.Text = Mirilix.Properties.Resources.StrOK;
            Controls.AddRange(new Control[] { comboBoxCategory, listBoxWords, textBoxWord, buttonAdd, buttonDelete, buttonClear, buttonClose });
            AcceptButton = buttonClose;
            ClientSize = new System.Drawing.Size(284, 295);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;

            // Every category the manager holds, shown by its name.
            foreach (String key in m_oManager.Keys)
                comboBoxCategory.Items.Add(new CategoryItem(key));
            // The handlers are attached before SelectedIndex is set, so that assignment raises
            // SelectedIndexChanged and fills the list for the first category; with no categories
            // the list stays empty.
            comboBoxCategory.SelectedIndexChanged += delegate { FillWords(); };
            buttonAdd.Click += delegate { AddWord(); };
            buttonDelete.Click += delegate { DeleteWord(); };
            // Clear All empties every category, not just the selected one; the refresh then
            // disables the button because the manager is empty.
            buttonClear.Click += delegate { m_oManager.ClearList(); FillWords(); };
            if (comboBoxCategory.Items.Count > 0)
                comboBoxCategory.SelectedIndex = 0;
        }

        /// <summary>
        /// Null when no category is selected or the manager has no collection for the selected key.
        /// </summary>
        private AutoCompleteStringCollection SelectedCollection
        {
            get
            {
                CategoryItem item = comboBoxCategory.SelectedItem as CategoryItem;
                return (item == null) ? null : m_oManager.GetAutoCompleteCollection(item.Key);
            }
        }

        /// <summary>
        /// Rebuilds the list from the selected collection; the Clear button depends on all
        /// categories, not on the shown one.
        /// </summary>
        private void FillWords()
        {
            listBoxWords.Items.Clear();
            AutoCompleteStringCollection collection = SelectedCollection;
            if (collection != null)
                foreach (String word in collection)
                    listBoxWords.Items.Add(word);
            buttonClear.Enabled = !m_oManager.IsEmpty;
        }

        /// <summary>
        /// Unlike AutoCompleteManager.Add, this adds the word even while the AutoComplete
        /// preference is off. A successful add empties the text box and refreshes the list.
        /// </summary>
        private void AddWord()
        {
            AutoCompleteStringCollection collection = SelectedCollection;
            if (collection == null || String.IsNullOrEmpty(textBoxWord.Text))
                return;
            // A word already in the category is reported and not added twice.
            if (collection.Contains(textBoxWord.Text))
            {
                Redline.Core.DoWarningMessage(Mirilix.Properties.Resources.StrMsgAutoCompleteWordAlreadyDefined);
                return;
            }
            collection.Add(textBoxWord.Text);
            textBoxWord.Text = String.Empty;
            FillWords();
        }

        /// <summary>
        /// Needs both a category and a selected word; the list is rebuilt so it matches the
        /// collection.
        /// </summary>
        private void DeleteWord()
        {
            AutoCompleteStringCollection collection = SelectedCollection;
            if (collection != null && listBoxWords.SelectedItem != null)
            {
                collection.Remove((String)listBoxWords.SelectedItem);
                FillWords();
            }
        }

        /// <summary>
        /// A category of the combo box: the manager's key, shown by its category name.
        /// </summary>
        private class CategoryItem
        {
            internal CategoryItem(String pKey)
            {
                Key = pKey;
            }

            internal String Key { get; private set; }

            /// <summary>
            /// The combo box shows this text; the switch matches the manager's key constants, and
            /// every other key gets the custom label.
            /// </summary>
            public override String ToString()
            {
                switch (Key)
                {
                    case AutoCompleteManager.KEY_SUBJECT: return Mirilix.Properties.Resources.StrAutoCompleteCategorySubject;
                    case AutoCompleteManager.KEY_AUTHOR: return Mirilix.Properties.Resources.StrAutoCompleteCategoryAuthor;
                    case AutoCompleteManager.KEY_LABEL: return Mirilix.Properties.Resources.StrAutoCompleteCategoryLabel;
                    case AutoCompleteManager.KEY_SEARCH: return Mirilix.Properties.Resources.StrAutoCompleteCategorySearch;
                    case AutoCompleteManager.KEY_EMAIL: return Mirilix.Properties.Resources.StrAutoCompleteCategoryEmail;
                    default: return Mirilix.Properties.Resources.StrAutoCompleteCategoryCustom;
                }
            }
        }
    }
}
