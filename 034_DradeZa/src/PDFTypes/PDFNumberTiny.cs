using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    internal class PDFNumberTiny : PDFNumberFloat
    {
        public PDFNumberTiny(float pVal)
            : base(pVal)
        {
        }

        public override string ToPDFString()
        {
            // "F20" forces fixed notation so tiny values never appear in exponent form; trailing
            // zeros and then a bare '.' are trimmed, e.g. 0.5 gives "0.5".
            return ValueFloat.ToString("F20", PDFUtil.NFI).TrimEnd('0').TrimEnd('.');
        }

        public override PDFObject Clone()
        {
            return new PDFNumberTiny(ValueFloat);
        }

        public override bool CompareData(PDFObject pData)
        {
            var pdfNumber = pData as PDFNumber;
            if (pdfNumber == null)
            {
                return false;
            }
            return Math.Abs(ValueFloat - pdfNumber.ValueFloat) <= COMPARE_EPSILON;
        }

        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            // PDFNumberTiny values are floats that are designed to output very precisely
            // Compared to regular PDFNumbers that widely can have some resolution loss in the conversion to string
            string toStr;
            if (Math.Abs(ValueFloat) < COMPARE_EPSILON)
            {
                // Zero value numbers need special formatting since a 0 with decimal point formatting is still kept
                toStr = ValueFloat.ToString("#.################", PDFUtil.NFI);
            }
            else if (Math.Abs(ValueFloat) >= 10000000) // precise to 7 digits
            {
                // At this magnitude a float holds only about 7 significant digits, so the fraction
                // is dropped by casting; the cast truncates toward zero.
                toStr = ((long)ValueFloat).ToString(PDFUtil.NFI);
            }
            else
            {
                toStr = ValueFloat.ToString(PDFUtil.NFI);
            }

            // A value below the tolerance formats with the "#" pattern, which prints nothing for
            // zero, so this substitutes "0" to keep the token non-empty.
            if (string.IsNullOrEmpty(toStr))
            {
                toStr = "0";
            }

            Write(pStream, toStr);
        }
    }
}
