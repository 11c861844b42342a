// The parse command items name a content-stream operator by it: each operator's characters packed
// into an int, high byte first (as ParseCommandItem stores m_iCmd, e.g. rg = ('r' << 8) + 'g' =
// 29287). A value converts to and from int both ways, so a Keywords parameter takes an operator
// code and hands it on as an int. The codes are CMDCode's.
using DradeZa.PDFGraphics.Cleanse;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal struct Keywords
    {
        /// <summary>No operator (a command item that only carries inserted commands).</summary>
        public const int NUL = 0;
        /// <summary>BDC</summary>
        public const int BDC = (int)CMDCode.BDC;
        /// <summary>BI</summary>
        public const int BI = (int)CMDCode.BI;
        /// <summary>BMC</summary>
        public const int BMC = (int)CMDCode.BMC;
        /// <summary>CS</summary>
        public const int CS = (int)CMDCode.CS_U;
        /// <summary>Do</summary>
        public const int Do = (int)CMDCode.Do;
        /// <summary>EMC</summary>
        public const int EMC = (int)CMDCode.EMC;
        /// <summary>G</summary>
        public const int G = (int)CMDCode.G_U;
        /// <summary>J</summary>
        public const int J = (int)CMDCode.J;
        /// <summary>K</summary>
        public const int K = (int)CMDCode.K_U;
        /// <summary>M</summary>
        public const int M = (int)CMDCode.M;
        /// <summary>MP</summary>
        public const int MP = (int)CMDCode.MP;
        /// <summary>Q</summary>
        public const int Q = (int)CMDCode.Q;
        /// <summary>RG</summary>
        public const int RG = (int)CMDCode.RG_U;
        /// <summary>SC</summary>
        public const int SC = (int)CMDCode.SC_U;
        /// <summary>SCN</summary>
        public const int SCN = (int)CMDCode.SCN;
        /// <summary>cm</summary>
        public const int cm = (int)CMDCode.cm;
        /// <summary>cs</summary>
        public const int cs = (int)CMDCode.CS_L;
        /// <summary>d</summary>
        public const int d = (int)CMDCode.d;
        /// <summary>g</summary>
        public const int g = (int)CMDCode.g_L;
        /// <summary>gs</summary>
        public const int gs = (int)CMDCode.gs;
        /// <summary>i</summary>
        public const int i = (int)CMDCode.i;
        /// <summary>j</summary>
        public const int j = (int)CMDCode.j;
        /// <summary>k</summary>
        public const int k = (int)CMDCode.k_L;
        /// <summary>q</summary>
        public const int q = (int)CMDCode.q;
        /// <summary>rg</summary>
        public const int rg = (int)CMDCode.rg_L;
        /// <summary>ri</summary>
        public const int ri = (int)CMDCode.ri;
        /// <summary>sc</summary>
        public const int sc = (int)CMDCode.SC_L;
        /// <summary>scn</summary>
        public const int scn = (int)CMDCode.scn;
        /// <summary>sh</summary>
        public const int sh = (int)CMDCode.sh;
        /// <summary>w</summary>
        public const int w = (int)CMDCode.w;

        private readonly int m_iCode;

        private Keywords(int pCode)
        {
            m_iCode = pCode;
        }

        public static implicit operator int(Keywords pKeyword)
        {
            return pKeyword.m_iCode;
        }

        public static implicit operator Keywords(int pCode)
        {
            return new Keywords(pCode);
        }

        /// <summary>
        /// The operator as it is written in a content stream.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            for (int iCode = m_iCode; iCode != 0; iCode >>= 8)
                sb.Insert(0, (char)(iCode & 0xFF));
            return sb.ToString();
        }
    }
}
