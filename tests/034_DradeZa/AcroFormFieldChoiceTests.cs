using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.JavaScript;
using Mirilix.Core.XFA;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class AcroFormFieldChoiceTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));

        public AcroFormFieldChoiceTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// Resetting a form clears the selection of a combo box that has no default value.
        /// </summary>
        [Fact]
        public void AResetComboBoxWithNoDefaultHasNothingSelected()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "combo.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Ch /Ff 131072 /T (choice) /Opt [(A) (B)] /V (B) /Rect [10 10 90 30] /P 3 0 R >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            AcroFormFieldChoice choice = Assert.IsAssignableFrom<AcroFormFieldChoice>(doc.DocCatalog.AcroForm[0]);
            Assert.Equal("B", Assert.Single(choice.SelectedItems).Value);

            doc.DocCatalog.AcroForm.ResetAll();

            Assert.Empty(choice.SelectedItems);
        }

        /// <summary>
        /// Deleting an unselected option of a choice field whose widget is a kid removes it from the options.
        /// </summary>
        [Fact]
        public void DeleteOptionOfAFieldWithAWidgetKidRemovesIt()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "kid.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [5 0 R] >>",
                "<< /FT /Ch /Ff 131072 /T (choice) /Opt [(A) (B)] /V (A) /Kids [5 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /Parent 4 0 R /Rect [10 10 90 30] /P 3 0 R >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            AcroFormFieldChoice choice = Assert.IsAssignableFrom<AcroFormFieldChoice>(doc.DocCatalog.AcroForm[0]);

            Assert.True(choice.DeleteOption(1));

            Assert.Equal("A", Assert.Single(choice.Options).Option);
        }

        /// <summary>
        /// A value that the XFA form does not take (its field's calculation may not be
        /// overridden) is reported as not set on the combo box, which keeps its selection.
        /// </summary>
        [Fact]
        public void AValueTheXFAFormRefusesIsReportedAsNotSet()
        {
            const string xfa =
                "<xdp:xdp xmlns:xdp=\"http://ns.adobe.com/xdp/\"><template xmlns=\"http://www.xfa.org/schema/xfa-template/3.3/\">" +
                "<subform name=\"form1\" layout=\"tb\">" +
                "<pageSet><pageArea name=\"Page1\"><contentArea x=\"0.25in\" y=\"0.25in\" w=\"8in\" h=\"10.5in\"/>" +
                "<medium stock=\"letter\" short=\"8.5in\" long=\"11in\"/></pageArea></pageSet>" +
                "<field name=\"choice\" w=\"2in\" h=\"0.3in\"><ui><choiceList open=\"onEntry\"/></ui>" +
                "<items><text>A</text><text>B</text></items><calculate override=\"ignore\"/>" +
                "<bind match=\"none\"/><value><text>A</text></value></field>" +
                "</subform></template></xdp:xdp>";
            IXFAFactory factory = XFAFactory.Factory;
            XFAFactory.Factory = new XFAFactoryImp();
            try
            {
                Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "xfa.pdf"), new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] /XFA 6 0 R >> >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Annots [5 0 R] >>",
                    "<< /T (form1[0]) /Kids [5 0 R] >>",
                    "<< /Type /Annot /Subtype /Widget /FT /Ch /Ff 131072 /T (choice[0]) /Parent 4 0 R /Opt [(A) (B)] /V (A) /Rect [18 700 162 722] /P 3 0 R >>",
                    "<< /Length " + xfa.Length + " >>\nstream\n" + xfa + "\nendstream",
                }), true, out Documents.DocumentOpenResultEnu _);
                AcroFormFieldChoiceComboBox choice = Assert.IsAssignableFrom<AcroFormFieldChoiceComboBox>(doc.DocCatalog.AcroForm[1]);

                Assert.False(choice.SetCustomText(CommitKeyEnu.CommittedEnter, "B"));
                Assert.Equal("A", Assert.Single(choice.SelectedItems).Value);
            }
            finally
            {
                XFAFactory.Factory = factory;
            }
        }
    }
}
