// FormCalc's rule (XFA spec, Substr): a start below 1 counts as 1, a start past the end gives the empty string.
using System;

namespace Mirilix.FormCalc
{
    public static partial class BuiltinFunctions
    {
        internal static int rw(AST.literal text, int start)
        {
            return Math.Min(Math.Max(start, 1) - 1, text.ToString().Length);
        }
    }
}
