/*
 * Read-only highlight style of a button, given as one Highlight member such as Push.
 */
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.Interfaces
{
    public interface IButton
    {
        Highlight Highlight { get; }
    }
}
