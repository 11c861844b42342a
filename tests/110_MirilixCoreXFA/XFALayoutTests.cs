using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Interfaces;
using Xunit;

namespace Mirilix.Tests.XFA
{
    // A field flowed left to right into a subform of fixed width and height starts at the subform's left edge.
    public class XFALayoutTests
    {
        [Fact]
        public void PlacesAFieldAtTheLeftEdgeOfAFixedSizeRowFlowSubform()
        {
            string template =
                "<template xmlns=\"http://www.xfa.org/schema/xfa-template/3.3/\">" +
                "<subform name=\"form1\" layout=\"tb\">" +
                "<pageSet><pageArea name=\"Page1\"><contentArea x=\"0.25in\" y=\"0.25in\" w=\"8in\" h=\"10.5in\"/>" +
                "<medium stock=\"letter\" short=\"8.5in\" long=\"11in\"/></pageArea></pageSet>" +
                "<subform name=\"row\" layout=\"lr-tb\" w=\"4in\" h=\"1in\">" +
                "<field name=\"a\" w=\"1in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "</subform></subform></template>";
            IXFAForm form = new XFAFactoryImp().CreateXFAForm(
                new Dictionary<string, string> { { XFAFactory.DomTitleTemplate, template } }, null, null, false, null, null, "form.pdf");
            form.Initialize();

            var field = form.Pages[0].VisibleLayoutPageContent.Single(c => c.Name == "a");
            Assert.Equal(18f, field.X, 2);   // the content area's x, 0.25in
        }
    }
}
