/*
 * Serves as a WinForms AutoCompleteStringCollection that is itself a text box's custom source, so
 * the built-in suggest-and-append list reads its strings directly. It also adds a box's text to
 * the collection when focus leaves that box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Support.AutoComplete
{
  public class ClassicAutoComplete : AutoCompleteStringCollection, IAutoCompleteSource
  {
    public IEnumerable<string> GetDynamicStrings(string prefix)
    {
      return this.Cast<string>().Where(a => a.StartsWith(prefix));
    }

    public IEnumerable<string> GetHistoryStrings()
    {
      // ToList returns a snapshot, so later additions do not change a list already handed out.
      return this.Cast<string>().ToList();
    }

    /// <summary>
    /// Clearing first makes the input replace the history; duplicates in the input are kept because
    /// Add is used instead of AddHistory.
    /// </summary>
    public void SetHistory(IEnumerable<string> text)
    {
      Clear();
      foreach (string str in text)
      {
        Add(str);
      }
    }

    public void AddHistory(string text)
    {
      if (!Contains(text))
      {
        Add(text);
      }
    }

    public void Subscribe(TextBox tb)
    {
      tb.AutoCompleteSource = AutoCompleteSource.CustomSource;
      tb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      tb.AutoCompleteCustomSource = this;
      // The Leave handler records whatever the user typed, skipping empty text, and ignores
      // duplicates through AddHistory.
      tb.Leave += TbOnLeave;
    }

    public void Unsubscribe(TextBox pTextBox)
    {
      pTextBox.AutoCompleteMode = AutoCompleteMode.None;
      pTextBox.AutoCompleteSource = AutoCompleteSource.None;
      pTextBox.Leave -= TbOnLeave;
    }

    private void TbOnLeave(object sender, System.EventArgs e)
    {
      var text = (sender as TextBox).Text;
      if (!string.IsNullOrEmpty(text))
      {
        AddHistory(text);
      }
    }
  }
}
