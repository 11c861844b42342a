/*
 * Declares the template DOM class tagged with the XFA name "float", adding nothing to Content
 * beyond an empty public constructor.
 */
using Mirilix.XFA;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMPDFModel;
using Mirilix.XFA.PrintRender;
using Mirilix.XFA.PrintRender.Renderers;
using Mirilix.XFA.XFAUtil;
using XNames = Mirilix.XFA.Common.XfaDomXmlnsNames;


namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("float")]
    class Float : Content
    {
        public Float()
        {
        }
    }
}
