// The operator codes that PDFContentCleanseEditText switches on ("case (int)OPConstant.w:"). Backslash is Tj and
// SingleQuote is TJ there; Quote is ' and DoubleQuote is ". Each value is a content-stream operator's code as
// CMDCode holds it (the operator's characters packed into an int, high byte first).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal enum OPConstant
    {
        /// <summary>w</summary>
        w = (int)CMDCode.w,
        /// <summary>J</summary>
        J = (int)CMDCode.J,
        /// <summary>j</summary>
        j = (int)CMDCode.j,
        /// <summary>M</summary>
        M = (int)CMDCode.M,
        /// <summary>d</summary>
        d = (int)CMDCode.d,
        /// <summary>ri</summary>
        ri = (int)CMDCode.ri,
        /// <summary>i</summary>
        i = (int)CMDCode.i,
        /// <summary>gs</summary>
        gs = (int)CMDCode.gs,
        /// <summary>MP</summary>
        MP = (int)CMDCode.MP,
        /// <summary>sh</summary>
        sh = (int)CMDCode.sh,
        /// <summary>BMC</summary>
        BMC = (int)CMDCode.BMC,
        /// <summary>DP</summary>
        DP = (int)CMDCode.DP,
        /// <summary>BDC</summary>
        BDC = (int)CMDCode.BDC,
        /// <summary>d0</summary>
        d0 = (int)CMDCode.d0,
        /// <summary>d1</summary>
        d1 = (int)CMDCode.d1,
        /// <summary>BX</summary>
        BX = (int)CMDCode.BX,
        /// <summary>EX</summary>
        EX = (int)CMDCode.EX,
        /// <summary>EMC</summary>
        EMC = (int)CMDCode.EMC,
        /// <summary>q</summary>
        q = (int)CMDCode.q,
        /// <summary>Q</summary>
        Q = (int)CMDCode.Q,
        /// <summary>cm</summary>
        cm = (int)CMDCode.cm,
        /// <summary>m</summary>
        m = (int)CMDCode.m,
        /// <summary>l</summary>
        l = (int)CMDCode.l,
        /// <summary>c</summary>
        c = (int)CMDCode.c,
        /// <summary>v</summary>
        v = (int)CMDCode.v,
        /// <summary>y</summary>
        y = (int)CMDCode.y,
        /// <summary>re</summary>
        re = (int)CMDCode.re,
        /// <summary>h</summary>
        h = (int)CMDCode.h,
        /// <summary>F</summary>
        F = (int)CMDCode.F,
        /// <summary>S</summary>
        S = (int)CMDCode.S,
        /// <summary>s</summary>
        s = (int)CMDCode.s,
        /// <summary>f</summary>
        f = (int)CMDCode.f,
        /// <summary>f*</summary>
        fs = (int)CMDCode.f_star,
        /// <summary>B</summary>
        B = (int)CMDCode.B,
        /// <summary>B*</summary>
        Bs = (int)CMDCode.B_star,
        /// <summary>b</summary>
        b = (int)CMDCode.b,
        /// <summary>b*</summary>
        bs = (int)CMDCode.b_star,
        /// <summary>n</summary>
        n = (int)CMDCode.n,
        /// <summary>W</summary>
        W = (int)CMDCode.W,
        /// <summary>W*</summary>
        Ws = (int)CMDCode.W_star,
        /// <summary>BT</summary>
        BT = (int)CMDCode.BT,
        /// <summary>ET</summary>
        ET = (int)CMDCode.ET,
        /// <summary>Tc</summary>
        Tc = (int)CMDCode.Tc,
        /// <summary>Tw</summary>
        Tw = (int)CMDCode.Tw,
        /// <summary>Tz</summary>
        Tz = (int)CMDCode.Tz,
        /// <summary>TL</summary>
        TL = (int)CMDCode.TL,
        /// <summary>Tf</summary>
        Tf = (int)CMDCode.Tf,
        /// <summary>Tr</summary>
        Tr = (int)CMDCode.Tr,
        /// <summary>Ts</summary>
        Ts = (int)CMDCode.Ts,
        /// <summary>Td</summary>
        Td = (int)CMDCode.Td,
        /// <summary>TD</summary>
        TD = (int)CMDCode.TD,
        /// <summary>Tm</summary>
        Tm = (int)CMDCode.Tm,
        /// <summary>T*</summary>
        TStar = (int)CMDCode.T_star,
        /// <summary>Tj</summary>
        Backslash = (int)CMDCode.Tj,
        /// <summary>TJ</summary>
        SingleQuote = (int)CMDCode.TJ,
        /// <summary>&apos;</summary>
        Quote = (int)CMDCode.Tj_Quote,
        /// <summary>&quot;</summary>
        DoubleQuote = (int)CMDCode.Tj_DQuote,
        /// <summary>CS</summary>
        CS = (int)CMDCode.CS_U,
        /// <summary>cs</summary>
        cs = (int)CMDCode.CS_L,
        /// <summary>SC</summary>
        SETCOLOR_STROKE = (int)CMDCode.SC_U,
        /// <summary>SCN</summary>
        SCN_STROKE = (int)CMDCode.SCN,
        /// <summary>sc</summary>
        SETCOLOR_FILL = (int)CMDCode.SC_L,
        /// <summary>scn</summary>
        SCN_FILL = (int)CMDCode.scn,
        /// <summary>G</summary>
        G = (int)CMDCode.G_U,
        /// <summary>g</summary>
        g = (int)CMDCode.g_L,
        /// <summary>RG</summary>
        RG = (int)CMDCode.RG_U,
        /// <summary>rg</summary>
        rg = (int)CMDCode.rg_L,
        /// <summary>K</summary>
        K = (int)CMDCode.K_U,
        /// <summary>k</summary>
        k = (int)CMDCode.k_L,
        /// <summary>BI</summary>
        BI = (int)CMDCode.BI,
        /// <summary>Do</summary>
        Do = (int)CMDCode.Do,
    }
}
