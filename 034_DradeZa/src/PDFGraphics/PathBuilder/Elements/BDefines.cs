// The path elements pass BDefines.Paths.X to APDFPathElement(int pCmd) and ParseCommandItem(int pCmd, ...), whose Cmd
// holds the operator's character code (the other elements pass base(104) //h, base(99) //c, base(118) //v; PDFPath
// switches on 109 m, 108 l, 121 y and 29285 re, that is ('r' << 8) + 'e').
namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    internal static class BDefines
    {
        internal enum Paths
        {
            /// <summary>m</summary>
            MoveTo = 109,
            /// <summary>l</summary>
            LineTo = 108,
            /// <summary>y</summary>
            CurveY = 121,
            /// <summary>h (CloseFigureElement passes base(104) //h)</summary>
            CloseSubpath = 104,
            /// <summary>re</summary>
            Rect = 29285
        }
    }
}
