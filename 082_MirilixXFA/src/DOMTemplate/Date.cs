using System;
using System.Xml.XPath;
using System.Linq;
using Mirilix.XFA;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMPDFModel;
using Mirilix.XFA.PrintRender;
using Mirilix.XFA.PrintRender.Renderers;
using Mirilix.XFA.XFAUtil;
using BB = Mirilix.XFA.Common.Common;
using XNames = Mirilix.XFA.Common.XfaDomXmlnsNames;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// This class corresponds to the XFA Schema sub element 'Date' defined in the XFA Specification 2.3.2 and implements the corresponding DOM Object from the specification.
    /// </summary>
    /// <seealso href="..\XFA Spec Dox\XFA%203.3.chm::/dataDescp/date.htm"/>
    /// <seealso href="..\XFA Spec Dox\XFA%203.3.chm::/formTab/ValueWidgetTab/date.htm"/>
    class Date : Content
    {
        /// <summary>
        /// Constructs a new DOM_Date.
        /// </summary>
        public Date()
        {
        }
    }
}
