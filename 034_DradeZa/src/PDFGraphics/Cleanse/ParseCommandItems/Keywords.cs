// Written for the build: Keywords stands nowhere in the tree. The parse command items name a
// content-stream operator by it: each operator's characters packed into an int, high byte first
// (as ParseCommandItem stores m_iCmd, e.g. rg = ('r' << 8) + 'g' = 29287). A value converts to and
// from int both ways, so a Keywords parameter takes an operator code and hands it on as an int.
namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal struct Keywords
    {
        /// <summary>No operator (a command item that only carries inserted commands).</summary>
        public const int NUL = 0;
        /// <summary>BDC</summary>
        public const int BDC = 4342851;
        /// <summary>BI</summary>
        public const int BI = 16969;
        /// <summary>BMC</summary>
        public const int BMC = 4345155;
        /// <summary>CS</summary>
        public const int CS = 17235;
        /// <summary>Do</summary>
        public const int Do = 17519;
        /// <summary>EMC</summary>
        public const int EMC = 4541763;
        /// <summary>G</summary>
        public const int G = 71;
        /// <summary>J</summary>
        public const int J = 74;
        /// <summary>K</summary>
        public const int K = 75;
        /// <summary>M</summary>
        public const int M = 77;
        /// <summary>MP</summary>
        public const int MP = 19792;
        /// <summary>Q</summary>
        public const int Q = 81;
        /// <summary>RG</summary>
        public const int RG = 21063;
        /// <summary>SC</summary>
        public const int SC = 21315;
        /// <summary>SCN</summary>
        public const int SCN = 5456718;
        /// <summary>cm</summary>
        public const int cm = 25453;
        /// <summary>cs</summary>
        public const int cs = 25459;
        /// <summary>d</summary>
        public const int d = 100;
        /// <summary>g</summary>
        public const int g = 103;
        /// <summary>gs</summary>
        public const int gs = 26483;
        /// <summary>i</summary>
        public const int i = 105;
        /// <summary>j</summary>
        public const int j = 106;
        /// <summary>k</summary>
        public const int k = 107;
        /// <summary>q</summary>
        public const int q = 113;
        /// <summary>rg</summary>
        public const int rg = 29287;
        /// <summary>ri</summary>
        public const int ri = 29289;
        /// <summary>sc</summary>
        public const int sc = 29539;
        /// <summary>scn</summary>
        public const int scn = 7562094;
        /// <summary>sh</summary>
        public const int sh = 29544;
        /// <summary>w</summary>
        public const int w = 119;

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
