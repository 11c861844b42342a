/*
 * Holds process-wide symbol state and the promotion rules that turn AST literals and stored symbol
 * values into bools, ints, doubles and each other. The comparison operators and DivLiterals take
 * two literals and promote them through PromoteToDouble. For a Symbol literal, PromoteToDouble
 * looks the name up in the passed table; on a miss it fetches the value once through
 * demandCallback, stores it with addSymbolToSymbolTable, and then reads the head of that name's
 * list. Results come back as new Boolean or NumberLiteral literals. String-to-number parsing uses
 * the en-US number format, and a string that fails to parse becomes zero or false rather than
 * throwing. symbolValue and symbolTableEntry are tagged unions whose cases are nested subclasses.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using symbolValueAssoc = System.Collections.Generic.Dictionary<string, System.Collections.Generic.LinkedList<Mirilix.FormCalc.SymbolTable.symbolValue>>;
using Microsoft.FSharp.Collections;


namespace Mirilix.FormCalc
{
    public static partial class SymbolTable
    {
        /// <summary>
        /// Every string-to-number parse in this class goes through this culture, so "1.5" means one
        /// and a half whatever the machine's current culture is. ToString output and String.Compare
        /// do not use it.
        /// </summary>
        public static System.Globalization.CultureInfo EN_US_CULTUREINFO { get; } = new System.Globalization.CultureInfo("en-US");

        /// <summary>
        /// Maps each symbol name to a linked list of values. The promotion methods read only the
        /// list's first node. The default string comparer makes names case-sensitive and ordinal,
        /// so "x" and "X" are separate entries. Being static, a single dictionary is shared by all
        /// code in the process.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.LinkedList<symbolValue>> symbolTable { get ; } = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.LinkedList<symbolValue>>();

        /// <summary>
        /// A settable static stack of names. Replacing it swaps the instance seen by every caller,
        /// while the stacks in scopeStack keep their own instances.
        /// </summary>
        public static System.Collections.Generic.Stack<string> topBlockStack { get; set; } = new System.Collections.Generic.Stack<string>();

        /// <summary>
        /// Get-only, so every caller pushes and pops on the same outer stack; each element is a
        /// separate stack of names.
        /// </summary>
        public static System.Collections.Generic.Stack<System.Collections.Generic.Stack<string>> scopeStack { get; } = new System.Collections.Generic.Stack<System.Collections.Generic.Stack<string
            >>();

        /// <summary>
        /// Reduces a stored value to a bool. A string counts only when it parses as a bool, so
        /// "true" gives true but "1" and "yes" give false. Any nonzero number gives true, and so
        /// does NaN. Function, builtin, null and list values give false.
        /// </summary>
        public static bool PromoteSymbolValueToBoolean(symbolValue symbolValue)
        {
            if (symbolValue is symbolValue.SymbolString)
            {
                var symbolStringValue = (symbolValue.SymbolString)symbolValue;
                // Boolean.TryParse ignores case and surrounding whitespace, so " TRUE " gives
                // true. The gate guarantees the repeated Parse cannot throw.
                if (Boolean.TryParse(symbolStringValue.item, out var _))
                    return Boolean.Parse(symbolStringValue.item);
            }
            else if (symbolValue is symbolValue.SymbolDouble)
            {
                var symbolDoubleValue = (symbolValue.SymbolDouble)symbolValue;
                // NaN compares unequal to 0.0, so a NaN double counts as true here.
                if (symbolDoubleValue.item != 0.0)
                    return true;
            }
            else if (symbolValue is symbolValue.SymbolInt)
            {
                var symbolIntValue = (symbolValue.SymbolInt)symbolValue;
                if (symbolIntValue.item != 0)
                    return true;
            }
            else if (symbolValue is symbolValue.SymbolBoolean)
            {
                var symbolBooleanValue = (symbolValue.SymbolBoolean)symbolValue;
                return symbolBooleanValue.item;
            }
            // Reached by strings that are not bool text, by zero numbers, and by the function,
            // builtin, null and list cases.
            return false;
        }

        /// <summary>
        /// Reduces a stored value to an int. A double is truncated, but a string must be integer
        /// text: SymbolDouble 3.5 gives 3 while SymbolString "3.5" gives 0.
        /// </summary>
        public static int PromoteSymbolValueToInteger(symbolValue symbolValue)
        {
            if (symbolValue is symbolValue.SymbolString)
            {
                var symbolStringValue = (symbolValue.SymbolString)symbolValue;
                // NumberStyles.Integer allows surrounding whitespace and a leading sign but no
                // decimal point or group separator. " -42 " gives -42, while "3.5" and "1,000"
                // fail the gate and fall through to 0. The Parse overload defaults to the same
                // style, so it cannot throw once the gate passes.
                if (int.TryParse(symbolStringValue.item, System.Globalization.NumberStyles.Integer, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return int.Parse(symbolStringValue.item, EN_US_CULTUREINFO.NumberFormat);
            }
            else if(symbolValue is symbolValue.SymbolDouble)
            {
                var symbolDoubleValue = (symbolValue.SymbolDouble)symbolValue;
                // The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
                return (int)symbolDoubleValue.item;
            }
            else if(symbolValue is symbolValue.SymbolInt)
            {
                var symbolIntValue = (symbolValue.SymbolInt)symbolValue;
                return symbolIntValue.item;
            }
            else if(symbolValue is symbolValue.SymbolBoolean)
            {
                var symbolBooleanValue = (symbolValue.SymbolBoolean)symbolValue;
                return symbolBooleanValue.item ? 1 : 0;
            }
            // Reached by strings that are not integer text and by the function, builtin, null and
            // list cases.
            return 0;
        }

        /// <summary>
        /// Reduces a stored value to a double. Ints widen exactly and booleans give 1.0 or 0.0;
        /// strings must be plain float text.
        /// </summary>
        public static Double PromoteSymbolValueToDouble(symbolValue symbolValue)
        {
            if (symbolValue is symbolValue.SymbolString)
            {
                var symbolStringValue = (symbolValue.SymbolString)symbolValue;
                // NumberStyles.Float accepts a sign, decimal point, exponent and surrounding
                // whitespace, but no thousands separator. "1.5e3" gives 1500, while "1,500" fails
                // and falls to 0.0. The Parse overload also allows thousands separators, but the
                // gate has already excluded them.
                if (double.TryParse(symbolStringValue.item, System.Globalization.NumberStyles.Float, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return double.Parse(symbolStringValue.item, EN_US_CULTUREINFO.NumberFormat);
            }
            else if (symbolValue is symbolValue.SymbolDouble)
            {
                var symbolDoubleValue = (symbolValue.SymbolDouble)symbolValue;
                return symbolDoubleValue.item;
            }
            else if (symbolValue is symbolValue.SymbolInt)
            {
                var symbolIntValue = (symbolValue.SymbolInt)symbolValue;
                return symbolIntValue.item;
            }
            else if (symbolValue is symbolValue.SymbolBoolean)
            {
                var symbolBooleanValue = (symbolValue.SymbolBoolean)symbolValue;
                return symbolBooleanValue.item ? 1.0 : 0.0;
            }
            // Unparsable strings and the function, builtin, null and list cases all become 0.0.
            // For example, "abc" promotes the same as 0.
            return 0.0;
        }


        public static FSharpFunc<b, Unit> InitSymbolTableWithPredefinedVariables<a, b>(a sTable)
        {
            return FuncConvert.FromFunc<b, Unit>(_arg1 => null);
        }

        /// <summary>
        /// Applies PromoteSymbolValueToBoolean's rules to a literal and adds a Symbol case that
        /// resolves the name through st first. A NullLiteral or LiteralList falls to false.
        /// </summary>
        public static bool PromoteToBoolean(symbolValueAssoc st, Func<string, symbolValue> demandCallback, AST.literal literal)
        {
            if (literal is AST.literal.StringLiteral)
            {
                var lit = (AST.literal.StringLiteral)literal;
                if (Boolean.TryParse(lit.item, out var _))
                    return Boolean.Parse(lit.item);
            }
            else if (literal is AST.literal.NumberLiteral)
            {
                var lit = (AST.literal.NumberLiteral)literal;
                if (lit.item != 0.0)
                    return true;
            }
            else if (literal is AST.literal.Integer)
            {
                var lit = (AST.literal.Integer)literal;
                if (lit.item != 0)
                    return true;
            }
            else if (literal is AST.literal.Boolean)
            {
                var lit = (AST.literal.Boolean)literal;
                return lit.item;
            }
            else if (literal is AST.literal.Symbol)
            {
                var sym = ((AST.literal.Symbol)literal).item;
                // The callback runs only when the name is absent. Once addSymbolToSymbolTable has
                // stored the fetched value, later promotions of the same name read the table and
                // do not call demandCallback again.
                if(!st.ContainsKey(sym))
                    addSymbolToSymbolTable(st, sym, demandCallback.Invoke(sym));
                // Only the head of the name's value list matters, and it is judged by the
                // stored-value rules. For example, a symbol holding SymbolString "false" gives
                // false.
                return PromoteSymbolValueToBoolean(st[sym].First.Value);
            }
            return false;
        }

        /// <summary>
        /// Literal counterpart of PromoteSymbolValueToInteger, with the same string and truncation
        /// rules plus NullLiteral mapped to 0 and Symbol resolved through st.
        /// </summary>
        public static int PromoteToInteger(symbolValueAssoc st, Func<string, symbolValue> demandCallback, AST.literal literal)
        {
            if (literal is AST.literal.StringLiteral)
            {
                var lit = (AST.literal.StringLiteral)literal;
                // Same integer-text gate as the stored-value path: "12" gives 12, and "12.0"
                // returns 0 on the next line.
                if (int.TryParse(lit.item, System.Globalization.NumberStyles.Integer, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return int.Parse(lit.item, EN_US_CULTUREINFO.NumberFormat);
                return 0;
            }
            else if (literal is AST.literal.NumberLiteral)
            {
                var lit = ((AST.literal.NumberLiteral)literal);
                // Truncates toward zero, so NumberLiteral -2.7 gives -2.
                return (int)lit.item;
            }
            else if (literal.IsNullLiteral)
                return 0;
            else if (literal is AST.literal.Integer)
            {
                var lit = ((AST.literal.Integer)literal);
                return lit.item;
            }
            else if (literal is AST.literal.Boolean)
            {
                var lit = ((AST.literal.Boolean)literal);
                return lit.item ? 1 : 0;
            }
            else if (literal is AST.literal.Symbol)
            {
                var symbol = ((AST.literal.Symbol)literal).item;
                // A missing name is fetched through demandCallback and stored before the lookup,
                // so st[symbol] below finds the entry.
                if(!st.ContainsKey(symbol))
                    addSymbolToSymbolTable(st, symbol, demandCallback.Invoke(symbol));
                return PromoteSymbolValueToInteger(st[symbol].First.Value);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// The promotion every comparison operator and DivLiterals rely on. Strings use the Float
        /// gate, NullLiteral gives 0.0, booleans give 1.0 or 0.0, and symbols resolve through st
        /// and then PromoteSymbolValueToDouble.
        /// </summary>
        public static double PromoteToDouble(symbolValueAssoc st, Func<string, symbolValue> demandCallback, AST.literal literal)
        {
            if (literal is AST.literal.StringLiteral)
            {
                var lit = ((AST.literal.StringLiteral)literal).item;
                // "2.50" gives 2.5; "2,5" fails the gate and returns 0.0 on the next line.
                if (double.TryParse(lit, System.Globalization.NumberStyles.Float, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return double.Parse(lit, EN_US_CULTUREINFO.NumberFormat);
                return 0.0;
            }
            else if (literal is AST.literal.NumberLiteral)
                return ((AST.literal.NumberLiteral)literal).item;
            else if (literal.IsNullLiteral)
                return 0.0;
            else if (literal is AST.literal.Integer)
            {
                var lit = (AST.literal.Integer)literal;
                return lit.item;
            }
            else if (literal is AST.literal.Boolean)
            {
                var lit = ((AST.literal.Boolean)literal);
                return lit.item ? 1.0 : 0.0;
            }
            else if (literal is AST.literal.Symbol)
            {
                var symbol = ((AST.literal.Symbol)literal).item;
                // Same lookup-or-fetch step as in PromoteToBoolean: demandCallback is called only
                // for names not yet in st.
                if(!st.ContainsKey(symbol))
                    addSymbolToSymbolTable(st,symbol, demandCallback.Invoke(symbol));
                return PromoteSymbolValueToDouble(st[symbol].First.Value);
            }
            throw new NotImplementedException();
        }
        /// <summary>
        /// Decides from the literal alone, without consulting the table. It gives false only for a
        /// NumberLiteral, or for a string that parses as a double but not as an int: "42" gives
        /// true and "4.2" gives false. Every other literal, including Symbol, gives true.
        /// </summary>
        public static bool CanPromoteToInteger(AST.literal literal)
        {
            if (literal is AST.literal.StringLiteral)
            {
                var lit = ((AST.literal.StringLiteral)literal).item;
                // The int test comes first because every int string also parses as a double.
                // Testing double first would turn "42" into false.
                if (int.TryParse(lit, System.Globalization.NumberStyles.Integer, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return true;
                else if (double.TryParse(lit, System.Globalization.NumberStyles.Float, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return false;
                return true;
            }
            else if (literal is AST.literal.NumberLiteral)
                return false;

            return true;
        }

        /// <summary>
        /// Two strings compare as text; any other pair compares as doubles. The string call is
        /// String.Compare(literal1, literal2). It uses
        /// the current culture and is case-sensitive, unlike the en-US number parsing. In the
        /// numeric path a non-numeric string becomes 0.0, so "abc" equals 0 and equals "", and NaN
        /// equals nothing, not even itself.
        /// </summary>
        public static AST.literal EQLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            // The text comparison runs only when both operands are StringLiteral. "10" against
            // Integer 10 falls through to the numeric path and compares equal.
            if (literal1 is AST.literal.StringLiteral)
            {
                var leftLiteral = (AST.literal.StringLiteral)literal1;
                if (literal2 is AST.literal.StringLiteral)
                {
                    var rightLiteral = (AST.literal.StringLiteral)literal2;
                    var rightText = rightLiteral.item;
                    var leftText = leftLiteral.item;
                    return AST.literal.NewBoolean(String.Compare(leftText, rightText) == 0);
                }
            }

            var secondary = literal1;
            var primary = literal2;
            if (literal2 is AST.literal.StringLiteral)
            {
                primary = literal2;
                secondary = literal1;
            }

            // literal1 is promoted before literal2. If both are unseen symbols, demandCallback
            // therefore runs for literal1's name first.
            return AST.literal.NewBoolean(PromoteToDouble(sTable, demandCallback, secondary) == PromoteToDouble(sTable, demandCallback, primary));
        }
        /// <summary>
        /// Same dispatch as EQLiterals with the test inverted. On the numeric path, NaN != NaN is
        /// true, so NaN differs from everything, itself included.
        /// </summary>
        public static AST.literal NELiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (literal1 is AST.literal.StringLiteral)
            {
                var leftLiteral = (AST.literal.StringLiteral)literal1;
                if (literal2 is AST.literal.StringLiteral)
                {
                    var rightLiteral = (AST.literal.StringLiteral)literal2;
                    var rightText = rightLiteral.item;
                    var leftText = leftLiteral.item;
                    // Strings that differ only in case compare unequal, because String.Compare
                    // here is case-sensitive.
                    return AST.literal.NewBoolean(String.Compare(leftText, rightText) != 0);
                }
            }
            var secondary = literal1;
            var primary = literal2;
            if (literal2 is AST.literal.StringLiteral)
            {
                primary = literal2;
                secondary = literal1;
            }

            return AST.literal.NewBoolean(PromoteToDouble(sTable, demandCallback, secondary) != PromoteToDouble(sTable, demandCallback, primary));
        }
        /// <summary>
        /// Two strings are ordered as text and any other pair as doubles. LELiterals("10", "9") is
        /// true, because '1' sorts before '9'. With Integer 10 in place of "10", the numeric path
        /// makes it false.
        /// </summary>
        public static AST.literal LELiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (literal1 is AST.literal.StringLiteral)
            {
                var leftLiteral = (AST.literal.StringLiteral)literal1;
                if (literal2 is AST.literal.StringLiteral)
                {
                    var rightLiteral = (AST.literal.StringLiteral)literal2;
                    var rightText = rightLiteral.item;
                    var leftText = leftLiteral.item;
                    return AST.literal.NewBoolean(String.Compare(leftText, rightText) <= 0);
                }
            }
            var secondary = literal1;
            var primary = literal2;
            if (literal2 is AST.literal.StringLiteral)
            {
                primary = literal2;
                secondary = literal1;
            }

            // Any comparison with NaN on the numeric path is false, so NaN <= x and NaN >= x are
            // both false for every x.
            return AST.literal.NewBoolean(PromoteToDouble(sTable, demandCallback, secondary) <= PromoteToDouble(sTable, demandCallback, primary));
        }
        /// <summary>
        /// Text order for two strings, numeric order otherwise. Because unparsable strings become
        /// 0.0, "abc" &gt;= 0 is true and "abc" &gt;= 1 is false.
        /// </summary>
        public static AST.literal GELiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (literal1 is AST.literal.StringLiteral)
            {
                var leftLiteral = (AST.literal.StringLiteral)literal1;
                if (literal2 is AST.literal.StringLiteral)
                {
                    var rightLiteral = (AST.literal.StringLiteral)literal2;
                    var rightText = rightLiteral.item;
                    var leftText = leftLiteral.item;
                    return AST.literal.NewBoolean(String.Compare(leftText, rightText) >= 0);
                }
            }
            var secondary = literal1;
            var primary = literal2;
            if (literal2 is AST.literal.StringLiteral)
            {
                primary = literal2;
                secondary = literal1;
            }
            // A NullLiteral operand promotes to 0.0, so a null compared against Integer 0 here
            // gives true.
            return AST.literal.NewBoolean(PromoteToDouble(sTable, demandCallback, secondary) >= PromoteToDouble(sTable, demandCallback, primary));
        }
        /// <summary>
        /// Strict text or numeric order on the same dispatch. Boolean true becomes 1.0, so
        /// NumberLiteral 0.5 &lt; true gives true.
        /// </summary>
        public static AST.literal LTLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (literal1 is AST.literal.StringLiteral)
            {
                var leftLiteral = (AST.literal.StringLiteral)literal1;
                if (literal2 is AST.literal.StringLiteral)
                {
                    var rightLiteral = (AST.literal.StringLiteral)literal2;
                    var rightText = rightLiteral.item;
                    var leftText = leftLiteral.item;
                    return AST.literal.NewBoolean(String.Compare(leftText, rightText) < 0);
                }
            }
            var secondary = literal1;
            var primary = literal2;
            if (literal2 is AST.literal.StringLiteral)
            {
                primary = literal2;
                secondary = literal1;
            }
            // literal1 is promoted first, then literal2, in the same order as the other
            // comparisons.
            return AST.literal.NewBoolean(PromoteToDouble(sTable, demandCallback, secondary) < PromoteToDouble(sTable, demandCallback, primary));
        }
        /// <summary>
        /// The last comparison operator, using the same dispatch. NullLiteral promotes to 0.0, so x
        /// &gt; null behaves like x &gt; 0.
        /// </summary>
        public static AST.literal GTLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (literal1 is AST.literal.StringLiteral)
            {
                var leftLiteral = (AST.literal.StringLiteral)literal1;
                if (literal2 is AST.literal.StringLiteral)
                {
                    var rightLiteral = (AST.literal.StringLiteral)literal2;
                    var rightText = rightLiteral.item;
                    var leftText = leftLiteral.item;
                    return AST.literal.NewBoolean(String.Compare(leftText, rightText) > 0);
                }
            }
            var secondary = literal1;
            var primary = literal2;
            if (literal2 is AST.literal.StringLiteral)
            {
                primary = literal2;
                secondary = literal1;
            }
            return AST.literal.NewBoolean(PromoteToDouble(sTable, demandCallback, secondary) > PromoteToDouble(sTable, demandCallback, primary));
        }
        /// <summary>
        /// Always returns a NumberLiteral, even for two Integer operands: Integer 7 and Integer 2
        /// go to the last branch and give 3.5. A zero divisor yields NaN when the dividend is
        /// exactly 0, and positive infinity otherwise, whatever the dividend's sign. So -5 / 0
        /// gives +Infinity.
        /// </summary>
        public static AST.literal DivLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            // Taken when the left operand is already a double, so only the divisor needs
            // promoting, once.
            if(literal1 is AST.literal.NumberLiteral)
            {
                var a = (AST.literal.NumberLiteral)literal1;
                var dividend = a.item;
                var divisor = PromoteToDouble(sTable, demandCallback, literal2);
                double div;
                if (divisor != 0.0)
                    div = dividend / divisor;
                else if (dividend == 0)
                    div = double.NaN;
                else
                    div = double.PositiveInfinity;
                return AST.literal.NewNumberLiteral(div);
            }
            else if (literal2 is AST.literal.NumberLiteral)
            {
                var a = (AST.literal.NumberLiteral)literal2;
                var divisor = a.item;
                var dividend = PromoteToDouble(sTable, demandCallback, literal1);
                double div;
                // A NaN divisor is not equal to 0.0, so the division runs and yields NaN.
                if (divisor != 0.0)
                    div = dividend / divisor;
                else if (dividend == 0.0)
                    div = double.NaN;
                else
                    div = double.PositiveInfinity;

                return AST.literal.NewNumberLiteral(div);
            }

            // Neither operand is a NumberLiteral, so both are promoted, and literal2 is promoted
            // first in the zero test. Each repeated promotion re-parses strings and rereads the
            // table; only the first lookup of an unseen symbol calls demandCallback.
            double v;
            if (PromoteToDouble(sTable, demandCallback, literal2) != 0.0)
                v = PromoteToDouble(sTable, demandCallback, literal1) / PromoteToDouble(sTable, demandCallback, literal2);
            else if (PromoteToDouble(sTable, demandCallback, literal1) == 0.0)
                v = double.NaN;
            else
                v = double.PositiveInfinity;
            return AST.literal.NewNumberLiteral(v);
        }
        /// <summary>
        /// Works without a symbol table, so a Symbol literal cannot be resolved and, like
        /// NullLiteral and lists, yields Integer 0. A double-text string becomes a negated
        /// NumberLiteral: "2.5" gives -2.5, and "abc" gives Integer 0.
        /// </summary>
        public static AST.literal Negate(AST.literal literal)
        {
            if(literal is AST.literal.StringLiteral)
            {
                var stringLiteral = (AST.literal.StringLiteral)literal;
                if (double.TryParse(stringLiteral.item, System.Globalization.NumberStyles.Float, EN_US_CULTUREINFO.NumberFormat, out var _))
                    return AST.literal.NewNumberLiteral(double.Parse(stringLiteral.item, EN_US_CULTUREINFO.NumberFormat) * -1.0);
            }
            else if (literal is AST.literal.NumberLiteral)
            {
                var numberLiteral = (AST.literal.NumberLiteral)literal;
                return AST.literal.NewNumberLiteral(-numberLiteral.item);
            }
            else if (literal is AST.literal.Integer)
            {
                var integerLiteral = (AST.literal.Integer)literal;
                return AST.literal.NewInteger(-integerLiteral.item);
            }
            else if (literal is AST.literal.Boolean)
            {
                var booleanLiteral = (AST.literal.Boolean)literal;
                // Booleans count as 1 or 0 before negation, so true gives Integer -1 and false
                // gives Integer 0.
                return booleanLiteral.item ? AST.literal.NewInteger(-1) : AST.literal.NewInteger(0);
            }

            // Reached by strings that fail the Float gate and by every case not tested above.
            return AST.literal.NewInteger(0);
        }

        /// <summary>
        /// Maps the scalar literal cases one-to-one onto stored values. A Symbol or LiteralList
        /// literal is not handled and comes back as a SymbolString with empty text, not as
        /// SymbolNull.
        /// </summary>
        public static SymbolTable.symbolValue PromoteToSymbolValue(AST.literal literal)
        {
            if (literal is AST.literal.StringLiteral)
            {
                var item = ((AST.literal.StringLiteral)literal).item;
                return SymbolTable.symbolValue.NewSymbolString(item);
            }
            else if (literal is AST.literal.NumberLiteral)
            {
                var item = ((AST.literal.NumberLiteral)literal).item;
                return SymbolTable.symbolValue.NewSymbolDouble(item);
            }
            else if (literal is AST.literal.Integer)
            {
                var item = ((AST.literal.Integer)literal).item;
                return SymbolTable.symbolValue.NewSymbolInt(item);
            }
            else if (literal is AST.literal.Boolean)
            {
                var item = ((AST.literal.Boolean)literal).item;
                return SymbolTable.symbolValue.NewSymbolBoolean(item);
            }
            else if (literal.IsNullLiteral)
                return SymbolTable.symbolValue.SymbolNull;

            return SymbolTable.symbolValue.NewSymbolString("");
        }

        /// <summary>
        /// Inverse of PromoteToSymbolValue for the scalar cases. String, double, int, boolean and
        /// null survive a round trip through both methods unchanged. Function, builtin and list
        /// values come back as NullLiteral.
        /// </summary>
        public static AST.literal PromoteToLiteral(symbolValue symbol)
        {
            if (symbol is symbolValue.SymbolString)
            {
                var value = ((symbolValue.SymbolString)symbol).item;
                return AST.literal.NewStringLiteral(value);
            }
            else if (symbol is symbolValue.SymbolDouble)
            {
                var value = ((symbolValue.SymbolDouble)symbol).item;
                return AST.literal.NewNumberLiteral(value);
            }
            else if (symbol is symbolValue.SymbolInt)
            {
                var value = ((symbolValue.SymbolInt)symbol).item;
                return AST.literal.NewInteger(value);
            }
            else if (symbol is symbolValue.SymbolBoolean)
            {
                var value = ((symbolValue.SymbolBoolean)symbol).item;
                return AST.literal.NewBoolean(value);
            }
            else if (symbol.IsSymbolNull)
                return AST.literal.NullLiteral;

            return AST.literal.NullLiteral;
        }

        /// <summary>
        /// Same mapping as PromoteToLiteral, plus a list case.
        /// </summary>
        public static AST.literal PromoteSymbolValueToLiteral(symbolValue symbolValue)
        {
            if (symbolValue is SymbolTable.symbolValue.SymbolString)
            {
                var symbolStringValue = ((symbolValue.SymbolString)symbolValue).item;
                return AST.literal.NewStringLiteral(symbolStringValue);
            }
            else if (symbolValue is symbolValue.SymbolDouble)
            {
                var symbolDoubleValue = ((symbolValue.SymbolDouble)symbolValue).item;
                return AST.literal.NewNumberLiteral(symbolDoubleValue);
            }
            else if (symbolValue is symbolValue.SymbolInt)
            {
                var symbolIntValue = ((symbolValue.SymbolInt)symbolValue).item;
                return AST.literal.NewInteger(symbolIntValue);
            }
            else if (symbolValue is symbolValue.SymbolBoolean)
            {
                var symbolBooleanValue = ((symbolValue.SymbolBoolean)symbolValue).item;
                return AST.literal.NewBoolean(symbolBooleanValue);
            }
            else if (symbolValue is symbolValue.SymbolList)
            {
                var symbolListValue = ((symbolValue.SymbolList)symbolValue).item;
                // Each element goes through PromoteToLiteral, which has no list case. So only one
                // level converts: a SymbolList nested inside becomes NullLiteral. ListModule.Map
                // keeps element order.
                return AST.literal.NewLiteralList(ListModule.Map(FuncConvert.FromFunc<symbolValue, AST.literal>(x => PromoteToLiteral(x)), symbolListValue));
            }

            return AST.literal.NullLiteral;
        }

        /// <summary>
        /// Flattens only the outer level. A LiteralList's own item list is returned as is, with any
        /// nested lists still nested; any other literal becomes a one-element list.
        /// </summary>
        public static FSharpList<AST.literal> PromoteLiteralToFlatLiteralList(AST.literal literal)
        {
            if (literal is AST.literal.LiteralList)
                return ((AST.literal.LiteralList)literal).item;
            else
                return FSharpList<AST.literal>.Cons(literal, FSharpList<AST.literal>.Empty);
        }

        /// <summary>
        /// Eight-case union. Each case except SymbolNull is a nested subclass whose constructor
        /// passes a fixed tag to the base: String 0, Double 1, Int 2, Boolean 3, Function 4,
        /// BuiltinFunction 5, Null 6, List 7. Tag and every Is property read that stored number, so
        /// a new case must use a fresh tag and add its own Is property.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class symbolValue
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly symbolValue _unique_SymbolNull = new symbolValue(6);

            [DebuggerNonUserCode]
            internal symbolValue(int _tag)
            {
                this._tag = _tag;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0), ]
            public static symbolValue NewSymbolString(string item)
            {
                return new SymbolTable.symbolValue.SymbolString(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolString
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static symbolValue NewSymbolDouble(double item)
            {
                return new SymbolTable.symbolValue.SymbolDouble(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolDouble
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static symbolValue NewSymbolInt(int item)
            {
                return new SymbolTable.symbolValue.SymbolInt(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolInt
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static symbolValue NewSymbolBoolean(bool item)
            {
                return new SymbolTable.symbolValue.SymbolBoolean(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolBoolean
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 3;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static symbolValue NewSymbolFunction(AST.parameterList item1, AST.expressionList item2)
            {
                return new SymbolTable.symbolValue.SymbolFunction(item1, item2);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolFunction
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 4;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static symbolValue NewSymbolBuiltinFunction(FSharpFunc<Tuple<Func<string, symbolValue>, FSharpList<AST.literal>>, AST.literal> item)
            {
                return new SymbolTable.symbolValue.SymbolBuiltinFunction(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolBuiltinFunction
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 5;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public static symbolValue SymbolNull
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 6), DebuggerNonUserCode]
                get
                {
                    return symbolValue._unique_SymbolNull;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolNull
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 6;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            public static symbolValue NewSymbolList(FSharpList<symbolValue> item)
            {
                return new SymbolTable.symbolValue.SymbolList(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolList
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 7;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Debugger text uses F# structured %A formatting of the whole union value,
                // independent of ToString below.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SymbolTable.symbolValue, string>>(new PrintfFormat<FSharpFunc<SymbolTable.symbolValue, string>, Unit, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Renders the payload as plain text. Numbers use the current culture, unlike the en-US
            /// parsing above, so under a comma-decimal culture 1.5 prints as "1,5" and would
            /// promote back to 0.0. Booleans print "True" or "False", which Boolean.TryParse
            /// accepts again. Function, builtin and null values print as empty text.
            /// </summary>
            public override string ToString()
            {
                if (this is SymbolTable.symbolValue.SymbolString)
                {
                    var item = ((symbolValue.SymbolString)this).item;
                    return item;
                }
                else if (this is SymbolTable.symbolValue.SymbolDouble)
                {
                    var item = ((symbolValue.SymbolDouble)this).item;
                    return item.ToString();
                }
                else if (this is SymbolTable.symbolValue.SymbolInt)
                {
                    var item = ((symbolValue.SymbolInt)this).item;
                    return item.ToString();
                }
                else if (this is SymbolTable.symbolValue.SymbolBoolean)
                {
                    var item = ((symbolValue.SymbolBoolean)this).item;
                    return item.ToString();
                }
                else if (this is SymbolTable.symbolValue.SymbolFunction)
                    return string.Empty;
                else if (this is SymbolTable.symbolValue.SymbolBuiltinFunction)
                    return string.Empty;
                else if (this.IsSymbolNull)
                    return string.Empty;
                else if (this is SymbolTable.symbolValue.SymbolList)
                {
                    var item = ((symbolValue.SymbolList)this).item;
                    // Folds left to right, concatenating element texts with no separator. A list
                    // of Int 1 and String "a" gives "1a", and nested lists recurse through
                    // ToString.
                    return ListModule.Fold(FuncConvert.FromFunc<string, symbolValue, string>((a, b) => a + b.ToString()), string.Empty, item);
                }

                return string.Empty;
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolString : SymbolTable.symbolValue
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                [DebuggerNonUserCode]
                internal SymbolString(string item) : base(0)
                {
                    this.item = item;
                }

                /// <summary>
                /// Public read access to the payload; the promotion methods in this class read the
                /// internal field directly instead.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
                public string Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolDouble : SymbolTable.symbolValue
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly double item;

                [DebuggerNonUserCode]
                internal SymbolDouble(double item) : base(1)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
                public double Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolInt : SymbolTable.symbolValue
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int item;

                [DebuggerNonUserCode]
                internal SymbolInt(int item) : base(2)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public int Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolBoolean : SymbolTable.symbolValue
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool item;

                [DebuggerNonUserCode]
                internal SymbolBoolean(bool item) : base(3)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
                public bool Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolFunction : SymbolTable.symbolValue
            {
                /// <summary>
                /// The parameter list; item2 below holds the body expressions. Both are fixed at
                /// construction.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly AST.parameterList item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly AST.expressionList item2;

                [DebuggerNonUserCode]
                internal SymbolFunction(AST.parameterList item1, AST.expressionList item2) : base(4)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 4, 0), DebuggerNonUserCode]
                public AST.parameterList Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 4, 1), DebuggerNonUserCode]
                public AST.expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolBuiltinFunction : SymbolTable.symbolValue
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<Tuple<Func<string, symbolValue>, FSharpList<AST.literal>>, AST.literal> item;

                [DebuggerNonUserCode]
                internal SymbolBuiltinFunction(FSharpFunc<Tuple<Func<string, symbolValue>, FSharpList<AST.literal>>, AST.literal> item) : base(5)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 5, 0), DebuggerNonUserCode]
                public FSharpFunc<Tuple<Func<string, symbolValue>, FSharpList<AST.literal>>, AST.literal> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolList : SymbolTable.symbolValue
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<symbolValue> item;

                [DebuggerNonUserCode]
                internal SymbolList(FSharpList<symbolValue> item) : base(7)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 7, 0), DebuggerNonUserCode]
                public FSharpList<symbolValue> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
        }

        /// <summary>
        /// Two-case union that keeps no tag field. Tag and the Is properties are computed from the
        /// runtime type. A SymbolTableEntry case wraps another entry, so entries can nest one
        /// inside another.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class symbolTableEntry
        {
            /// <summary>
            /// Internal constructor on an abstract class, so the only cases are the two nested
            /// subclasses defined below.
            /// </summary>
            [DebuggerNonUserCode]
            internal symbolTableEntry()
            {

            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static symbolTableEntry NewSymbolValue(SymbolTable.symbolValue item)
            {
                return new SymbolTable.symbolTableEntry.SymbolValue(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolValue
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is symbolTableEntry.SymbolValue;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static symbolTableEntry NewSymbolTableEntry(symbolTableEntry item)
            {
                return new SymbolTable.symbolTableEntry.SymbolTableEntry(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsSymbolTableEntry
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is symbolTableEntry.SymbolTableEntry;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int _tag;
                    // Any instance that is not a SymbolTableEntry must be a SymbolValue, the only
                    // other subclass, so it gets tag 0.
                    if (this is symbolTableEntry.SymbolTableEntry)
                        _tag = 1;
                    else
                        _tag = 0;
                    return _tag;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SymbolTable.symbolTableEntry, string>>(new PrintfFormat<FSharpFunc<SymbolTable.symbolTableEntry, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // Unlike symbolValue, the text form here is F# %A structured formatting, so it
                // shows case names and nesting rather than plain payload text.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SymbolTable.symbolTableEntry, string>>(new PrintfFormat<FSharpFunc<SymbolTable.symbolTableEntry, string>, Unit, string, string, SymbolTable.symbolTableEntry>("%+A")).Invoke(this);
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolValue : SymbolTable.symbolTableEntry
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly SymbolTable.symbolValue item;

                [DebuggerNonUserCode]
                internal SymbolValue(SymbolTable.symbolValue item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
                public SymbolTable.symbolValue Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolTableEntry : SymbolTable.symbolTableEntry
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly SymbolTable.symbolTableEntry item;

                [DebuggerNonUserCode]
                internal SymbolTableEntry(SymbolTable.symbolTableEntry item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
                public SymbolTable.symbolTableEntry Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
        }
    }
}
