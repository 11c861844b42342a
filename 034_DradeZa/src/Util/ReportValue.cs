/*
 * Accumulates numeric samples under one name, keeping their count, their sum and the five largest
 * values with the document and page each came from. ToString prints the sum, count, average and
 * maximum, then one line per kept maximum. Numbers are formatted with PDFUtil.NFI.
 */
using System.Text;

namespace DradeZa.Util
{
    internal class ReportValue
    {
        private const int MAX_COUNT = 5;
        private ReportValueMaxItem[] m_oMaxItem;
        private string m_sName;
        private int m_iCounter;
        private double m_dTotal;

        internal ReportValue(string pName)
        {
            m_sName = pName;
            m_iCounter = 0;
            m_dTotal = 0;
            m_oMaxItem = new ReportValueMaxItem[MAX_COUNT];
        }

        internal void Add(double pVal, string pActiveDocumentFileName, int pActivePageNumber)
        {
            m_iCounter++;
            m_dTotal += pVal;
            int iStop = -1;
            // Uses the same top-five insertion as ReportTimer.End: iStop becomes the highest slot
            // that is empty or holds a value below pVal. Example: maxima 10,4,null,null,null and
            // pVal 4 give iStop 2, so the new 4 goes after the existing one.
            for (int i = MAX_COUNT - 1; i >= 0; i--)
            {
                if (m_oMaxItem[i] == null || m_oMaxItem[i].MaxValue < pVal)
                {
                    iStop = i;
                }
                else
                {
                    break;
                }
            }
            if (iStop != -1)
            {
                // copy everything down 1
                for (int i = MAX_COUNT - 1; i > iStop; i--)
                {
                    m_oMaxItem[i] = m_oMaxItem[i - 1];
                }

                // enter the new item
                m_oMaxItem[iStop] = new ReportValueMaxItem(pVal, pActiveDocumentFileName, pActivePageNumber);
            }
        }

        public override string ToString()
        {
            StringBuilder oSB = new StringBuilder();

            // With no samples the divisor is 1, and the zero total gives an average of 0.
            double ave = m_dTotal / ((m_iCounter <= 0) ? 1 : m_iCounter);
            

            // "N0" shows each number rounded to a whole value with group separators, so fractional
            // samples appear rounded.
            oSB.AppendFormat(PDFUtil.NFI, 
                "{0,-20} : {1,-1:N0},  count={2,8:N0},  ave={3,-16:N0},  max={4,-16:N0}",
                m_sName, 
                m_dTotal, 
                m_iCounter,
                ave,
                (m_oMaxItem[0] != null) ? m_oMaxItem[0].MaxValue : 0);

            for (var i = 0; i < MAX_COUNT; i++)
            {
                if (m_oMaxItem[i] != null)
                {
                    oSB.AppendFormat(
                        PDFUtil.NFI, 
                        "\r\n{0, 16} max = {1,-16:N0}  Page {2, -4} of {3}", 
                        i + 1,
                        m_oMaxItem[i].MaxValue, 
                        m_oMaxItem[i].DocPage, 
                        m_oMaxItem[i].DocName
                        );
                }
            }

            oSB.AppendFormat("\r\n");

            return oSB.ToString();
        }
    }

    internal class ReportValueMaxItem
    {
        public double MaxValue;
        public string DocName;
        public int DocPage;

        public ReportValueMaxItem(double pVal, string pName, int pPage)
        {
            MaxValue = pVal;
            DocName = pName;
            DocPage = pPage;
        }
    }
}
