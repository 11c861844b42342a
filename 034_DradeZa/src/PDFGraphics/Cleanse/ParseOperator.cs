// The operator codes that PDFContentCleansePageToForm uses as case labels against ParseCommandItem.Command (an
// int), as int constants. Each value is a content-stream operator's code as CMDCode holds it (the operator's
// characters packed into an int, high byte first).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class ParseOperator
    {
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
        /// <summary>h</summary>
        public const int h = (int)CMDCode.h;
        /// <summary>re</summary>
        public const int re = (int)CMDCode.re;
        /// <summary>S</summary>
        public const int S = (int)CMDCode.S;
        /// <summary>s</summary>
        public const int s = (int)CMDCode.s;
        /// <summary>F</summary>
        public const int F = (int)CMDCode.F;
        /// <summary>f</summary>
        public const int f = (int)CMDCode.f;
        /// <summary>f*</summary>
        public const int fstar = (int)CMDCode.f_star;
        /// <summary>B</summary>
        public const int B = (int)CMDCode.B;
        /// <summary>B*</summary>
        public const int Bstar = (int)CMDCode.B_star;
        /// <summary>b</summary>
        public const int b = (int)CMDCode.b;
        /// <summary>b*</summary>
        public const int bstar = (int)CMDCode.b_star;
        /// <summary>n</summary>
        public const int n = (int)CMDCode.n;
        /// <summary>W*</summary>
        public const int Wstar = (int)CMDCode.W_star;
        /// <summary>rg</summary>
        public const int rg = (int)CMDCode.rg_L;
    }
}
