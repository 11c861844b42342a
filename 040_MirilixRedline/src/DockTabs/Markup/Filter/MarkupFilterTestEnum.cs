/*
 * Lists the string comparisons a markup filter can apply, each paired with its negation.
 */
using Mirilix.Redline.Support.Annotations;
using Mirilix.Utilities;

namespace Mirilix.Redline.DockTabs.Markup.Filter
{
    internal enum MarkupFilterTestEnum
    {
        Equals,
        NotEquals,
        Contains,
        NotContains,
        BeginsWith,
        NotBeginsWith,
        EndsWith,
        NotEndsWith
    }
}
