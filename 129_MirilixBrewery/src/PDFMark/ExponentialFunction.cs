// ExponentialFunction's one caller, Shading.SetExponentialFunction (Mark.cs), makes it from the document, a
// domain, C0, C1 and the exponent N and writes its Data inline under the shading's /Function. It is the PDF
// type-2 (exponential interpolation) function dictionary: /FunctionType 2 /Domain [..] /C0 [..] /C1 [..] /N n
// (PDF 1.7, section 7.10.3), built as the pdfmark classes beside it build theirs (a MarkDict whose Data holds
// the keys).
using System;

namespace Mirilix.Brewery.PDFMark
{
    public class ExponentialFunction : MarkDict
    {
        private const string BASENAME = "BBFUNC";
        private const string KEY_FUNCTION_TYPE = "/FunctionType";
        private const string KEY_DOMAIN = "/Domain";
        private const string KEY_C0 = "/C0";
        private const string KEY_C1 = "/C1";
        private const string KEY_N = "/N";

        public ExponentialFunction(PsDoc pPsDoc, double[] pDomain, double[] pC0, double[] pC1, double pN)
            : base(pPsDoc, BASENAME)
        {
            this.Data[KEY_FUNCTION_TYPE] = "2";
            this.Data[KEY_DOMAIN] = Utilities.PdfArrayStr(ToObjects(pDomain));
            this.Data[KEY_C0] = Utilities.PdfArrayStr(ToObjects(pC0));
            this.Data[KEY_C1] = Utilities.PdfArrayStr(ToObjects(pC1));
            this.Data[KEY_N] = Utilities.STR(pN);
        }

        private static object[] ToObjects(double[] pValues)
        {
            return Array.ConvertAll(pValues, v => (object)v);
        }
    }
}
