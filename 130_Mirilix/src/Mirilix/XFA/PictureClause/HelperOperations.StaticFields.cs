/*
 * Holds the shared static fields of HelperOperations and fills them once in the static
 * constructor, which the runtime runs before any of these fields is first read.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Diagnostics;
namespace Mirilix.XFA.PictureClause
{
    internal static partial class HelperOperations
    {
        /// <summary>
        /// DebuggerBrowsable Never hides each of these fields from debugger variable views and has
        /// no effect at run time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<char> WhitespaceChars;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, string> FirstStringFunction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, string> SecondStringFunction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, string> EmptyStringFunction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, bool> EmptyStringPredicate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitializationState;
        static HelperOperations()
        {
            // The list is built by consing from the tail, so it reads tab, vertical tab, form
            // feed, space; line feed and carriage return are not in it.
            HelperOperations.WhitespaceChars = FSharpList<char>.Cons('\t', FSharpList<char>.Cons('\v', FSharpList<char>.Cons('\f', FSharpList<char>.Cons(' ', FSharpList<char>.Empty))));
            HelperOperations.FirstStringFunction = new HelperOperations.ah();
            HelperOperations.SecondStringFunction = new HelperOperations.ai();
            // The next two function objects each receive string.Empty when they are constructed.
            string empty1 = string.Empty;
            HelperOperations.EmptyStringFunction = new HelperOperations.aj(empty1);
            string empty2 = string.Empty;
            HelperOperations.EmptyStringPredicate = new HelperOperations.ak(empty2);
        }
    }
}
