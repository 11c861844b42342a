// Written for the build: OPConstant stands nowhere in the tree. PDFContentCleanseEditText switches on it ("case (int)OPConstant.w:"), so it is an enum of operator codes. Backslash is Tj and SingleQuote is TJ there (033: case 21610 / 21578 at the same places); Quote is ' and DoubleQuote is ".
// Each value is a content-stream operator (PDF 32000-1, Annex A) with its characters packed into
// an int, high byte first, as the command items store them (ParseCommandItem.m_iCmd; e.g.
// re = ('r' << 8) + 'e' = 29285). The odd names were checked against the numeric case labels of
// the older generation's copy of the same code (033_DradeZa).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal enum OPConstant
    {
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
        /// <summary>MP</summary>
        MP = 19792,
        /// <summary>sh</summary>
        sh = 29544,
        /// <summary>BMC</summary>
        BMC = 4345155,
        /// <summary>DP</summary>
        DP = 17488,
        /// <summary>BDC</summary>
        BDC = 4342851,
        /// <summary>d0</summary>
        d0 = 25648,
        /// <summary>d1</summary>
        d1 = 25649,
        /// <summary>BX</summary>
        BX = 16984,
        /// <summary>EX</summary>
        EX = 17752,
        /// <summary>EMC</summary>
        EMC = 4541763,
        /// <summary>q</summary>
        q = 113,
        /// <summary>Q</summary>
        Q = 81,
        /// <summary>cm</summary>
        cm = 25453,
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
        /// <summary>re</summary>
        re = 29285,
        /// <summary>h</summary>
        h = 104,
        /// <summary>F</summary>
        F = 70,
        /// <summary>S</summary>
        S = 83,
        /// <summary>s</summary>
        s = 115,
        /// <summary>f</summary>
        f = 102,
        /// <summary>f*</summary>
        fs = 26154,
        /// <summary>B</summary>
        B = 66,
        /// <summary>B*</summary>
        Bs = 16938,
        /// <summary>b</summary>
        b = 98,
        /// <summary>b*</summary>
        bs = 25130,
        /// <summary>n</summary>
        n = 110,
        /// <summary>W</summary>
        W = 87,
        /// <summary>W*</summary>
        Ws = 22314,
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
        TStar = 21546,
        /// <summary>Tj</summary>
        Backslash = 21610,
        /// <summary>TJ</summary>
        SingleQuote = 21578,
        /// <summary>&apos;</summary>
        Quote = 39,
        /// <summary>&quot;</summary>
        DoubleQuote = 34,
        /// <summary>CS</summary>
        CS = 17235,
        /// <summary>cs</summary>
        cs = 25459,
        /// <summary>SC</summary>
        SETCOLOR_STROKE = 21315,
        /// <summary>SCN</summary>
        SCN_STROKE = 5456718,
        /// <summary>sc</summary>
        SETCOLOR_FILL = 29539,
        /// <summary>scn</summary>
        SCN_FILL = 7562094,
        /// <summary>G</summary>
        G = 71,
        /// <summary>g</summary>
        g = 103,
        /// <summary>RG</summary>
        RG = 21063,
        /// <summary>rg</summary>
        rg = 29287,
        /// <summary>K</summary>
        K = 75,
        /// <summary>k</summary>
        k = 107,
        /// <summary>BI</summary>
        BI = 16969,
        /// <summary>Do</summary>
        Do = 17519,
    }
}
