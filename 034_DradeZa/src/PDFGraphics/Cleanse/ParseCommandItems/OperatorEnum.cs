// The operator codes that the command items compare with ("m_iCmd == (int)OperatorEnum.W"). QUOTE is " and
// SINGLE_QUOTE is '; Tj_Snip is Tj, TJ_BIG is TJ. Each value is a content-stream operator's code as CMDCode holds
// it (the operator's characters packed into an int, high byte first).
using DradeZa.PDFGraphics.Cleanse;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal enum OperatorEnum
    {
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
        /// <summary>h</summary>
        h = (int)CMDCode.h,
        /// <summary>re</summary>
        re = (int)CMDCode.re,
        /// <summary>S</summary>
        S = (int)CMDCode.S,
        /// <summary>s</summary>
        s = (int)CMDCode.s,
        /// <summary>F</summary>
        F = (int)CMDCode.F,
        /// <summary>f</summary>
        f = (int)CMDCode.f,
        /// <summary>f*</summary>
        fSTAR = (int)CMDCode.f_star,
        /// <summary>B</summary>
        B = (int)CMDCode.B,
        /// <summary>B*</summary>
        BSTAR = (int)CMDCode.B_star,
        /// <summary>b</summary>
        b = (int)CMDCode.b,
        /// <summary>b*</summary>
        bSTAR = (int)CMDCode.b_star,
        /// <summary>n</summary>
        n = (int)CMDCode.n,
        /// <summary>W</summary>
        W = (int)CMDCode.W,
        /// <summary>W*</summary>
        WSTAR = (int)CMDCode.W_star,
        /// <summary>sh</summary>
        sh = (int)CMDCode.sh,
        /// <summary>ET</summary>
        ET = (int)CMDCode.ET,
        /// <summary>Tc</summary>
        Tc = (int)CMDCode.Tc,
        /// <summary>Tw</summary>
        Tw = (int)CMDCode.Tw,
        /// <summary>Td</summary>
        Td = (int)CMDCode.Td,
        /// <summary>TD</summary>
        TD = (int)CMDCode.TD,
        /// <summary>Tm</summary>
        Tm = (int)CMDCode.Tm,
        /// <summary>T*</summary>
        T_star = (int)CMDCode.T_star,
        /// <summary>Tj</summary>
        Tj_Snip = (int)CMDCode.Tj,
        /// <summary>TJ</summary>
        TJ_BIG = (int)CMDCode.TJ,
        /// <summary>&apos;</summary>
        SINGLE_QUOTE = (int)CMDCode.Tj_Quote,
        /// <summary>&quot;</summary>
        QUOTE = (int)CMDCode.Tj_DQuote,
    }
}
