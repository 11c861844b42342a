/*
 * Declares the filter selection choices and the result codes for applying a saved filter.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Markup
{
    public enum FilterSelection
    {
        Basic,
        Custom,
        ClearAll
    }

    public enum ApplySavedFilterStatus
    {
        Success,
        CouldNotMatchColumn,
        CouldNotMatchUserColumn,
        Error
    }
}
