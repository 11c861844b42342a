/*
 * Models the XFA date element as Content with no added members; the cast selects the string
 * constructor of Content, passing null.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("date")]
    class XFADate : Content
    {
        public XFADate()
            : base( (string)null )
        {
        }
	}// end class XFADate
}// end namespace
