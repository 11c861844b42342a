// The operator codes that PDFContentCleanseGSBlends uses as case labels and as AddCmdItem(int ...) codes, as
// int constants. Each value is a content-stream operator's code as CMDCode holds it (the operator's characters
// packed into an int, high byte first).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class CmdNameHelper
    {
        /// <summary>w</summary>
        public const int w = (int)CMDCode.w;
        /// <summary>J</summary>
        public const int J = (int)CMDCode.J;
        /// <summary>j</summary>
        public const int j_ = (int)CMDCode.j;
        /// <summary>M</summary>
        public const int M = (int)CMDCode.M;
        /// <summary>d</summary>
        public const int d = (int)CMDCode.d;
        /// <summary>ri</summary>
        public const int ri = (int)CMDCode.ri;
        /// <summary>i</summary>
        public const int i = (int)CMDCode.i;
        /// <summary>gs</summary>
        public const int gs = (int)CMDCode.gs;
        /// <summary>MP</summary>
        public const int MP = (int)CMDCode.MP;
        /// <summary>sh</summary>
        public const int sh = (int)CMDCode.sh;
        /// <summary>BMC</summary>
        public const int BMC = (int)CMDCode.BMC;
        /// <summary>DP</summary>
        public const int DP = (int)CMDCode.DP;
        /// <summary>BDC</summary>
        public const int BDC = (int)CMDCode.BDC;
        /// <summary>d0</summary>
        public const int d0 = (int)CMDCode.d0;
        /// <summary>d1</summary>
        public const int d1 = (int)CMDCode.d1;
        /// <summary>BX</summary>
        public const int BX = (int)CMDCode.BX;
        /// <summary>EX</summary>
        public const int EX = (int)CMDCode.EX;
        /// <summary>EMC</summary>
        public const int EMC = (int)CMDCode.EMC;
        /// <summary>q</summary>
        public const int q = (int)CMDCode.q;
        /// <summary>Q</summary>
        public const int Q = (int)CMDCode.Q;
        /// <summary>cm</summary>
        public const int cm = (int)CMDCode.cm;
        /// <summary>m</summary>
        public const int m = (int)CMDCode.m;
        /// <summary>l</summary>
        public const int l = (int)CMDCode.l;
        /// <summary>c</summary>
        public const int c = (int)CMDCode.c;
        /// <summary>v</summary>
        public const int v = (int)CMDCode.v;
        /// <summary>y</summary>
        public const int y = (int)CMDCode.y;
        /// <summary>re</summary>
        public const int re = (int)CMDCode.re;
        /// <summary>h</summary>
        public const int h = (int)CMDCode.h;
        /// <summary>F</summary>
        public const int F = (int)CMDCode.F;
        /// <summary>S</summary>
        public const int S = (int)CMDCode.S;
        /// <summary>s</summary>
        public const int s = (int)CMDCode.s;
        /// <summary>f</summary>
        public const int f = (int)CMDCode.f;
        /// <summary>f*</summary>
        public const int fStar = (int)CMDCode.f_star;
        /// <summary>B</summary>
        public const int B = (int)CMDCode.B;
        /// <summary>B*</summary>
        public const int BStar = (int)CMDCode.B_star;
        /// <summary>b</summary>
        public const int b = (int)CMDCode.b;
        /// <summary>b*</summary>
        public const int bStar = (int)CMDCode.b_star;
        /// <summary>n</summary>
        public const int n = (int)CMDCode.n;
        /// <summary>W</summary>
        public const int W = (int)CMDCode.W;
        /// <summary>W*</summary>
        public const int WStar = (int)CMDCode.W_star;
        /// <summary>BT</summary>
        public const int BT = (int)CMDCode.BT;
        /// <summary>ET</summary>
        public const int ET = (int)CMDCode.ET;
        /// <summary>Tc</summary>
        public const int Tc = (int)CMDCode.Tc;
        /// <summary>Tw</summary>
        public const int Tw = (int)CMDCode.Tw;
        /// <summary>Tz</summary>
        public const int Tz = (int)CMDCode.Tz;
        /// <summary>TL</summary>
        public const int TL = (int)CMDCode.TL;
        /// <summary>Tf</summary>
        public const int Tf = (int)CMDCode.Tf;
        /// <summary>Tr</summary>
        public const int Tr = (int)CMDCode.Tr;
        /// <summary>Ts</summary>
        public const int Ts = (int)CMDCode.Ts;
        /// <summary>Td</summary>
        public const int Td = (int)CMDCode.Td;
        /// <summary>TD</summary>
        public const int TD = (int)CMDCode.TD;
        /// <summary>Tm</summary>
        public const int Tm = (int)CMDCode.Tm;
        /// <summary>T*</summary>
        public const int T_Star = (int)CMDCode.T_star;
        /// <summary>Tj</summary>
        public const int Tj = (int)CMDCode.Tj;
        /// <summary>TJ</summary>
        public const int TJ = (int)CMDCode.TJ;
        /// <summary>&quot;</summary>
        public const int DQuote = (int)CMDCode.Tj_DQuote;
        /// <summary>&apos;</summary>
        public const int Quote = (int)CMDCode.Tj_Quote;
        /// <summary>CS</summary>
        public const int CS = (int)CMDCode.CS_U;
        /// <summary>cs</summary>
        public const int cs = (int)CMDCode.CS_L;
        /// <summary>SCN</summary>
        public const int SCN = (int)CMDCode.SCN;
        /// <summary>SC</summary>
        public const int SC_asterisk = (int)CMDCode.SC_U;
        /// <summary>scn</summary>
        public const int scn = (int)CMDCode.scn;
        /// <summary>sc</summary>
        public const int sc_Small = (int)CMDCode.SC_L;
        /// <summary>G</summary>
        public const int G = (int)CMDCode.G_U;
        /// <summary>g</summary>
        public const int g = (int)CMDCode.g_L;
        /// <summary>RG</summary>
        public const int RG = (int)CMDCode.RG_U;
        /// <summary>rg</summary>
        public const int rg = (int)CMDCode.rg_L;
        /// <summary>K</summary>
        public const int K = (int)CMDCode.K_U;
        /// <summary>k</summary>
        public const int k = (int)CMDCode.k_L;
        /// <summary>BI</summary>
        public const int BI = (int)CMDCode.BI;
        /// <summary>Do</summary>
        public const int Do = (int)CMDCode.Do;
    }
}
