using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Interfaces;
using Xunit;

namespace Mirilix.Tests.XFA
{
    // Fields laid out in subforms: flowed left to right into a subform of fixed width and height, a field starts at the
    // subform's left edge and the next one follows it (right to left, the other way round); a centred field in a
    // top-to-bottom subform keeps to its insets.
    public class XFALayoutTests
    {
        [Fact]
        public void PlacesAFieldAtTheLeftEdgeOfAFixedSizeRowFlowSubform()
        {
            IXFAForm form = Layout(
                "<subform name=\"row\" layout=\"lr-tb\" w=\"4in\" h=\"1in\">" +
                "<field name=\"a\" w=\"1in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "</subform>");

            var field = form.Pages[0].VisibleLayoutPageContent.Single(c => c.Name == "a");
            Assert.Equal(18f, field.X, 2);   // the content area's x, 0.25in
        }

        // A second field in the same fixed-size row follows the first.
        [Fact]
        public void PlacesASecondFieldBesideTheFirstInAFixedSizeRowFlowSubform()
        {
            IXFAForm form = Layout(
                "<subform name=\"row\" layout=\"lr-tb\" w=\"4in\" h=\"1in\">" +
                "<field name=\"a\" w=\"1in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "<field name=\"b\" w=\"1in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "</subform>");

            var content = form.Pages[0].VisibleLayoutPageContent;
            Assert.Equal(18f, content.Single(c => c.Name == "a").X, 2);
            Assert.Equal(90f, content.Single(c => c.Name == "b").X, 2);   // 0.25in + 1in
        }

        // The same, flowed right to left: the first field ends at the row's right edge and the second stands left of it.
        [Fact]
        public void PlacesASecondFieldLeftOfTheFirstInAFixedSizeRightToLeftRowSubform()
        {
            IXFAForm form = Layout(
                "<subform name=\"row\" layout=\"rl-tb\" w=\"4in\" h=\"1in\">" +
                "<field name=\"a\" w=\"1in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "<field name=\"b\" w=\"1in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "</subform>");

            var content = form.Pages[0].VisibleLayoutPageContent;
            Assert.Equal(234f, content.Single(c => c.Name == "a").X, 2);   // 0.25in + 4in - 1in
            Assert.Equal(162f, content.Single(c => c.Name == "b").X, 2);
        }

        // A centred field sits in the middle of the width left between its subform's insets.
        [Fact]
        public void CentresAFieldBetweenTheInsetsOfATopToBottomSubform()
        {
            IXFAForm form = Layout(
                "<subform name=\"box\" layout=\"tb\" w=\"100pt\" h=\"50pt\"><margin leftInset=\"10pt\" rightInset=\"0pt\"/>" +
                "<field name=\"c\" w=\"20pt\" h=\"10pt\" hAlign=\"center\"><ui><textEdit/></ui><bind match=\"none\"/></field>" +
                "</subform>");

            Assert.Equal(63f, form.Pages[0].VisibleLayoutPageContent.Single(c => c.Name == "c").X, 2);   // 18 + 10 + (90 - 20) / 2
        }

        static IXFAForm Layout(string content)
        {
            string template =
                "<template xmlns=\"http://www.xfa.org/schema/xfa-template/3.3/\">" +
                "<subform name=\"form1\" layout=\"tb\">" +
                "<pageSet><pageArea name=\"Page1\"><contentArea x=\"0.25in\" y=\"0.25in\" w=\"8in\" h=\"10.5in\"/>" +
                "<medium stock=\"letter\" short=\"8.5in\" long=\"11in\"/></pageArea></pageSet>" +
                content + "</subform></template>";
            IXFAForm form = new XFAFactoryImp().CreateXFAForm(
                new Dictionary<string, string> { { XFAFactory.DomTitleTemplate, template } }, null, null, false, null, null, "form.pdf");
            form.Initialize();
            return form;
        }
    }
}
