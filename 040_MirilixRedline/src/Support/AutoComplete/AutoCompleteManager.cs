/*
 * Keeps one shared suggestion list per key and binds it to registered text boxes, so whatever a
 * box holds when it loses focus becomes a suggestion for every box sharing that key. Registrations
 * that arrive before the load-complete event are parked and replayed when that event fires, which
 * needs SetRedline to have hooked it first. The lists are written to and read from user settings
 * XML as Source elements with a Key attribute and Value children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DradeZa;

namespace Mirilix.Redline.Support.AutoComplete
{
    class AutoCompleteManager : IRedlineControl
    {
        public const string KEY_SUBJECT = "Subject";
        public const string KEY_AUTHOR = "Author";
        public const string KEY_LABEL = "Label";

        private Redline m_oRedline;
        /// <summary>
        /// Each key maps to a single collection object that all boxes registered under it share, so
        /// a value added through one box appears in the others.
        /// </summary>
        private Dictionary<string, AutoCompleteStringCollection> m_oSources;
        /// <summary>
        /// LeaveHandler finds a box's source through this map, and RegisterTextBox uses a box's
        /// presence here to tell whether its Leave handler is already attached.
        /// </summary>
        private Dictionary<TextBox, string> m_oTextBoxes; //for registering
        //UI loads out of order, so we needed to recode this a bit...
        private bool m_bLoadCompleted;
        /// <summary>
        /// A later registration of the same box before load completes overwrites the key stored
        /// earlier.
        /// </summary>
        private Dictionary<TextBox, string> m_oPreRedlineTextBoxes;

        public AutoCompleteManager()
        {
            m_oSources = new Dictionary<string, AutoCompleteStringCollection>();
            m_oTextBoxes = new Dictionary<TextBox, string>();
            m_bLoadCompleted = false;
            m_oPreRedlineTextBoxes = new Dictionary<TextBox, string>();
        }

        /// <summary>
        /// True when there are no sources at all or every source has zero entries.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                foreach (string acKey in m_oSources.Keys)
                {
                    AutoCompleteStringCollection acSource = m_oSources[acKey];
                    if (acSource.Count > 0)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Keys and collection objects stay in place, so registered boxes remain bound to the same,
        /// now empty, sources.
        /// </summary>
        internal void ClearAllSources()
        {
            foreach (string acKey in m_oSources.Keys)
            {
                AutoCompleteStringCollection acSource = m_oSources[acKey];
                acSource.Clear();
            }
        }

        /// <summary>
        /// when the textbox loses focus, its content is added to the autocomplete source for its key.
        /// </summary>
        public void RegisterTextBox(TextBox pTextBox, string pKey)
        {
            //since the UI loads out of order, this is annoying to deal with.
            if (!m_bLoadCompleted)
            {
                // The preference check is skipped here and applied when the parked box is
                // replayed.
                m_oPreRedlineTextBoxes[pTextBox] = pKey;
                return;
            }

            //if the preferences aren't set to autocomplete, don't do anything
            if (!PreferenceKeg.AutoComplete) return;

            AutoCompleteStringCollection source = null;
            if (!m_oSources.TryGetValue(pKey, out source))
            {
                source = new AutoCompleteStringCollection();
                m_oSources[pKey] = source;
            }

            // This must be read before the assignment below: a box registered again, for example
            // under a new key, is rebound to the new source but not subscribed a second time,
            // which would run the handler twice per focus loss.
            bool contains = m_oTextBoxes.ContainsKey(pTextBox);
            m_oTextBoxes[pTextBox] = pKey;
            pTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            pTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            pTextBox.AutoCompleteCustomSource = source;

            if (!contains)
                pTextBox.Leave += LeaveHandler;
        }

        public void UnregisterTextBox(TextBox pTextBox)
        {
            if (m_oTextBoxes.ContainsKey(pTextBox))
            {
                m_oTextBoxes.Remove(pTextBox);
                pTextBox.AutoCompleteSource = AutoCompleteSource.None;
                pTextBox.AutoCompleteMode = AutoCompleteMode.None;
                pTextBox.Leave -= LeaveHandler;
            }
        }

        private void LeaveHandler(object sender, EventArgs e)
        {
            // Empty text and values the source already contains are not added, so each suggestion
            // appears once per key.
            if (!PreferenceKeg.AutoComplete) return;
            TextBox textBox = sender as TextBox;
            string content = textBox.Text;
            if (!String.IsNullOrEmpty(content))
            {
                string key = m_oTextBoxes[textBox];
                AutoCompleteStringCollection source = m_oSources[key];

                if (!source.Contains(content))
                    source.Add(content);
            }
        }

        /// <summary>
        /// Meant to be used after the Redline object is loaded.
        /// </summary>
        public void SetRedline(Redline pRedline)
        {
            m_oRedline = pRedline;
            // Registers this object under the name "AutoComplete" so its LoadUserSettings and
            // SaveUserSettings take part in user settings.
            m_oRedline.XmlUserSettings.Register("AutoComplete", this, true);
            m_oRedline.OnRedlineLoadComplete += SetAutoCompleteHandler;
        }

        private void SetAutoCompleteHandler()
        {
            // The flag is set before the replay so that each RegisterTextBox call does the real
            // binding instead of parking the box again.
            m_bLoadCompleted = true;
            foreach (TextBox textBox in m_oPreRedlineTextBoxes.Keys)
            {
                string key = m_oPreRedlineTextBoxes[textBox];
                RegisterTextBox(textBox, key);
            }
            m_oPreRedlineTextBoxes.Clear();
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNodeList xlSources = pXmlNode.SelectNodes("Source");
            foreach (XmlNode xnSource in xlSources)
            {
                // Existing entries under a listed key are replaced by the file's values, while
                // keys missing from the XML keep what they hold.
                string key = xnSource.Attributes.GetNamedItem("Key").Value;
                AutoCompleteStringCollection source = null;
                if (!m_oSources.TryGetValue(key, out source))
                {
                    source = new AutoCompleteStringCollection();
                    m_oSources[key] = source;
                }
                source.Clear();
                XmlNodeList xlValues = xnSource.SelectNodes("Value");
                foreach (XmlNode xnValue in xlValues)
                {
                    // The value is the first child node's value, such as the element's text.
                    string acValue = xnValue.FirstChild.Value;
                    source.Add(acValue);
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // A Source element is written for every key, even one whose list is empty.
            foreach (string acKey in m_oSources.Keys)
            {
                pXmlTextWriter.WriteStartElement("Source");
                pXmlTextWriter.WriteAttributeString("Key", acKey);
                AutoCompleteStringCollection source = m_oSources[acKey];
                foreach (string value in source)
                    pXmlTextWriter.WriteElementString("Value", value);
                pXmlTextWriter.WriteEndElement();
            }
        }
    }
}
