/*
 * The static constructor builds, once, the whitespace list returned by the public
 * TimeHelper.WhiteSpaces property: tab, vertical tab, form feed and space.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
using Operators = Microsoft.FSharp.Core.Operators;
using PrintfFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string>;

namespace Mirilix.Core.XFA.PictureClause.Startup
{
    internal static class TimeHelper
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly static FSharpList<char> whiteSpaces;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int init;

        static TimeHelper()
        {
            // Cons builds the list from the tail inward, so tab is the head and space the last
            // element, and newline and carriage return are not in it.
            TimeHelper.whiteSpaces = FSharpList<char>.Cons('\t', FSharpList<char>.Cons('\u000b', FSharpList<char>.Cons('\f', FSharpList<char>.Cons(' ', FSharpList<char>.Empty))));
        }
    }
}
