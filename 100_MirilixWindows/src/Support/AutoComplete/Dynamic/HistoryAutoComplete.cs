/*
 * Holds a plain list of history strings and returns those that start with the typed text.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Support.AutoComplete.Dynamic
{
  public class HistoryAutoComplete : IDynamicAutoCompleteComponent
  {
    public int Count => _historyEntries.Count;

    public IEnumerable<string> GetAutoCompletes(string textBoxText = "")
    {
      return _historyEntries.Where(a => a.StartsWith(textBoxText));
    }

    /// <summary>
    /// Add skips exact duplicates, but SetHistory takes the sequence as given, so Count can include
    /// duplicates and blank entries that GetHistory filters out.
    /// </summary>
    public void Add(string text)
    {
      if (!_historyEntries.Contains(text))
      {
        _historyEntries.Add(text);
      }
    }

    public IEnumerable<string> GetHistory()
    {
      return _historyEntries.Where(a => !string.IsNullOrWhiteSpace(a)).Distinct();
    }

    public void Clear()
    {
      _historyEntries.Clear();
    }

    public void SetHistory(IEnumerable<string> text)
    {
      // ToList copies the sequence, so a deferred query is evaluated here once.
      _historyEntries = text.ToList();
    }

    private List<string> _historyEntries = new List<string>();
  }
}
