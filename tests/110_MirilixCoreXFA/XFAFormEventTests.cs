using System.Collections.Generic;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Interfaces;
using Xunit;

namespace Mirilix.Tests.XFA
{
    // A form whose subform declares a click event reports that it supports click events, and not change events.
    public class XFAFormEventTests
    {
        [Fact]
        public void SupportsAnEventDeclaredOnASubform()
        {
            var streams = new Dictionary<string, string>
            {
                { XFAFactory.DomTitleTemplate,
                  "<template xmlns=\"http://www.xfa.org/schema/xfa-template/3.3/\">" +
                  "<subform name=\"form1\" layout=\"tb\">" +
                  "<pageSet><pageArea name=\"Page1\"><contentArea x=\"0.25in\" y=\"0.25in\" w=\"8in\" h=\"10.5in\"/>" +
                  "<medium stock=\"letter\" short=\"8.5in\" long=\"11in\"/></pageArea></pageSet>" +
                  "<event activity=\"click\"/>" +
                  "</subform></template>" }
            };
            IXFAForm form = new XFAFactoryImp().CreateXFAForm(streams, null, null, false, null, null, "form.pdf");

            Assert.True(form.SupportsEvent(EventActivity.click));
            Assert.False(form.SupportsEvent(EventActivity.change));
        }
    }
}
