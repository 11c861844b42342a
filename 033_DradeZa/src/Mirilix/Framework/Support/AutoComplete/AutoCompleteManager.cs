/*
 * Keeps per-key lists of auto-complete strings, attaches them to registered WinForms text boxes
 * and persists the lists as user settings under "AutoComplete". Registrations made before the
 * load-complete event are buffered and replayed later on the UI thread. Each key owns one
 * AutoCompleteStringCollection that every box registered with that key shares, so text captured
 * when one box loses focus, or passed to Add, is offered in all of them. The AutoComplete
 * preference decides whether boxes get a source and whether new text is recorded.
 */
namespace Mirilix.Framework.Support.AutoComplete
{
  using Mirilix.Framework.Dialogs;
  using DradeZa;
  using Redline;
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Xml;

  public class AutoCompleteManager : IUserSettings
  {
    private Dictionary<String, AutoCompleteStringCollection> m_dSourceToEntries;
    private Dictionary<TextBox, String> m_dTextBoxToSource;
		private bool m_bRedlineLoaded = false;
		private Dictionary<TextBox, String> m_dBufferedRegistrations;

    #region Constructor/Dispose

    /// <summary>
    /// When pRegister is false, neither the preference registration nor the load-complete handler
    /// is attached, so this class never sets m_bRedlineLoaded and RegisterTextBox only fills the
    /// buffer.
    /// </summary>
    public AutoCompleteManager(bool pRegister = true)
    {
      m_dSourceToEntries = new Dictionary<string, AutoCompleteStringCollection>();
      m_dTextBoxToSource = new Dictionary<TextBox, string>();
			m_bRedlineLoaded = false;
			m_dBufferedRegistrations = new Dictionary<TextBox, string>();
			if (pRegister)
			{
				Core.PreferenceManager.Register("AutoComplete", this, true);
				Core.OnRedlineLoadComplete += Core_OnRedlineLoadComplete;
			}
    }

	  void Core_OnRedlineLoadComplete()
	  {
		  // The flag is set before the deferred replay, so registrations arriving before
		  // ProcessBufferedInserts runs go straight through instead of into the buffer being
		  // replayed.
		  m_bRedlineLoaded = true;
		  Core.ParentControl.BeginInvoke(new Handler(ProcessBufferedInserts));
	  }

	  /// <summary>
	  /// RegisterTextBox does not touch the buffer once the flag is set, so enumerating it here is
	  /// not disturbed; clearing afterwards drops the replayed entries. A box buffered twice keeps
	  /// only its last key.
	  /// </summary>
	  void ProcessBufferedInserts()
	  {
			foreach (TextBox key in m_dBufferedRegistrations.Keys)
			{
				string pKey = m_dBufferedRegistrations[key];
				RegisterTextBox(key, pKey);
			}
			m_dBufferedRegistrations.Clear();
	  }
    #endregion
    
    #region Public Methods

    /// <summary>
    /// Returns true when there are no keys or every key's collection holds zero strings.
    /// </summary>
    internal bool IsEmpty()
    {
      foreach (String key in m_dSourceToEntries.Keys)
      {
        AutoCompleteStringCollection entries = m_dSourceToEntries[key];
        if (entries.Count > 0)
        { 
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Returns a copy of the keys, so callers can keep it while the dictionary changes.
    /// </summary>
    internal List<String> Keys()
    {
      List<String> keys = new List<String>();
      foreach (String key in m_dSourceToEntries.Keys)
        keys.Add(key);
      return keys;
    }

    internal AutoCompleteStringCollection Entries(String pKey)
    {
      if (m_dSourceToEntries.ContainsKey(pKey))
        return m_dSourceToEntries[pKey];
      return null;
    }

    /// <summary>
    /// Empties each collection in place, so keys remain and boxes still attached to them simply
    /// show no suggestions.
    /// </summary>
    internal void ClearAll()
    {
      foreach (String key in m_dSourceToEntries.Keys)
      {
        AutoCompleteStringCollection entries = m_dSourceToEntries[key];
        entries.Clear();
      }
    }

    internal void ShowManageDialog()
    {
      using DialogManageAutoComplete dlg = new DialogManageAutoComplete();
      dlg.ShowDialog();
    }

		/// <summary>
		/// This allows you to utilize auto-complete for a particular text box. (One default one is "Notes"/"Comment")
		/// </summary>
		/// <param name="pTextBox"></param>
		/// <param name="pKey"></param>
		public void RegisterTextBox(TextBox pTextBox, String pKey)
		{
			if (!m_bRedlineLoaded) // buffer the inserts until its loaded
			{
				// The key is stored per box, so buffering the same box again replaces its earlier
				// key.
				m_dBufferedRegistrations[pTextBox] = pKey;
				return;
			}

      // Checked before the assignment below so the Leave handler is attached only on the first
      // registration; registering again with another key just switches the box's source.
      bool bExists = m_dTextBoxToSource.ContainsKey(pTextBox);

      // set the source
      m_dTextBoxToSource[pTextBox] = pKey;

      // With the preference off, the box is still recorded (EnableAutoComplete can attach it
      // later), but no source is set and no collection is created for the key.
      if (PreferenceKeg.AutoComplete)
      {
        // set the text box's source
        pTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
        pTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

        // set the text box's auto complete entries
        AutoCompleteStringCollection entries = null;
        // The collection is created lazily and then shared by every box registered with this key.
        if (!m_dSourceToEntries.TryGetValue(pKey, out entries))
        {
          entries = new AutoCompleteStringCollection();
          m_dSourceToEntries[pKey] = entries;
        }
        pTextBox.AutoCompleteCustomSource = entries;
      }


      // if this is the first time we are registering this text box,
      // set up an event handler..
      if (!bExists)
      {
        pTextBox.Leave += new EventHandler(TextBoxOnLeave);
      }
    }

    /// <summary>
    /// Stops auto complete for a registered text box
    /// </summary>
    /// <param name="pTextBox"></param>
    public void UnregisterTextBox(TextBox pTextBox)
    {
      // Only the box is forgotten; the key's collection and its strings stay for other boxes and
      // settings.
      if (m_dTextBoxToSource.ContainsKey(pTextBox))
      {
        m_dTextBoxToSource.Remove(pTextBox);
        pTextBox.AutoCompleteMode = AutoCompleteMode.None;
        pTextBox.AutoCompleteSource = AutoCompleteSource.None;
        pTextBox.Leave -= TextBoxOnLeave;
      }
    }

    /// <summary>
    /// Turns off auto complete but doesn't lose which 
    /// text boxes are registered
    /// </summary>
    public void DisableAutoComplete()
    {
      // Registrations stay in m_dTextBoxToSource, so EnableAutoComplete can restore them later.
      foreach (TextBox pTextBox in m_dTextBoxToSource.Keys)
      {
        pTextBox.AutoCompleteMode = AutoCompleteMode.None;
        pTextBox.AutoCompleteSource = AutoCompleteSource.None;
      }
    }

    public void EnableAutoComplete()
    {
      foreach (TextBox pTextBox in m_dTextBoxToSource.Keys)
      {
        pTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
        pTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

        // set the text box's auto complete entries
        string pKey = m_dTextBoxToSource[pTextBox];
        AutoCompleteStringCollection entries = null;
        // A key may have no collection yet if its box was registered while the preference was off,
        // so one is created here.
        if (!m_dSourceToEntries.TryGetValue(pKey, out entries))
        {
          entries = new AutoCompleteStringCollection();
          m_dSourceToEntries[pKey] = entries;
        }
        pTextBox.AutoCompleteCustomSource = entries;
      }
    }


    #endregion

    #region Event Handler

    /// <summary>
    /// private method, handles adding a textbox's text to the list
    /// </summary>
    /// <param name="pSender"></param>
    /// <param name="pE"></param>
    private void TextBoxOnLeave(object pSender, EventArgs pE)
    {
      // Text is captured only while the preference is on; empty text is ignored and duplicates are
      // skipped, so each string appears once per key.
      if (!PreferenceKeg.AutoComplete)
        return;

      TextBox pTextBox = pSender as TextBox;
      String text = pTextBox.Text;
      if (!String.IsNullOrEmpty(text))
      {
        String key = m_dTextBoxToSource[pTextBox];

        AutoCompleteStringCollection entries = m_dSourceToEntries[key];
        if (!entries.Contains(text))
        {
          entries.Add(text);
        }
      }
    }

    #endregion


    #region Public custom method
    /// <summary>
    /// Adds a string to the auto-complete entries of the given key.
    /// This is used for interfaces that do their own matching
    /// rather than registering a text box.
    /// The key can be Subject/Author/Label/Search or Email...
    /// </summary>
    /// <param name="pKey"></param>
    /// <param name="pText"></param>
    public void Add(String pKey, String pText)
    {
      // Uses the same rules as TextBoxOnLeave without needing a box: no-op when the preference is
      // off, empty text ignored, the key created on demand, duplicates skipped.
      if (!PreferenceKeg.AutoComplete)
        return;

      if (!String.IsNullOrEmpty(pText))
      {
        // set the text box's auto complete entries
        AutoCompleteStringCollection entries = null;
        if (!m_dSourceToEntries.TryGetValue(pKey, out entries))
        {
          entries = new AutoCompleteStringCollection();
          m_dSourceToEntries[pKey] = entries;
        }
        if (!entries.Contains(pText))
        {
          entries.Add(pText);
        }
      }
    }

    #endregion

    #region IUserSettings Members

    /// <summary>
    /// Reads the format written by SaveUserSettings. An existing collection is cleared and refilled
    /// in place rather than replaced, so boxes already attached to it see the loaded values; keys
    /// absent from the XML keep their current strings.
    /// </summary>
    public void LoadUserSettings(XmlNode pXmlNode)
    {
      XmlNodeList sourceNodes = pXmlNode.SelectNodes("Source");
      foreach (XmlNode sourceNode in sourceNodes)
      {
        String key = sourceNode.Attributes.GetNamedItem("Key").Value;
        AutoCompleteStringCollection entries = null;
        if (!m_dSourceToEntries.TryGetValue(key, out entries))
        {
          entries = new AutoCompleteStringCollection();
          m_dSourceToEntries[key] = entries;
        }
        entries.Clear();
        XmlNodeList valueNodes = sourceNode.SelectNodes("Value");
        foreach (XmlNode valueNode in valueNodes)
        {
          String value = valueNode.FirstChild.Value;
          entries.Add(value);
        }
      }
    }

    /// <summary>
    /// Writes one Source element per key, e.g. key "Subject" with "A" and "B" becomes &lt;Source
    /// Key="Subject"&gt;&lt;Value&gt;A&lt;/Value&gt;&lt;Value&gt;B&lt;/Value&gt;&lt;/Source&gt;.
    /// </summary>
    public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
    {
      foreach (String key in m_dSourceToEntries.Keys)
      {
        pXmlTextWriter.WriteStartElement("Source");
        pXmlTextWriter.WriteAttributeString("Key", key);
        AutoCompleteStringCollection entries = m_dSourceToEntries[key];
        foreach (String value in entries)
        {
          pXmlTextWriter.WriteElementString("Value", value);
        }
        pXmlTextWriter.WriteEndElement();
      }
    }

    

    #endregion


	  #region Constants

	  /// <summary>
	  /// Key names used with RegisterTextBox and Add; boxes and callers that use the same key share
	  /// one list.
	  /// </summary>
	  public const String KEY_SUBJECT = "Subject";
    public const String KEY_AUTHOR = "Author";
    public const String KEY_LABEL = "Label";
    public const String KEY_SEARCH = "Search";
    public const String KEY_EMAIL = "Email";


    public const String KEY_EXPORT_HEADER = "RevuAutoCompleteDictionary";
    public const String KEY_EXPORT_VERSION = "Version";
    public const Double EXPORT_VERSION = 1.0;


    #endregion

  }
}
