/*
 * Static shared state for symbol handling: a fixed en-US culture that ignores user overrides, a
 * map from each name to a linked list of values, a name stack, a stack of name stacks, and an
 * integer level.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.FormCalc.StartupCode
{
    static class SymbolTable
    {
        internal static readonly CultureInfo Culture = new CultureInfo("en-US", false);
        internal static readonly Dictionary<string, LinkedList<Mirilix.FormCalc.SymbolTable.symbolValue>> Symbols = new Dictionary<string, LinkedList<Mirilix.FormCalc.SymbolTable.symbolValue>>();
        internal static Stack<string> NameStack = new Stack<string>();
        internal static readonly Stack<Stack<string>> ScopeStack = new Stack<Stack<string>>();
        internal static int Level;
    }
}
