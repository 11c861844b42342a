// Written for the build: CmdNameHelper stands nowhere in the tree. PDFContentCleanseGSBlends uses its members as case labels and as AddCmdItem(int ...) codes, so they are int constants.
// Each value is a content-stream operator (PDF 32000-1, Annex A) with its characters packed into
// an int, high byte first, as the command items store them (ParseCommandItem.m_iCmd; e.g.
// re = ('r' << 8) + 'e' = 29285). The odd names were checked against the numeric case labels of
// the older generation's copy of the same code (033_DradeZa).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class CmdNameHelper
    {
        /// <summary>w</summary>
        public const int w = 119;
        /// <summary>J</summary>
        public const int J = 74;
        /// <summary>j</summary>
        public const int j_ = 106;
        /// <summary>M</summary>
        public const int M = 77;
        /// <summary>d</summary>
        public const int d = 100;
        /// <summary>ri</summary>
        public const int ri = 29289;
        /// <summary>i</summary>
        public const int i = 105;
        /// <summary>gs</summary>
        public const int gs = 26483;
        /// <summary>MP</summary>
        public const int MP = 19792;
        /// <summary>sh</summary>
        public const int sh = 29544;
        /// <summary>BMC</summary>
        public const int BMC = 4345155;
        /// <summary>DP</summary>
        public const int DP = 17488;
        /// <summary>BDC</summary>
        public const int BDC = 4342851;
        /// <summary>d0</summary>
        public const int d0 = 25648;
        /// <summary>d1</summary>
        public const int d1 = 25649;
        /// <summary>BX</summary>
        public const int BX = 16984;
        /// <summary>EX</summary>
        public const int EX = 17752;
        /// <summary>EMC</summary>
        public const int EMC = 4541763;
        /// <summary>q</summary>
        public const int q = 113;
        /// <summary>Q</summary>
        public const int Q = 81;
        /// <summary>cm</summary>
        public const int cm = 25453;
        /// <summary>m</summary>
        public const int m = 109;
        /// <summary>l</summary>
        public const int l = 108;
        /// <summary>c</summary>
        public const int c = 99;
        /// <summary>v</summary>
        public const int v = 118;
        /// <summary>y</summary>
        public const int y = 121;
        /// <summary>re</summary>
        public const int re = 29285;
        /// <summary>h</summary>
        public const int h = 104;
        /// <summary>F</summary>
        public const int F = 70;
        /// <summary>S</summary>
        public const int S = 83;
        /// <summary>s</summary>
        public const int s = 115;
        /// <summary>f</summary>
        public const int f = 102;
        /// <summary>f*</summary>
        public const int fStar = 26154;
        /// <summary>B</summary>
        public const int B = 66;
        /// <summary>B*</summary>
        public const int BStar = 16938;
        /// <summary>b</summary>
        public const int b = 98;
        /// <summary>b*</summary>
        public const int bStar = 25130;
        /// <summary>n</summary>
        public const int n = 110;
        /// <summary>W</summary>
        public const int W = 87;
        /// <summary>W*</summary>
        public const int WStar = 22314;
        /// <summary>BT</summary>
        public const int BT = 16980;
        /// <summary>ET</summary>
        public const int ET = 17748;
        /// <summary>Tc</summary>
        public const int Tc = 21603;
        /// <summary>Tw</summary>
        public const int Tw = 21623;
        /// <summary>Tz</summary>
        public const int Tz = 21626;
        /// <summary>TL</summary>
        public const int TL = 21580;
        /// <summary>Tf</summary>
        public const int Tf = 21606;
        /// <summary>Tr</summary>
        public const int Tr = 21618;
        /// <summary>Ts</summary>
        public const int Ts = 21619;
        /// <summary>Td</summary>
        public const int Td = 21604;
        /// <summary>TD</summary>
        public const int TD = 21572;
        /// <summary>Tm</summary>
        public const int Tm = 21613;
        /// <summary>T*</summary>
        public const int T_Star = 21546;
        /// <summary>Tj</summary>
        public const int Tj = 21610;
        /// <summary>TJ</summary>
        public const int TJ = 21578;
        /// <summary>&quot;</summary>
        public const int DQuote = 34;
        /// <summary>&apos;</summary>
        public const int Quote = 39;
        /// <summary>CS</summary>
        public const int CS = 17235;
        /// <summary>cs</summary>
        public const int cs = 25459;
        /// <summary>SCN</summary>
        public const int SCN = 5456718;
        /// <summary>SC</summary>
        public const int SC_asterisk = 21315;
        /// <summary>scn</summary>
        public const int scn = 7562094;
        /// <summary>sc</summary>
        public const int sc_Small = 29539;
        /// <summary>G</summary>
        public const int G = 71;
        /// <summary>g</summary>
        public const int g = 103;
        /// <summary>RG</summary>
        public const int RG = 21063;
        /// <summary>rg</summary>
        public const int rg = 29287;
        /// <summary>K</summary>
        public const int K = 75;
        /// <summary>k</summary>
        public const int k = 107;
        /// <summary>BI</summary>
        public const int BI = 16969;
        /// <summary>Do</summary>
        public const int Do = 17519;
    }
}
