// The operator codes that PDFContentCleanseRedaction reads ("CleanseConstants.cmdw.Bin") as case labels and
// operator codes, and the resource / Subtype names below. Each operator value is its code as CMDCode holds it
// (the operator's characters packed into an int, high byte first).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class CleanseConstants
    {
        /// <summary>w</summary>
        internal static class cmdw { public const int Bin = (int)CMDCode.w; }
        /// <summary>J</summary>
        internal static class cmdJ { public const int Bin = (int)CMDCode.J; }
        /// <summary>j</summary>
        internal static class cmdj { public const int Bin = (int)CMDCode.j; }
        /// <summary>M</summary>
        internal static class cmdM { public const int Bin = (int)CMDCode.M; }
        /// <summary>d</summary>
        internal static class cmdd { public const int Bin = (int)CMDCode.d; }
        /// <summary>ri</summary>
        internal static class cmdri { public const int Bin = (int)CMDCode.ri; }
        /// <summary>i</summary>
        internal static class cmdi { public const int Bin = (int)CMDCode.i; }
        /// <summary>gs</summary>
        internal static class cmdgs { public const int Bin = (int)CMDCode.gs; }
        /// <summary>MP</summary>
        internal static class cmdMP { public const int Bin = (int)CMDCode.MP; }
        /// <summary>sh</summary>
        internal static class cmdsh { public const int Bin = (int)CMDCode.sh; }
        /// <summary>BMC</summary>
        internal static class cmdBMC { public const int Bin = (int)CMDCode.BMC; }
        /// <summary>DP</summary>
        internal static class cmdDP { public const int Bin = (int)CMDCode.DP; }
        /// <summary>BDC</summary>
        internal static class cmdBDC { public const int Bin = (int)CMDCode.BDC; }
        /// <summary>BX</summary>
        internal static class cmdBX { public const int Bin = (int)CMDCode.BX; }
        /// <summary>EX</summary>
        internal static class cmdEX { public const int Bin = (int)CMDCode.EX; }
        /// <summary>EMC</summary>
        internal static class cmdEMC { public const int Bin = (int)CMDCode.EMC; }
        /// <summary>q</summary>
        internal static class cmdq { public const int Bin = (int)CMDCode.q; }
        /// <summary>Q</summary>
        internal static class cmdQ { public const int Bin = (int)CMDCode.Q; }
        /// <summary>cm</summary>
        internal static class cmdcm { public const int Bin = (int)CMDCode.cm; }
        /// <summary>m</summary>
        internal static class cmdm { public const int Bin = (int)CMDCode.m; }
        /// <summary>l</summary>
        internal static class cmdl { public const int Bin = (int)CMDCode.l; }
        /// <summary>c</summary>
        internal static class cmdc { public const int Bin = (int)CMDCode.c; }
        /// <summary>v</summary>
        internal static class cmdv { public const int Bin = (int)CMDCode.v; }
        /// <summary>y</summary>
        internal static class cmdy { public const int Bin = (int)CMDCode.y; }
        /// <summary>re</summary>
        internal static class cmdre { public const int Bin = (int)CMDCode.re; }
        /// <summary>h</summary>
        internal static class cmdh { public const int Bin = (int)CMDCode.h; }
        /// <summary>F</summary>
        internal static class cmdF { public const int Bin = (int)CMDCode.F; }
        /// <summary>S</summary>
        internal static class cmdS { public const int Bin = (int)CMDCode.S; }
        /// <summary>s</summary>
        internal static class cmds { public const int Bin = (int)CMDCode.s; }
        /// <summary>f</summary>
        internal static class cmdf { public const int Bin = (int)CMDCode.f; }
        /// <summary>f*</summary>
        internal static class cmdfstar { public const int Bin = (int)CMDCode.f_star; }
        /// <summary>B</summary>
        internal static class cmdB { public const int Bin = (int)CMDCode.B; }
        /// <summary>B*</summary>
        internal static class cmdBstar { public const int Bin = (int)CMDCode.B_star; }
        /// <summary>b</summary>
        internal static class cmdb { public const int Bin = (int)CMDCode.b; }
        /// <summary>b*</summary>
        internal static class cmdbstar { public const int Bin = (int)CMDCode.b_star; }
        /// <summary>n</summary>
        internal static class cmdn { public const int Bin = (int)CMDCode.n; }
        /// <summary>W</summary>
        internal static class cmdW { public const int Bin = (int)CMDCode.W; }
        /// <summary>W*</summary>
        internal static class cmdWstar { public const int Bin = (int)CMDCode.W_star; }
        /// <summary>BT</summary>
        internal static class cmdBT { public const int Bin = (int)CMDCode.BT; }
        /// <summary>ET</summary>
        internal static class cmdET { public const int Bin = (int)CMDCode.ET; }
        /// <summary>Tc</summary>
        internal static class cmdTc { public const int Bin = (int)CMDCode.Tc; }
        /// <summary>Tw</summary>
        internal static class cmdTw { public const int Bin = (int)CMDCode.Tw; }
        /// <summary>Tz</summary>
        internal static class cmdTz { public const int Bin = (int)CMDCode.Tz; }
        /// <summary>TL</summary>
        internal static class cmdTL { public const int Bin = (int)CMDCode.TL; }
        /// <summary>Tf</summary>
        internal static class cmdTf { public const int Bin = (int)CMDCode.Tf; }
        /// <summary>Tr</summary>
        internal static class cmdTr { public const int Bin = (int)CMDCode.Tr; }
        /// <summary>Ts</summary>
        internal static class cmdTs { public const int Bin = (int)CMDCode.Ts; }
        /// <summary>Td</summary>
        internal static class cmdTd { public const int Bin = (int)CMDCode.Td; }
        /// <summary>TD</summary>
        internal static class cmdTD { public const int Bin = (int)CMDCode.TD; }
        /// <summary>Tm</summary>
        internal static class cmdTm { public const int Bin = (int)CMDCode.Tm; }
        /// <summary>T*</summary>
        internal static class cmdTstar { public const int Bin = (int)CMDCode.T_star; }
        /// <summary>Tj</summary>
        internal static class cmdTj { public const int Bin = (int)CMDCode.Tj; }
        /// <summary>TJ</summary>
        internal static class cmdTJ { public const int Bin = (int)CMDCode.TJ; }
        /// <summary>&apos;</summary>
        internal static class cmdSingleQuote { public const int Bin = (int)CMDCode.Tj_Quote; }
        /// <summary>&quot;</summary>
        internal static class cmdQuote { public const int Bin = (int)CMDCode.Tj_DQuote; }
        /// <summary>CS</summary>
        internal static class cmdCS { public const int Bin = (int)CMDCode.CS_U; }
        /// <summary>cs</summary>
        internal static class cmdcs { public const int Bin = (int)CMDCode.CS_L; }
        /// <summary>SC</summary>
        internal static class cmdSC { public const int Bin = (int)CMDCode.SC_U; }
        /// <summary>SCN</summary>
        internal static class cmdSCN { public const int Bin = (int)CMDCode.SCN; }
        /// <summary>sc</summary>
        internal static class cmdsc { public const int Bin = (int)CMDCode.SC_L; }
        /// <summary>scn</summary>
        internal static class cmdscn { public const int Bin = (int)CMDCode.scn; }
        /// <summary>G</summary>
        internal static class cmdG { public const int Bin = (int)CMDCode.G_U; }
        /// <summary>g</summary>
        internal static class cmdg { public const int Bin = (int)CMDCode.g_L; }
        /// <summary>RG</summary>
        internal static class cmdRG { public const int Bin = (int)CMDCode.RG_U; }
        /// <summary>rg</summary>
        internal static class cmdrg { public const int Bin = (int)CMDCode.rg_L; }
        /// <summary>K</summary>
        internal static class cmdK { public const int Bin = (int)CMDCode.K_U; }
        /// <summary>k</summary>
        internal static class cmdk { public const int Bin = (int)CMDCode.k_L; }
        /// <summary>BI</summary>
        internal static class cmdBI { public const int Bin = (int)CMDCode.BI; }
        /// <summary>Do</summary>
        internal static class cmdDo { public const int Bin = (int)CMDCode.Do; }
        /// <summary>Resource dictionary key of the extended graphics states.</summary>
        public const string resource_ExtGState = "ExtGState";
        /// <summary>Stream dictionary key of an XObject's subtype, and its two values.</summary>
        public const string Subtype_Key = "Subtype";
        public const string Subtype_Image = "Image";
        public const string Subtype_Form = "Form";
    }
}
