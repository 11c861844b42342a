/*
 * full is 0 and the default, and interactiveForm is 1; each is tagged with its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum BaseProfile
    {
        [XFAXMLEnum("full")]
        full = 0,
        [XFAXMLEnum("interactiveForm")]
        interactiveForm,
    }
}
