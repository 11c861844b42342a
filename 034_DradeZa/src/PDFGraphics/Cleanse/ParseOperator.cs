// Written for the build: ParseOperator stands nowhere in the tree. PDFContentCleansePageToForm uses its members as case labels against ParseCommandItem.Command (an int), so they are int constants.
// Each value is a content-stream operator (PDF 32000-1, Annex A) with its characters packed into
// an int, high byte first, as the command items store them (ParseCommandItem.m_iCmd; e.g.
// re = ('r' << 8) + 'e' = 29285). The odd names were checked against the numeric case labels of
// the older generation's copy of the same code (033_DradeZa).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class ParseOperator
    {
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
        /// <summary>h</summary>
        public const int h = 104;
        /// <summary>re</summary>
        public const int re = 29285;
        /// <summary>S</summary>
        public const int S = 83;
        /// <summary>s</summary>
        public const int s = 115;
        /// <summary>F</summary>
        public const int F = 70;
        /// <summary>f</summary>
        public const int f = 102;
        /// <summary>f*</summary>
        public const int fstar = 26154;
        /// <summary>B</summary>
        public const int B = 66;
        /// <summary>B*</summary>
        public const int Bstar = 16938;
        /// <summary>b</summary>
        public const int b = 98;
        /// <summary>b*</summary>
        public const int bstar = 25130;
        /// <summary>n</summary>
        public const int n = 110;
        /// <summary>W*</summary>
        public const int Wstar = 22314;
        /// <summary>rg</summary>
        public const int rg = 29287;
    }
}
