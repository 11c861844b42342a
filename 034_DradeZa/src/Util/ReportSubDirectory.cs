/*
 * Records how long processing of one named subdirectory took, from construction until the first
 * SetEnd with a matching name. ToString formats the result as a timing line indented by the
 * nesting level given at construction.
 */
using System;
using System.Text;

namespace DradeZa.Util
{
    internal class ReportSubDirectory
    {
        private string m_sSubDirectory;
        private DateTime m_oStartTime;
        private DateTime m_oEndTime;
        private int m_iIndent;
        private bool m_bDone;

        public ReportSubDirectory(string pSubDirectory, int pIndent)
        {
            m_sSubDirectory = pSubDirectory;
            m_oStartTime = DateTime.Now;
            if (pIndent > -1)
            {
                // Four spaces per level plus one: level 2 gives 9 spaces, and any negative level
                // gives 1.
                m_iIndent = pIndent * 4 + 1;
            }
            else
            {
                m_iIndent = 1;
            }
            m_bDone = false;
        }
        
        /// <summary>
        /// Once an end has been recorded, every later call returns false, even with the same name.
        /// A name that does not match, compared with ordinal ==, leaves the entry open and also
        /// returns false.
        /// </summary>
        public bool SetEnd(string pSubDirectory)
        {
            if (m_bDone)
            {
                return false;
            }
            if (m_sSubDirectory == pSubDirectory)
            {
                m_oEndTime = DateTime.Now;
                m_bDone = true;
            }
            return m_bDone;
        }

        public override string ToString()
        {
            StringBuilder sRet = new StringBuilder();

            sRet.Append(' ', 4);
            sRet.AppendFormat("{0, -18}", (m_oEndTime - m_oStartTime).ToString());
            sRet.Append(' ', m_iIndent);
            sRet.Append(m_sSubDirectory);

            return sRet.ToString();
        }
    }
}
