/*
 * Converts a FormCalc AST literal into a plain value. GetObjectValue unwraps boolean, number,
 * integer and string literals into their Item, and GetStringValue unwraps only symbol literals. A
 * null argument, a null literal or any other case yields null from both methods, so callers cannot
 * tell these apart from a missing value.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using BM_FormCalc_AST = Mirilix.FormCalc.AST;

namespace Mirilix.Core.XFA.Scripting.FormCalcParser
{
    internal class Literal
    {
        public static object GetObjectValue(BM_FormCalc_AST.literal literal)
        {
            if (literal == null)
                return null;

            if (literal.IsBoolean)
                return (literal as BM_FormCalc_AST.literal.Boolean).Item;
            else if (literal.IsNumberLiteral)
                return (literal as BM_FormCalc_AST.literal.NumberLiteral).Item;
            else if (literal.IsInteger)
                return (literal as BM_FormCalc_AST.literal.Integer).Item;
            else if (literal.IsNullLiteral)
                return null;
            else if (literal.IsStringLiteral)
                return (literal as BM_FormCalc_AST.literal.StringLiteral).Item;

            return null;
        }

        internal static string GetStringValue(BM_FormCalc_AST.literal literal)
        {
            if (literal == null)
                return null;

            if (literal.IsSymbol)
                return (literal as BM_FormCalc_AST.literal.Symbol).Item;

            return null;
        }
    }
}
