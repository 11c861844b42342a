/*
 * Combines a history list with pluggable components into one sorted completion list. Each text box
 * is attached through an AutoCompleteTextBox that is created with this object. History does the
 * storage, so Count, Clear, AddHistory, SetHistory and GetHistoryStrings forward to it, while the
 * components contribute only to GetDynamicStrings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.AutoComplete.Dynamic;

namespace Mirilix.Windows.Support.AutoComplete
{
  public class DynamicAutoComplete : IAutoCompleteSource
  {
    private HistoryAutoComplete History;
    private List<IDynamicAutoCompleteComponent> DynamicComponents;
    private Dictionary<TextBox, AutoCompleteTextBox> _autocompletes = new Dictionary<TextBox, AutoCompleteTextBox>();

    public DynamicAutoComplete(params IDynamicAutoCompleteComponent[] dynamicHandlers)
    {
      History = new HistoryAutoComplete();
      DynamicComponents = dynamicHandlers.ToList();
    }

    public void AddComponent(IDynamicAutoCompleteComponent component)
    {
      DynamicComponents.Add(component);
    }

    public void Subscribe(TextBox pTextBox)
    {
      // A box is wrapped at most once; repeated Subscribe calls keep the first wrapper.
      if (_autocompletes.ContainsKey(pTextBox))
      {
        return;
      }
      var autoComplete = new AutoCompleteTextBox(pTextBox, this);
      _autocompletes.Add(pTextBox, autoComplete);
    }

    public void Unsubscribe(TextBox tb)
    {
    }

    public IEnumerable<string> GetDynamicStrings(string prefix)
    {
      // History is queried with an empty prefix, which returns every entry. The combined list is
      // then filtered by prefix once, blanks and duplicates are dropped, and the rest is sorted.
      var all = History.GetAutoCompletes("")
        .Concat(DynamicComponents.SelectMany(component => component?.GetAutoCompletes(prefix)));

      return all.Where(a => !string.IsNullOrWhiteSpace(a) && a.StartsWith(prefix)).Distinct().OrderBy(x => x);
    }

    /// <summary>
    /// Counts history entries only, so suggestions from components never make the manager's IsEmpty
    /// false.
    /// </summary>
    public int Count
    {
      get
      {
        return History.Count;
      }
    }

    public void Clear()
    {
      History.Clear();
    }

    public void AddHistory(string text)
    {
      History.Add(text);
    }

    public void SetHistory(IEnumerable<string> text)
    {
      History.SetHistory(text);
    }

    public IEnumerable<string> GetHistoryStrings()
    {
      return History.GetHistory();
    }
  }
}
