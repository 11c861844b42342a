/*
 * Turns an input value into its display text under an XFA picture clause that has already been
 * parsed into AST union values. outputFormatPictureClause dispatches on the clause case and hands
 * date, time, numeric and text parts to DateFormatter, TimeFormatter, NumericFormatter and
 * TextFormatter. It joins the pieces of compound clauses left to right with a fold. Predefined
 * clauses are turned into pattern text through a per-locale map with a default fallback, then
 * parsed again and formatted recursively. A FormatException means the input does not fit a clause:
 * alternate clauses use it to try the next choice, outputFormat returns the input unchanged and
 * validateOut returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Parser = Mirilix.Core.XFA.PictureClause.Parser;

namespace Mirilix.Core.XFA.PictureClause
{
    using NumToken = AST.numToken;
    using PC = AST;

    /// <summary>
    /// Holds no state: every method takes the input string and, where predefined clauses can be
    /// reached, the locale name and locale map, and passes them down unchanged.
    /// </summary>
    public static class OutputFormatter
    {

        /// <summary>
        /// Formats an empty input with a null-format clause. Only the exact empty string is
        /// accepted. A null reference or any other text, even whitespace, throws FormatException,
        /// so a caller such as an alternate clause can move on to its next choice.
        /// </summary>
        public static String outputNull(FSharpList<NumToken> npc, String input)
        {
            if (string.Equals(input, string.Empty))
            {
                return NumericFormatter.outputNullFormat<string>(npc, input);
            }
            else
            {
                throw new FormatException();
            }
        }

        /// <summary>
        /// Accepts the input only when it parses with NumberStyles.Float under the en-US number
        /// format and equals zero. So "0", "0.00", "-0" and "0e5" pass, while "abc" or "0.1" throw
        /// FormatException. The formatting itself is deferred: the returned ZeroNumberFormatter
        /// runs NumericFormatter.outputNumber only when it is invoked.
        /// </summary>
        public static FSharpFunc<bool, String> outputZero(FSharpList<NumToken> zpc, String input)
        {           
            double val = 0;
            bool result = double.TryParse(input, NumberStyles.Float, LocaleInfo.EN_US_NUMFORMAT, out val);
            double ret = val;
            if (result)
            {
                // The comparison is exact, so a tiny non-zero value such as 1e-300 is rejected;
                // negative zero compares equal to 0 and is accepted.
                if (ret == 0)
                {
                    return new ZeroNumberFormatter(zpc, input);
                }
                else
                {
                    throw new FormatException();
                }
            }
            else
            {
                throw new FormatException();
            }
        }
            
        /// <summary>
        /// Dispatches a simple clause by its union case. Numeric clauses reach
        /// NumericFormatter.outputNumber with isZeroClause false. The zero case reaches the same
        /// method through outputZero with true, and only after the zero check has passed.
        /// </summary>
        public static string outputFormatSimplePictureClause(PC.simplePictureClause spc, String input)
        {
            if (spc.IsDatePictureClause)
            {
                return DateFormatter.outputDate(((PC.simplePictureClause.DatePictureClause)spc).item, input);
            }
            else if (spc.IsTimePictureClause)
            {
                return TimeFormatter.outputTime(((PC.simplePictureClause.TimePictureClause)spc).item, input);
            }
            else if (spc.IsNumericPictureClause)
            {
                return NumericFormatter.outputNumber(((PC.simplePictureClause.NumericPictureClause)spc).item, input, false);
            }
            else if (spc.IsTextPictureClause)
            {      
                return TextFormatter.outputText(((PC.simplePictureClause.TextPictureClause)spc).item,input);
            }
            else if (spc.IsNullPictureClause)
            {   
                PC.simplePictureClause.NullPictureClause o = (PC.simplePictureClause.NullPictureClause)spc;
                return outputNull(o.item, input);
            }
            else
            {           
                // Every case not matched above lands here and is cast without a test, so this
                // branch must stay last. A failing cast would surface as InvalidCastException,
                // which neither alternates nor outputFormat catch.
                PC.simplePictureClause.ZeroPictureClause p = (PC.simplePictureClause.ZeroPictureClause)spc;
                return outputZero(p.item, input).Invoke(true);
            }
        }

        /// <summary>
        /// A compound part is read as either time or date; anything that is not a time part is cast
        /// to the date case.
        /// </summary>
        public static string outputFormatSimpleCompoundPart(PC.simpleCompoundPictureClausePart spc, String input)
        {          
            if (spc.IsTimeCompoundPictureClause)
            {
                return TimeFormatter.outputTime(((PC.simpleCompoundPictureClausePart.TimeCompoundPictureClause)spc).item, input);
            }
            else
            {         
                return DateFormatter.outputDate(((PC.simpleCompoundPictureClausePart.DateCompoundPictureClause)spc).item, input);
            }
        }

        /// <summary>
        /// Comment and literal elements return their stored text directly without reading input, so
        /// they cannot throw FormatException. Only the date or time part depends on the input.
        /// </summary>
        public static string outputFormatSimpleCompoundPictureClause(PC.simpleCompoundPictureClause scpc, String input)
        {
            if (scpc.IsSimpleCompoundPictureClauseComment)
            {
                return ((PC.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)scpc).item;
            }
            else if (scpc.IsSimpleCompoundPictureClauseLiteral)
            {
                return ((PC.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)scpc).item;
            }
            else
            {           
                PC.simpleCompoundPictureClause.SimpleCompoundPictureClause PCpt = (PC.simpleCompoundPictureClause.SimpleCompoundPictureClause)scpc;
                PC.simpleCompoundPictureClausePart item = PCpt.item;
                return outputFormatSimpleCompoundPart(item, input);
            }
        }

        public static string outputFormatLocaleSpecificPictureClause(PC.localeSpecificPictureClause pc, string input)
        {
            if (pc.IsLocaleSpecificPredefinedPictureClause)
            {
                throw new NotImplementedException();
            }
            else
            {            
                // Only item2, the simple clause, is read; it is formatted like any simple clause,
                // with no locale passed on.
                PC.simplePictureClause item2 = ((PC.localeSpecificPictureClause.LocaleSpecificSimplePictureClause)pc).item2;
                return outputFormatSimplePictureClause(item2, input);
            }
        }

        /// <summary>
        /// Same shape as outputFormatSimpleCompoundPictureClause: comment and literal text pass
        /// through unchanged, and the clause case goes through
        /// outputFormatLocaleSpecificPictureClause.
        /// </summary>
        public static string outputFormatSimpleLocaleSpecificCompoundPictureClause(PC.simpleLocaleSpecificCompoundPictureClause pc, string input)
        {
            if (pc.IsSimpleLocaleSpecificCompoundPictureClauseComment)
            {             
                PC.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment comment
                    = ((PC.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)pc);
                return comment.item;
            }
            else if (pc.IsSimpleLocaleSpecificCompoundPictureClauseLiteral)
            {
                return ((PC.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)pc).item;
            }
            else
            {
                PC.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause pclause
                    = (PC.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)pc;
                PC.localeSpecificPictureClause item = pclause.item;
                return outputFormatLocaleSpecificPictureClause(item, input);
            }
        }
        
        /// <summary>
        /// Formats one alternative of an alternate clause. Only the predefined case uses pLocale
        /// and pLocaleMap; the other cases format without them.
        /// </summary>
        public static string outputFormatSimpleAlternatePictureClause(PC.simpleAlternatePictureClause pc, String input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            PC.simplePictureClause simpleClause;
            FSharpList<PC.simpleCompoundPictureClause> cpclause;
            PC.predefinedPictureClause pdclause;
            PC.localeSpecificPictureClause localeClause;
            if (pc.IsSimpleAlternatePictureClause)
            {          
                simpleClause = ((PC.simpleAlternatePictureClause.SimpleAlternatePictureClause)pc).item;
                return outputFormatSimplePictureClause(simpleClause, input);
            }
            else if (pc.IsSimpleAlternateCompoundPictureClause)
            {
                // Appends each element's output to the text built so far. For the elements Literal
                // "Date " then a date part, the fold goes from "" to "Date " to "Date " plus the
                // formatted date. An empty list yields String.Empty.
                Func<string, PC.simpleCompoundPictureClause, string> aggregate =
                   new Func<string, PC.simpleCompoundPictureClause, string>
                   (
                    (state, cpclItem) =>
                        {
                            return String.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, input));
                        }
                    );
                cpclause = ((PC.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)pc).item;
                // FoldFunc wraps the delegate in the F# closure type that ListModule.Fold expects.
                // A FormatException from any element aborts the whole fold.
                return ListModule.Fold<PC.simpleCompoundPictureClause, string>(new FoldFunc<PC.simpleCompoundPictureClause>(aggregate), String.Empty, cpclause);
            }
            else if (pc.IsSimpleAlternatePredefinedPictureClause)
            {
                pdclause = ((PC.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)pc).item;
                return outputFormatPredefinedClause(pdclause, input, pLocale, pLocaleMap);
            }
            else
            {
                localeClause = ((PC.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)pc).item;
                return outputFormatLocaleSpecificPictureClause(localeClause, input);
            }
        }

        /// <summary>
        /// Looks up a pattern for pLocale and falls back key by key. If the locale has a map but
        /// lacks this key, the default table is used for this key alone. Example: a locale map with
        /// DATE_SHORT but no TIME_SHORT gives a date-time pattern mixing the locale's date with the
        /// default time. pLocale and pLocaleMap must be non-null, because Dictionary.TryGetValue
        /// throws on a null key.
        /// </summary>
        public static string translationHelper(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string pattern)
        {
            Dictionary<string, string> locMap = null;
            if (pLocaleMap.TryGetValue(pLocale, out locMap) && locMap.ContainsKey(pattern))
                return locMap[pattern];
            return LocaleInfo.DEFAULT_LOCALE_INFO[pattern];
        }
        
        /// <summary>
        /// Resolves the predefined clause to pattern text, parses it with Parser.pictureClause and
        /// formats the input with the resulting clause. The bare Date, Time and DateTime cases use
        /// the medium patterns; Decimal uses the integer pattern and Float the numeric one. The
        /// final else gives every remaining case the percent pattern.
        /// </summary>
        public static string outputFormatPredefinedClause(PC.predefinedPictureClause pdc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            string pattern;
            if (pdc.IsDatePicShort)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_SHORT");
            }
            else if (pdc.IsDatePicMedium)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_MED");
            }
            else if (pdc.IsDatePicLong)  
            {
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_LONG");
            }
            else if (pdc.IsDatePicFull)  
            {
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_FULL");
            }
            else if (pdc.IsDate)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_MED");
            }
            else if (pdc.IsTimePicShort)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_SHORT");
            }
            else if (pdc.IsTimePicMedium)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_MED");
            }
            else if (pdc.IsTimePicLong) 
            {
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_LONG");
            }
            else if (pdc.IsTimePicFull)  
            {
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_FULL");
            }
            else if (pdc.IsTime)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_MED");
            }
            else if (pdc.IsDateTimePicShort)
            {

                // Date-time forms are built as one pattern text, date{D} time{T}, where D and T
                // are the matching date and time patterns. Both halves and the space between them
                // then go through the parser together.
                pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_SHORT") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_SHORT") + "}";
            }
            else if (pdc.IsDateTimePicMedium)
            {
                pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_MED") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_MED") + "}";
            }
            else if (pdc.IsDateTimePicLong)  
            {
                pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_LONG") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_LONG") + "}";
            }
            else if (pdc.IsDateTimePicFull)  
            {
                pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_FULL") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_FULL") + "}";
            }
            else if (pdc.IsDateTime)
            {
                pattern = "date{" + translationHelper(pLocale, pLocaleMap, "DATE_MED") + "} time{" + translationHelper(pLocale, pLocaleMap, "TIME_MED") + "}";
            }
            else if (pdc.IsDecimal)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_INTEGER");
            }
            else if (pdc.IsFloat)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_NUMERIC");
            }
            else if (pdc.IsCurrency)
            {
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_CURRENCY");
            }
            else
            {
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_PERCENT");
            }

            // The pattern text is parsed again on every call. The same locale and map are passed
            // on, so a parsed clause that reaches outputFormatPredefinedClause again resolves with
            // that same locale.
            PC.pictureClause pc = Parser.test<PC.pictureClause>(Parser.pictureClause, pattern);

            return outputFormatPictureClause(pc, input, pLocale, pLocaleMap);
        }

        /// <summary>
        /// Top-level dispatch over the picture clause cases; the final else is the alternate case
        /// and casts without testing. Unlike outputFormat, this method lets FormatException escape.
        /// That is how a failing element inside an alternative rejects the input.
        /// </summary>
        public static string outputFormatPictureClause(PC.pictureClause pc, string input,string pLocale,Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
                  
            if (pc.IsSimplePictureClause)
            {
                PC.pictureClause.SimplePictureClause PCpt = (PC.pictureClause.SimplePictureClause)pc;
                PC.simplePictureClause item = PCpt.item;
                return outputFormatSimplePictureClause(item, input);
            }
            else if (pc.IsCompoundPictureClause)
            {
                PC.pictureClause.CompoundPictureClause PCpt = (PC.pictureClause.CompoundPictureClause)pc;
                FSharpList<PC.simpleCompoundPictureClause> item = PCpt.item;
                Func<string, PC.simpleCompoundPictureClause, string> aggregate =
                   new Func<string, PC.simpleCompoundPictureClause, string>
                   (
                    (state, cpclItem) =>
                        {
                            return String.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, input));
                        }
                    );
                 return ListModule.Fold<PC.simpleCompoundPictureClause, string>(new FoldFunc<PC.simpleCompoundPictureClause>(aggregate), String.Empty, item);
            }
            else if (pc.IsPredefinedPictureClause)
            {
                PC.pictureClause.PredefinedPictureClause PCpt = (PC.pictureClause.PredefinedPictureClause)pc;
                PC.predefinedPictureClause item = PCpt.item;
                return outputFormatPredefinedClause(item, input, pLocale, pLocaleMap);
            }
            else if (pc.IsLocaleSpecificCompoundPictureClause)
            {
                PC.pictureClause.LocaleSpecificCompoundPictureClause PCpt = (PC.pictureClause.LocaleSpecificCompoundPictureClause)pc;
                FSharpList<PC.simpleLocaleSpecificCompoundPictureClause> item = PCpt.item;
                Func<string, PC.simpleLocaleSpecificCompoundPictureClause, string> aggregate =
                   new Func<string, PC.simpleLocaleSpecificCompoundPictureClause, string>
                   (

                    (state, lscpItem) =>
                        {
                            return String.Format("{0}{1}", state, outputFormatSimpleLocaleSpecificCompoundPictureClause(lscpItem, input));
                        }
                    );
                return ListModule.Fold<PC.simpleLocaleSpecificCompoundPictureClause, string>(new FoldFunc<PC.simpleLocaleSpecificCompoundPictureClause>(aggregate), String.Empty, item);
            }
            else
            {
                PC.pictureClause.AlternatePictureClause PCpt = (PC.pictureClause.AlternatePictureClause)pc;
                FSharpList<PC.simpleAlternatePictureClause> item = PCpt.item;
                // Tests one alternative by formatting it fully and discarding the text. Only
                // FormatException marks a mismatch, so other exceptions such as
                // InvalidCastException stop the search and propagate.
                Func<PC.simpleAlternatePictureClause, bool> testPattern =
                   new Func<PC.simpleAlternatePictureClause,bool>
                   (
                    (pattern) =>
                        {
                            try
                            {
                                string result = outputFormatSimpleAlternatePictureClause(pattern, input, pLocale, pLocaleMap);
                                return true;
                            }
                            catch (FormatException ex)
                            {
                                return false;
                            }                           
                        }
                    );
             
                PC.simpleAlternatePictureClause sac;
                try
                {
                    // Find returns the first alternative that formats without FormatException, so
                    // order matters: if alternatives A and B both accept the input, A wins. The
                    // chosen alternative is then formatted a second time to get its text.
                    sac = ListModule.Find<PC.simpleAlternatePictureClause>(new PredicateFunc<PC.simpleAlternatePictureClause>(testPattern), item);
                    return outputFormatSimpleAlternatePictureClause(sac, input, pLocale, pLocaleMap);
                }
                catch (Exception e)
                {
                    // List.find raises KeyNotFoundException when no alternative matches, and it is
                    // turned into FormatException so outputFormat can fall back to the raw input.
                    // A KeyNotFoundException thrown by the second formatting call is converted the
                    // same way.
                    if (e is System.Collections.Generic.KeyNotFoundException)
                    {
                        throw new FormatException();
                    }
                    throw;
                }
            } 
        }

        /// <summary>
        /// Public entry that does not fail on a mismatch. When the input fits no clause, the
        /// FormatException is caught and the input comes back as is; for example, an input that
        /// fits neither of two alternatives is returned unchanged. Other exceptions propagate.
        /// </summary>
        public static string outputFormat(PC.pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {             
            try
            {
                string result = outputFormatPictureClause(pc, input, pLocale, pLocaleMap);     
                return result;
            }
            catch (Exception e)
            {
                if (e is System.FormatException)
                {
                    return input;
                }
                throw;
            }
        }
        
        /// <summary>
        /// Repeats the dispatch of outputFormatPictureClause but only reports whether formatting
        /// would succeed, discarding every formatted string. It returns true when no
        /// FormatException occurs and false otherwise, including when no alternative fits. The two
        /// methods repeat the same steps separately, so a change to a branch in one does not reach
        /// the other.
        /// </summary>
        public static bool validateOut(PC.pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap)
        {
            try
            {
                if (pc.IsSimplePictureClause)
                {
                    PC.pictureClause.SimplePictureClause PCpt = (PC.pictureClause.SimplePictureClause)pc;
                    PC.simplePictureClause item = PCpt.item;
                    string result = outputFormatSimplePictureClause(item, input);
                    return true;
                }
                else if (pc.IsCompoundPictureClause)
                {
                    PC.pictureClause.CompoundPictureClause PCpt = (PC.pictureClause.CompoundPictureClause)pc;
                    FSharpList<PC.simpleCompoundPictureClause> item = PCpt.item;
                    Func<string, PC.simpleCompoundPictureClause, string> aggregate =
                       new Func<string, PC.simpleCompoundPictureClause, string>
                       (

                        (state, cpclItem) =>
                            {
                                return String.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, input));
                            }
                        );
                    string result = ListModule.Fold<PC.simpleCompoundPictureClause, string>(new FoldFunc<PC.simpleCompoundPictureClause>(aggregate), String.Empty, item);
                    return true;
                }
                else if (pc.IsPredefinedPictureClause)
                {
                    PC.pictureClause.PredefinedPictureClause PCpt = (PC.pictureClause.PredefinedPictureClause)pc;
                    PC.predefinedPictureClause item = PCpt.item;
                    string result = outputFormatPredefinedClause(item, input, pLocale, pLocaleMap);
                    return true;
                }
                else if (pc.IsLocaleSpecificCompoundPictureClause)
                {
                    PC.pictureClause.LocaleSpecificCompoundPictureClause PCpt = (PC.pictureClause.LocaleSpecificCompoundPictureClause)pc;
                    FSharpList<PC.simpleLocaleSpecificCompoundPictureClause> item = PCpt.item;
                    Func<string, PC.simpleLocaleSpecificCompoundPictureClause, string> aggregate =
                       new Func<string, PC.simpleLocaleSpecificCompoundPictureClause, string>
                       (

                        (state, lscpItem) =>
                            {
                                return String.Format("{0}{1}", state, outputFormatSimpleLocaleSpecificCompoundPictureClause(lscpItem, input));
                            }
                        );
                    string result = ListModule.Fold<PC.simpleLocaleSpecificCompoundPictureClause, string>(new FoldFunc<PC.simpleLocaleSpecificCompoundPictureClause>(aggregate), String.Empty, item);
                    return true;
                }
                else
                {
                    PC.pictureClause.AlternatePictureClause PCpt = (PC.pictureClause.AlternatePictureClause)pc;
                    FSharpList<PC.simpleAlternatePictureClause> item = PCpt.item;
                    Func<PC.simpleAlternatePictureClause, bool> testPattern =
                       new Func<PC.simpleAlternatePictureClause, bool>
                       (
                        (pattern) =>
                            {
                                try
                                {
                                    string result = outputFormatSimpleAlternatePictureClause(pattern, input, pLocale, pLocaleMap);
                                    return true;
                                }
                                catch (FormatException e)
                                {
                                    return false;
                                }
                            }
                        );

                    try
                    {
                        // Unlike the output path, the matching alternative is not formatted a
                        // second time: finding it is enough to return true.
                        ListModule.Find<PC.simpleAlternatePictureClause>(new PredicateFunc<PC.simpleAlternatePictureClause>(testPattern), item);
                        return true;
                    }
                    catch (Exception e)
                    {
                        if (e is System.Collections.Generic.KeyNotFoundException)
                        {
                            return false;
                        }
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches a FormatException from any branch, such as outputNull or outputZero
                // rejecting the input, and reports false; other exceptions are rethrown.
                if (e is FormatException)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// An F# function value that holds the zero-clause tokens and the input and defers
        /// formatting until it is invoked. outputZero returns it only after the input has been
        /// checked to be zero, and outputFormatSimplePictureClause invokes it with true.
        /// </summary>
        internal class ZeroNumberFormatter : FSharpFunc<bool, string>
        {
            public FSharpList<NumToken> zpc;
            public string input;

            internal ZeroNumberFormatter(FSharpList<NumToken> zpc, string input)
            {
                this.zpc = zpc;
                this.input = input;
            }

            /// <summary>
            /// The flag becomes the third argument of NumericFormatter.outputNumber, the same
            /// argument that numeric clauses set to false.
            /// </summary>
            public override string Invoke(bool isZeroClause)
            {
                return NumericFormatter.outputNumber(zpc, input, isZeroClause);
            }
        }

        /// <summary>
        /// Wraps a C# two-argument delegate as the F# closure that ListModule.Fold calls with the
        /// running state and each list item. Deriving from OptimizedClosures lets Fold call Invoke
        /// with both arguments at once.
        /// </summary>
        private sealed class FoldFunc<T> : OptimizedClosures.FSharpFunc<string, T, string>
        {
            private readonly Func<string, T, string> func;

            internal FoldFunc(Func<string, T, string> func)
            {
                this.func = func;
            }

            public override string Invoke(string state, T item)
            {
                return func(state, item);
            }
        }

        /// <summary>
        /// Wraps a Func&lt;T, bool&gt; as the F# function type that ListModule.Find takes as its
        /// predicate.
        /// </summary>
        private sealed class PredicateFunc<T> : FSharpFunc<T, bool>
        {
            private readonly Func<T, bool> func;

            internal PredicateFunc(Func<T, bool> func)
            {
                this.func = func;
            }

            public override bool Invoke(T item)
            {
                return func(item);
            }
        }
        
    }
    
}
