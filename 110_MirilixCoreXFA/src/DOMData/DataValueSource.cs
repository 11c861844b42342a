/*
 * metadata is 0 and data is 1, set as explicit int values with matching XFAXMLEnum strings.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMData
{
    public enum DataValueSource
    {
        [XFAXMLEnum("metadata")]
        metadata = 0,
        [XFAXMLEnum("data")]
        data = 1
    }
}
