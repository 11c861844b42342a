/*
 * Defines the built-in functions of the expression language and registers them in the shared
 * SymbolTable.symbolTable. The builtinFunctions property builds a list of name and handler pairs.
 * Each handler takes a tuple of a demand callback and the evaluated argument literals, and returns
 * a single AST.literal. Numeric arguments go through SymbolTable.PromoteToDouble or
 * PromoteToInteger, which receive the shared table and the callback.
 * InitSymbolTableWithBuiltinFunctions must run before evaluation looks these names up. Many names
 * are registered only as handlers that throw NotImplementedException when they are called.
 */
using System;
using System.Linq;
using System.Net;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.FormCalc
{
  public static partial class BuiltinFunctions
  {
    /// <summary>
    /// Shared body of Ceil and Floor. It takes exactly one argument, lets NullLiteral pass through
    /// unchanged, promotes anything else to double, applies the given rounding function, and wraps
    /// the result as an Integer literal. With Math.Ceiling, 2.1 becomes 3.0 and then 3, while -2.1
    /// becomes -2. With Math.Floor, -2.1 becomes -3.
    /// </summary>
    public static AST.literal singleIntegerOp(Func<string,SymbolTable.symbolValue> demandCallback, FSharpList<AST.literal> literals
      ,FSharpFunc<double,double> dotnetSingleOperatingFunc)
    {
      // Any other argument count is rejected with an ArgumentException that has no message, so
      // Ceil() and Ceil(1, 2) both fail here.
      if (literals.Length != 1) throw new ArgumentException();
      var literal = literals[0];
      // A null argument yields a null result, not 0, so callers can tell an absent value from a
      // zero.
      if (literal.Equals(AST.literal.NullLiteral)) return AST.literal.NullLiteral;

      // The (int) cast truncates toward zero. After Ceiling or Floor the double is already whole,
      // so for values that fit in an int the cast loses nothing.
      return AST.literal.NewInteger((int)dotnetSingleOperatingFunc.Invoke(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literals[0])));
    }

    /// <summary>
    /// Shared body of Avg, Max, Min and Sum. It drops NullLiteral arguments, promotes the rest to
    /// double, and hands the resulting F# list to the supplied aggregate. For example, Sum(1, null,
    /// 2.5) filters to [1; 2.5], maps to [1.0; 2.5] and returns NumberLiteral 3.5.
    /// </summary>
    public static AST.literal listDoubleOp(Func<string,SymbolTable.symbolValue> demandCallback, FSharpList<AST.literal> literals , 
      FSharpFunc<FSharpList<double>, double> dotnetListDoubleOperation  )
    {
      // Filtering runs before mapping, so PromoteToDouble never sees a NullLiteral. Values are
      // kept in argument order.
      var dlist = ListModule.Map(FSharpFunc<AST.literal,double>.FromConverter(literal => SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, literal)),
        ListModule.Filter(FSharpFunc<AST.literal,bool>.FromConverter(lit => !lit.Equals(AST.literal.NullLiteral)), literals));
      // An F# empty list has a null TailOrNull, so this catches both no arguments and all-null
      // arguments. Returning NullLiteral here keeps ListModule.Average, Max and Min from receiving
      // an empty list, which they reject with an exception.
      if (dlist.TailOrNull == null) return AST.literal.NullLiteral;
      // The aggregate's double is always wrapped as a NumberLiteral, even when every input was an
      // Integer.
      return AST.literal.NewNumberLiteral(dotnetListDoubleOperation.Invoke(dlist));
    }

    /// <summary>
    /// Reference instant for the day-count functions Date, Date2Num and Num2Date. A fresh DateTime
    /// is built on every read, so the value cannot be changed through this property.
    /// </summary>
    public static DateTime Epoch
    {
      get
      {
        // Midnight on 1 January 1970 with Kind Utc. A day number of 0 therefore maps to this date
        // and 1 to the next day.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      }
    }

    /// <summary>
    /// Handler for Abs. It takes exactly one literal and returns its absolute value. Booleans give
    /// 1 or 0, strings give 0, and nulls stay null. A Symbol argument is replaced by its stored
    /// value and the switch runs again. The loop stands in for a recursive call, so a chain of
    /// symbols is followed without growing the stack.
    /// </summary>
    internal static AST.literal doBuiltinFunction<TCallback>(Tuple<TCallback,FSharpList<AST.literal>> tupledArg)
    {
      // Each pass inspects the current tuple. Only the Symbol branch continues; every other branch
      // returns, so the loop ends once a non-symbol value is reached.
      for (;;)
      {
        var demandCallback = tupledArg.Item1;
        var literals = tupledArg.Item2;

        // The arity check runs on every pass. The Symbol branch always builds a one-element list,
        // so only the caller's original argument list can fail it.
        if (literals.Length != 1) throw new ArgumentException();

        var literal = literals[0];
        switch (literal.Tag)
        {
          // Math.Abs on an int throws OverflowException for int.MinValue, because its magnitude
          // has no int form. Every other Integer keeps its tag, for example -5 becomes 5.
          case AST.literal.Tags.Integer:
            {
              var v = (AST.literal.Integer) literal;
              return AST.literal.NewInteger(Math.Abs(v.item));
            }

          // Floating values keep their NumberLiteral tag, so Abs(-2.5) returns NumberLiteral 2.5
          // rather than an integer.
          case AST.literal.Tags.NumberLiteral:
            {
              var v = (AST.literal.NumberLiteral) literal;
              return AST.literal.NewNumberLiteral(Math.Abs(v.item));
            }

          // True maps to Integer 1 and false to Integer 0. The sign question does not arise,
          // because neither value is negative.
          case AST.literal.Tags.Boolean:
            {
              var v = (AST.literal.Boolean) literal;
              if (v.item) return AST.literal.NewInteger(1);
              return AST.literal.NewInteger(0);
            }

          // Null passes through, matching the null handling of the other numeric functions.
          case AST.literal.Tags.NullLiteral:
            return AST.literal.NullLiteral;

          // Every string argument yields Integer 0 without any attempt to read a number from its
          // text.
          case AST.literal.Tags.StringLiteral:
            return AST.literal.NewInteger(0);

          // A symbol is resolved through the shared table rather than through the demand callback.
          case AST.literal.Tags.Symbol:
            {
              var v = (AST.literal.Symbol) literal;
              var symbol = v.item;

              // Only symbols present in SymbolTable.symbolTable are resolved. Any other symbol
              // drops to the 0 result below.
              if (SymbolTable.symbolTable.ContainsKey(symbol))
              {
                  // Takes the value stored first in the table entry for this symbol and converts
                  // it back to a literal with PromoteSymbolValueToLiteral.
                  var nextLiteral = SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[symbol].First.Value);
                  FSharpList<AST.literal> included = FSharpList<AST.literal>.Cons(nextLiteral, FSharpList<AST.literal>.Empty);

                  // Rebuilds the argument tuple with the same callback and a one-element list
                  // holding the resolved literal. The next pass then applies the same tag rules to
                  // it.
                  tupledArg = new Tuple<TCallback,FSharpList<AST.literal>>(demandCallback,included);
                  continue;
              }
              // An unknown symbol counts as 0 instead of raising an error.
              return AST.literal.NewInteger(0);
            }
        }

        // Any tag not listed in the switch above also yields Integer 0.
        return AST.literal.NewInteger(0);
      }
    }

    /// <summary>
    /// Name-to-handler table for all built-ins. Each read builds new tuples and a new F# list, so
    /// callers should read it once. Handlers validate their own arity, throwing ArgumentException
    /// for a wrong count. Most return NullLiteral when a required argument is NullLiteral. The
    /// financial handlers return their results as StringLiteral produced by HelperMethods. Entries
    /// whose lambda only throws NotImplementedException are still registered, so those names
    /// resolve but fail when they are invoked.
    /// </summary>
    public static FSharpList<Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>> builtinFunctions
    {
      get
      {
        // The array order is the order of registration in InitSymbolTableWithBuiltinFunctions.
        var value = new []
        {
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Abs", FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            doBuiltinFunction<Func<string,SymbolTable.symbolValue>>
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Avg",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              listDoubleOp(demandCallback_and_literals.Item1, demandCallback_and_literals.Item2, 
                FSharpFunc<FSharpList<double>,double>.FromConverter(dvalues => Microsoft.FSharp.Collections.ListModule.Average<double>(dvalues)))
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Ceil",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              singleIntegerOp(demandCallback_and_literals.Item1, demandCallback_and_literals.Item2, FSharpFunc<double,double>.FromConverter(Math.Ceiling))
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Count",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              AST.literal.NewInteger(ListModule.Filter(FSharpFunc<AST.literal,bool>.FromConverter(
                lit => !lit.Equals(AST.literal.NullLiteral)), demandCallback_and_literals.Item2).Length)
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Floor",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              singleIntegerOp(demandCallback_and_literals.Item1, demandCallback_and_literals.Item2, FSharpFunc<double,double>.FromConverter(Math.Floor))
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Max",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              listDoubleOp(demandCallback_and_literals.Item1, demandCallback_and_literals.Item2, 
                FSharpFunc<FSharpList<double>,double>.FromConverter(dvalues => Microsoft.FSharp.Collections.ListModule.Max(dvalues)))
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Min",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              listDoubleOp(demandCallback_and_literals.Item1, demandCallback_and_literals.Item2, 
                FSharpFunc<FSharpList<double>,double>.FromConverter(dvalues => Microsoft.FSharp.Collections.ListModule.Min(dvalues)))
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Mod",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // Mod needs exactly two arguments and returns a NumberLiteral, even for two
              // Integers.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 2)
                throw new ArgumentException();
              var LHS = literals[0]; var RHS = literals[1];
              // If either operand is null the whole result is null, and neither operand is
              // promoted.
              if (LHS.Equals(AST.literal.NullLiteral) || RHS.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // C# double % takes the sign of the dividend, so Mod(-7, 3) gives -1 and Mod(7, -3)
              // gives 1. Mod(7, 0) gives NaN rather than an exception.
              return AST.literal.NewNumberLiteral(
                SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, LHS) %
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, RHS)
              );
              }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Round",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
                // Round accepts one or two arguments: the value, and an optional digit count.
                var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
                Tuple<AST.literal,AST.literal> theTuple;
                // Switching on Length - 1 maps one argument to case 0 and two arguments to case 1.
                // Zero arguments give -1 and three or more give higher values, and both land in
                // the throwing default.
                switch ((literals.Length - 1))
                {
                    case 0:
                        // With no digit count the value is rounded to a whole number, using
                        // Integer 0 as the default.
                        theTuple = new Tuple<AST.literal,AST.literal>(literals[0],AST.literal.NewInteger(0));
                        break;
                    case 1:
                        theTuple = new Tuple<AST.literal,AST.literal>(literals[0],literals[1]);
                        break;
                    default:
                        throw new ArgumentException();
                }
                var ndigits = theTuple.Item2; var val = theTuple.Item1;
                // A null value or a null digit count yields NullLiteral before any promotion
                // happens.
                if (val.Equals(AST.literal.NullLiteral) || ndigits.Equals(AST.literal.NullLiteral))
                  return AST.literal.NullLiteral;

                // MidpointRounding.AwayFromZero sends halves away from zero: Round(2.5) is 3,
                // Round(-2.5) is -3, and Round(1.235, 2) is computed on the double nearest 1.235.
                // Math.Round throws ArgumentOutOfRangeException when the digit count is below 0 or
                // above 15.
                return AST.literal.NewNumberLiteral(
                  Math.Round(SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, val), 
                    SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, ndigits), MidpointRounding.AwayFromZero));
              }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Sum",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
              listDoubleOp(demandCallback_and_literals.Item1, demandCallback_and_literals.Item2, 
                FSharpFunc<FSharpList<double>,double>.FromConverter(dvalues => Microsoft.FSharp.Collections.ListModule.Sum(dvalues)))
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Date",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // Date ignores its arguments and returns the count of whole days from Epoch to the
              // current UTC time.
              var now = DateTime.UtcNow;
              var timeSinceEpoch = now - Epoch;
              // TimeSpan.Days is the whole-day part, so any time already elapsed today is dropped
              // and the value changes only at UTC midnight.
              return AST.literal.NewInteger(timeSinceEpoch.Days);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Date2Num",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Date2Num turns a date string into a day number counted from Epoch. The optional
              // format defaults to the locale's DATE_MED picture, and the optional locale defaults
              // to en_US.
              var localeInfo = Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO;
              var medDateFormat = localeInfo["DATE_MED"];
              Tuple<AST.literal, AST.literal, AST.literal> theTuple;
              // One, two or three arguments map to cases 0, 1 and 2. Missing trailing arguments
              // are filled with the medium date format and the en_US locale.
              switch (demandCallback_and_literals.Item2.Length - 1)
              {
                case 0:
                  theTuple = new Tuple<AST.literal, AST.literal, AST.literal>(demandCallback_and_literals.Item2[0], AST.literal.NewStringLiteral(medDateFormat), AST.literal.NewStringLiteral("en_US"));
                  break;
                case 1:
                  theTuple = new Tuple<AST.literal, AST.literal, AST.literal>(demandCallback_and_literals.Item2[0], demandCallback_and_literals.Item2[1], AST.literal.NewStringLiteral("en_US"));
                  break;
                case 2:
                  theTuple = new Tuple<AST.literal, AST.literal, AST.literal>(demandCallback_and_literals.Item2[0], demandCallback_and_literals.Item2[1], demandCallback_and_literals.Item2[2]);
                  break;
                default:
                  throw new ArgumentException();
              }
              var deviceLocaleOrNot = theTuple.Item3;
              var formatOrNot = theTuple.Item2;
              var dateOrNot = theTuple.Item1;

              // The locale is compared as a whole literal, so only a StringLiteral holding exactly
              // en_US passes. Any other value, including a null literal, throws
              // NotImplementedException.
              if (!(deviceLocaleOrNot.Equals(AST.literal.NewStringLiteral("en_US"))))
              {
                throw new NotImplementedException("Only en_US locale is currently supported");
              }

              string dateString;
              // The date must already be a StringLiteral. Numbers, symbols and nulls throw
              // ArgumentException instead of being converted.
              if (dateOrNot.Tag == AST.literal.Tags.StringLiteral) dateString = ((AST.literal.StringLiteral)dateOrNot).item;
              else throw new ArgumentException();

              // Any non-string format, such as a null literal, falls back to the medium date
              // picture rather than failing.
              var formatString = formatOrNot.Tag == AST.literal.Tags.StringLiteral ? ((AST.literal.StringLiteral)formatOrNot).item : medDateFormat;

              // The picture parser reads dateString according to formatString, and its output is
              // then parsed as a .NET date.
              var pictureParser = new Mirilix.Core.XFA.PictureClause.PictureClauseParser(formatString);
              var outputString = pictureParser.InputParse(dateString);

              var result = DateTime.Now;
              // DateTime.TryParse uses the current culture. Its result overwrites the initial
              // DateTime.Now on both outcomes, and a false return turns into an ArgumentException.
              if (!DateTime.TryParse(outputString, out result)) throw new ArgumentException();

              // DateTime subtraction compares ticks without regard to Kind. A parsed 1970-01-02
              // therefore gives 1 day, and .Days truncates any time-of-day part.
              var timeSinceEpoch = result - Epoch;
              return AST.literal.NewInteger(timeSinceEpoch.Days);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("DateFmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // DateFmt returns a date picture pattern from the default locale table, chosen by a
              // numeric style code. It never formats an actual date.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              Tuple<AST.literal,AST.literal> theTuple;
              // Unlike Date2Num, this switch is on Length itself. Zero arguments select style 0,
              // one argument gives the style, and two give the style and the locale.
              switch (literals.Length)
              {
                  case 0:
                      theTuple = new Tuple<AST.literal,AST.literal>(AST.literal.NewInteger(0),AST.literal.NewStringLiteral("en_US"));
                      break;
                  case 1:
                      theTuple = new Tuple<AST.literal,AST.literal>(literals[0],AST.literal.NewStringLiteral("en_US"));
                      break;
                  case 2:
                      theTuple = new Tuple<AST.literal,AST.literal>(literals[0],literals[1]);
                      break;
                  default:
                      throw new ArgumentException();
              }
              var deviceLocale = theTuple.Item2; var format = theTuple.Item1;
              // Any locale other than the StringLiteral en_US throws NotImplementedException, as
              // in Date2Num.
              if (!(deviceLocale.Equals(AST.literal.NewStringLiteral("en_US"))))
              {
                  throw new NotImplementedException("Only en_US locale is currently supported");
              }
              // A null style is treated as style 0, so DateFmt(null) returns the same pattern as
              // DateFmt().
              if (format.Tag == AST.literal.Tags.NullLiteral)
              {
                  format = AST.literal.NewInteger(0);
              }
              // Only Integer-tagged styles are accepted. A NumberLiteral such as 1.0 skips this
              // block and reaches the ArgumentException at the end.
              if (format.Tag == AST.literal.Tags.Integer)
              {

                var v = (AST.literal.Integer)format;
                 switch (v.item)
                  {
                    // Styles 0 and 2 both return DATE_MED, 1 returns DATE_SHORT, 3 returns
                    // DATE_LONG and 4 returns DATE_FULL.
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
                    // Integer styles outside 0 to 4 throw ArgumentException.
                    default:
                      throw new ArgumentException();
                  }
              }
              // Reached for every non-Integer style after the null conversion, for example strings
              // and numbers.
              throw new ArgumentException();
              }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("IsoDate2Num",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"IsoDate2Num\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("IsoTime2Num",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"IsoTime2Num\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("LocalDateFmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"LocalDateFmt\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("LocalTimeFmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"LocalTimeFmt\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Num2Date",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // Num2Date is the inverse direction of Date2Num. It turns a day count from Epoch
              // into a date string laid out by a picture format, which defaults to DATE_MED, for
              // the en_US locale only.
              var localeInfo = Mirilix.Core.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO;
              var medDateFormat = localeInfo["DATE_MED"];
              Tuple<AST.literal, AST.literal, AST.literal> theTuple;
              // The same one-to-three-argument scheme as Date2Num applies. Missing arguments
              // become the medium format and en_US, and zero or more than three arguments throw.
              switch (demandCallback_and_literals.Item2.Length - 1)
              {
                case 0:
                  theTuple = new Tuple<AST.literal, AST.literal, AST.literal>(demandCallback_and_literals.Item2[0], AST.literal.NewStringLiteral(medDateFormat), AST.literal.NewStringLiteral("en_US"));
                  break;
                case 1:
                  theTuple = new Tuple<AST.literal, AST.literal, AST.literal>(demandCallback_and_literals.Item2[0], demandCallback_and_literals.Item2[1], AST.literal.NewStringLiteral("en_US"));
                  break;
                case 2:
                  theTuple = new Tuple<AST.literal, AST.literal, AST.literal>(demandCallback_and_literals.Item2[0], demandCallback_and_literals.Item2[1], demandCallback_and_literals.Item2[2]);
                  break;
                default:
                  throw new ArgumentException();
              }

              var deviceLocale = theTuple.Item3;
              var format = theTuple.Item2;
              var lliDateInDays = theTuple.Item1;
              
              if (!(deviceLocale.Equals(AST.literal.NewStringLiteral("en_US"))))
              {
                throw new NotImplementedException("Only en_US locale is currently supported");
              }

              int lliDateIndaysAsLiteralOrCoercedToInt;
              // Only an Integer literal is accepted as the day count. A NumberLiteral such as
              // 10.0, a string or a null throws ArgumentException.
              if (lliDateInDays.Tag == AST.literal.Tags.Integer) lliDateIndaysAsLiteralOrCoercedToInt = ((AST.literal.Integer)lliDateInDays).item;
              else
              {
                  throw new ArgumentException();
              }
              // A non-string format falls back to the medium date picture, as in Date2Num.
              var codeStringOrMediumDateCode = format.Tag == AST.literal.Tags.StringLiteral ? ((AST.literal.StringLiteral) format).item : medDateFormat;

              var anchorDate = Epoch;
              // AddDays counts from UTC midnight of Epoch, so 0 gives 1970-01-01 and 365 gives
              // 1971-01-01. Negative counts give earlier dates.
              var convertedDate = anchorDate.AddDays(lliDateIndaysAsLiteralOrCoercedToInt);
              
              var pictureParser = new Mirilix.Core.XFA.PictureClause.PictureClauseParser(codeStringOrMediumDateCode);
              // The date is first rendered with DateTime.ToString, which uses the current
              // culture's default pattern. The picture parser's OutputFormat then reshapes that
              // text into the requested picture.
              var outputString = pictureParser.OutputFormat(convertedDate.ToString());

              return AST.literal.NewStringLiteral(outputString);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Num2GMTime",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Num2GMTime\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Num2Time",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Num2Time\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Time",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Time\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Time2Num",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Time2Num\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("TimeFmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
                // TimeFmt mirrors DateFmt, returning a time picture pattern for a style code from
                // the default locale table.
                var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
                Tuple<AST.literal,AST.literal> theTuple;
                switch (literals.Length)
                {
                    case 0:
                        theTuple = new Tuple<AST.literal,AST.literal>(AST.literal.NewInteger(0),AST.literal.NewStringLiteral("en_US"));
                        break;
                    case 1:
                        theTuple = new Tuple<AST.literal,AST.literal>(literals[0],AST.literal.NewStringLiteral("en_US"));
                        break;
                    case 2:
                        theTuple = new Tuple<AST.literal,AST.literal>(literals[0],literals[1]);
                        break;
                    default:
                        throw new ArgumentException();
                }
                var deviceLocale = theTuple.Item2; var format = theTuple.Item1;
                if (!(deviceLocale.Equals(AST.literal.NewStringLiteral("en_US"))))
                {
                    throw new NotImplementedException("Only en_US locale is currently supported");
                }
                // A null style becomes style 0, so TimeFmt(null) equals TimeFmt().
                if (format.Tag == AST.literal.Tags.NullLiteral)
                {
                    format = AST.literal.NewInteger(0);
                }
                // Styles 0 and 2 give TIME_MED, 1 gives TIME_SHORT, 3 gives TIME_LONG and 4 gives
                // TIME_FULL. Other Integers throw ArgumentException.
                if (format.Tag == AST.literal.Tags.Integer)
                {
                  var v = (AST.literal.Integer)format;
                  switch (v.item)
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
                }
                // Non-Integer styles, including NumberLiteral values, end here with
                // ArgumentException.
                throw new ArgumentException();
              }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Apr",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Apr takes exactly three arguments, in order: rate per period, number of periods,
              // and period size. It returns the helper's annual percentage rate as a
              // StringLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var interestRatePerPeriod = literals[0]; var numOfPeriods = literals[1]; var interestPeriodPeriodSize = literals[2];
              if (interestRatePerPeriod.Equals(AST.literal.NullLiteral) || numOfPeriods.Equals(AST.literal.NullLiteral) || interestPeriodPeriodSize.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // All three must promote to strictly positive doubles, otherwise ArgumentException
              // is thrown. Each argument is promoted again for the helper call below, so the
              // callback may be asked for a symbol more than once.
              if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod) <= 0 ||
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods) <= 0 ||
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestPeriodPeriodSize) <= 0)
                throw new ArgumentException();
              // The helper receives the arguments in reverse order: period size, then period
              // count, then rate. Changing either side needs the other kept in step.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindAnnualPercentageRate(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestPeriodPeriodSize),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("CTerm",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // CTerm takes the same three arguments in the same order as Apr, with the same null
              // and positivity rules, but uses a different helper.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var interestRatePerPeriod = literals[0]; var numOfPeriods = literals[1]; var interestPeriodPeriodSize = literals[2];
              if (interestRatePerPeriod.Equals(AST.literal.NullLiteral) || numOfPeriods.Equals(AST.literal.NullLiteral) || interestPeriodPeriodSize.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod) <= 0 ||
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods) <= 0 ||
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestPeriodPeriodSize) <= 0)
                throw new ArgumentException();
              // The argument order here is period count, period size, then rate, which differs
              // from both the script order and Apr's helper order.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindInterestPeriodAnnualPercentageRate(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestPeriodPeriodSize),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Fv",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Fv takes a payment, a rate per period and a number of periods. It returns the
              // future value of constant periodic payments as a StringLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var payment = literals[0]; var interestRatePerPeriod = literals[1]; var numOfPeriods = literals[2];
              if (payment.Equals(AST.literal.NullLiteral) || interestRatePerPeriod.Equals(AST.literal.NullLiteral) || numOfPeriods.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // Payment and period count must be positive, but a rate of exactly 0 is allowed. The
              // rate is rejected only when negative.
              if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, payment) <= 0 ||
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod) < 0 ||
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods) <= 0)
                throw new ArgumentException();
              // A zero rate is handled here, without the helper, as plain payment times periods,
              // formatted with two decimals and group separators in the current culture. For
              // example, 100, 0, 12 gives 1,200.00 under en-US.
              if (SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod) == 0)
              {
                return AST.literal.NewStringLiteral(
                  string.Format("{0:N2}", SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, payment) *
                                          SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods))
                );
              }
              // Positive rates go to the helper with the arguments in script order.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindFutureValuePeriodicConstantPayments(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, payment),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("IPmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // IPmt needs exactly five arguments: principal, repayment period, rate per period,
              // the period to calculate, and the number of periods. Any null among them yields
              // NullLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 5)
                throw new ArgumentException();
              var principalAmount = literals[0]; var repaymentPeriod = literals[1]; var interestRatePerPeriod = literals[2]; var toBeCalculatedRepaymentPeriod = literals[3];
              var numberOfPeriodsOver = literals[4];
              // All five are checked for null before any of them is promoted. Unlike Apr and Fv,
              // no range check is made here.
              if (principalAmount.Equals(AST.literal.NullLiteral) || repaymentPeriod.Equals(AST.literal.NullLiteral) || interestRatePerPeriod.Equals(AST.literal.NullLiteral)
                || toBeCalculatedRepaymentPeriod.Equals(AST.literal.NullLiteral) || numberOfPeriodsOver.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // The five promoted values go to the helper in script order, and its result is
              // wrapped as a StringLiteral.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindAmountOfInterestPaidOnALoan(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, principalAmount),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, repaymentPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, toBeCalculatedRepaymentPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numberOfPeriodsOver))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("NPV",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // NPV needs a rate followed by at least one cash flow, and returns the helper's net
              // present value as a StringLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length < 2)
                throw new ArgumentException();
              var interestRatePerPeriod = literals[0];
              // Tail holds every argument after the rate, in order, so NPV(0.1, -100, 60, 60)
              // passes [-100; 60; 60] as the flows.
              var paymentsAndIncomes = literals.Tail;
              if (interestRatePerPeriod.Equals(AST.literal.NullLiteral)) return AST.literal.NullLiteral;
              // A null in any cash flow makes the whole result null, and the check completes
              // before anything is promoted.
              if (ListModule.Exists(FSharpFunc<AST.literal,bool>.FromConverter(elem => elem.Equals(AST.literal.NullLiteral)), paymentsAndIncomes))
                return AST.literal.NullLiteral;
              // Each flow is promoted to double in order, and the list is handed to the helper
              // together with the rate.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindNetPresentValue(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod),
                  ListModule.Map(FSharpFunc<AST.literal,double>.FromConverter(elem => SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, elem)), paymentsAndIncomes))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Pmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Pmt takes principal, repayment period and rate per period. It returns NullLiteral
              // if any of them is null, and otherwise the helper's StringLiteral result.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var principalAmount = literals[0]; var repaymentPeriod = literals[1]; var interestRatePerPeriod = literals[2];
              if (principalAmount.Equals(AST.literal.NullLiteral) || repaymentPeriod.Equals(AST.literal.NullLiteral) || interestRatePerPeriod.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // No sign or range check is made here, so the helper receives the promoted values as
              // they are.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindPaymentForLoan(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, principalAmount),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, repaymentPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("PPmt",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // PPmt takes the same five arguments as IPmt, with the same all-or-nothing null
              // rule, but uses the principal-paid helper.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 5)
                throw new ArgumentException();
              var principalAmount = literals[0]; var repaymentPeriod = literals[1]; var interestRatePerPeriod = literals[2]; var toBeCalculatedRepaymentPeriod = literals[3];
              var numberOfPeriodsOver = literals[4];
              if (principalAmount.Equals(AST.literal.NullLiteral) || repaymentPeriod.Equals(AST.literal.NullLiteral) || interestRatePerPeriod.Equals(AST.literal.NullLiteral)
                || toBeCalculatedRepaymentPeriod.Equals(AST.literal.NullLiteral) || numberOfPeriodsOver.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // The helper is called with an explicit string type argument. Its result is wrapped
              // as a StringLiteral.
              return AST.literal.NewStringLiteral(
                HelperMethods.FindAmountOfPrincipalPaidOnALoan<string>(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, principalAmount),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, repaymentPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, toBeCalculatedRepaymentPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numberOfPeriodsOver))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Pv",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Pv takes a payment, a rate per period and a number of periods, in script order,
              // returning NullLiteral if any of them is null.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var payment = literals[0]; var interestRatePerPeriod = literals[1]; var numOfPeriods = literals[2];
              if (payment.Equals(AST.literal.NullLiteral) || interestRatePerPeriod.Equals(AST.literal.NullLiteral) || numOfPeriods.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              return AST.literal.NewStringLiteral(
                HelperMethods.FindPresentValueOfInvestment(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, payment),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Rate",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Rate takes a payment, a principal amount and a number of periods, and returns the
              // helper's rate per period as a StringLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var payment = literals[0]; var principalAmount = literals[1]; var numOfPeriods = literals[2];
              if (payment.Equals(AST.literal.NullLiteral) || principalAmount.Equals(AST.literal.NullLiteral) || numOfPeriods.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              return AST.literal.NewStringLiteral(
                HelperMethods.FindRequiredCompoundInterestRatePerPeriod(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, payment),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, principalAmount),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, numOfPeriods))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Term",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Term takes a payment, a rate per period and a target future value, and returns the
              // helper's period count as a StringLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var payment = literals[0]; var interestRatePerPeriod = literals[1]; var futureValue = literals[2];
              if (payment.Equals(AST.literal.NullLiteral) || interestRatePerPeriod.Equals(AST.literal.NullLiteral) || futureValue.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              return AST.literal.NewStringLiteral(
                HelperMethods.FindNumberOfPeriodsNeededForFutureValue(
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, payment),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, interestRatePerPeriod),
                  SymbolTable.PromoteToDouble(SymbolTable.symbolTable, demandCallback, futureValue))
              );
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Choose",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // Choose picks one of its trailing arguments by a one-based index given first.
              // Choose(2, "a", "b", "c") returns "b". The chosen literal is returned as it is,
              // with its own tag.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length < 2)
                throw new ArgumentException();
              var numberOfChoices = literals[0];
              if (numberOfChoices.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // Indexes below 1 or above the count of choices return an empty StringLiteral
              // instead of failing. With three choices, 0 and 4 both give an empty string. The
              // index is promoted once for each use.
              if (SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numberOfChoices) < 1 ||
                  SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numberOfChoices) > literals.Length - 1)
                return AST.literal.NewStringLiteral(String.Empty);
              // Because literals[0] is the index itself, the one-based choice number is also the
              // zero-based position in the full list.
              return literals[SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numberOfChoices)];
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Exists",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // Exists takes one argument and reports false for null. Otherwise it reports whether
              // the literal's ToString text contains anything other than whitespace.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 1)
                throw new ArgumentException();
              var formCalcString = literals[0];
              // The test is on ToString of the whole literal, not on a promoted value, so its
              // result depends on how AST.literal renders each tag.
              if (!formCalcString.Equals(AST.literal.NullLiteral))
                  return AST.literal.NewBoolean(!string.IsNullOrWhiteSpace(formCalcString.ToString()));
              return AST.literal.NewBoolean(false);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("HasValue",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // HasValue applies the same rule as Exists: false for null, otherwise true when the
              // literal's ToString text is not empty or all whitespace.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 1)
                throw new ArgumentException();
              var exprString = literals[0];
              if (!exprString.Equals(AST.literal.NullLiteral))
                  return AST.literal.NewBoolean(!string.IsNullOrWhiteSpace(exprString.ToString()));
              return AST.literal.NewBoolean(false);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Time2NumOneof",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Time2NumOneof\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Within",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Within\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("At",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // At returns the one-based position of the first match of the second argument's text
              // within the first's, or 0 when there is no match.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 2)
                throw new ArgumentException();
              var source = literals[0];
              var find = literals[1];
              var sourceString = source.ToString();
              var findString = find.ToString();
              // string.IndexOf(string) compares with the current culture. The index is computed
              // before the null check below, so it runs even when the result will be null.
              int index = sourceString.IndexOf(findString);
              // If either argument is null, the result is NullLiteral whatever index was found.
              if (source.Equals(AST.literal.NullLiteral) || find.Equals(AST.literal.NullLiteral))
                  return AST.literal.NullLiteral;
              // Adding one turns IndexOf's -1 for no match into 0. A match at the start gives 1,
              // so At("abcdef", "cd") returns 3.
              return AST.literal.NewInteger(index + 1);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Concat",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
                // Concat joins the ToString texts of its non-null arguments in order, with no
                // separator.
                var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;

                // Null arguments are dropped before conversion, so Concat("a", null, "b") joins
                // only "a" and "b".
                var dlist = ListModule.Map(FSharpFunc<AST.literal,string>.FromConverter(lit => lit.ToString()),
                    ListModule.Filter(FSharpFunc<AST.literal,bool>.FromConverter(lit => !lit.Equals(AST.literal.NullLiteral)), literals));

                // With no arguments, or only nulls, the list is empty and the result is
                // NullLiteral rather than an empty string.
                if (dlist.TailOrNull == null) return AST.literal.NullLiteral;
                var x = System.Linq.Enumerable.ToArray<string>(dlist);
                // The converted F# list is copied to an array, joined with an empty separator, and
                // returned as a StringLiteral.
                return AST.literal.NewStringLiteral(string.Join("",x));
              }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Decode",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Decode undoes URL or HTML-style escaping on its first argument. The second
              // argument names the scheme and defaults to url.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;

              Tuple<string,string> theTuple;
              // One argument selects case 0 and two select case 1. Zero or more than two arguments
              // throw ArgumentException.
              switch ((literals.Length - 1))
              {
                  case 0:
                      // Both arguments are taken through ToString before the comparisons below, so
                      // the scheme is matched against the literal's text.
                      theTuple = new Tuple<string,string>(literals[0].ToString(),"url");
                      break;
                  case 1:
                      theTuple = new Tuple<string,string>(literals[0].ToString(),literals[1].ToString());
                      break;
                  default:
                      throw new ArgumentException();
              }

              string iso8859TypeFormat = theTuple.Item2; var str1 = theTuple.Item1;
              // Scheme names are compared ordinally and case-sensitively, so only the exact texts
              // url, html and xml are accepted.
              if (string.Equals(iso8859TypeFormat, "url"))
              {
                return AST.literal.NewStringLiteral(WebUtility.UrlDecode(str1));
              }
              if (string.Equals(iso8859TypeFormat, "html"))
              {
                return AST.literal.NewStringLiteral(WebUtility.HtmlDecode(str1));
              }
              // The xml scheme is decoded by the same WebUtility.HtmlDecode call as html.
              if (string.Equals(iso8859TypeFormat, "xml"))
              {
                return AST.literal.NewStringLiteral(WebUtility.HtmlDecode(str1));
              }
              // Any other scheme text throws ArgumentException, naming that text in the message.
              throw new ArgumentException(string.Format("FormCalc Parser is unable to decode to type {0}",iso8859TypeFormat));
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Encode",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Encode\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Format",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Format\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Left",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Left returns the first n characters of the source's ToString text, with null in
              // either argument giving NullLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 2)
                throw new ArgumentException();
              var source = literals[0]; var numOfChars = literals[1];
              if (source.Equals(AST.literal.NullLiteral) || numOfChars.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // When the text is shorter than n, the original source literal is returned
              // unchanged, with its own tag. Left("abc", 5) returns the input literal itself.
              if (source.ToString().Length < SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numOfChars))
                return source;
              // Zero or negative counts give an empty StringLiteral instead of a Substring
              // exception.
              if (SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numOfChars) <= 0)
                return AST.literal.NewStringLiteral(String.Empty);
              // Here n lies between 1 and the text length, so Substring(0, n) is in range.
              // Left("hello", 3) gives "hel", and a count equal to the length gives the whole
              // text.
              return AST.literal.NewStringLiteral(source.ToString().Substring(0, SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numOfChars)));
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Len",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => 
            {
              // Len returns the character count of the literal's ToString text as an Integer, or
              // NullLiteral for a null argument.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 1)
                throw new ArgumentException();
              var source = literals[0];
              if (source.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              return AST.literal.NewInteger(source.ToString().Length);
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Lower",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Lower\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Ltrim",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Ltrim removes leading whitespace from the literal's ToString text, using
              // String.TrimStart with no arguments, and always returns a StringLiteral.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 1)
                throw new ArgumentException();
              var str = literals[0];
              if (str.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              return AST.literal.NewStringLiteral(str.ToString().TrimStart());
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Parse",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Parse\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Replace",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Replace\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Right",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Right returns the last n characters of the source's ToString text, with the same
              // null, short-text and non-positive rules as Left.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 2)
                throw new ArgumentException();
              var source = literals[0]; var numOfChars = literals[1];
              if (source.Equals(AST.literal.NullLiteral) || numOfChars.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // A text shorter than n returns the original source literal unchanged.
              if (source.ToString().Length < SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numOfChars))
                return source;
              if (SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numOfChars) <= 0)
                return AST.literal.NewStringLiteral(String.Empty);
              // Starting at length minus n takes the final n characters, so Right("hello", 2)
              // starts at index 3 and gives "lo".
              return AST.literal.NewStringLiteral(source.ToString().Substring((source.ToString().Length) - 
                SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, numOfChars)));
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Rtrim",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Rtrim\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Space",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Space\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Str",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Str\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Stuff",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Stuff\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Substr",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals =>
            {
              // Substr takes a source, a start position and a length, and returns a StringLiteral
              // slice of the source's ToString text.
              var demandCallback = demandCallback_and_literals.Item1; var literals = demandCallback_and_literals.Item2;
              if (literals.Length != 3)
                throw new ArgumentException();
              var source = literals[0]; var start = literals[1]; var length = literals[2];
              // Start and length are promoted to integers before the null checks below, so the
              // promotion runs even when the result will be null.
              var startAsInt = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, start);
              var lengthAsInt = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, length);

              // Null in any of the three arguments yields NullLiteral, checked in argument order.
              if (source.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              if (start.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              if (length.Equals(AST.literal.NullLiteral))
                return AST.literal.NullLiteral;
              // An empty source text returns an empty string before any start index is computed.
              if (source.ToString().Length == 0)
              {
                return AST.literal.NewStringLiteral(String.Empty);
              }
              // The script's start value is turned into a zero-based index by substrStartIndex,
              // defined elsewhere in this partial class.
              var newStart = substrStartIndex(source, startAsInt);
              // Negative lengths are clamped to 0, so they produce an empty slice rather than an
              // exception.
              var newLength = lengthAsInt < 0 ? 0 : lengthAsInt;
              // A slice that would run past the end is cut back to the rest of the text. For
              // "hello" with a computed start of 2 and a length of 10, the result is "llo".
              if (newStart + newLength > source.ToString().Length)
              {
                return AST.literal.NewStringLiteral(source.ToString().Substring(newStart));
              }
              // Here the slice fits, so exactly newLength characters are taken from newStart.
              return AST.literal.NewStringLiteral(source.ToString().Substring(newStart, newLength));
            }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Uuid",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Uuid\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Upper",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Upper\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("WordNum",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"WordNum\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Get",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Get\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Post",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Post\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Put",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Put\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("Ref",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"Ref\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("UnitValue",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"UnitValue\""); }
          )
        ),
          new Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>("UnitType",FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>.FromConverter(
            demandCallback_and_literals => { throw new NotImplementedException("Built-in function \"UnitType\""); }
          )
        )
        };

        // The array becomes an immutable F# list in the same order.
        return ListModule.OfArray(value);
      }
    }

    /// <summary>
    /// Registers every built-in in SymbolTable.symbolTable under both its declared name and an
    /// all-lowercase copy, so scripts can call Date2Num or date2num.
    /// </summary>
    public static void InitSymbolTableWithBuiltinFunctions()
    {
      // The F# function wrapper lets ListModule.Iterate drive registration. It returns Unit
      // because Iterate expects a unit-returning function.
      var addToSymbolTable = FSharpFunc<Tuple<string,FSharpFunc<Tuple<Func<string,SymbolTable.symbolValue>,FSharpList<AST.literal>>,AST.literal>>,Unit>.FromConverter(t => 
      {
        // Each handler is wrapped as a SymbolBuiltinFunction value. That is the form evaluation
        // later finds in the table.
        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, t.Item1,SymbolTable.symbolValue.NewSymbolBuiltinFunction(t.Item2));
        // ToLower uses the current culture. The lowercase key gets its own wrapper around the same
        // handler instance.
        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, t.Item1.ToLower(),SymbolTable.symbolValue.NewSymbolBuiltinFunction(t.Item2));
        // Null is how Unit is represented for an F# function returning unit.
        return null;
      });

      // Reading builtinFunctions here builds a fresh list, which is then walked once in
      // declaration order.
      ListModule.Iterate(addToSymbolTable, builtinFunctions);
    }
  }
}
