/*
 * Keeps one autocomplete source per string key and attaches those sources to WinForms text boxes.
 * GetAutoCompleteSource creates each source on first request. It makes a DynamicAutoComplete when
 * the angle-bracket column syntax preference is on, adding a ColumnAutoComplete for the Label key,
 * and a ClassicAutoComplete otherwise. History read by LoadUserSettings waits in _historyCaches
 * until its source is created, and SaveUserSettings writes the created sources back. Text boxes
 * registered before the load-complete event are held in m_oDelayRegisterCache, and DelayLoad
 * attaches them once the event fires, while the AutoComplete preference gates attaching, adding
 * and setting history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.AutoComplete.Dynamic;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using PDF = DradeZa;

namespace Mirilix.Windows.Support.AutoComplete
{
  public class AutoCompleteManager : IUserSettings, IAutoCompleteManager
  {
    public const string KEY_SUBJECT = "Subject";
    public const string KEY_AUTHOR = "Author";
    public const string KEY_LABEL = "Label";
    public const string KEY_SEARCH = "Search";
    public const string KEY_EMAIL = "Email";
    const string KEY_SOURCE = "Source";
    const string KEY_KEY = "Key";
    const string KEY_VALUE = "Value";
    public const string KEY_EXPORT_HEADER = "RevuAutoCompleteDictionary";
    public const string KEY_EXPORT_VERSION = "Version";
    public const double EXPORT_VERSION = 1;

    #region Members

    /// <summary>
    /// Created sources by key; once made, an entry keeps its kind even if the column syntax
    /// preference changes later.
    /// </summary>
    private Dictionary<string, IAutoCompleteSource> m_oAutoCompleteSources;
    /// <summary>
    /// Every text box registered after load, with its key; it is kept even while autocomplete is
    /// off so EnableAutoComplete and DisableAutoComplete can reach it.
    /// </summary>
    private Dictionary<TextBox, string> m_oTextBoxCache;
    private bool m_bRedlineLoaded;
    /// <summary>
    /// Registrations made before load completes; registering the same box again replaces its key.
    /// </summary>
    private Dictionary<TextBox, string> m_oDelayRegisterCache;
    /// <summary>
    /// History loaded from settings for keys whose source does not exist yet; each entry is handed
    /// to its source once and then removed.
    /// </summary>
    private Dictionary<string, IEnumerable<string>> _historyCaches = new Dictionary<string, IEnumerable<string>>();

    public event EventHandler<AutoCompleteManagerEventArgs> AutoCompleteUpdated;

    #endregion

    /// <summary>
    /// With pRegister false the load-complete handler is never attached, so m_bRedlineLoaded stays
    /// false and RegisterTextBox only ever fills the delay cache.
    /// </summary>
    public AutoCompleteManager(bool pRegister = true)
    {
      PDF.APreferences.Keg.AutoCompleteUpdated += OnAutoCompleteUpdated;

      m_oAutoCompleteSources = new Dictionary<string, IAutoCompleteSource>();

      m_oTextBoxCache = new Dictionary<TextBox, string>();
      m_bRedlineLoaded = false;
      m_oDelayRegisterCache = new Dictionary<TextBox, string>();

      if (pRegister)
      {
        Redline.Core.PreferenceManager.Register("AutoComplete", this, true);
        Redline.Core.OnRedlineLoadComplete += m_oRedline_OnRedlineLoadComplete;
      }
    }

    void m_oRedline_OnRedlineLoadComplete()
    {
      m_bRedlineLoaded = true;

      // DelayLoad is queued through the invoker's BeginInvoke instead of running inside the event
      // handler.
      Redline.Core.GetInvoker().BeginInvoke(new PDF.Handler(DelayLoad));
    }

    void DelayLoad()
    {
      // RegisterTextBox leaves the delay cache alone here because m_bRedlineLoaded is already
      // true, so the loop over its keys is not disturbed; the cache is cleared after the loop.
      foreach (var tb in m_oDelayRegisterCache.Keys)
      {
        var type = m_oDelayRegisterCache[tb];
        RegisterTextBox(tb, type);
      }
      m_oDelayRegisterCache.Clear();
    }

    /// <summary>
    /// True when there are no sources or every source has a Count of zero; for a
    /// DynamicAutoComplete, Count covers history entries only.
    /// </summary>
    internal bool IsEmpty
    {
      get
      {
        foreach (var key in m_oAutoCompleteSources.Keys)
        {
          if (m_oAutoCompleteSources[key].Count > 0)
            return false;
        }
        return true;
      }
    }
    internal List<string> Keys
    {
      get
      {
        List<string> keys = new List<string>();
        foreach (var key in m_oAutoCompleteSources.Keys)
        {
          keys.Add(key);
        }
        return keys;
      }
    }

    void OnAutoCompleteUpdated(object sender, EventArgs e)
    {
      AutoCompleteUpdated?.Invoke(this, new AutoCompleteManagerEventArgs{IsAutoCompleteEnabled = PDF.APreferences.Keg.AutoComplete});
    }

    internal IEnumerable<string> GetAutoCompleteStrings(string key)
    {
      return GetAutoCompleteSource(key).GetHistoryStrings();
    }
    internal void Clear()
    {
      foreach (var key in m_oAutoCompleteSources.Keys)
      {
        m_oAutoCompleteSources[key].Clear();
      }
    }

    public IAutoCompleteSource GetAutoCompleteSource(string pKey)
    {
      IAutoCompleteSource pSource;
      if (!m_oAutoCompleteSources.TryGetValue(pKey, out pSource))
      {
        // The kind of source is fixed by the preference at the moment the key is first requested.
        if (PDF.APreferences.Keg.EnableAngleBracketColumnNameSyntax)
        {
          var dynamicSource = new DynamicAutoComplete();
          if (pKey == KEY_LABEL)
          {
            dynamicSource.AddComponent(new ColumnAutoComplete());
          }
          pSource = dynamicSource;
        }
        else
        {
          pSource = new ClassicAutoComplete();
        }

        m_oAutoCompleteSources[pKey] = pSource;

        // Removing the applied entry leaves _historyCaches holding only keys whose source still
        // does not exist.
        IEnumerable<string> cached;
        if(_historyCaches.TryGetValue(pKey, out cached))
        {
          pSource.SetHistory(cached);
          _historyCaches.Remove(pKey);
        }
      }
      return pSource;
    }

    public void LoadCachedSources()
    {
      // ToList snapshots the keys because GetAutoCompleteSource removes each key from
      // _historyCaches, and changing a Dictionary while enumerating it throws.
      foreach (var key in _historyCaches.Keys.ToList())
      {
        GetAutoCompleteSource(key);
      }
    }

    internal void Manage()
    {
      using var oDlg = new DialogManageAutoComplete();
      oDlg.ShowDialog();
    }

    public void RegisterTextBox(TextBox pTextBox, string pKey)
    {
      if (!m_bRedlineLoaded)
      {
        m_oDelayRegisterCache[pTextBox] = pKey;
        return;
      }

      m_oTextBoxCache[pTextBox] = pKey;

      // The box is recorded even when the preference is off, so EnableAutoComplete can subscribe
      // it later.
      if (PDF.APreferences.Keg.AutoComplete)
      {
        GetAutoCompleteSource(pKey).Subscribe(pTextBox);
      }
    }

    public void UnregisterTextBox(TextBox pTextBox)
    {
      string pKey;
      if (m_oTextBoxCache.TryGetValue(pTextBox, out pKey))
      {
        m_oTextBoxCache.Remove(pTextBox);

        IAutoCompleteSource source;
        // If no source was ever created for the key, the box's autocomplete settings are reset
        // directly instead.
        if (m_oAutoCompleteSources.TryGetValue(pKey, out source))
        {
          source.Unsubscribe(pTextBox);
        }
        else
        {
          pTextBox.AutoCompleteMode = AutoCompleteMode.None;
          pTextBox.AutoCompleteSource = AutoCompleteSource.None;
        }
      }
    }

    public void DisableAutoComplete()
    {
      // GetAutoCompleteSource creates a source for any registered key that does not have one yet.
      foreach (var kvp in m_oTextBoxCache)
      {
        GetAutoCompleteSource(kvp.Value).Unsubscribe(kvp.Key);
      }
    }
    public void EnableAutoComplete()
    {
      foreach (var kvp in m_oTextBoxCache)
      {
        GetAutoCompleteSource(kvp.Value).Subscribe(kvp.Key);
      }
    }

    public void SetHistory(string pKey, IEnumerable<string> strings)
    {
      if (!PDF.APreferences.Keg.AutoComplete)
      {
        return;
      }

      GetAutoCompleteSource(pKey).SetHistory(strings);
    }

    public bool AutoCompleteEnabled
    {
      get { return PDF.APreferences.Keg.AutoComplete; }
    }

    /// <summary>
    /// Null or empty text is ignored, and so is any text while the preference is off.
    /// </summary>
    public void Add(string pKey, string pText)
    {
      if (!PDF.APreferences.Keg.AutoComplete)
      {
        return;
      }

      if (!string.IsNullOrEmpty(pText))
      {
        GetAutoCompleteSource(pKey).AddHistory(pText);
      }
    }

    /// <summary>
    /// Get the alias for the autoCompleteManager for a BSIColumnItem
    /// </summary>
    public static string GetColumnKey(PDF.Columns.BSIColumnItem bci)
    {
      // A user-defined column is keyed by its name, not its serialization key; a key starting with
      // "UserDefined" on a column named Cost becomes "UserDefined_Cost".
      var key = bci.SerializationKey;
      if (key.StartsWith("UserDefined"))
      {
        key = string.Format("{0}_{1}", "UserDefined", bci.Name);
      }
      return key;
    }

    /// <summary>
    /// Get the alias for the autoCompleteManager for a TLColumn
    /// </summary>
    public static string GetColumnKey(TLColumn column)
    {
      // Same rule as the BSIColumnItem overload, using the column's Key in place of a name.
      var key = column.SerializationKey;
      if (key.StartsWith("UserDefined"))
      {
        key = string.Format("{0}_{1}", "UserDefined", column.Key);
      }
      return key;
    }

    #region IUserSettings Members

    public void LoadUserSettings(XElement pXel)
    {
      // Dictionary.Add throws if two Source elements share a Key attribute. The Select is
      // deferred, so the Value texts are read from the XML only when the source's SetHistory
      // enumerates them.
      foreach (var elSource in pXel.Elements(KEY_SOURCE))
      {
        var sRootKey = elSource.Attribute(KEY_KEY).Value;
        _historyCaches.Add(sRootKey, elSource.Elements(KEY_VALUE).Select(x2 => x2.Value));
      }
    }

    public void SaveUserSettings(XmlWriter pXmlTextWriter)
    {
      // Only sources in m_oAutoCompleteSources are written, each as a Source element with a Key
      // attribute and one Value child per history string; LoadCachedSources turns keys left in
      // _historyCaches into sources.
      foreach(var sRootKey in m_oAutoCompleteSources.Keys)
      {
        pXmlTextWriter.WriteStartElement(KEY_SOURCE);
        pXmlTextWriter.WriteAttributeString(KEY_KEY, sRootKey);

        foreach (var text in m_oAutoCompleteSources[sRootKey].GetHistoryStrings())
        {
          pXmlTextWriter.WriteElementString(KEY_VALUE, text);
        }

        pXmlTextWriter.WriteEndElement();
      }
    }
    #endregion
  }
}
