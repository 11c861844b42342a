/*
 * Keeps process-wide state in static fields without locking; readonly fields fix the collection
 * instances, while FunctionStack and NestingDepth can be reassigned.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.FormCalc.Startup
{
    internal static class SymbolTable
    {
        /// <summary>
        /// Passing false ignores user overrides, so formatting stays at stock en-US settings.
        /// </summary>
        internal static readonly CultureInfo EnglishCulture = new CultureInfo("en-US", false);

        /// <summary>
        /// Each name maps to a linked list, so one name can hold several entries.
        /// </summary>
        internal static readonly Dictionary<string, LinkedList<global::Mirilix.FormCalc.SymbolTable.symbolValue>> Symbols =
            new Dictionary<string, LinkedList<global::Mirilix.FormCalc.SymbolTable.symbolValue>>();

        internal static Stack<string> FunctionStack = new Stack<string>();

        internal static readonly Stack<Stack<string>> CallStacks = new Stack<Stack<string>>();

        internal static int NestingDepth = 0;
    }
}
