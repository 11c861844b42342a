/*
 * Text edit field that also exposes a date-time picker setting.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFADateTimeField : IXFATextEditField
    {
        Picker Picker { get; }
    }
}
