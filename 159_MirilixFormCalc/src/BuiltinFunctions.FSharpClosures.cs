/*
 * Builds the table of FormCalc built-in functions and the F# closure objects behind it, then
 * copies that table into the global symbol table. Each built-in is an FSharpFunc subclass that
 * takes a tuple of a demand callback and the argument literals and returns one AST literal. The
 * static list pairs each script-visible name with one shared instance.
 * InitSymbolTableWithBuiltinFunctions walks that list with BuiltinRegistrar, which stores every
 * function under its name and under its lowercase name. At call time the implemented functions
 * typically check the argument count, return NullLiteral when a needed argument is null, and
 * promote the rest through SymbolTable using the global table and the callback.
 */
using System;
using System.Net;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Mirilix.Core.XFA.PictureClause;

namespace Mirilix.FormCalc
{
    using BuiltinArguments = Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>;
    using BuiltinFunction = FSharpFunc<Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>, AST.literal>;

    /// <summary>
    ///  The module containing all FormCalc built-in functions
    /// </summary>
    public static partial class BuiltinFunctions
    {
        /// <summary>
        /// Day zero for every date serial number here. Date, Date2Num and Num2Date count whole days
        /// from this value, so 1899-12-31 is 1 and 1900-01-01 is 2.
        /// </summary>
        private static readonly DateTime epoch = new DateTime(1899, 12, 30);

        /// <summary>
        /// Pairs each name that scripts use with one closure instance. The instances are created
        /// once, when the class is first used, and are then shared by every call and by both
        /// registered spellings of the name; none of the listed closure classes holds fields. The
        /// label and the class name do not always match: Abs maps to ResolveLiteralInvoker, At maps
        /// to FindBuiltin and Substr maps to MidBuiltin. The list order is the order in which
        /// BuiltinRegistrar adds the entries.
        /// </summary>
        private static readonly FSharpList<Tuple<string, BuiltinFunction>> builtinFunctionList = ListModule.OfArray(new[]
        {
            // Numeric functions
            Tuple.Create<string, BuiltinFunction>("Abs", new ResolveLiteralInvoker()),
            Tuple.Create<string, BuiltinFunction>("Avg", new AverageBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Ceil", new CeilingBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Cnt", new CountBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Floor", new FloorBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Max", new MaxBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Min", new MinBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Mod", new ModuloBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Round", new RoundBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Sum", new SumBuiltin()),
            // Date and Time Functions
            Tuple.Create<string, BuiltinFunction>("Date", new CurrentDateBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Date2Num", new DateToNumberBuiltin()),
            Tuple.Create<string, BuiltinFunction>("DateFmt", new LocaleDatePatternBuiltin()),
            Tuple.Create<string, BuiltinFunction>("IsoDate2Num", new IsoDateToNumberBuiltin()),
            Tuple.Create<string, BuiltinFunction>("IsoTime2Num", new IsoTimeToNumberBuiltin()),
            Tuple.Create<string, BuiltinFunction>("LocalDateFmt", new LocalDateFormatBuiltin()),
            Tuple.Create<string, BuiltinFunction>("LocalTimeFmt", new LocalTimeFormatBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Num2Date", new NumberToDateBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Num2GMTime", new NumberToGmtTimeBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Num2Time", new NumberToTimeBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Time", new CurrentTimeBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Time2Num", new TimeToNumberBuiltin()),
            Tuple.Create<string, BuiltinFunction>("TimeFmt", new LocaleTimePatternBuiltin()),
            // Financial functions
            Tuple.Create<string, BuiltinFunction>("Apr", new AnnualPercentageRateBuiltin()),
            Tuple.Create<string, BuiltinFunction>("CTerm", new InterestPeriodRateBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Fv", new FutureValueBuiltin()),
            Tuple.Create<string, BuiltinFunction>("IPmt", new InterestPaidBuiltin()),
            Tuple.Create<string, BuiltinFunction>("NPV", new NetPresentValueBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Pmt", new LoanPaymentBuiltin()),
            Tuple.Create<string, BuiltinFunction>("PPmt", new PrincipalPaidBuiltin()),
            Tuple.Create<string, BuiltinFunction>("PV", new PresentValueBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Rate", new RequiredCompoundRateBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Term", new PeriodsForFutureValueBuiltin()),
            // Logical functions
            Tuple.Create<string, BuiltinFunction>("Choose", new ChooseBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Exists", new NonBlankBuiltin()),
            Tuple.Create<string, BuiltinFunction>("HasValue", new ContainsTextBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Oneof", new TimeToNumberOneofBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Within", new WithinBuiltin()),
            // String functions
            Tuple.Create<string, BuiltinFunction>("At", new FindBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Concat", new ConcatBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Decode", new DecodeBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Encode", new EncodeBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Format", new FormatBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Left", new LeftBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Len", new LengthBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Lower", new LowerBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Ltrim", new TrimStartBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Parse", new ParseBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Replace", new ReplaceBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Right", new RightBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Rtrim", new TrimEndBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Space", new SpaceBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Str", new StrBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Stuff", new StuffBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Substr", new MidBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Uuid", new UuidBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Upper", new UpperBuiltin()),
            Tuple.Create<string, BuiltinFunction>("WordNum", new WordNumBuiltin()),
            // URL functions
            Tuple.Create<string, BuiltinFunction>("Get", new GetBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Post", new PostBuiltin()),
            Tuple.Create<string, BuiltinFunction>("Put", new PutBuiltin()),
            // Utility Functions
            Tuple.Create<string, BuiltinFunction>("Ref", new RefBuiltin()),
            Tuple.Create<string, BuiltinFunction>("UnitValue", new UnitValueBuiltin()),
            Tuple.Create<string, BuiltinFunction>("UnitType", new UnitTypeBuiltin()),
        });

        /// <summary>
        /// Read-only access to the serial-date origin; the closures read it too, so every date
        /// conversion here shares one origin.
        /// </summary>
        public static DateTime Epoch
        {
            get { return epoch; }
        }

        /// <summary>
        /// Exposes the name and closure pairs that the registrar iterates. The value is an
        /// immutable F# list, so callers cannot add or remove entries through this property.
        /// </summary>
        public static FSharpList<Tuple<string, BuiltinFunction>> builtinFunctions
        {
            get { return builtinFunctionList; }
        }

        /// <summary>
        ///  Performs a specified operation on a single integer
        /// </summary>
        /// <param name="demandCallback">Demands that the symbol in the variable be available when this function is executed</param>
        /// <param name="literals">List of literals (FormCalc Language Ast Types) passed as arguments to the builtin function</param>
        /// <param name="dotnetSingleOperatingFunc">A double parameter function that will take the literals and perform the operation</param>
        /// <returns>A literal representing the operation's result</returns>
        /// <exception cref="System.ArgumentException">number of arguments was not 1</exception>
        public static AST.literal singleIntegerOp(Func<string, SymbolTable.symbolValue> demandCallback,
                                                  FSharpList<AST.literal> literals,
                                                  FSharpFunc<double, double> dotnetSingleOperatingFunc)
        {
            // Exactly one argument is accepted. Zero or several arguments raise an
            // ArgumentException with no message, which is how Ceil(1, 2) fails.
            if (literals.Length != 1)
                throw new ArgumentException();

            // A null argument passes straight through as NullLiteral before any promotion, so the
            // operation closure never sees a missing value.
            if (literals[0].Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;

            // Promotion uses the global symbol table, so a Symbol argument is looked up there,
            // with the demand callback passed along. How strings or booleans become doubles is
            // decided inside PromoteToDouble.
            double value = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
            // The double result is narrowed by a cast, which drops any fraction toward zero. For
            // Ceil(2.1) the closure returns 3.0 and the literal holds 3. For Floor(-2.5) the
            // closure returns -3.0 and the literal holds -3. Results outside the int range cannot
            // be represented by the Integer literal.
            return AST.literal.NewInteger((int)dotnetSingleOperatingFunc.Invoke(value));
        }

        /// <summary>
        ///  Performs a specified operation on the non-null literals of a list
        /// </summary>
        /// <param name="demandCallback">Demands that the symbol in the variable be available when this function is executed</param>
        /// <param name="literals">List of literals (FormCalc Language Ast Types) passed as arguments to the builtin function</param>
        /// <param name="dotnetListDoubleOperation">A function that will take the literals promoted to doubles and perform the operation</param>
        /// <returns>A literal representing the operation's result, or a null literal if no non-null argument was given</returns>
        public static AST.literal listDoubleOp(Func<string, SymbolTable.symbolValue> demandCallback,
                                               FSharpList<AST.literal> literals,
                                               FSharpFunc<FSharpList<double>, double> dotnetListDoubleOperation)
        {
            // Nulls are removed first and only the remaining literals are promoted, so Sum(1,
            // null, 2) promotes just 1 and 2 and never tries to promote a NullLiteral. Filter and
            // Map each build a new list and keep the argument order.
            FSharpList<double> doubleList =
                ListModule.Map(new OperandToDoubleMapper(demandCallback),
                               ListModule.Filter(new NonNullLiteralFilter(), literals));

            // With no arguments, or only null ones, the result is NullLiteral rather than 0.
            // Avg(), Max(null) and Sum() all yield null, and the reducing closures never receive
            // an empty list from this path.
            if (doubleList.IsEmpty)
                return AST.literal.NullLiteral;

            // The result is always a NumberLiteral, even when every input was an Integer. So
            // Sum(1, 2) gives the number 3.0, unlike singleIntegerOp, which returns an Integer.
            return AST.literal.NewNumberLiteral(dotnetListDoubleOperation.Invoke(doubleList));
        }

        /// <summary>
        /// Evaluates Abs on a single argument by checking which kind of literal it is. The generic
        /// T carries the demand callback along unchanged and is never invoked, so symbols are
        /// resolved only from the global table. The while loop stands in for recursion: a Symbol is
        /// replaced by its resolved value and every check runs again, so a symbol bound to -4
        /// yields 4 after one extra pass.
        /// </summary>
        internal static AST.literal ResolveLiteral<T>(Tuple<T, FSharpList<AST.literal>> tupledArg)
        {
            while (true)
            {
                T state = tupledArg.Item1;
                FSharpList<AST.literal> args = tupledArg.Item2;
                // This check runs on every pass, but after a symbol is resolved the rebuilt list
                // always has exactly one element, so only the caller's original list can fail it.
                if (args.Length != 1)
                    throw new ArgumentException();

                AST.literal literal = args[0];
                // Integers keep their kind, so Abs(-7) gives Integer 7. Math.Abs throws
                // OverflowException for int.MinValue, because its positive counterpart does not
                // fit in an int.
                if (literal.IsInteger)
                    return AST.literal.NewInteger(Math.Abs(((AST.literal.Integer)literal).Item));
                // Numbers also keep their kind, so Abs(-2.5) gives NumberLiteral 2.5.
                if (literal.IsNumberLiteral)
                    return AST.literal.NewNumberLiteral(Math.Abs(((AST.literal.NumberLiteral)literal).Item));
                // A Boolean is not made absolute but is mapped to 1 or 0, so Abs(true) is Integer
                // 1 and Abs(false) is Integer 0.
                if (literal.IsBoolean)
                    return AST.literal.NewInteger(((AST.literal.Boolean)literal).Item ? 1 : 0);
                // Null passes through, matching how the other numeric built-ins treat a null
                // argument.
                if (literal.IsNullLiteral)
                    return AST.literal.NullLiteral;
                if (literal.IsSymbol)
                {
                    string symbolName = ((AST.literal.Symbol)literal).Item;
                    // A name absent from the table yields Integer 0 instead of an error, and the
                    // demand callback is not consulted for it.
                    if (!SymbolTable.symbolTable.ContainsKey(symbolName))
                        return AST.literal.NewInteger(0);

                    // Only the first value stored under the name is used. It is converted back
                    // into a literal so the next pass can apply the same rules to it.
                    AST.literal resolved = SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[symbolName].First.Value);
                    // The argument list is rebuilt as a one-element list holding the resolved
                    // literal, and the original state is kept before looping.
                    tupledArg = new Tuple<T, FSharpList<AST.literal>>(
                        state,
                        FSharpList<AST.literal>.Cons(resolved, FSharpList<AST.literal>.Empty));
                    continue;
                }
                // Any other kind of literal, such as a string literal, yields Integer 0 instead of
                // being parsed as a number.
                return AST.literal.NewInteger(0);
            }
        }

        /// <summary>
        ///  Initializes the global symbol table with builtin functions
        /// </summary>
        public static void InitSymbolTableWithBuiltinFunctions()
        {
            // Runs BuiltinRegistrar over every pair in list order. The built-ins are added to the
            // global symbol table only here, so lookups there find them only after this method has
            // run.
            ListModule.Iterate(new BuiltinRegistrar(), builtinFunctions);
        }

        /// <summary>
        /// Adapts PromoteToDouble into an F# mapping function for listDoubleOp. The callback is
        /// captured when the mapper is built, so the list map needs to pass only the literal on
        /// each call.
        /// </summary>
        internal sealed class OperandToDoubleMapper : FSharpFunc<AST.literal, double>
        {
            public Func<string, SymbolTable.symbolValue> demandCallback;

            internal OperandToDoubleMapper(Func<string, SymbolTable.symbolValue> demandCallback)
            {
                this.demandCallback = demandCallback;
            }

            public override double Invoke(AST.literal literal)
            {
                return SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literal);
            }
        }

        /// <summary>
        /// Predicate for ListModule.Filter that keeps every literal not structurally equal to
        /// NullLiteral. listDoubleOp uses it before promotion.
        /// </summary>
        internal sealed class NonNullLiteralFilter : FSharpFunc<AST.literal, bool>
        {
            internal NonNullLiteralFilter()
            {
            }

            public override bool Invoke(AST.literal lit)
            {
                return !lit.Equals(AST.literal.NullLiteral);
            }
        }

        /// <summary>
        /// Registered as Abs. Passes the callback and argument tuple straight to ResolveLiteral,
        /// where the callback serves as the T state.
        /// </summary>
        internal sealed class ResolveLiteralInvoker : BuiltinFunction
        {
            internal ResolveLiteralInvoker()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return ResolveLiteral(tupledArg);
            }
        }

        /// <summary>
        /// Arithmetic mean used by Avg. The sum and the count are built in one pass, so for [2, 4,
        /// 9] the sum is 15, the count is 3 and the result is 5.
        /// </summary>
        internal sealed class AverageOperation : FSharpFunc<FSharpList<double>, double>
        {
            internal AverageOperation()
            {
            }

            public override double Invoke(FSharpList<double> list)
            {
                // Guards direct calls to this closure. Through listDoubleOp, an empty list has
                // already been turned into NullLiteral before this closure runs.
                if (list.IsEmpty)
                    throw new ArgumentException("The input list was empty.", "source");

                double sum = 0d;
                int count = 0;
                foreach (double value in list)
                {
                    sum += value;
                    count++;
                }
                return sum / count;
            }
        }

        /// <summary>
        /// Registered as Avg. Nulls are skipped rather than counted, so Avg(2, null, 4) is 3 and
        /// not 2.
        /// </summary>
        internal sealed class AverageBuiltin : BuiltinFunction
        {
            internal AverageBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return listDoubleOp(tupledArg.Item1, tupledArg.Item2, new AverageOperation());
            }
        }

        /// <summary>
        /// Rounds toward positive infinity. Paired with singleIntegerOp, Ceil(-1.5) becomes -1.0
        /// and then Integer -1.
        /// </summary>
        internal sealed class CeilingOperation : FSharpFunc<double, double>
        {
            internal CeilingOperation()
            {
            }

            public override double Invoke(double value)
            {
                return Math.Ceiling(value);
            }
        }

        internal sealed class CeilingBuiltin : BuiltinFunction
        {
            internal CeilingBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return singleIntegerOp(tupledArg.Item1, tupledArg.Item2, new CeilingOperation());
            }
        }

        /// <summary>
        /// Applies the same null test as NonNullLiteralFilter, as a separate class used by Cnt.
        /// </summary>
        internal sealed class NonNullCountPredicate : FSharpFunc<AST.literal, bool>
        {
            internal NonNullCountPredicate()
            {
            }

            public override bool Invoke(AST.literal lit)
            {
                return !lit.Equals(AST.literal.NullLiteral);
            }
        }

        /// <summary>
        /// Registered as Cnt. Counts arguments that are not NullLiteral without promoting them, so
        /// strings and symbols each count as one and Cnt(1, "a", null) is 2. A Symbol literal is
        /// counted even when the name it holds has no value.
        /// </summary>
        internal sealed class CountBuiltin : BuiltinFunction
        {
            internal CountBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                return AST.literal.NewInteger(ListModule.Filter(new NonNullCountPredicate(), literals).Length);
            }
        }

        /// <summary>
        /// Rounds toward negative infinity. After singleIntegerOp's cast, Floor(2.9) gives 2 and
        /// Floor(-2.1) gives -3.
        /// </summary>
        internal sealed class FloorOperation : FSharpFunc<double, double>
        {
            internal FloorOperation()
            {
            }

            public override double Invoke(double value)
            {
                return Math.Floor(value);
            }
        }

        internal sealed class FloorBuiltin : BuiltinFunction
        {
            internal FloorBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return singleIntegerOp(tupledArg.Item1, tupledArg.Item2, new FloorOperation());
            }
        }

        /// <summary>
        /// Finds the largest value by starting from the head and scanning the tail. For Max(3, 8,
        /// 5), 8 &gt; 3 makes 8 the maximum, then 5 &gt; 8 fails, and 8 is returned. A NaN never
        /// wins a comparison, so a NaN in the tail is passed over, while a NaN at the head stays
        /// the result.
        /// </summary>
        internal sealed class MaxOperation : FSharpFunc<FSharpList<double>, double>
        {
            internal MaxOperation()
            {
            }

            public override double Invoke(FSharpList<double> list)
            {
                if (list.IsEmpty)
                    throw new ArgumentException("The input list was empty.", "list");

                double max = list.Head;
                foreach (double value in list.Tail)
                {
                    if (value > max)
                        max = value;
                }
                return max;
            }
        }

        /// <summary>
        /// Registered as Max. Returns a NumberLiteral, or NullLiteral when no argument is non-null.
        /// </summary>
        internal sealed class MaxBuiltin : BuiltinFunction
        {
            internal MaxBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return listDoubleOp(tupledArg.Item1, tupledArg.Item2, new MaxOperation());
            }
        }

        /// <summary>
        /// Mirrors MaxOperation with the comparison reversed. For Min(3, 8, 1) it keeps 3, passes
        /// over 8, then takes 1.
        /// </summary>
        internal sealed class MinOperation : FSharpFunc<FSharpList<double>, double>
        {
            internal MinOperation()
            {
            }

            public override double Invoke(FSharpList<double> list)
            {
                if (list.IsEmpty)
                    throw new ArgumentException("The input list was empty.", "list");

                double min = list.Head;
                foreach (double value in list.Tail)
                {
                    if (value < min)
                        min = value;
                }
                return min;
            }
        }

        internal sealed class MinBuiltin : BuiltinFunction
        {
            internal MinBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return listDoubleOp(tupledArg.Item1, tupledArg.Item2, new MinOperation());
            }
        }

        /// <summary>
        /// Registered as Mod. Takes exactly two arguments and returns null when either one is null.
        /// </summary>
        internal sealed class ModuloBuiltin : BuiltinFunction
        {
            internal ModuloBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 2)
                    throw new ArgumentException();

                AST.literal dividendLiteral = literals[0];
                AST.literal divisorLiteral = literals[1];
                if (dividendLiteral.Equals(AST.literal.NullLiteral) || divisorLiteral.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double dividend = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, dividendLiteral);
                double divisor = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, divisorLiteral);
                // The C# remainder on doubles keeps the sign of the dividend: Mod(7, 3) is 1,
                // Mod(-7, 3) is -1 and Mod(7.5, 2) is 1.5. A zero divisor gives NaN instead of an
                // exception, and the result is always a NumberLiteral.
                return AST.literal.NewNumberLiteral(dividend % divisor);
            }
        }

        /// <summary>
        /// Registered as Round. Takes a value and an optional digit count, which defaults to
        /// Integer 0.
        /// </summary>
        internal sealed class RoundBuiltin : BuiltinFunction
        {
            internal RoundBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                AST.literal valueLiteral;
                AST.literal roundTo;
                // Switching on the length minus one maps one argument to case 0 and two arguments
                // to case 1. An empty list gives -1, and three or more arguments give 2 or higher;
                // all of these land in the default case.
                switch (literals.Length - 1)
                {
                    case 0:
                        valueLiteral = literals[0];
                        roundTo = AST.literal.NewInteger(0);
                        break;
                    case 1:
                        valueLiteral = literals[0];
                        roundTo = literals[1];
                        break;
                    default:
                        throw new ArgumentException();
                }

                if (valueLiteral.Equals(AST.literal.NullLiteral) || roundTo.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double value = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, valueLiteral);
                // The digit count is promoted to int. Math.Round accepts only 0 through 15 digits
                // and throws ArgumentOutOfRangeException for any other count, so Round(1.5, -1)
                // fails there.
                int digits = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, roundTo);
                // Midpoints are rounded away from zero rather than to even. Round(2.5) is 3 and
                // Round(-2.5) is -3, where .NET's default rounding would give 2 and -2. The result
                // is a NumberLiteral even with zero digits.
                return AST.literal.NewNumberLiteral(Math.Round(value, digits, MidpointRounding.AwayFromZero));
            }
        }

        /// <summary>
        /// Keeps a running total for Sum. An empty list would give 0, but listDoubleOp returns
        /// NullLiteral before that case can reach this closure.
        /// </summary>
        internal sealed class SumOperation : FSharpFunc<FSharpList<double>, double>
        {
            internal SumOperation()
            {
            }

            public override double Invoke(FSharpList<double> list)
            {
                double sum = 0d;
                foreach (double value in list)
                    sum += value;
                return sum;
            }
        }

        internal sealed class SumBuiltin : BuiltinFunction
        {
            internal SumBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                return listDoubleOp(tupledArg.Item1, tupledArg.Item2, new SumOperation());
            }
        }

        /// <summary>
        /// Registered as Date. Ignores its arguments and returns the serial number of the current
        /// day.
        /// </summary>
        internal sealed class CurrentDateBuiltin : BuiltinFunction
        {
            internal CurrentDateBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                // UTC is used, so near midnight the result can differ by one from the local
                // calendar date. TimeSpan.Days truncates any partial day, so every moment on
                // 1900-01-01 gives 2.
                DateTime now = DateTime.UtcNow;
                TimeSpan diff = now - Epoch;
                return AST.literal.NewInteger(diff.Days);
            }
        }

        /// <summary>
        /// Registered as Date2Num. Parses a date string through a picture clause and returns its
        /// day count from Epoch.
        /// </summary>
        internal sealed class DateToNumberBuiltin : BuiltinFunction
        {
            internal DateToNumberBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                // Default picture, taken from the default locale table under DATE_MED. It is used
                // when the format is missing or is not a string.
                string defaultFormat = LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];
                AST.literal toParse;
                AST.literal format;
                AST.literal locale;
                // Uses the same length-minus-one switch as Round. One to three arguments are
                // accepted, and the format and the locale are filled in when omitted. No
                // arguments, or more than three, raise ArgumentException.
                switch (literals.Length - 1)
                {
                    case 0:
                        toParse = literals[0];
                        format = AST.literal.NewStringLiteral(defaultFormat);
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 1:
                        toParse = literals[0];
                        format = literals[1];
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 2:
                        toParse = literals[0];
                        format = literals[1];
                        locale = literals[2];
                        break;
                    default:
                        throw new ArgumentException();
                }

                // Locale literals are compared structurally, so only a string literal exactly
                // equal to en_US passes. Any other locale, including a null literal, raises
                // NotImplementedException.
                if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                    throw new NotImplementedException("Only en_US locale is currently supported");

                // The date must already be a string literal. A Symbol or a number is not promoted,
                // so it raises ArgumentException. Unlike the numeric functions, a null date is an
                // error here rather than a null result.
                if (!toParse.IsStringLiteral)
                    throw new ArgumentException();
                string litToParse = ((AST.literal.StringLiteral)toParse).Item;

                // A format that is not a string, including a null one, falls back to the default
                // picture instead of failing.
                string litFormat = format.IsStringLiteral
                    ? ((AST.literal.StringLiteral)format).Item
                    : defaultFormat;

                // The picture clause rewrites the input into text for DateTime.TryParse, which
                // reads it with the current culture. If that text fails to parse, the function
                // raises ArgumentException.
                PictureClauseParser pcp = new PictureClauseParser(litFormat);
                DateTime date;
                if (!DateTime.TryParse(pcp.InputParse(litToParse), out date))
                    throw new ArgumentException();

                // Returns the whole days between the parsed date and Epoch. A date of 1900-01-01
                // gives 2, and dates before the epoch give negative numbers.
                return AST.literal.NewInteger((date - Epoch).Days);
            }
        }

        /// <summary>
        /// Registered as DateFmt. Maps a style number to a date picture from the default locale
        /// table.
        /// </summary>
        internal sealed class LocaleDatePatternBuiltin : BuiltinFunction
        {
            internal LocaleDatePatternBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                AST.literal dateType;
                AST.literal locale;
                // Unlike Date2Num, this switch uses the plain length, so zero arguments are
                // allowed and mean style 0 in en_US. Three or more arguments raise
                // ArgumentException.
                switch (literals.Length)
                {
                    case 0:
                        dateType = AST.literal.NewInteger(0);
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 1:
                        dateType = literals[0];
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 2:
                        dateType = literals[0];
                        locale = literals[1];
                        break;
                    default:
                        throw new ArgumentException();
                }

                if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                    throw new NotImplementedException("Only en_US locale is currently supported");

                // A null style behaves exactly like style 0.
                if (dateType.IsNullLiteral)
                    dateType = AST.literal.NewInteger(0);

                // Only Integer literals select a style. A NumberLiteral such as 1.0, a string or a
                // symbol falls through to the ArgumentException below.
                if (dateType.IsInteger)
                {
                    // Styles 0 and 2 both give DATE_MED, 1 gives DATE_SHORT, 3 gives DATE_LONG and
                    // 4 gives DATE_FULL. Any other integer, such as 5 or -1, leaves the switch and
                    // raises ArgumentException.
                    switch (((AST.literal.Integer)dateType).Item)
                    {
                        case 0:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"]);
                        case 1:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["DATE_SHORT"]);
                        case 2:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"]);
                        case 3:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["DATE_LONG"]);
                        case 4:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["DATE_FULL"]);
                    }
                }
                throw new ArgumentException();
            }
        }

        internal sealed class IsoDateToNumberBuiltin : BuiltinFunction
        {
            internal IsoDateToNumberBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"IsoDate2Num\"");
            }
        }

        internal sealed class IsoTimeToNumberBuiltin : BuiltinFunction
        {
            internal IsoTimeToNumberBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"IsoTime2Num\"");
            }
        }

        internal sealed class LocalDateFormatBuiltin : BuiltinFunction
        {
            internal LocalDateFormatBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"LocalDateFmt\"");
            }
        }

        internal sealed class LocalTimeFormatBuiltin : BuiltinFunction
        {
            internal LocalTimeFormatBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"LocalTimeFmt\"");
            }
        }

        /// <summary>
        /// Registered as Num2Date. Turns a day count from Epoch into a date string formatted by a
        /// picture clause.
        /// </summary>
        internal sealed class NumberToDateBuiltin : BuiltinFunction
        {
            internal NumberToDateBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                string defaultFormat = LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];
                AST.literal toParse;
                AST.literal format;
                AST.literal locale;
                // Handles arguments the same way as Date2Num: one to three arguments, with the
                // same defaults for format and locale and the same en_US-only check.
                switch (literals.Length - 1)
                {
                    case 0:
                        toParse = literals[0];
                        format = AST.literal.NewStringLiteral(defaultFormat);
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 1:
                        toParse = literals[0];
                        format = literals[1];
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 2:
                        toParse = literals[0];
                        format = literals[1];
                        locale = literals[2];
                        break;
                    default:
                        throw new ArgumentException();
                }

                if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                    throw new NotImplementedException("Only en_US locale is currently supported");

                // Only an Integer literal is accepted. A NumberLiteral such as 3.0, a string or a
                // symbol raises ArgumentException.
                if (!toParse.IsInteger)
                    throw new ArgumentException();
                int litToParse = ((AST.literal.Integer)toParse).Item;

                string litFormat = format.IsStringLiteral
                    ? ((AST.literal.StringLiteral)format).Item
                    : defaultFormat;

                // Adds the count to Epoch, so 2 becomes 1900-01-01 and -1 becomes 1899-12-29.
                // AddDays throws ArgumentOutOfRangeException when the result falls outside
                // DateTime's range.
                DateTime date = Epoch.AddDays((double)litToParse);
                PictureClauseParser pcp = new PictureClauseParser(litFormat);
                // The date is first rendered with DateTime.ToString, which follows the current
                // thread culture, and the picture clause reformats that text.
                return AST.literal.NewStringLiteral(pcp.OutputFormat(date.ToString()));
            }
        }

        internal sealed class NumberToGmtTimeBuiltin : BuiltinFunction
        {
            internal NumberToGmtTimeBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Num2GMTime\"");
            }
        }

        internal sealed class NumberToTimeBuiltin : BuiltinFunction
        {
            internal NumberToTimeBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Num2Time\"");
            }
        }

        internal sealed class CurrentTimeBuiltin : BuiltinFunction
        {
            internal CurrentTimeBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Time\"");
            }
        }

        internal sealed class TimeToNumberBuiltin : BuiltinFunction
        {
            internal TimeToNumberBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Time2Num\"");
            }
        }

        /// <summary>
        /// Registered as TimeFmt. Uses the same argument and style logic as DateFmt, but reads the
        /// TIME_ keys of the default locale table.
        /// </summary>
        internal sealed class LocaleTimePatternBuiltin : BuiltinFunction
        {
            internal LocaleTimePatternBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                AST.literal dateType;
                AST.literal locale;
                switch (literals.Length)
                {
                    case 0:
                        dateType = AST.literal.NewInteger(0);
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 1:
                        dateType = literals[0];
                        locale = AST.literal.NewStringLiteral("en_US");
                        break;
                    case 2:
                        dateType = literals[0];
                        locale = literals[1];
                        break;
                    default:
                        throw new ArgumentException();
                }

                if (!locale.Equals(AST.literal.NewStringLiteral("en_US")))
                    throw new NotImplementedException("Only en_US locale is currently supported");

                if (dateType.IsNullLiteral)
                    dateType = AST.literal.NewInteger(0);

                if (dateType.IsInteger)
                {
                    // Styles 0 and 2 both give TIME_MED, 1 gives TIME_SHORT, 3 gives TIME_LONG and
                    // 4 gives TIME_FULL. Other integers, and styles that are not integers, raise
                    // ArgumentException.
                    switch (((AST.literal.Integer)dateType).Item)
                    {
                        case 0:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"]);
                        case 1:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["TIME_SHORT"]);
                        case 2:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"]);
                        case 3:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["TIME_LONG"]);
                        case 4:
                            return AST.literal.NewStringLiteral(LocaleInfo.DEFAULT_LOCALE_INFO["TIME_FULL"]);
                    }
                }
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Registered as Apr. All three arguments are required, and any null gives NullLiteral
        /// before promotion.
        /// </summary>
        internal sealed class AnnualPercentageRateBuiltin : BuiltinFunction
        {
            internal AnnualPercentageRateBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double presentValue = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double initialInvestment = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double numberOfPeriods = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                // Each value must be strictly positive. Zero or negative inputs raise
                // ArgumentException instead of producing a result.
                if (presentValue <= 0d || initialInvestment <= 0d || numberOfPeriods <= 0d)
                    throw new ArgumentException();

                // The helper takes the values in reverse argument order, period count first and
                // first argument last. Its string result becomes a string literal, not a number.
                return AST.literal.NewStringLiteral(HelperMethods.FindAnnualPercentageRate(numberOfPeriods, initialInvestment, presentValue));
            }
        }

        /// <summary>
        /// Registered as CTerm. Applies the same three-argument, null and positivity checks as Apr.
        /// </summary>
        internal sealed class InterestPeriodRateBuiltin : BuiltinFunction
        {
            internal InterestPeriodRateBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double first = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double second = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double third = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                if (first <= 0d || second <= 0d || third <= 0d)
                    throw new ArgumentException();

                // The helper receives the second and third arguments first and the first argument
                // last. Changing this order changes what the helper computes from.
                return AST.literal.NewStringLiteral(HelperMethods.FindInterestPeriodAnnualPercentageRate(second, third, first));
            }
        }

        /// <summary>
        /// Registered as Fv. Takes three arguments in this order: payment, rate and period count.
        /// </summary>
        internal sealed class FutureValueBuiltin : BuiltinFunction
        {
            internal FutureValueBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double pmt = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double rate = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double numberOfPeriods = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                // Payment and period count must be positive, but the rate may be zero. A negative
                // rate, or a non-positive payment or count, raises ArgumentException.
                if (pmt <= 0d || rate < 0d || numberOfPeriods <= 0d)
                    throw new ArgumentException();

                // A zero rate skips the helper and returns payment times periods, formatted with
                // two decimals and the current culture's group separator. So a payment of 100 over
                // 12 periods gives 1,200.00 under en-US.
                if (rate == 0d)
                    return AST.literal.NewStringLiteral(string.Format("{0:N2}", pmt * numberOfPeriods));

                // For a positive rate the helper computes the value and returns it as text, which
                // becomes a string literal.
                return AST.literal.NewStringLiteral(HelperMethods.FindFutureValuePeriodicConstantPayments(pmt, rate, numberOfPeriods));
            }
        }

        /// <summary>
        /// Registered as IPmt. Takes five arguments and returns null when any of them is null.
        /// </summary>
        internal sealed class InterestPaidBuiltin : BuiltinFunction
        {
            internal InterestPaidBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 5)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral) ||
                    literals[3].Equals(AST.literal.NullLiteral) ||
                    literals[4].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                // The five values are promoted in argument order and passed on without range
                // checks here.
                double rate = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double pmt = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double pv = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                double numberOfPayments = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[3]);
                double payment = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[4]);
                return AST.literal.NewStringLiteral(HelperMethods.FindAmountOfInterestPaidOnALoan(rate, pmt, pv, numberOfPayments, payment));
            }
        }

        /// <summary>
        /// Predicate for NPV's null check. ListModule.Exists stops at the first null it finds.
        /// </summary>
        internal sealed class IsNullLiteralPredicate : FSharpFunc<AST.literal, bool>
        {
            internal IsNullLiteralPredicate()
            {
            }

            public override bool Invoke(AST.literal elem)
            {
                return elem.Equals(AST.literal.NullLiteral);
            }
        }

        /// <summary>
        /// Performs the same promotion as OperandToDoubleMapper; NPV uses it to turn the cash flows
        /// into doubles.
        /// </summary>
        internal sealed class ElementToDoubleMapper : FSharpFunc<AST.literal, double>
        {
            public Func<string, SymbolTable.symbolValue> demandCallback;

            internal ElementToDoubleMapper(Func<string, SymbolTable.symbolValue> demandCallback)
            {
                this.demandCallback = demandCallback;
            }

            public override double Invoke(AST.literal elem)
            {
                return SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, elem);
            }
        }

        /// <summary>
        /// Registered as NPV. The first argument is the initial amount, and each later argument is
        /// one cash flow.
        /// </summary>
        internal sealed class NetPresentValueBuiltin : BuiltinFunction
        {
            internal NetPresentValueBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                // At least the initial amount and one cash flow are required. Fewer arguments
                // raise ArgumentException.
                if (literals.Length < 2)
                    throw new ArgumentException();

                AST.literal initial = literals[0];
                FSharpList<AST.literal> rest = literals.Tail;
                // Any null among the arguments makes the whole result null, unlike Sum, which only
                // skips nulls.
                if (initial.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;
                if (ListModule.Exists(new IsNullLiteralPredicate(), rest))
                    return AST.literal.NullLiteral;

                double initialInvestment = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, initial);
                FSharpList<double> cashFlows = ListModule.Map(new ElementToDoubleMapper(demandCallback), rest);
                // The cash flows are passed to the helper in argument order, and its text result
                // becomes a string literal.
                return AST.literal.NewStringLiteral(HelperMethods.FindNetPresentValue(initialInvestment, cashFlows));
            }
        }

        /// <summary>
        /// Registered as Pmt. Takes three arguments and returns null when any is null; the values
        /// are promoted and passed on in argument order with no range check here.
        /// </summary>
        internal sealed class LoanPaymentBuiltin : BuiltinFunction
        {
            internal LoanPaymentBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double rate = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double numberOfPayments = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double payment = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                return AST.literal.NewStringLiteral(HelperMethods.FindPaymentForLoan(rate, numberOfPayments, payment));
            }
        }

        /// <summary>
        /// Registered as PPmt. Handles its five arguments the same way as IPmt.
        /// </summary>
        internal sealed class PrincipalPaidBuiltin : BuiltinFunction
        {
            internal PrincipalPaidBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 5)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral) ||
                    literals[3].Equals(AST.literal.NullLiteral) ||
                    literals[4].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double rate = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double pmt = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double pv = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                double numberOfPayments = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[3]);
                double payment = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[4]);
                // The helper is generic and is given string as its type argument here; its string
                // result becomes the literal.
                return AST.literal.NewStringLiteral(HelperMethods.FindAmountOfPrincipalPaidOnALoan<string>(rate, pmt, pv, numberOfPayments, payment));
            }
        }

        /// <summary>
        /// Registered as PV. Takes three arguments, passed on as payment, rate and period count,
        /// with no range check here.
        /// </summary>
        internal sealed class PresentValueBuiltin : BuiltinFunction
        {
            internal PresentValueBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double pmt = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double rate = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double numberOfPeriods = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                return AST.literal.NewStringLiteral(HelperMethods.FindPresentValueOfInvestment(pmt, rate, numberOfPeriods));
            }
        }

        /// <summary>
        /// Registered as Rate. Takes three arguments, passed on as future value, present value and
        /// period count.
        /// </summary>
        internal sealed class RequiredCompoundRateBuiltin : BuiltinFunction
        {
            internal RequiredCompoundRateBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double fv = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double pv = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double numberOfPeriods = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                return AST.literal.NewStringLiteral(HelperMethods.FindRequiredCompoundInterestRatePerPeriod(fv, pv, numberOfPeriods));
            }
        }

        /// <summary>
        /// Registered as Term. Takes three arguments, passed on as payment, future value and rate.
        /// </summary>
        internal sealed class PeriodsForFutureValueBuiltin : BuiltinFunction
        {
            internal PeriodsForFutureValueBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 3)
                    throw new ArgumentException();

                if (literals[0].Equals(AST.literal.NullLiteral) ||
                    literals[1].Equals(AST.literal.NullLiteral) ||
                    literals[2].Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                double pmt = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0]);
                double fv = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[1]);
                double rate = SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[2]);
                return AST.literal.NewStringLiteral(HelperMethods.FindNumberOfPeriodsNeededForFutureValue(pmt, fv, rate));
            }
        }

        /// <summary>
        /// Registered as Choose. The first argument is a one-based index into the arguments that
        /// follow it.
        /// </summary>
        internal sealed class ChooseBuiltin : BuiltinFunction
        {
            internal ChooseBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> literals = tupledArg.Item2;
                // An index on its own is not enough; at least one choice must follow it.
                if (literals.Length < 2)
                    throw new ArgumentException();

                AST.literal indexLiteral = literals[0];
                if (indexLiteral.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                // The index is promoted to int, so a literal 2 and a symbol holding 2 select the
                // same choice.
                int index = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, indexLiteral);
                // Valid indexes run from 1 to the number of choices. Any index outside that range
                // gives an empty string literal rather than null or an error, so Choose(0, "a")
                // and Choose(3, "a", "b") both return an empty string.
                if (index < 1 || index > literals.Length - 1)
                    return AST.literal.NewStringLiteral(string.Empty);

                // Because the index sits at position 0, choice k is at position k, so Choose(2,
                // "a", "b", "c") returns "b". The chosen literal is returned as given, so a Symbol
                // choice stays unresolved.
                return literals[index];
            }
        }

        /// <summary>
        /// Registered as Exists. Takes exactly one argument and returns false for null.
        /// </summary>
        internal sealed class NonBlankBuiltin : BuiltinFunction
        {
            internal NonBlankBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 1)
                    throw new ArgumentException();

                AST.literal lit = literals[0];
                // A non-null argument gives true when its ToString text has at least one character
                // that is not white space, so a string of spaces gives false. For a Symbol, the
                // literal's own text is tested, not the value the name refers to.
                if (!lit.Equals(AST.literal.NullLiteral))
                    return AST.literal.NewBoolean(!string.IsNullOrWhiteSpace(lit.ToString()));

                return AST.literal.NewBoolean(false);
            }
        }

        /// <summary>
        /// Registered as HasValue. Applies the same test as Exists: false for null or for text that
        /// is only white space.
        /// </summary>
        internal sealed class ContainsTextBuiltin : BuiltinFunction
        {
            internal ContainsTextBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 1)
                    throw new ArgumentException();

                AST.literal lit = literals[0];
                if (!lit.Equals(AST.literal.NullLiteral))
                    return AST.literal.NewBoolean(!string.IsNullOrWhiteSpace(lit.ToString()));

                return AST.literal.NewBoolean(false);
            }
        }

        internal sealed class TimeToNumberOneofBuiltin : BuiltinFunction
        {
            internal TimeToNumberOneofBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Time2NumOneof\"");
            }
        }

        internal sealed class WithinBuiltin : BuiltinFunction
        {
            internal WithinBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Within\"");
            }
        }

        /// <summary>
        /// Registered as At. Returns the one-based position of the second argument's text within
        /// the first argument's text.
        /// </summary>
        internal sealed class FindBuiltin : BuiltinFunction
        {
            internal FindBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 2)
                    throw new ArgumentException();

                AST.literal source = literals[0];
                AST.literal searchFor = literals[1];
                // IndexOf with a string argument compares using the current culture. A miss gives
                // -1, so the result becomes 0. At("abcde", "cd") gives 2 + 1 = 3, and an empty
                // search text gives 1.
                int index = source.ToString().IndexOf(searchFor.ToString());
                // A null in either argument gives NullLiteral.
                if (source.Equals(AST.literal.NullLiteral) || searchFor.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                return AST.literal.NewInteger(index + 1);
            }
        }

        /// <summary>
        /// Gives a literal's text for Concat. What a string, number or symbol literal prints is
        /// decided by the literal's ToString.
        /// </summary>
        internal sealed class LiteralToStringMapper : FSharpFunc<AST.literal, string>
        {
            internal LiteralToStringMapper()
            {
            }

            public override string Invoke(AST.literal x)
            {
                return x.ToString();
            }
        }

        /// <summary>
        /// Applies the same NullLiteral test as the other filters; Concat uses it.
        /// </summary>
        internal sealed class NonNullTextFilter : FSharpFunc<AST.literal, bool>
        {
            internal NonNullTextFilter()
            {
            }

            public override bool Invoke(AST.literal lit)
            {
                return !lit.Equals(AST.literal.NullLiteral);
            }
        }

        /// <summary>
        /// Registered as Concat. Joins the text of all non-null arguments, in order and with no
        /// separator.
        /// </summary>
        internal sealed class ConcatBuiltin : BuiltinFunction
        {
            internal ConcatBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                FSharpList<string> strings =
                    ListModule.Map(new LiteralToStringMapper(), ListModule.Filter(new NonNullTextFilter(), literals));

                // With no arguments, or only null ones, the result is NullLiteral rather than an
                // empty string.
                if (strings.IsEmpty)
                    return AST.literal.NullLiteral;

                return AST.literal.NewStringLiteral(string.Join("", strings));
            }
        }

        /// <summary>
        /// Registered as Decode. Takes one or two arguments: the text and an optional scheme name
        /// that defaults to url.
        /// </summary>
        internal sealed class DecodeBuiltin : BuiltinFunction
        {
            internal DecodeBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> lits = tupledArg.Item2;
                string encodedText;
                string tag;
                switch (lits.Length - 1)
                {
                    case 0:
                        // Both arguments are read as their ToString text; nothing is promoted or
                        // resolved through the symbol table.
                        encodedText = lits[0].ToString();
                        tag = "url";
                        break;
                    case 1:
                        encodedText = lits[0].ToString();
                        tag = lits[1].ToString();
                        break;
                    default:
                        throw new ArgumentException();
                }

                // Scheme names are matched case-sensitively with ordinal comparison, so url works
                // while URL falls through to the error. URL decoding turns + into a space and %41
                // into A.
                if (string.Equals(tag, "url"))
                    return AST.literal.NewStringLiteral(WebUtility.UrlDecode(encodedText));
                // Both html and xml use HTML entity decoding, so &lt; becomes <.
                if (string.Equals(tag, "html"))
                    return AST.literal.NewStringLiteral(WebUtility.HtmlDecode(encodedText));
                if (string.Equals(tag, "xml"))
                    return AST.literal.NewStringLiteral(WebUtility.HtmlDecode(encodedText));

                // Any other scheme raises an ArgumentException whose message names the tag it was
                // given.
                throw new ArgumentException(string.Format("FormCalc Parser is unable to decode to type {0}", tag));
            }
        }

        internal sealed class EncodeBuiltin : BuiltinFunction
        {
            internal EncodeBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Encode\"");
            }
        }

        internal sealed class FormatBuiltin : BuiltinFunction
        {
            internal FormatBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Format\"");
            }
        }

        /// <summary>
        /// Registered as Left. Returns the first count characters of the text.
        /// </summary>
        internal sealed class LeftBuiltin : BuiltinFunction
        {
            internal LeftBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> lits = tupledArg.Item2;
                if (lits.Length != 2)
                    throw new ArgumentException();

                AST.literal text = lits[0];
                AST.literal countLiteral = lits[1];
                if (text.Equals(AST.literal.NullLiteral) || countLiteral.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                // The count is promoted to int. The text is not promoted and is read through
                // ToString.
                int count = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, countLiteral);
                // When the text is shorter than the count, the original literal is returned
                // unchanged, so Left("hi", 5) gives "hi" and a literal that is not a string keeps
                // its kind.
                if (text.ToString().Length < count)
                    return text;
                // A zero or negative count gives an empty string.
                if (count <= 0)
                    return AST.literal.NewStringLiteral(string.Empty);

                // Otherwise the prefix is cut, so Left("hello", 3) gives "hel". A count equal to
                // the length returns the whole text as a new string literal.
                return AST.literal.NewStringLiteral(text.ToString().Substring(0, count));
            }
        }

        /// <summary>
        /// Registered as Len. Takes exactly one argument and returns null for a null argument.
        /// </summary>
        internal sealed class LengthBuiltin : BuiltinFunction
        {
            internal LengthBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 1)
                    throw new ArgumentException();

                AST.literal lit = literals[0];
                if (lit.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                // Counts the UTF-16 code units of the ToString text, so one character outside the
                // Basic Multilingual Plane counts as 2.
                return AST.literal.NewInteger(lit.ToString().Length);
            }
        }

        internal sealed class LowerBuiltin : BuiltinFunction
        {
            internal LowerBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Lower\"");
            }
        }

        /// <summary>
        /// Registered as Ltrim. Returns null for a null argument and otherwise strips leading white
        /// space from the text; TrimStart with no arguments removes every Unicode white-space
        /// character, including tabs and line breaks.
        /// </summary>
        internal sealed class TrimStartBuiltin : BuiltinFunction
        {
            internal TrimStartBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                FSharpList<AST.literal> literals = tupledArg.Item2;
                if (literals.Length != 1)
                    throw new ArgumentException();

                AST.literal lit = literals[0];
                if (lit.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                return AST.literal.NewStringLiteral(lit.ToString().TrimStart());
            }
        }

        internal sealed class ParseBuiltin : BuiltinFunction
        {
            internal ParseBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Parse\"");
            }
        }

        internal sealed class ReplaceBuiltin : BuiltinFunction
        {
            internal ReplaceBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Replace\"");
            }
        }

        /// <summary>
        /// Registered as Right. Returns the last count characters of the text, with the same rules
        /// as Left for short text and non-positive counts.
        /// </summary>
        internal sealed class RightBuiltin : BuiltinFunction
        {
            internal RightBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> lit = tupledArg.Item2;
                if (lit.Length != 2)
                    throw new ArgumentException();

                AST.literal text = lit[0];
                AST.literal countLiteral = lit[1];
                if (text.Equals(AST.literal.NullLiteral) || countLiteral.Equals(AST.literal.NullLiteral))
                    return AST.literal.NullLiteral;

                int count = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, countLiteral);
                string textString = text.ToString();
                if (textString.Length < count)
                    return text;
                if (count <= 0)
                    return AST.literal.NewStringLiteral(string.Empty);

                // Starts count characters before the end, so Right("hello", 3) starts at 5 - 3 = 2
                // and gives "llo".
                return AST.literal.NewStringLiteral(textString.Substring(textString.Length - count));
            }
        }

        internal sealed class TrimEndBuiltin : BuiltinFunction
        {
            internal TrimEndBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Rtrim\"");
            }
        }

        internal sealed class SpaceBuiltin : BuiltinFunction
        {
            internal SpaceBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Space\"");
            }
        }

        internal sealed class StrBuiltin : BuiltinFunction
        {
            internal StrBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Str\"");
            }
        }

        internal sealed class StuffBuiltin : BuiltinFunction
        {
            internal StuffBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Stuff\"");
            }
        }

        /// <summary>
        /// Registered as Substr. Takes three arguments: text, start position and length.
        /// </summary>
        internal sealed class MidBuiltin : BuiltinFunction
        {
            internal MidBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                Func<string, SymbolTable.symbolValue> demandCallback = tupledArg.Item1;
                FSharpList<AST.literal> lits = tupledArg.Item2;
                if (lits.Length != 3)
                    throw new ArgumentException();

                AST.literal text = lits[0];
                AST.literal posLiteral = lits[1];
                AST.literal lenLiteral = lits[2];
                int pos = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, posLiteral);
                int len = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, lenLiteral);

                // Null text, a null position or a null length gives NullLiteral.
                if (text.IsNullLiteral || posLiteral.IsNullLiteral || lenLiteral.IsNullLiteral)
                    return AST.literal.NullLiteral;

                string textString = text.ToString();
                // Empty text gives an empty string whatever the position and length.
                if (textString.Length == 0)
                    return AST.literal.NewStringLiteral(string.Empty);

                // A negative length is treated as zero, which yields an empty result.
                int count = len < 0 ? 0 : len;
                int startIndex = rw(text, pos);
                // When the requested span runs past the end, the rest of the text from the start
                // index is returned instead of failing. For a six-character text, a start index of
                // 4 with length 10 gives the last two characters.
                if (startIndex + count > textString.Length)
                    return AST.literal.NewStringLiteral(textString.Substring(startIndex));

                // Otherwise exactly count characters are taken from the start index.
                return AST.literal.NewStringLiteral(textString.Substring(startIndex, count));
            }
        }

        internal sealed class UuidBuiltin : BuiltinFunction
        {
            internal UuidBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Uuid\"");
            }
        }

        internal sealed class UpperBuiltin : BuiltinFunction
        {
            internal UpperBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Upper\"");
            }
        }

        internal sealed class WordNumBuiltin : BuiltinFunction
        {
            internal WordNumBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"WordNum\"");
            }
        }

        internal sealed class GetBuiltin : BuiltinFunction
        {
            internal GetBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Get\"");
            }
        }

        internal sealed class PostBuiltin : BuiltinFunction
        {
            internal PostBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Post\"");
            }
        }

        internal sealed class PutBuiltin : BuiltinFunction
        {
            internal PutBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Put\"");
            }
        }

        internal sealed class RefBuiltin : BuiltinFunction
        {
            internal RefBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"Ref\"");
            }
        }

        internal sealed class UnitValueBuiltin : BuiltinFunction
        {
            internal UnitValueBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"UnitValue\"");
            }
        }

        internal sealed class UnitTypeBuiltin : BuiltinFunction
        {
            internal UnitTypeBuiltin()
            {
            }

            public override AST.literal Invoke(BuiltinArguments tupledArg)
            {
                throw new NotImplementedException("Built-in function \"UnitType\"");
            }
        }

        /// <summary>
        /// Adds one name and closure pair to the global symbol table under two keys.
        /// </summary>
        internal sealed class BuiltinRegistrar : FSharpFunc<Tuple<string, BuiltinFunction>, Unit>
        {
            internal BuiltinRegistrar()
            {
            }

            public override Unit Invoke(Tuple<string, BuiltinFunction> tupledArg)
            {
                string functionName = tupledArg.Item1;
                BuiltinFunction bifn = tupledArg.Item2;
                // Stores the closure under the name exactly as written in the list, for example
                // IsoDate2Num.
                SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, functionName, SymbolTable.symbolValue.NewSymbolBuiltinFunction(bifn));
                // Also stores it under the lowercase name, which ToLower builds with the current
                // culture, so isodate2num finds the same closure object. Other spellings, such as
                // ISODATE2NUM, are not added here.
                SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, functionName.ToLower(), SymbolTable.symbolValue.NewSymbolBuiltinFunction(bifn));
                // F# represents the unit value as null, so returning null satisfies the Unit
                // return type that ListModule.Iterate expects.
                return null;
            }
        }
    }
}
