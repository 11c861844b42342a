/*
 * Returns auto-complete strings for the given text, which defaults to empty.
 */
using System.Collections.Generic;

namespace Mirilix.Windows.Support.AutoComplete
{
    public interface IDynamicAutoCompleteComponent
    {
        IEnumerable<string> GetAutoCompletes(string textBoxText = "");
    }
}
