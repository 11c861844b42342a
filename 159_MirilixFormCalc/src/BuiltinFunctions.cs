/*
 * Implements the FormCalc built-in functions as static methods that take a tuple of a demand
 * callback and a list of AST literals and return one literal, and publishes them under their
 * "::Name" keys in builtinFunctions. Numeric arguments become doubles or integers through
 * SymbolTable.PromoteToDouble and PromoteToInteger, which read the shared SymbolTable.symbolTable
 * and receive the demand callback. Functions with a fixed or bounded argument count check it first
 * and throw ArgumentException on a mismatch. Many then return NullLiteral when a required argument
 * is NullLiteral. The date conversions count whole days from Epoch and accept only the en_US
 * locale.
 */
using System;
using System.Linq;
using System.Net;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

/// <summary>
/// Contains the implementations of the FormCalc built-in functions.
/// </summary>
namespace Mirilix.FormCalc
{
    /// <summary>
    /// The class keeps no mutable state of its own, but the numeric paths read
    /// SymbolTable.symbolTable. A result can therefore depend on what that shared table holds at
    /// the moment a function runs, not only on the literals passed in.
    /// </summary>
    public static class BuiltinFunctions
    {
        /// <summary>
        /// A helper function for functions which take 1 as input and expect to return an integer as output.
        /// </summary>
        public static AST.literal singleIntegerOp(Func<string, SymbolTable.symbolValue> demandCallback, FSharpList<AST.literal> literals, FSharpFunc<double, double> dotnetSingleOperatingFunc)
        {
            // Exactly one argument is accepted, and the count is checked before the null test. So
            // Ceil(null) returns NullLiteral, while Ceil() or Ceil(1, 2) throws an
            // ArgumentException with no message.
            if (literals.Length != 1)
                throw new ArgumentException();

            // A NullLiteral argument is returned as NullLiteral without being promoted. Any other
            // argument is promoted to double, passed through the supplied operation, and then cast
            // to int, which truncates toward zero. With Ceiling, 2.1 becomes 3.0 and then Integer
            // 3; with Floor, -2.1 becomes -3.0 and then Integer -3.
            if (literals[0].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
            else
                return AST.literal.NewInteger((int)dotnetSingleOperatingFunc.Invoke(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0])));
        }

        /// <summary>
        /// A helper function for functions which take 1 or more numbers as input and expect a single number output
        /// </summary>
        public static AST.literal listDoubleOp(Func<string, SymbolTable.symbolValue> demandCallback, FSharpList<AST.literal> literals, FSharpFunc<FSharpList<double>, double> dotnetListDoubleOperation)
        {
            // Nulls are filtered out before promotion, so they never reach PromoteToDouble or the
            // operation. For Sum(1, null, 2.5) the filtered list is [1; 2.5], promotion gives
            // [1.0; 2.5] and the result is 3.5. isNotNull is a static field assigned after
            // builtinFunctions in textual order; the table only builds wrappers and runs no
            // function during type initialization, so the field is set before any function can use
            // it.
            FSharpList<double> nonNullInputs = ListModule.Map(new Make_doubles(demandCallback), ListModule.Filter(isNotNull, literals));

            // TailOrNull is null only for the empty F# list; a one-element list has an empty tail,
            // not null. This returns NullLiteral when every argument was null or none was given,
            // so Sum(null) and Max() give NullLiteral rather than 0. It also guarantees the
            // operations below never see an empty list.
            if (nonNullInputs.TailOrNull == null)
                return AST.literal.NullLiteral;

            // The result is always wrapped as NumberLiteral, even when all inputs were integers,
            // so Sum(1, 2) yields NumberLiteral 3.0 rather than Integer 3.
            return AST.literal.NewNumberLiteral(dotnetListDoubleOperation.Invoke(nonNullInputs));
        }

        /// <summary>
        /// FormCalc represents dates as number of days since December 30, 1899
        /// </summary>
        public static DateTime Epoch { get; } = new DateTime(1899, 12, 30);

        /// <summary>
        /// A list of FormCalc built-in functions and their implementations
        /// </summary>
        public static FSharpList<Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>> builtinFunctions { get; } = ListModule.OfSeq
            (new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>[]
            {
                // "name",   function
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Abs",      toFunction(abs)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Avg",      toFunction(avg)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Ceil",     toFunction(ceil)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Count",    toFunction(count)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Floor",    toFunction(floor)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Max",      toFunction(max)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Min",      toFunction(min)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Mod",      toFunction(mod)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Round",    toFunction(round)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Sum",      toFunction(sum)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Date",     toFunction(date)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Date2Num",  toFunction(date2Num)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::DateFmt",  toFunction(dateFmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::IsoDate2Num", toFunction(isoDate2Num)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::IsoTime2Num", toFunction(isoTime2Num)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::LocalDateFmt", toFunction(localDateFmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::LocalTimeFmt", toFunction(localTimeFmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Num2Date", toFunction(num2Date)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Num2GMTime", toFunction(num2GMTime)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Num2Time", toFunction(num2Time)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Time",     toFunction(time)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Time2Num", toFunction(time2Num)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::TimeFmt", toFunction(timeFmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Apr", toFunction(apr)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Cterm", toFunction(cterm)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Fv", toFunction(fv)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Ipmt", toFunction(ipmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Npv", toFunction(npv)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Pmt", toFunction(pmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Ppmt", toFunction(ppmt)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Pv", toFunction(pv)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Rate", toFunction(rate)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Term", toFunction(term)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Choose", toFunction(choose)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Exists", toFunction(exists)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::HasValue", toFunction(hasValue)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Oneof", toFunction(oneof)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Within", toFunction(within)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::At", toFunction(at)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Concat", toFunction(concat)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Decode", toFunction(decode)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Encode", toFunction(encode)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Format", toFunction(format)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Left", toFunction(left)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Len", toFunction(len)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Lower", toFunction(lower)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Ltrim", toFunction(ltrim)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Parse", toFunction(parse)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Replace", toFunction(replace)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Right", toFunction(right)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Rtrim", toFunction(rtrim)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Space", toFunction(space)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Str", toFunction(str)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Stuff", toFunction(stuff)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Substr", toFunction(subStr)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Uuid", toFunction(uuid)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Upper", toFunction(upper)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::WordNum", toFunction(wordNum)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Get", toFunction(get)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Post", toFunction(post)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Put", toFunction(put)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::Ref", toFunction(reference)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::UnitValue", toFunction(unitValue)),
                new Tuple<string, FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>>("::UnitType", toFunction(unitType))
            });

        /// <summary>
        /// Wraps a built-in function implementation as an F# function value.
        /// </summary>
        private static FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal> toFunction(Converter<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal> function)
        {
            // FSharpFunc.FromConverter turns the delegate into an F# function value, so every
            // table entry has the same FSharpFunc shape. For the generic abs<T>, the compiler
            // infers T from this parameter's Converter signature, which makes T the demand
            // callback type.
            return FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>.FromConverter(function);
        }

        /// <summary>
        /// True for every literal that is not null.
        /// </summary>
        private static readonly FSharpFunc<AST.literal, bool> isNotNull = FSharpFunc<AST.literal, bool>.FromConverter(lit => !lit.Equals(AST.literal.NullLiteral));

        /// <summary>
        /// Promotes a literal to a double.
        /// </summary>
        private sealed class Make_doubles : FSharpFunc<AST.literal, double>
        {
            /// <summary>
            /// The callback is stored at construction so that ListModule.Map can call Invoke with
            /// only a literal while promotion still receives the same callback the built-in
            /// function was given.
            /// </summary>
            private readonly Func<string, SymbolTable.symbolValue> demandCallback;

            internal Make_doubles(Func<string, SymbolTable.symbolValue> demandCallback)
            {
                this.demandCallback = demandCallback;
            }

            /// <summary>
            /// Promotes one literal with the shared symbol table and the stored callback. Callers
            /// filter out NullLiteral first (listDoubleOp), or return early when any element is
            /// null (npv).
            /// </summary>
            public override double Invoke(AST.literal literal)
            {
                return SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literal);
            }
        }

        /// <summary>
        /// The arithmetic mean of a list, used by Avg. For [2; 4; 9] the total is 15 and the count
        /// is 3, giving 5.0. listDoubleOp never passes an empty list; an empty list here would make
        /// this 0.0 / 0 and yield NaN.
        /// </summary>
        private sealed class Average : FSharpFunc<FSharpList<double>, double>
        {
            public override double Invoke(FSharpList<double> list)
            {
                double total = 0.0;
                int count = 0;
                // The list is walked once, summing and counting together, so no separate length
                // traversal is needed.
                foreach (double value in list)
                {
                    total += value;
                    count++;
                }
                return total / count;
            }
        }

        /// <summary>
        /// Math.Ceiling rounds toward positive infinity. 2.1 gives 3.0 and -2.1 gives -2.0, before
        /// singleIntegerOp casts the result to int.
        /// </summary>
        private sealed class Ceiling : FSharpFunc<double, double>
        {
            public override double Invoke(double d)
            {
                return Math.Ceiling(d);
            }
        }

        /// <summary>
        /// Math.Floor rounds toward negative infinity. 2.9 gives 2.0 and -2.1 gives -3.0, before
        /// singleIntegerOp casts the result to int.
        /// </summary>
        private sealed class Floor : FSharpFunc<double, double>
        {
            public override double Invoke(double d)
            {
                return Math.Floor(d);
            }
        }

        /// <summary>
        /// The head is the starting candidate, so the list must be non-empty; listDoubleOp
        /// guarantees this, and Head on an empty F# list throws. For [3; 7; 5] the result goes 3,
        /// 7, 7. Comparisons with NaN are false, so a NaN after the head is never selected, while a
        /// NaN head is never replaced.
        /// </summary>
        private sealed class Max : FSharpFunc<FSharpList<double>, double>
        {
            public override double Invoke(FSharpList<double> list)
            {
                double result = list.Head;
                foreach (double value in list.Tail)
                {
                    if (value > result)
                        result = value;
                }
                return result;
            }
        }

        /// <summary>
        /// Mirrors Max with the comparison reversed. For [3; 7; -1] the result goes 3, 3, -1. The
        /// same non-empty precondition and NaN behaviour apply.
        /// </summary>
        private sealed class Min : FSharpFunc<FSharpList<double>, double>
        {
            public override double Invoke(FSharpList<double> list)
            {
                double result = list.Head;
                foreach (double value in list.Tail)
                {
                    if (value < result)
                        result = value;
                }
                return result;
            }
        }

        /// <summary>
        /// Adds every element in order starting from 0.0. For [1.0; 2.5; -0.5] the total is 3.0.
        /// Because listDoubleOp returns NullLiteral for an empty list, this method never has to
        /// produce a sum of nothing.
        /// </summary>
        private sealed class Sum : FSharpFunc<FSharpList<double>, double>
        {
            public override double Invoke(FSharpList<double> list)
            {
                double total = 0.0;
                foreach (double value in list)
                    total += value;
                return total;
            }
        }

        /// <summary>
        /// Returns the absolute value of the specified number.
        /// </summary>
        internal static AST.literal abs<T>(Tuple<T, FSharpList<AST.literal>> tupledArg)
        {
            // The loop exists for the Symbol case, which replaces the argument list with the
            // symbol's stored value and goes round again instead of recursing. Each other case
            // returns on its first pass.
            while (true)
            {
                T demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;

                // One argument is required on every pass. The symbol case rebuilds a
                // single-element list, so the check still holds when the loop repeats.
                if (literals.Length != 1)
                    throw new ArgumentException();

                // The cases are tried in order, and the null guard sits ahead of the Symbol and
                // default cases. Integer and NumberLiteral keep their own kind, so Abs(-3) is
                // Integer 3 and Abs(-2.5) is NumberLiteral 2.5.
                switch (literals[0])
                {
                    // Math.Abs on int.MinValue has no positive int result and throws
                    // OverflowException.
                    case AST.literal.Integer x:
                        int x1 = x.item;
                        return AST.literal.NewInteger(Math.Abs(x1));
                    case AST.literal.NumberLiteral NumberLiteral:
                        double x2 = NumberLiteral.item;
                        return AST.literal.NewNumberLiteral(Math.Abs(x2));
                    // Booleans become Integer 1 for true and Integer 0 for false, so Abs of a
                    // boolean always gives an integer.
                    case AST.literal.Boolean Boolean:
                        bool x3 = Boolean.item;
                        if (x3)
                            return AST.literal.NewInteger(1);
                        else
                            return AST.literal.NewInteger(0);
                    // A NullLiteral argument gives NullLiteral back, which matches the other
                    // numeric functions' handling of null.
                    case AST.literal subExpr when subExpr.Equals(AST.literal.NullLiteral):
                        return AST.literal.NullLiteral;
                    // A name missing from the symbol table gives Integer 0. Otherwise the first
                    // value stored under that name is turned back into a literal and becomes the
                    // sole argument of the next pass. If that value is itself a symbol, the loop
                    // keeps following it. This case reads the table directly and does not go
                    // through the demand callback.
                    case AST.literal.Symbol symbol:
                        string symbolName = symbol.item;
                        if (!SymbolTable.symbolTable.ContainsKey(symbolName))
                            return AST.literal.NewInteger(0);
                        tupledArg = new Tuple<T, FSharpList<AST.literal>>(demandCallback, FSharpList<AST.literal>.Cons(SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[symbolName].First.Value), FSharpList<AST.literal>.Empty));
                        break;
                    // Any other literal kind, such as a string, yields Integer 0 rather than an
                    // error.
                    default:
                        return AST.literal.NewInteger(0);
                }
            }
        }

        /// <summary>
        /// Returns the arithmetic mean of its inputs.
        /// </summary>
        internal static AST.literal avg(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg) => listDoubleOp(tupledArg.Item1, tupledArg.Item2, new Average());

        /// <summary>
        /// Returns the smallest integer value that is greater than or equal to the specified number.
        /// </summary>
        internal static AST.literal ceil(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // Ceil rounds up, then truncates to an integer. Ceil(2.1) gives Integer 3, Ceil(-2.1)
            // gives Integer -2, and Ceil(null) gives NullLiteral.
            return singleIntegerOp(demandCallback, literals, new Ceiling());
        }

        /// <summary>
        /// Returns the number of non-null values.
        /// </summary>
        internal static AST.literal count(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // Counts only literals that are not NullLiteral, without promoting them, so strings
            // count too. Count(1, null, "a") is Integer 2 and Count() is Integer 0, unlike Sum,
            // which returns NullLiteral when nothing remains.
            return AST.literal.NewInteger(ListModule.Filter(isNotNull, literals).Length);
        }

        /// <summary>
        /// Returns the largest integer less than or equal to the specified number.
        /// </summary>
        internal static AST.literal floor(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // Floor rounds down, then truncates to an integer. Floor(2.9) gives Integer 2 and
            // Floor(-2.1) gives Integer -3.
            return singleIntegerOp(demandCallback, literals, new Floor());
        }

        /// <summary>
        /// Returns the largest number from the supplied arguments. Null values are skipped.
        /// </summary>
        internal static AST.literal max(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg) => listDoubleOp(tupledArg.Item1, tupledArg.Item2, new Max());

        /// <summary>
        /// Returns the smallest number from the supplied arguments. Null values are skipped.
        /// </summary>
        internal static AST.literal min(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg) => listDoubleOp(tupledArg.Item1, tupledArg.Item2, new Min());

        /// <summary>
        /// Returns the remainder of dividing the first number by the second.
        /// </summary>
        internal static AST.literal mod(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // Exactly two arguments are required: the dividend first, then the divisor.
            if (literals.Length != 2)
                throw new ArgumentException();

            // Either operand being NullLiteral makes the whole result NullLiteral, and no
            // promotion happens.
            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // The C# double remainder takes the sign of the dividend. Mod(7.5, 2) is 1.5, Mod(-7,
            // 3) is -1 and Mod(7, -3) is 1. A zero divisor makes the double remainder NaN rather
            // than throwing. The result is always a NumberLiteral.
            return AST.literal.NewNumberLiteral(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]) % SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]));
        }

        /// <summary>
        /// Rounds and returns precision decimal places of the specified number. Precision is optional.
        /// </summary>
        internal static AST.literal round(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            Tuple<AST.literal, AST.literal> patternInput;
            // Switching on Length - 1 maps one argument to case 0, where the precision defaults to
            // Integer 0, and two arguments to case 1. No arguments gives -1, and more than two
            // falls to the default; both throw ArgumentException.
            switch (literals.Length - 1)
            {
                case 0:
                    patternInput = new Tuple<AST.literal, AST.literal>(literals[0], AST.literal.NewInteger(0));
                    break;
                case 1:
                    patternInput = new Tuple<AST.literal, AST.literal>(literals[0], literals[1]);
                    break;
                default:
                    throw new ArgumentException();
            }

            AST.literal decimalsToRoundTo = patternInput.Item2;
            AST.literal numberToRound = patternInput.Item1;
            // A null number or a null precision gives NullLiteral, including an explicit null
            // second argument.
            if (numberToRound.Equals(AST.literal.NullLiteral) || decimalsToRoundTo.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // MidpointRounding.AwayFromZero rounds halves away from zero: Round(2.5) gives 3.0,
            // Round(-2.5) gives -3.0 and Round(3.14159, 2) gives 3.14. Math.Round only accepts 0
            // to 15 digits, so a precision outside that range throws ArgumentOutOfRangeException.
            // The result is always a NumberLiteral.
            return AST.literal.NewNumberLiteral(Math.Round(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numberToRound), SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, decimalsToRoundTo), MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Returns the sum of the specified arguments. Null values are skipped.
        /// </summary>
        internal static AST.literal sum(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg) => listDoubleOp(tupledArg.Item1, tupledArg.Item2, new Sum());

        /// <summary>
        /// Returns the number of days elapsed between the epoch and the current UTC date.
        /// </summary>
        internal static AST.literal date(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // The current UTC time is used, so the day number can differ from the local calendar
            // day near midnight.
            DateTime utcNow = DateTime.UtcNow;
            TimeSpan span = utcNow - Epoch;
            // TimeSpan.Days keeps only whole days and drops the time of day. A moment in the
            // afternoon one day after the epoch gives 1, not 1.5.
            return AST.literal.NewInteger(span.Days);
        }

        /// <summary>
        /// Returns the number of days between the epoch and the supplied date string, which is read with the
        /// optional picture clause.
        /// </summary>
        internal static AST.literal date2Num(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // The medium date picture for the default locale serves as the format when none is
            // given, and also when the second argument is not a string literal.
            string localeFormatString = Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];

            Tuple<AST.literal, AST.literal, AST.literal> patternInput;
            // One to three arguments are accepted: the date string, an optional picture and an
            // optional locale. Missing trailing arguments fall back to the medium picture and
            // "en_US". No arguments, or more than three, throw ArgumentException.
            switch (literals.Length - 1)
            {
                case 0:
                    patternInput = new Tuple<AST.literal, AST.literal, AST.literal>(literals[0], AST.literal.NewStringLiteral(localeFormatString), AST.literal.NewStringLiteral("en_US"));
                    break;
                case 1:
                    patternInput = new Tuple<AST.literal, AST.literal, AST.literal>(literals[0], literals[1], AST.literal.NewStringLiteral("en_US"));
                    break;
                case 2:
                    patternInput = new Tuple<AST.literal, AST.literal, AST.literal>(literals[0], literals[1], literals[2]);
                    break;
                default:
                    throw new ArgumentException();
            }

            AST.literal locale = patternInput.Item3;
            AST.literal formatString = patternInput.Item2;
            AST.literal value = patternInput.Item1;

            // The locale literal must equal a string literal holding exactly "en_US". Any other
            // locale, including a null literal, throws NotImplementedException.
            if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                throw new NotImplementedException("Only en_US locale is currently supported");

            string dateString;
            // Only a string literal is accepted as the date. A number, a symbol or a NullLiteral
            // throws ArgumentException, so this function never returns NullLiteral.
            switch (value)
            {
                case AST.literal.StringLiteral stringlit:
                    dateString = stringlit.item;
                    break;
                default:
                    throw new ArgumentException();
            }

            string format;
            // A string picture is used as given. Anything else, including an explicit null, falls
            // back to the medium locale picture rather than failing.
            switch (formatString)
            {
                case AST.literal.StringLiteral stringlit:
                    format = stringlit.item;
                    break;
                default:
                    format = localeFormatString;
                    break;
            }

            Mirilix.Core.XFA.PictureClause.PictureClauseParser parser = new Mirilix.Core.XFA.PictureClause.PictureClauseParser(format);

            // The picture clause parser reads the input according to the picture and produces a
            // string that DateTime.TryParse can read in the next step.
            string fullDateString = parser.InputParse(dateString);

            DateTime convertedDate = DateTime.Now;
            // TryParse always overwrites the initial DateTime.Now. It uses the current culture's
            // rules to read the parser's output.
            bool isSuccesfulParse = DateTime.TryParse(fullDateString, out convertedDate);

            // A string that TryParse cannot read raises ArgumentException instead of returning a
            // null or zero result.
            if (!isSuccesfulParse)
                throw new ArgumentException();

            // Subtracting Epoch gives the day count, so one day after the epoch yields 1 and a
            // date before the epoch yields a negative number. Days truncates any time-of-day part
            // toward zero.
            TimeSpan span = convertedDate - Epoch;

            return AST.literal.NewInteger(span.Days);
        }

        /// <summary>
        /// Returns a specified kGlobal format picture
        /// </summary>
        internal static AST.literal dateFmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            Tuple<AST.literal, AST.literal> patternInput;
            // This switches on Length itself, not Length - 1, so zero arguments are allowed and
            // select style 0 with "en_US". One argument sets the style, two set the style and the
            // locale, and three or more throw ArgumentException.
            switch (literals.Length)
            {
                case 0:
                    patternInput = new Tuple<AST.literal, AST.literal>(AST.literal.NewInteger(0), AST.literal.NewStringLiteral("en_US"));
                    break;
                case 1:
                    patternInput = new Tuple<AST.literal, AST.literal>(literals[0], AST.literal.NewStringLiteral("en_US"));
                    break;
                case 2:
                    patternInput = new Tuple<AST.literal, AST.literal>(literals[0], literals[1]);
                    break;
                default:
                    throw new ArgumentException();
            }

            AST.literal typeInput = patternInput.Item1;
            AST.literal locale = patternInput.Item2;

            // As in date2Num, only a literal equal to the "en_US" string literal passes; anything
            // else throws NotImplementedException.
            if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                throw new NotImplementedException("Only en_US locale is currently supported");

            // A null style is treated as style 0, so DateFmt(null) behaves like DateFmt().
            AST.literal type = typeInput.Tag == AST.literal.Tags.NullLiteral ? AST.literal.NewInteger(0) : typeInput;
            switch (type)
            {
                case AST.literal.Integer litInt:
                    // Styles map to locale picture keys: 0 and 2 both give DATE_MED, 1 gives
                    // DATE_SHORT, 3 gives DATE_LONG and 4 gives DATE_FULL. Any other integer, such
                    // as 5 or -1, throws ArgumentException.
                    switch (litInt.item)
                    {
                        case 0:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"]);
                        case 1:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_SHORT"]);
                        case 2:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"]);
                        case 3:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_LONG"]);
                        case 4:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_FULL"]);
                        default:
                            throw new ArgumentException();
                    }
                // The style must already be an Integer literal, since no promotion is attempted. A
                // NumberLiteral 1.0, a string or a symbol throws ArgumentException.
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Parses a String that conforms to the XML Schema Recommendation for date type to the equivalent double date representation
        /// </summary>
        internal static AST.literal isoDate2Num(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"IsoDate2Num\"");
        }

        /// <summary>
        /// Parses a String that conforms to the XML Schema Recommendation for time type to the equivalent double time representation
        /// </summary>
        internal static AST.literal isoTime2Num(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"IsoTime2Num\"");
        }

        /// <summary>
        /// Converts a date number to a local-date String representation in DEFAULTFMT if FMT is not specified; otherwise, use FMT to format the date.
        /// </summary>
        internal static AST.literal localDateFmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new NotImplementedException("Built-in function \"LocalDateFmt\"");
        }

        /// <summary>
        /// Converts a time number to a local-time String representation in DEFAULTFMT if FMT is not specified; otherwise, use FMT to format the time.
        /// </summary>
        internal static AST.literal localTimeFmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new NotImplementedException("Built-in function \"LocalTimeFmt\"");
        }

        /// <summary>
        /// Converts a number to a PDF date object.
        /// </summary>
        internal static AST.literal num2Date(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // The medium date picture is the output format when the caller gives none or passes a
            // non-string picture.
            string localeFormatString = Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];

            Tuple<AST.literal, AST.literal, AST.literal> patternInput;
            // The argument layout matches date2Num: the day number, an optional picture and an
            // optional locale, from one to three arguments. Other counts throw ArgumentException.
            switch (literals.Length - 1)
            {
                case 0:
                    patternInput = new Tuple<AST.literal, AST.literal, AST.literal>(literals[0], AST.literal.NewStringLiteral(localeFormatString), AST.literal.NewStringLiteral("en_US"));
                    break;
                case 1:
                    patternInput = new Tuple<AST.literal, AST.literal, AST.literal>(literals[0], literals[1], AST.literal.NewStringLiteral("en_US"));
                    break;
                case 2:
                    patternInput = new Tuple<AST.literal, AST.literal, AST.literal>(literals[0], literals[1], literals[2]);
                    break;
                default:
                    throw new ArgumentException();
            }

            AST.literal locale = patternInput.Item3;
            AST.literal formatString = patternInput.Item2;
            AST.literal value = patternInput.Item1;

            // Only an argument equal to the "en_US" string literal passes; anything else throws
            // NotImplementedException.
            if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                throw new NotImplementedException("Only en_US locale is currently supported");

            int number;
            // The day number must be an Integer literal. A NumberLiteral such as 1.0, a symbol or
            // a NullLiteral throws ArgumentException, because no promotion is done here.
            switch (value)
            {
                case AST.literal.Integer litInt:
                    number = litInt.item;
                    break;
                default:
                    throw new ArgumentException();
            }

            string format;
            // A string picture is used as given; any other literal falls back to the medium locale
            // picture.
            switch (formatString)
            {
                case AST.literal.StringLiteral stringlit:
                    format = stringlit.item;
                    break;
                default:
                    format = localeFormatString;
                    break;
            }

            DateTime convertedDate;
            // This is the inverse of date2Num's subtraction: 0 gives the epoch itself, 1 the
            // following day, and negative numbers go back before it.
            convertedDate = Epoch.AddDays(number);
            Mirilix.Core.XFA.PictureClause.PictureClauseParser parser = new Mirilix.Core.XFA.PictureClause.PictureClauseParser(format);

            // DateTime.ToString() with no format uses the current culture's general pattern, and
            // that text is what the parser's OutputFormat receives. The parser's output therefore
            // depends on reading that pattern.
            string dateString = convertedDate.ToString();

            // OutputFormat renders the date text according to the chosen picture, and the result
            // is returned as a string literal.
            return AST.literal.NewStringLiteral(parser.OutputFormat(dateString));
        }

        /// <summary>
        /// Converts a number to a PDF time object.
        /// </summary>
        internal static AST.literal num2GMTime(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Num2GMTime\"");
        }

        /// <summary>
        /// Converts a number to a PDF time object according to the current time zone settings.
        /// </summary>
        internal static AST.literal num2Time(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Num2Time\"");
        }

        /// <summary>
        /// Converts the number of seconds since midnight GMT to a PDF time object.
        /// </summary>
        internal static AST.literal time(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Time\"");
        }

        /// <summary>
        /// Converts a PDF time object to the number of seconds since midnight GMT. If the value is null, returns the number of seconds since midnight GMT to current time.
        /// </summary>
        internal static AST.literal time2Num(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Time2Num\"");
        }

        /// <summary>
        /// Returns the time format picture for the specified style.
        /// </summary>
        internal static AST.literal timeFmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            Tuple<AST.literal, AST.literal> patternInput;
            // The argument handling mirrors dateFmt: zero to two arguments, style 0 and "en_US" as
            // defaults, and an ArgumentException for three or more.
            switch (literals.Length)
            {
                case 0:
                    patternInput = new Tuple<AST.literal, AST.literal>(AST.literal.NewInteger(0), AST.literal.NewStringLiteral("en_US"));
                    break;
                case 1:
                    patternInput = new Tuple<AST.literal, AST.literal>(literals[0], AST.literal.NewStringLiteral("en_US"));
                    break;
                case 2:
                    patternInput = new Tuple<AST.literal, AST.literal>(literals[0], literals[1]);
                    break;
                default:
                    throw new ArgumentException();
            }

            AST.literal typeInput = patternInput.Item1;
            AST.literal locale = patternInput.Item2;

            if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                throw new NotImplementedException("Only en_US locale is currently supported");

            // A null style is treated as style 0, as in dateFmt.
            AST.literal type = typeInput.Tag == AST.literal.Tags.NullLiteral ? AST.literal.NewInteger(0) : typeInput;
            switch (type)
            {
                case AST.literal.Integer litInt:
                    // Styles map to time picture keys: 0 and 2 give TIME_MED, 1 gives TIME_SHORT,
                    // 3 gives TIME_LONG and 4 gives TIME_FULL. Other integers, and non-integer
                    // styles, throw ArgumentException.
                    switch (litInt.item)
                    {
                        case 0:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"]);
                        case 1:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["TIME_SHORT"]);
                        case 2:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"]);
                        case 3:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["TIME_LONG"]);
                        case 4:
                            return AST.literal.NewStringLiteral(Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO["TIME_FULL"]);
                        default:
                            throw new ArgumentException();
                    }
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Calculates the Annual Percentage Rate for a loan with the supplied variables.
        /// </summary>
        internal static AST.literal apr(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly three arguments are required, and the count is checked before nulls are
            // examined.
            if (literals.Length != 3)
                throw new ArgumentException();

            // Any null argument makes the result NullLiteral, before the positivity check, so a
            // null never causes an exception here.
            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // All three values must be strictly positive; zero or a negative value throws
            // ArgumentException. Each argument is promoted again at every use rather than once.
            if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]) <= 0.0 || SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]) <= 0.0 || SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]) <= 0.0)
                throw new ArgumentException();

            // The arguments reach the helper in reverse order: the third first, then the second,
            // then the first. The helper's text result is returned as a string literal, not a
            // number.
            return AST.literal.NewStringLiteral(HelperMethods.FindAnnualPercentageRate(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0])));
        }

        /// <summary>
        /// Calculates the number of compounding periods for an investment with the supplied variables.
        /// </summary>
        internal static AST.literal cterm(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 3)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // All three values must be strictly positive, and the same null-first ordering as in
            // apr applies.
            if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]) <= 0.0 || SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]) <= 0.0 || SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]) <= 0.0)
                throw new ArgumentException();

            // The helper receives the second argument first, then the third, then the first, so
            // this positional order must stay as it is if the helper's signature is unchanged.
            return AST.literal.NewStringLiteral(HelperMethods.FindInterestPeriodAnnualPercentageRate(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0])));
        }

        /// <summary>
        /// Calculates the future value of constant periodic payments at a constant interest rate.
        /// </summary>
        internal static AST.literal fv(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 3)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // The first and third values must be strictly positive. The second may be zero, since
            // only negative values are rejected, so a zero rate reaches the branch below.
            if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]) <= 0 || SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]) < 0 || SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]) <= 0.0)
                throw new ArgumentException();

            // With a zero rate, the result is the first value multiplied by the third, formatted
            // with "N2" in the current culture. For 100 and 12 under an en-US culture this gives
            // "1,200.00". A nonzero rate goes to the helper with the arguments in their original
            // order.
            if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]) == 0.0)
                return AST.literal.NewStringLiteral(string.Format("{0:N2}", SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]) * SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2])));
            else
                return AST.literal.NewStringLiteral(HelperMethods.FindFutureValuePeriodicConstantPayments(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2])));
        }

        /// <summary>
        /// Calculates the amount of interest paid on a loan over a set period.
        /// </summary>
        internal static AST.literal ipmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly five arguments are required. No sign or range checks are made here, so
            // values pass to the helper as promoted.
            if (literals.Length != 5)
                throw new ArgumentException();

            // A null in any of the five positions gives NullLiteral before anything is promoted.
            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral) || literals[3].Equals(AST.literal.NullLiteral) || literals[4].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // All five values are promoted in order and passed to the helper positionally; its
            // text result is returned as a string literal.
            return AST.literal.NewStringLiteral(HelperMethods.FindAmountOfInterestPaidOnALoan(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[3]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[4])));
        }

        /// <summary>
        /// Calculates the net present value of an investment based on a supplied discount rate and evenly supplied cash flows.
        /// </summary>
        internal static AST.literal npv(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // At least two arguments are needed: the discount rate followed by one or more cash
            // flows.
            if (literals.Length < 2)
                throw new ArgumentException();

            AST.literal discountRate = literals[0];
            FSharpList<AST.literal> cashFlows = literals.Tail;

            // A null discount rate gives NullLiteral without looking at the cash flows.
            if (discountRate.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // Enumerable.Any works here because an F# list is enumerable. A single null cash flow
            // makes the whole result NullLiteral, rather than being skipped as in Sum.
            if (cashFlows.Any(cashFlow => cashFlow.Equals(AST.literal.NullLiteral)))
                return AST.literal.NullLiteral;

            // The cash flows are promoted in order through Make_doubles, and the resulting F# list
            // of doubles goes to the helper together with the promoted rate.
            return AST.literal.NewStringLiteral(HelperMethods.FindNetPresentValue(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, discountRate), ListModule.Map(new Make_doubles(demandCallback), cashFlows)));
        }

        /// <summary>
        /// Calculates the payment amount for a loan with the supplied variables.
        /// </summary>
        internal static AST.literal pmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly three arguments are required, and they are passed to the helper in the order
            // given, with no sign checks.
            if (literals.Length != 3)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // The helper's text result is wrapped as a string literal, like the other financial
            // functions.
            return AST.literal.NewStringLiteral(HelperMethods.FindPaymentForLoan(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2])));
        }

        /// <summary>
        /// Calculates the amount of principal paid on a loan over a set period.
        /// </summary>
        internal static AST.literal ppmt(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly five arguments are required; a null in any of them gives NullLiteral.
            if (literals.Length != 5)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral) || literals[3].Equals(AST.literal.NullLiteral) || literals[4].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // The helper is generic and is called with string as its type argument. The five
            // promoted values are passed in their original order.
            return AST.literal.NewStringLiteral(HelperMethods.FindAmountOfPrincipalPaidOnALoan<string>(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[3]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[4])));
        }

        /// <summary>
        /// Calculates the present value of an investment based on a supplied interest rate, periodic payment amount, and number of payments.
        /// </summary>
        internal static AST.literal pv(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            
            // Exactly three arguments, with a null in any of them giving NullLiteral and no sign
            // checks.
            if (literals.Length != 3)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // The promoted values are passed positionally in their original order, and the
            // helper's text result is returned as a string literal.
            return AST.literal.NewStringLiteral(HelperMethods.FindPresentValueOfInvestment(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2])));
        }

        /// <summary>
        /// Calculates the compound interest rate required to grow from present value to future value in a specified number of periods.
        /// </summary>
        internal static AST.literal rate(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly three arguments; nulls give NullLiteral, and the values go to the helper in
            // the order given.
            if (literals.Length != 3)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            return AST.literal.NewStringLiteral(HelperMethods.FindRequiredCompoundInterestRatePerPeriod(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2])));
        }

        /// <summary>
        /// Calculates the number of periods required to grow a present value to a specified future value using supplied periodic payments and interest rate.
        /// </summary>
        internal static AST.literal term(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            
            // Exactly three arguments; nulls give NullLiteral, and the values go to the helper in
            // the order given with no range checks.
            if (literals.Length != 3)
                throw new ArgumentException();

            if (literals[0].Equals(AST.literal.NullLiteral) || literals[1].Equals(AST.literal.NullLiteral) || literals[2].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            return AST.literal.NewStringLiteral(HelperMethods.FindNumberOfPeriodsNeededForFutureValue(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]), SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2])));
        }

        /// <summary>
        /// Selects and returns a parameter from a list of parameters.
        /// </summary>
        internal static AST.literal choose(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // At least an index and one candidate are needed, so fewer than two arguments throw
            // ArgumentException.
            if (literals.Length < 2)
                throw new ArgumentException();

            AST.literal index = literals[0];
            switch (index)
            {
                // A null index gives NullLiteral, even if the candidates are not null.
                case AST.literal subExpr when subExpr.Equals(AST.literal.NullLiteral):
                    return AST.literal.NullLiteral;
                default:
                    // The index is promoted to an integer and used directly as a list position,
                    // because position 0 holds the index itself. Choose(2, "a", "b", "c") returns
                    // literals[2], which is "b". An index below 1 or above the candidate count
                    // returns an empty string literal instead of throwing. The chosen literal is
                    // returned as it stands, so a symbol stays a symbol.
                    if (SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, index) < 1 || SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, index) > literals.Length - 1)
                        return AST.literal.NewStringLiteral(string.Empty);
                    else
                        return literals[SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, index)];
            }
        }

        /// <summary>
        /// If the supplied value points to a node that exist, returns 1 ; otherwise, returns 0.
        /// </summary>
        internal static AST.literal exists(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 1)
                throw new ArgumentException();

            AST.literal valueToTest = literals[0];
            switch (valueToTest)
            {
                // A NullLiteral gives Boolean false. The result is a Boolean literal, not the
                // integer 1 or 0.
                case AST.literal subExpr when subExpr.Equals(AST.literal.NullLiteral):
                    return AST.literal.NewBoolean(false);
                default:
                    // Any other literal is judged by the text of its ToString: true unless that
                    // text is empty or only whitespace. No lookup in the symbol table takes place.
                    return AST.literal.NewBoolean(!string.IsNullOrWhiteSpace(valueToTest.ToString()));
            }
        }

        /// <summary>
        /// If the supplied value points to an object with a value other than an empty string, returns 1 ; otherwise, returns 0.
        /// </summary>
        internal static AST.literal hasValue(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 1)
                throw new ArgumentException();

            AST.literal valueToTest = literals[0];
            switch (valueToTest)
            {
                // The logic is identical to exists: NullLiteral gives false, and otherwise the
                // result depends only on whether the literal's ToString text contains a
                // non-whitespace character.
                case AST.literal subExpr when subExpr.Equals(AST.literal.NullLiteral):
                    return AST.literal.NewBoolean(false);
                default:
                    return AST.literal.NewBoolean(!string.IsNullOrWhiteSpace(valueToTest.ToString()));
            }
        }

        /// <summary>
        /// If the value of finds one that matches it, its node position is returned; otherwise, or if both are absent, 0 is returned.
        /// </summary>
        internal static AST.literal oneof(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Time2NumOneof\"");
        }

        /// <summary>
        /// Tests whether the value of publishes a list within a certain range, and updates the status of the default UIStatus node. If the given value does not contain a period, Within returns 0; otherwise, Within returns 1 .
        /// </summary>
        internal static AST.literal within(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Within\"");
        }

        /// <summary>
        /// Returns the one-based position of the second string within the first, or 0 if it is not found.
        /// </summary>
        internal static AST.literal at(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly two arguments are required: the text to search, then the text to find.
            if (literals.Length != 2)
                throw new ArgumentException();

            AST.literal source = literals[0];
            AST.literal searchFor = literals[1];
            // The search uses the literals' ToString text and String.IndexOf(string), which
            // compares with the current culture. IndexOf returns -1 when the text is not found and
            // 0 when the search text is empty.
            int position = source.ToString().IndexOf(searchFor.ToString());

            // The position computed above is discarded when either argument is NullLiteral.
            if (source.Equals(AST.literal.NullLiteral) || searchFor.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // Adding one turns the zero-based index into FormCalc's one-based position, and turns
            // the not-found -1 into 0. At("abc", "b") gives 2, At("abc", "x") gives 0, and an
            // empty search text gives 1.
            return AST.literal.NewInteger(position + 1);
        }
		
		/// <summary>
		/// Concatenates the supplied arguments into a single string. Null values are 
		/// skipped.
		/// </summary>
        internal static AST.literal concat(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            // Nulls are dropped before each remaining literal is turned into text with ToString,
            // so Concat("a", null, 1) joins the texts of "a" and 1.
            FSharpList<string> nonNullInputs = ListModule.Map(FSharpFunc<AST.literal, string>.FromConverter(x => x.ToString()), ListModule.Filter(isNotNull, literals));

            // When every argument was null, or none was given, the result is NullLiteral rather
            // than an empty string.
            if (nonNullInputs.TailOrNull == null)
                return AST.literal.NullLiteral;

            // string.Concat joins the enumerable of strings in list order with no separator.
            return AST.literal.NewStringLiteral(string.Concat(nonNullInputs));
        }
		
		/// <summary>
		/// Decodes the PDFString provided according to the valid Codecs in XFA.
		/// </summary>
        internal static AST.literal decode(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            Tuple<string, string> patternInput;
            // One argument decodes as "url"; a second argument names the codec. Both are read
            // through ToString, so the codec name is the literal's text form. Zero or more than
            // two arguments throw ArgumentException. No null check is made.
            switch (literals.Length - 1)
            {
                case 0:
                    patternInput = new Tuple<string, string>(literals[0].ToString(), "url");
                    break;
                case 1:
                    patternInput = new Tuple<string, string>(literals[0].ToString(), literals[1].ToString());
                    break;
                default:
                    throw new ArgumentException();
            }

            string type = patternInput.Item2;
            string str = patternInput.Item1;

            // The codec name is compared case-sensitively, so "URL" is not recognised.
            // WebUtility.UrlDecode turns "+" into a space and %XX escapes into characters:
            // "a%20b+c" becomes "a b c".
            if (string.Equals(type, "url"))
                return AST.literal.NewStringLiteral(WebUtility.UrlDecode(str));

            // HtmlDecode replaces character and entity references, so "&lt;b&gt;" becomes "<b>".
            if (string.Equals(type, "html"))
                return AST.literal.NewStringLiteral(WebUtility.HtmlDecode(str));

            // The "xml" codec is handled with the same HtmlDecode call as "html".
            if (string.Equals(type, "xml"))
                return AST.literal.NewStringLiteral(WebUtility.HtmlDecode(str));

            // Any codec name other than the three handled above throws ArgumentException with the
            // name in the message.
            throw new ArgumentException(string.Format("FormCalc Parser is unable to decode to type {0}", type));
        }
		
		/// <summary>
		/// Encodes the PDFString provided according to the valid Codecs in XFA.
		/// </summary>
        internal static AST.literal encode(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Encode\"");
        }

        /// <summary>
        /// Formats the provided verses with the located picture clause associated
        /// to the locale provide. 
        /// </summary>
        internal static AST.literal format(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Format\"");
        }

        /// <summary>
        /// Returns the left part of a string with the specified length.
        /// </summary>
        internal static AST.literal left(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 2)
                throw new ArgumentException();

            AST.literal wholeString = literals[0];
            AST.literal leftLimit = literals[1];
            // Either argument being NullLiteral gives NullLiteral before the length is promoted.
            if (wholeString.Equals(AST.literal.NullLiteral) || leftLimit.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // When the requested length exceeds the text length, the original literal is returned
            // unchanged, not converted to a string literal. Left("ab", 5) gives back the "ab"
            // literal itself.
            if (StringModule.Length(wholeString.ToString()) < SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, leftLimit))
                return wholeString;
            else
            {
                // A zero or negative length gives an empty string. Otherwise the first n
                // characters are taken: Left("abcdef", 3) is "abc". Equal lengths reach Substring
                // and return the whole text.
                if (SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, leftLimit) <= 0)
                    return AST.literal.NewStringLiteral(string.Empty);
                else
                    return AST.literal.NewStringLiteral(wholeString.ToString().Substring(0, SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, leftLimit)));
            }
        }

        /// <summary>
        /// Returns the length of the string.
        /// </summary>
        internal static AST.literal len(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 1)
                throw new ArgumentException();

            AST.literal subExpr = literals[0];
            switch (subExpr)
            {
                // A NullLiteral argument gives NullLiteral rather than 0.
                case AST.literal subExpr1 when subExpr1.Equals(AST.literal.NullLiteral):
                    return AST.literal.NullLiteral;
                default:
                    // The length counts the UTF-16 characters of the literal's ToString text, so
                    // numbers and other kinds are measured by their text form.
                    return AST.literal.NewInteger(StringModule.Length(subExpr.ToString()));
            }
        }

        /// <summary>
        /// Returns a string in which all the characters of the argument have been converted to lowercase.
        /// </summary>
        internal static AST.literal lower(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Lower\"");
        }

        /// <summary>
        /// Returns the specified string with any whitespace removed from the start of the string.
        /// </summary>
        internal static AST.literal ltrim(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 1)
                throw new ArgumentException();

            AST.literal subExpr = literals[0];
            switch (subExpr)
            {
                case AST.literal subExpr1 when subExpr1.Equals(AST.literal.NullLiteral):
                    return AST.literal.NullLiteral;
                default:
                    // TrimStart with no arguments removes every leading Unicode whitespace
                    // character. A null argument gives NullLiteral, and the result is always a
                    // string literal.
                    return AST.literal.NewStringLiteral(subExpr.ToString().TrimStart());
            }
        }

        /// <summary>
        /// Bores the PDFPicture from the provided stringvalue.
        /// </summary>
        internal static AST.literal parse(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Parse\"");
        }

        /// <summary>
        /// Performs character replacement within a string.
        /// </summary>
        internal static AST.literal replace(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Replace\"");
        }

        /// <summary>
        /// Returns the right part of a string with the specified length.
        /// </summary>
        internal static AST.literal right(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            if (literals.Length != 2)
                throw new ArgumentException();

            AST.literal wholeString = literals[0];
            AST.literal rightLimit = literals[1];
            // Either argument being NullLiteral gives NullLiteral before the length is promoted.
            if (wholeString.Equals(AST.literal.NullLiteral) || rightLimit.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // As in left, a requested length greater than the text length returns the original
            // literal unchanged.
            if (StringModule.Length(wholeString.ToString()) < SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, rightLimit))
                return wholeString;
            else
            {
                // A zero or negative length gives an empty string. Otherwise the start is the text
                // length minus n: Right("abcdef", 2) starts at 4 and returns "ef".
                if (SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, rightLimit) <= 0)
                    return AST.literal.NewStringLiteral(string.Empty);
                else
                    return AST.literal.NewStringLiteral(wholeString.ToString().Substring(StringModule.Length(wholeString.ToString()) - SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, rightLimit)));
            }
        }

        /// <summary>
        /// Returns the specified string with any white space removed from the end of the string.
        /// </summary>
        internal static AST.literal rtrim(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Rtrim\"");
        }

        /// <summary>
        /// Returns a string of the specified length of white space.
        /// </summary>
        internal static AST.literal space(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Space\"");
        }

        /// <summary>
        /// Returns a string representing the target string concatenated with the specified pad string. The pad can be inserted to the right or to the left of the target string, and the target string can be truncated to the specified length.
        /// </summary>
        internal static AST.literal str(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Str\"");
        }

        /// <summary>
        /// Takes the supplied argument “text” and overwrites the number of characters in the target text at the specified position.
        /// </summary>
        internal static AST.literal stuff(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Stuff\"");
        }

        /// <summary>
        /// Converts a one-based start position into a zero-based index within the string.
        /// </summary>
        internal static int wrapStart(AST.literal s1, int x)
        {
            // The string must be non-empty, since an empty string would give -1; subStr only calls
            // this after checking the length. A start at or past the length clamps to the last
            // character's index. For "abcde", a start of 7 gives 4.
            if (x >= StringModule.Length(s1.ToString()))
                return StringModule.Length(s1.ToString()) - 1;

            // A start inside the string converts from one-based to zero-based: for "abcde", a
            // start of 3 gives 2.
            if (x >= 1)
                return x - 1;

            // Zero and negative starts clamp to the first character, so for "abcde" a start of 0
            // or -4 gives 0.
            return 0;
        }

        /// <summary>
        /// Returns a substring with the specified starting point and length.
        /// </summary>
        internal static AST.literal subStr(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;

            // Exactly three arguments are required: the text, a one-based start and a length.
            if (literals.Length != 3)
                throw new ArgumentException();

            AST.literal orig = literals[0];
            // The start and the length are promoted before the null checks below, so promotion
            // also runs on null arguments before the function returns NullLiteral.
            int start = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, literals[1]);
            int length = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, literals[2]);

            // A null in any of the three positions gives NullLiteral. The tests use the literal's
            // tag rather than Equals.
            if (orig.Tag == AST.literal.Tags.NullLiteral)
                return AST.literal.NullLiteral;
            if (literals[1].Tag == AST.literal.Tags.NullLiteral)
                return AST.literal.NullLiteral;
            if (literals[2].Tag == AST.literal.Tags.NullLiteral)
                return AST.literal.NullLiteral;

            // An empty source gives an empty string without calling wrapStart, which keeps
            // wrapStart's non-empty precondition.
            if (StringModule.Length(orig.ToString()) != 0)
            {
                // A negative length counts as 0. When the clamped start plus the length fits,
                // exactly that many characters are taken: Substr("abcdef", 2, 3) starts at index
                // 1, and 1 + 3 = 4 is within 6, so the result is "bcd". A length of 0 gives an
                // empty string.
                if (BuiltinFunctions.wrapStart(orig, start) + (length < 0 ? 0 : length) <= StringModule.Length(orig.ToString()))
                    return AST.literal.NewStringLiteral(orig.ToString().Substring(wrapStart(orig, start), length < 0 ? 0 : length));

                // When the requested span runs past the end, everything from the clamped start is
                // returned. Substr("abcdef", 5, 10) starts at index 4 and returns "ef", and
                // Substr("abcdef", 9, 2) clamps to index 5 and returns "f".
                return AST.literal.NewStringLiteral(orig.ToString().Substring(wrapStart(orig, start)));
            }
            return AST.literal.NewStringLiteral(string.Empty);
        }

        /// <summary>
        /// Returns a globally unique identifier
        /// </summary>
        internal static AST.literal uuid(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Uuid\"");
        }

        /// <summary>
        /// Returns a string in which all the characters of the argument have been converted to uppercase.
        /// </summary>
        internal static AST.literal upper(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Upper\"");
        }

        /// <summary>
        /// Expands a number into a string representation using the numbering scheme specified in the picture. This is useful for localizing numbers.
        /// </summary>
        internal static AST.literal wordNum(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"WordNum\"");
        }

        /// <summary>
        /// Returns the outcome of a HTTP GET request submitted to the supplied host.
        /// </summary>
        internal static AST.literal get(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Get\"");
        }

        /// <summary>
        /// Returns the outcome of a HTTP POST request submitted to the supplied host.
        /// </summary>
        internal static AST.literal post(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Post\"");
        }

        /// <summary>
        /// Returns the outcome of a HTTP PUT request submitted to the supplied host.
        /// </summary>
        internal static AST.literal put(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Put\"");
        }

        /// <summary>
        /// Returns a resolved reference.
        /// </summary>
        internal static AST.literal reference(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"Ref\"");
        }

        /// <summary>
        /// Returns the short value portion of the unit
        /// </summary>
        internal static AST.literal unitValue(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"UnitValue\"");
        }

        /// <summary>
        /// Returns the last portion of the unit (i.e. in, mm, cm, pt)
        /// </summary>
        internal static AST.literal unitType(Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>> tupledArg)
        {
            Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
            FSharpList<AST.literal> literals = tupledArg.Item2;
            throw new System.NotImplementedException("Built-in function \"UnitType\"");
        }
    }
}
