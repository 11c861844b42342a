using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// A source of auto-complete strings.
  /// </summary>
  public interface IAutoCompleteSource
  {
    /// <summary>
    /// Gets the strings that start with the given prefix.
    /// </summary>
    /// <param name="prefix">The typed prefix.</param>
    IEnumerable<string> GetDynamicStrings(string prefix);

    /// <summary>
    /// Gets the history strings.
    /// </summary>
    IEnumerable<string> GetHistoryStrings();

    /// <summary>
    /// The number of entries.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Clears the entries.
    /// </summary>
    void Clear();

    /// <summary>
    /// Sets the history.
    /// </summary>
    /// <param name="text">The history strings.</param>
    void SetHistory(IEnumerable<string> text);

    /// <summary>
    /// Adds a string to the history.
    /// </summary>
    /// <param name="text">The string to add.</param>
    void AddHistory(string text);

    /// <summary>
    /// Attaches the source to a text box.
    /// </summary>
    /// <param name="tb">The text box.</param>
    void Subscribe(TextBox tb);

    /// <summary>
    /// Detaches the source from a text box.
    /// </summary>
    /// <param name="tb">The text box.</param>
    void Unsubscribe(TextBox tb);
  }
}
