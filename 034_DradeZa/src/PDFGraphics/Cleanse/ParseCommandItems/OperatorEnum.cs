// Written for the build: OperatorEnum stands nowhere in the tree. The command items compare with it ("m_iCmd == (int)OperatorEnum.W"), so it is an enum of operator codes. QUOTE is " and SINGLE_QUOTE is ' (033: case 34 / 39 at the same places); Tj_Snip is Tj, TJ_BIG is TJ.
// Each value is a content-stream operator (PDF 32000-1, Annex A) with its characters packed into
// an int, high byte first, as the command items store them (ParseCommandItem.m_iCmd; e.g.
// re = ('r' << 8) + 'e' = 29285). The odd names were checked against the numeric case labels of
// the older generation's copy of the same code (033_DradeZa).
namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal enum OperatorEnum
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
        fSTAR = 26154,
        /// <summary>B</summary>
        B = 66,
        /// <summary>B*</summary>
        BSTAR = 16938,
        /// <summary>b</summary>
        b = 98,
        /// <summary>b*</summary>
        bSTAR = 25130,
        /// <summary>n</summary>
        n = 110,
        /// <summary>W</summary>
        W = 87,
        /// <summary>W*</summary>
        WSTAR = 22314,
        /// <summary>sh</summary>
        sh = 29544,
        /// <summary>ET</summary>
        ET = 17748,
        /// <summary>Tc</summary>
        Tc = 21603,
        /// <summary>Tw</summary>
        Tw = 21623,
        /// <summary>Td</summary>
        Td = 21604,
        /// <summary>TD</summary>
        TD = 21572,
        /// <summary>Tm</summary>
        Tm = 21613,
        /// <summary>T*</summary>
        T_star = 21546,
        /// <summary>Tj</summary>
        Tj_Snip = 21610,
        /// <summary>TJ</summary>
        TJ_BIG = 21578,
        /// <summary>&apos;</summary>
        SINGLE_QUOTE = 39,
        /// <summary>&quot;</summary>
        QUOTE = 34,
    }
}
