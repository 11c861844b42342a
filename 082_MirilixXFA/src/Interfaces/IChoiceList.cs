/*
 * Read-only choice list settings: when a choice commits, how the list opens, margin, extras and a
 * binary TextEdit flag.
 */
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.Interfaces
{
    public interface IChoiceList
    {
        CommitOn CommitOn { get; }

        IExtras Extras { get; }

        IMargin Margin { get; }

        Open Open { get; }

        BinaryValue TextEdit { get; }        
    }
}
