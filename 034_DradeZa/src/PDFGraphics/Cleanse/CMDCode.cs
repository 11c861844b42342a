// The content-stream operator codes that PDFContentCleanseBase switches on ("case (int)CMDCode.re:"). Each value
// is a content-stream operator (PDF 32000-1, Annex A) with its characters packed into an int, high byte first, as
// the command items store them (ParseCommandItem.m_iCmd; e.g. re = ('r' << 8) + 'e' = 29285).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal enum CMDCode
    {
        /// <summary>m</summary>
        m = 109,
        /// <summary>l</summary>
        l = 108,
        /// <summary>c</summary>
        c = 99,
        /// <summary>v</summary>
        v = 118,
        /// <summary>y</summary>
        y = 121,
        /// <summary>h</summary>
        h = 104,
        /// <summary>re</summary>
        re = 29285,
        /// <summary>S</summary>
        S = 83,
        /// <summary>s</summary>
        s = 115,
        /// <summary>F</summary>
        F = 70,
        /// <summary>f</summary>
        f = 102,
        /// <summary>f*</summary>
        f_star = 26154,
        /// <summary>B</summary>
        B = 66,
        /// <summary>B*</summary>
        B_star = 16938,
        /// <summary>b</summary>
        b = 98,
        /// <summary>b*</summary>
        b_star = 25130,
        /// <summary>n</summary>
        n = 110,
        /// <summary>W</summary>
        W = 87,
        /// <summary>W*</summary>
        W_star = 22314,
        /// <summary>w</summary>
        w = 119,
        /// <summary>J</summary>
        J = 74,
        /// <summary>j</summary>
        j = 106,
        /// <summary>M</summary>
        M = 77,
        /// <summary>d</summary>
        d = 100,
        /// <summary>ri</summary>
        ri = 29289,
        /// <summary>i</summary>
        i = 105,
        /// <summary>gs</summary>
        gs = 26483,
        /// <summary>q</summary>
        q = 113,
        /// <summary>Q</summary>
        Q = 81,
        /// <summary>cm</summary>
        cm = 25453,
        /// <summary>BT</summary>
        BT = 16980,
        /// <summary>ET</summary>
        ET = 17748,
        /// <summary>Tc</summary>
        Tc = 21603,
        /// <summary>Tw</summary>
        Tw = 21623,
        /// <summary>Tz</summary>
        Tz = 21626,
        /// <summary>TL</summary>
        TL = 21580,
        /// <summary>Tf</summary>
        Tf = 21606,
        /// <summary>Tr</summary>
        Tr = 21618,
        /// <summary>Ts</summary>
        Ts = 21619,
        /// <summary>Td</summary>
        Td = 21604,
        /// <summary>TD</summary>
        TD = 21572,
        /// <summary>Tm</summary>
        Tm = 21613,
        /// <summary>T*</summary>
        T_star = 21546,
        /// <summary>Tj</summary>
        Tj = 21610,
        /// <summary>TJ</summary>
        TJ = 21578,
        /// <summary>&apos;</summary>
        Tj_Quote = 39,
        /// <summary>&quot;</summary>
        Tj_DQuote = 34,
        /// <summary>CS</summary>
        CS_U = 17235,
        /// <summary>cs</summary>
        CS_L = 25459,
        /// <summary>SC</summary>
        SC_U = 21315,
        /// <summary>sc</summary>
        SC_L = 29539,
        /// <summary>SCN</summary>
        SCN = 5456718,
        /// <summary>scn</summary>
        scn = 7562094,
        /// <summary>G</summary>
        G_U = 71,
        /// <summary>g</summary>
        g_L = 103,
        /// <summary>RG</summary>
        RG_U = 21063,
        /// <summary>rg</summary>
        rg_L = 29287,
        /// <summary>K</summary>
        K_U = 75,
        /// <summary>k</summary>
        k_L = 107,
        /// <summary>sh</summary>
        sh = 29544,
        /// <summary>BI</summary>
        BI = 16969,
        /// <summary>Do</summary>
        Do = 17519,
        /// <summary>MP</summary>
        MP = 19792,
        /// <summary>DP</summary>
        DP = 17488,
        /// <summary>BMC</summary>
        BMC = 4345155,
        /// <summary>BDC</summary>
        BDC = 4342851,
        /// <summary>EMC</summary>
        EMC = 4541763,
        /// <summary>BX</summary>
        BX = 16984,
        /// <summary>EX</summary>
        EX = 17752,
        /// <summary>d0</summary>
        d0 = 25648,
        /// <summary>d1</summary>
        d1 = 25649,
    }
}
