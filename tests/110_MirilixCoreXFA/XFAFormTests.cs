using System.Collections.Generic;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Xunit;

namespace Mirilix.Tests.XFA
{
    // An XFA form's template packet (as the PDF engine hands it over) opened through 110's own factory: the field,
    // found by its AcroForm name, shows its value, and a value typed into it is taken; with a data packet, the field shows
    // the data's value, is reached by its rooted address, and what is typed goes back into the data. A field whose value
    // is a boolean opens too.
    public class XFAFormTests
    {
        const string Template =
            "<template xmlns=\"http://www.xfa.org/schema/xfa-template/3.3/\">" +
            "<subform name=\"form1\" layout=\"tb\">" +
            "<pageSet><pageArea name=\"Page1\"><contentArea x=\"0.25in\" y=\"0.25in\" w=\"8in\" h=\"10.5in\"/>" +
            "<medium stock=\"letter\" short=\"8.5in\" long=\"11in\"/></pageArea></pageSet>" +
            "<field name=\"name\" w=\"2in\" h=\"0.3in\"><ui><textEdit/></ui><bind match=\"none\"/><value><text>Ada</text></value></field>" +
            "</subform></template>";

        [Fact]
        public void OpensAFormShowsAFieldValueAndTakesAnEnteredOne()
        {
            var streams = new Dictionary<string, string>
            {
                { XFAFactory.DomTitleTemplate, Template }
            };
            IXFAForm form = new XFAFactoryImp().CreateXFAForm(streams, null, null, false, null, null, "form.pdf");

            var field = form.GetCorrespondingXFAFormField("form1[0].name[0]") as IXFAField;
            Assert.NotNull(field);
            Assert.Equal("Ada", field.DisplayValue);

            Assert.True(field.PassValueToXFA("Grace"));
            Assert.Equal("Grace", field.DisplayValue);
        }

        [Fact]
        public void BindsAFieldToTheDataPacket()
        {
            var streams = new Dictionary<string, string>
            {
                { XFAFactory.DomTitleTemplate, Template.Replace("<bind match=\"none\"/>", "") },
                { XFAFactory.DomTitleDataset,
                  "<xfa:datasets xmlns:xfa=\"http://www.xfa.org/schema/xfa-data/1.0/\"><xfa:data>" +
                  "<form1><name>Grace</name></form1></xfa:data></xfa:datasets>" }
            };
            IXFAForm form = new XFAFactoryImp().CreateXFAForm(streams, null, null, false, null, null, "form.pdf");

            var field = form.GetCorrespondingXFAFormField("form1[0].name[0]") as IXFAField;
            Assert.Equal("Grace", field.DisplayValue);
            Assert.Equal("Grace", (form.GetCorrespondingXFAFormField("xfa.form.form1.name") as IXFAField)?.DisplayValue);

            Assert.True(field.PassValueToXFA("Lin"));
            form.Save(out string formDOM, out string dataDOM);
            Assert.Contains("<name>Lin</name>", dataDOM);
        }

        [Fact]
        public void OpensAFormWhoseFieldHoldsABooleanValue()
        {
            var streams = new Dictionary<string, string>
            {
                { XFAFactory.DomTitleTemplate, Template.Replace("<text>Ada</text>", "<boolean>1</boolean>") }
            };
            IXFAForm form = new XFAFactoryImp().CreateXFAForm(streams, null, null, false, null, null, "form.pdf");

            Assert.Equal("1", (form.GetCorrespondingXFAFormField("form1[0].name[0]") as IXFAField)?.DisplayValue);
        }
    }
}
