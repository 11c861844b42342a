/*
 * Formats an input string for display by walking a parsed picture-clause tree and passing each
 * leaf clause to the date, time, numeric or text formatter. outputFormat and validateOut are the
 * entry points, and both branch on the clause tag. Compound clauses are folded left to right into
 * one concatenated string by the folder closures. Predefined clauses are turned into a pattern
 * string through the locale map, reparsed and formatted recursively, and alternate clauses use the
 * first alternative that List.Find selects. FormatException is the shared failure signal:
 * outputFormat turns it into returning the input unchanged, and validateOut turns it into false.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using System;
using System.Collections.Generic;
using System.Numerics;
using System.Globalization;

using Mirilix.XFA.PictureClause.AST;

namespace Mirilix.XFA.PictureClause {
    public static partial class OutputFormatter {

        // outputNull : npc:(numToken list)->input:string->string
        // Outputs input as a string after passing it through the Null local clause npc.
        // Note that this evaluation takes place only when input is empty
        public static string outputNull(FSharpList<numToken> npc, string input) {
            // Only a string of length zero qualifies. A null input or an input of spaces takes the
            // FormatException branch, which makes outputFormat return the input unchanged.
            if (string.Equals(input, string.Empty))
            {
                // The input passed on here is always empty, so the result can depend only on the
                // tokens in npc.
                return NumericFormatter.outputNullFormat(npc, input);
            }
            else
            {
                // Throwing FormatException instead of returning text lets outputFormat fall back
                // to the raw input and lets validateOut report false.
                throw new System.FormatException();
            };
        }

        // outputZero : zpc:(numToken list)->input:string->(bool)->string
        // Outputs input as a string after passing it through the Zero local clause zpc.
        // Note that this evaluation takes place only when input is 0.0
        public static FSharpFunc<bool, string> outputZero(FSharpList<numToken> zpc, string input) {
            // The parse uses the en-US number format and allows whitespace, a sign, a decimal
            // point and an exponent but not thousands separators. For example, " -0.0e5 " parses,
            // while "1,000" fails and reaches the FormatException branch.
            var parseAttempt = new Tuple<bool, double>(Double.TryParse(input, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, LocaleInfo.EN_US_NUMFORMAT, out var pValue), pValue);
            bool parseSuccess = parseAttempt.Item1;
            double parseValue = parseAttempt.Item2;
            if (parseSuccess)
            {
                // IEEE comparison treats -0.0 as equal to 0.0, so a negative zero such as "-0" is
                // also accepted as zero.
                if (parseValue == 0.0)
                {
                    // Only the zero check runs now. The actual number formatting is deferred until
                    // the caller invokes the returned function with its flag, so any error from
                    // outputNumber surfaces at that later call.
                    return new ZeroClauseFunc(zpc, input);
                }
                else
                {
                    // A value that parses but is not zero, such as "5", is rejected. Through
                    // outputFormat this returns "5" unchanged.
                    throw new System.FormatException();
                }
            }
            else
            {
                throw new System.FormatException();
            }
        }

        /// <summary>
        /// A deferred call to NumericFormatter.outputNumber that holds the tokens and the input
        /// until the caller supplies the boolean third argument.
        /// </summary>
        [Serializable]
        internal class ZeroClauseFunc : FSharpFunc<bool, string> {
            /// <summary>
            /// The Zero clause tokens, passed to outputNumber unchanged.
            /// </summary>
            public FSharpList<numToken> Tokens;

            /// <summary>
            /// The original input text, formatted as is rather than as the parsed double.
            /// </summary>
            public string Input;

            internal ZeroClauseFunc(FSharpList<numToken> zpc, string input) {
                this.Tokens = zpc;
                this.Input = input;
            }

            /// <summary>
            /// outputFormatSimplePictureClause invokes this with true for a Zero clause, while a
            /// plain numeric clause calls outputNumber directly with false, so this flag is the
            /// only difference between the two paths.
            /// </summary>
            public override string Invoke(bool isZeroClause) {
                return NumericFormatter.outputNumber(this.Tokens, this.Input, isZeroClause);
            }
        }

        // outputFormatSimplePictureClause : spc:simplePictureClause->input:string->string
        // Outputs input as a string after passing it through the simplePictureClause spc.
        public static string outputFormatSimplePictureClause<a>(simplePictureClause spc, a timeZoneID, string input) {
            // Tags 0 to 5 select the six simplePictureClause cases. Any other tag throws a plain
            // Exception, which is not a FormatException, so outputFormat and validateOut rethrow
            // it instead of falling back.
            switch (spc.Tag) {
                case 0: {
                    var _spc = (simplePictureClause.DatePictureClause)spc;
                    return DateFormatter.outputDate(_spc.ᐁ, timeZoneID, input);
                    }
                case 1: {
                    var _spc = (simplePictureClause.TimePictureClause)spc;
                    return TimeFormatter.outputTime(_spc.ᐁ, timeZoneID, input);
                    }
                case 2: {
                    var _spc = (simplePictureClause.NumericPictureClause)spc;
                    // False marks this as an ordinary numeric clause, in contrast to the true
                    // passed on the Zero clause path below.
                    return NumericFormatter.outputNumber(_spc.ᐁ, input, false);
                    }
                case 3: {
                    var _spc = (simplePictureClause.TextPictureClause)spc;
                    return TextFormatter.outputText(_spc.ᐁ, input);
                    }
                case 4: {
                    var _spc = (simplePictureClause.NullPictureClause)spc;
                    // Null clauses succeed only for an empty input. Any other input raises
                    // FormatException from outputNull.
                    return outputNull(_spc.ᐁ, input);
                    }
                case 5: {
                    var _spc = (simplePictureClause.ZeroPictureClause)spc;
                    // outputZero checks the input first and throws unless it parses as zero. Only
                    // then is the deferred numeric formatting run, with the zero flag set.
                    return outputZero(_spc.ᐁ, input).Invoke(true);
                    }
                default: throw new Exception();
            }
        }

        // outputFormatSimpleCompoundPart : spc:simpleCompoundPictureClausePart->input:string->string
        // Outputs input as a string after passing it through the simpleCompoundPictureClausePart spc.
        public static string outputFormatSimpleCompoundPart<a>(simpleCompoundPictureClausePart spc, a timeZoneID, string input) {

            // Only two cases are tested. Anything that is not a time part is cast as a date part,
            // and an unexpected case would fail that cast with InvalidCastException, which no
            // FormatException handler catches.
            if (spc is simpleCompoundPictureClausePart.TimeCompoundPictureClause _spc1) {
                return TimeFormatter.outputTime(_spc1.ᐁ, timeZoneID, input);
            } else {
                var _spc = (simpleCompoundPictureClausePart.DateCompoundPictureClause)spc;
                return DateFormatter.outputDate(_spc.ᐁ, timeZoneID, input);
            };
        }

        // outputFormatSimpleCompoundPictureClause : scpc:simpleCompoundPictureClause->input:string->string
        // Outputs input as a string after passing it through the simpleCompoundPictureClause scpc.
        public static string outputFormatSimpleCompoundPictureClause<a>(simpleCompoundPictureClause scpc, a timeZoneID, string input) {
            simpleCompoundPictureClause factoredPat_0 = scpc;
            // Comment and literal parts return their stored text and ignore the input. A literal
            // between two parts of a compound clause therefore always appears verbatim in the
            // folded output.
            if (factoredPat_0 is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) {
                return ((simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)scpc).ᐁ;
            }
            if (factoredPat_0 is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) {
                var _scpc = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)scpc;
                return _scpc.ᐁ;
            }
            {
                // The remaining case wraps a date or time part, and only this case reads the
                // input.
                var _scpc1 = (simpleCompoundPictureClause.SimpleCompoundPictureClause)scpc;
                return outputFormatSimpleCompoundPart(_scpc1.ᐁ, timeZoneID, input);
            };
        }

        // outputFormatLocaleSpecificPictureClause : pc:localeSpecificPictureClause->input:string->string
        // Outputs input as a string after passing it through the localeSpecificPictureClause pc.
        public static string outputFormatLocaleSpecificPictureClause<a>(localeSpecificPictureClause pc, a timeZoneID, string input) {
            if (pc is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause _pc)
            {
                throw new NotImplementedException();
            }
            else
            {
                // The simple clause held in ᐂ is formatted with the same time zone and input.
                var _pc1 = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)pc;
                return outputFormatSimplePictureClause(_pc1.ᐂ, timeZoneID, input);
            };
        }

        // outputFormatSimpleLocaleSpecificCompoundPictureClause : pc:simpleLocaleSpecificCompoundPictureClause->input:string->string
        // Outputs input as a string after passing it through the simpleLocaleSpecificCompoundPictureClause pc.
        public static string outputFormatSimpleLocaleSpecificCompoundPictureClause<a>(simpleLocaleSpecificCompoundPictureClause pc, a timeZoneID, string input) {
            simpleLocaleSpecificCompoundPictureClause factoredPat_0 = pc;
            // As with plain compound parts, comment and literal entries emit their stored text
            // without looking at the input.
            if (factoredPat_0 is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
            {
                return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)pc).commentText;
            }
            if (factoredPat_0 is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
            {
                var _pc = (simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)pc;
                return _pc.ᐁ;
            }
            {
                // The only entry that reads the input, which it formats through its
                // localeSpecificClause field.
                var _pc1 = (simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)pc;
                return outputFormatLocaleSpecificPictureClause(_pc1.localeSpecificClause, timeZoneID, input);
            };
        }

        // outputFormatSimpleAlternatePictureClause : pc:simpleAlternatePictureClause->input:string->string
        // Outputs input as a string after passing it through the alternatePictureClause pc.
        public static string outputFormatSimpleAlternatePictureClause<a>(simpleAlternatePictureClause pc, a timeZoneID, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
            // Tags 0 to 3 select the four alternative shapes. Only the predefined shape needs
            // pLocale and pLocaleMap, because it resolves a pattern through the locale table.
            switch (pc.Tag) {
                case 0: {
                    var _pc = (simpleAlternatePictureClause.SimpleAlternatePictureClause)pc;
                    return outputFormatSimplePictureClause(_pc.simpleItem, timeZoneID, input);
                    }
                case 1: {
                    var _pc = (simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)pc;
                    var factoredPat_0 = _pc.compoundItems;
                    // The fold starts from an empty string and appends each part's output in list
                    // order, so an empty list of parts yields an empty string.
                    return Microsoft.FSharp.Collections.ListModule.Fold(new AlternateCompoundFolder<a>(timeZoneID, input), string.Empty, factoredPat_0);
                    }
                case 2: {
                    var _pc = (simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)pc;
                    return outputFormatPredefinedClause(_pc.predefinedItem, timeZoneID, input, pLocale, pLocaleMap);
                    }
                case 3: {
                    var _pc = (simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)pc;
                    return outputFormatLocaleSpecificPictureClause(_pc.localeItem, timeZoneID, input);
                    }
                default: throw new Exception();
            }
        }

        /// <summary>
        /// Returns the pattern stored under the key pattern for locale pLocale, or the default
        /// table's entry when that locale is missing or lacks the key. For example, an unknown
        /// locale always gets LocaleInfo.DEFAULT_LOCALE_INFO[pattern].
        /// </summary>
        public static string translationHelper(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string pattern) {
            // If the locale is missing, the out value is null. That is harmless because the false
            // flag short-circuits the ContainsKey call. A null pLocale makes TryGetValue throw
            // ArgumentNullException.
            var localeLookup = new Tuple<bool, Dictionary<string, string>>(pLocaleMap.TryGetValue(pLocale, out var pValue), pValue);
            if (localeLookup.Item1 && localeLookup.Item2.ContainsKey(pattern)) {
                return localeLookup.Item2[pattern];
            } else {
                // A key missing from the default table makes the indexer throw
                // KeyNotFoundException. That exception is not a FormatException, so outputFormat
                // passes it on unless an enclosing alternate clause converts it.
                return LocaleInfo.DEFAULT_LOCALE_INFO[pattern];
            }
        }

        // outputFormatPredefinedClause : pdc:predefinedPictureClause -> input:string -> string
        // Outputs input as a string after passing it through the predefinedPictureClause pdc
        public static string outputFormatPredefinedClause<a>(predefinedPictureClause pdc, a idTimeZone, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
            // Receives the pattern text selected by the tag, which is then parsed and formatted
            // like any other picture clause.
            string predefinedPattern;
            // Tags 0 to 9 and 15 to 18 each look up a single pattern key. Tags 10 to 14 join five
            // pieces: a fixed prefix, a first looked-up pattern, a fixed middle piece, a second
            // looked-up pattern and a fixed suffix.
            switch (pdc.Tag) {
                case 0: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒼᒱᒸᒻᒽ"));
                    break;
                }
                case 1: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ"));
                    break;
                }
                case 2: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒵᒸᒷᒰ"));
                    break;
                }
                case 3: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒯᒾᒵᒵ"));
                    break;
                }
                case 4: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ"));
                    break;
                }
                case 5: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒼᒱᒸᒻᒽ"));
                    break;
                }
                case 6: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ"));
                    break;
                }
                case 7: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒵᒸᒷᒰ"));
                    break;
                }
                case 8: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒯᒾᒵᒵ"));
                    break;
                }
                case 9: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ"));
                    break;
                }
                case 10: {
                    // Both lookups go through the same locale and fallback rules. A
                    // KeyNotFoundException from either one escapes this method before any parsing
                    // happens.
                    predefinedPattern = StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒼᒱᒸᒻᒽ")) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒼᒱᒸᒻᒽ")) + StringDecoder.Decode("ᓦ");
                    break;
                }
                case 11: {
                    predefinedPattern = StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")) + StringDecoder.Decode("ᓦ");
                    break;
                }
                case 12: {
                    predefinedPattern = StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒵᒸᒷᒰ")) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒵᒸᒷᒰ")) + StringDecoder.Decode("ᓦ");
                    break;
                }
                case 13: {
                    predefinedPattern = StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒯᒾᒵᒵ")) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒯᒾᒵᒵ")) + StringDecoder.Decode("ᓦ");
                    break;
                }
                case 14: {
                    predefinedPattern = StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")) + StringDecoder.Decode("ᓦ");
                    break;
                }
                case 15: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒲᒷᒽᒮᒰᒮᒻ"));
                    break;
                }
                case 16: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒷᒾᒶᒮᒻᒲᒬ"));
                    break;
                }
                case 17: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒬᒾᒻᒻᒮᒷᒬᓂ"));
                    break;
                }
                case 18: {
                    predefinedPattern = translationHelper(pLocale, pLocaleMap, StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒹᒮᒻᒬᒮᒷᒽ"));
                    break;
                }
                // Any tag above 18 throws a plain Exception, which the FormatException handlers do
                // not swallow.
                default: throw new Exception();
            }
            // The pattern is parsed again on every call, and nothing is cached here. The parsed
            // clause is formatted recursively with the same locale and map, so a resolved pattern
            // may itself contain predefined or alternate clauses.
            var result = outputFormatPictureClause(Parser.test<pictureClause>(Parser.pictureClause, predefinedPattern), idTimeZone, input, pLocale, pLocaleMap);
            return result;
        }

        // outputFormatPictureClause : pc:pictureClause->input:string->string
        // Outputs input as a string after passing it through the full picture clause pc.
        public static string outputFormatPictureClause<a>(pictureClause pc, a timeZoneID, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
            // Tags are 0 for simple, 1 for predefined, 2 for compound, 3 for locale-specific
            // compound and 4 for alternate. The cases are listed out of numeric order, but the
            // switch matches each by its value.
            switch (pc.Tag) {
                case 0: {
                    var _pc = (pictureClause.SimplePictureClause)pc;
                    return outputFormatSimplePictureClause(_pc.ᐁ, timeZoneID, input);
                    }
                case 2: {
                    var _pc = (pictureClause.CompoundPictureClause)pc;
                    var factoredPat_0 = _pc.ᐁ;
                    // For example, parts [date, literal, time] produce the date text, then the
                    // literal, then the time text. A FormatException from any part aborts the
                    // whole fold.
                    return Microsoft.FSharp.Collections.ListModule.Fold(new PictureClauseCompoundFolder<a>(timeZoneID, input), string.Empty, factoredPat_0);
                    }
                case 1: {
                    var _pc = (pictureClause.PredefinedPictureClause)pc;
                    return outputFormatPredefinedClause(_pc.ᐁ, timeZoneID, input, pLocale, pLocaleMap);
                    }
                case 3: {
                    var _pc = (pictureClause.LocaleSpecificCompoundPictureClause)pc;
                    var factoredPat_0 = _pc.ᐁ;
                    // Each entry is formatted by
                    // outputFormatSimpleLocaleSpecificCompoundPictureClause and appended in list
                    // order, starting from an empty string.
                    return Microsoft.FSharp.Collections.ListModule.Fold(new LocaleCompoundFolder<a>(timeZoneID, input), string.Empty, factoredPat_0);
                    }
                case 4: {
                    var _pc = (pictureClause.AlternatePictureClause)pc;
                    var factoredPat_0 = _pc.ᐁ;
                    // List.Find returns the first alternative its predicate accepts. That
                    // alternative is then formatted again in full, with the locale arguments, to
                    // produce the result.
                    try {
                        return outputFormatSimpleAlternatePictureClause(
                            Microsoft.FSharp.Collections.ListModule.Find(ᐁ<a>(timeZoneID, pLocale, pLocaleMap, input), factoredPat_0),
                            timeZoneID,
                            input,
                            pLocale,
                            pLocaleMap
                        );
                    } catch (Exception ex) {
                        // This converts any KeyNotFoundException raised in the try block into
                        // FormatException. That covers List.Find finding no matching alternative
                        // and a missing dictionary key while formatting the chosen one, so
                        // outputFormat then returns the input.
                        if (ex is KeyNotFoundException) {
                            throw new FormatException();
                        } else {
                            throw;
                        }
                    }

                    }
                // An unknown tag raises a plain Exception that both entry points rethrow.
                default: throw new Exception();
            }
        }

        // outputFormat : pc:pictureClause->input:string->string
        // Outputs input as a string after passing it through the full picture clause pc.
        public static string outputFormat<a>(pictureClause pc, a timeZoneID, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
            // Failure to format is not reported to the caller as an error. Tracing a Zero clause
            // with input "5": outputZero parses 5.0, which is not zero, and throws
            // FormatException, so "5" is returned as is.
            try {
                return outputFormatPictureClause(pc, timeZoneID, input, pLocale, pLocaleMap);
            }
            catch (Exception e) {
                // Only FormatException falls back to the input. Other exceptions propagate to the
                // caller, such as the plain Exception for unknown tags, an InvalidCastException or
                // a KeyNotFoundException outside an alternate clause.
                if (e is System.FormatException) {
                    return input;
                } else {
                    throw;
                }
            };
        }

        // validateOut : pc:pictureClause->input:string->bool
        // Checks to see if input can pass through pictureClause pc
        public static bool validateOut<b>(pictureClause pc, b timeZoneID, string input, string pLocale, Dictionary<string,Dictionary<string,string>> pLocaleMap)
        {
            // Runs the same formatting work as outputFormat and discards the text. True means no
            // FormatException occurred, so validating costs as much as formatting.
            try
            {
                // Uses the same tag mapping as outputFormatPictureClause: 0 simple, 1 predefined,
                // 2 compound, 3 locale-specific compound, 4 alternate.
                switch (pc.Tag) {
                    case 0: {
                        var _pc = (pictureClause.SimplePictureClause)pc;
                        var _spc = _pc.ᐁ;
                        var foo = outputFormatSimplePictureClause(_spc, timeZoneID, input);
                        return true;
                        }
                    case 2: {
                        var _pc = (pictureClause.CompoundPictureClause)pc;
                        var _cpc = _pc.ᐁ;
                        // Every compound part is formatted in order, and a FormatException from
                        // any part reaches the outer catch and yields false.
                        var foo = Microsoft.FSharp.Collections.ListModule.Fold(new ValidateCompoundFolder<b>(timeZoneID, input), string.Empty, _cpc);
                        return true;
                        }
                    case 1: {
                        var _pc = (pictureClause.PredefinedPictureClause)pc;
                        var _pdc = _pc.ᐁ;
                        var foo = outputFormatPredefinedClause(_pdc, timeZoneID, input, pLocale, pLocaleMap);
                        return true;
                        }
                    case 3: {
                        var _pc = (pictureClause.LocaleSpecificCompoundPictureClause)pc;
                        var _lsc = _pc.ᐁ;
                        var foo = Microsoft.FSharp.Collections.ListModule.Fold(new ValidateLocaleCompoundFolder<b>(timeZoneID, input), string.Empty, _lsc);
                        return true;
                        }
                    case 4: {
                        var _pc = (pictureClause.AlternatePictureClause)pc;
                        var _apc = _pc.ᐁ;
                        try
                        {
                            // Only whether List.Find locates an alternative matters here. Unlike
                            // outputFormatPictureClause, the found alternative is not formatted a
                            // second time.
                            var foo = Microsoft.FSharp.Collections.ListModule.Find(ᐁ<b>(timeZoneID, input), _apc);
                            return true;
                        } catch (Exception ex)
                        {
                            // List.Find raises KeyNotFoundException when no element satisfies the
                            // predicate, which here means no alternative fits the input.
                            if (ex is KeyNotFoundException) {
                                return false;
                            } else {
                                throw;
                            }
                        }

                        }
                    default: throw new Exception();
                }
            }
            catch (Exception e) {
                // A FormatException from any branch means the input does not fit the clause. Every
                // other exception is rethrown unchanged.
                if (e is System.FormatException) {
                    return false;
                } else {
                    throw;
                }
            };
        }

        [Serializable]
        internal class ZeroClauseForwarderA : FSharpFunc<bool, string> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, string> Inner;

            internal ZeroClauseForwarderA(FSharpFunc<bool, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(bool value)
            {
                return this.Inner.Invoke(value);
            }
        }

        [Serializable]
        internal class ZeroClauseForwarderB : FSharpFunc<bool, string> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, string> Inner;

            internal ZeroClauseForwarderB(FSharpFunc<bool, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(bool value)
            {
                return this.Inner.Invoke(value);
            }
        }

        [Serializable]
        internal class AlwaysTruePredicate : FSharpFunc<simpleAlternatePictureClause, bool> {
            internal AlwaysTruePredicate()
            {
            }
            public override bool Invoke(simpleAlternatePictureClause pattern)
            {
                return true;
            }
        }

        /// <summary>
        /// A fold step for the parts of an alternate compound clause. It holds the time zone and
        /// input fixed, and each call appends one part's output to the accumulated string.
        /// </summary>
        [Serializable]
        internal class AlternateCompoundFolder<T0> : OptimizedClosures.FSharpFunc<string, simpleCompoundPictureClause, string> {

            public T0 TimeZoneId;

            public string Input;

            internal AlternateCompoundFolder(T0 timeZoneID, string input)
            {
                this.TimeZoneId = timeZoneID;
                this.Input = input;
            }

            /// <summary>
            /// string.Format with "{0}{1}" is plain concatenation. A null argument is rendered as
            /// an empty string rather than throwing.
            /// </summary>
            public override string Invoke(string state, simpleCompoundPictureClause cpclItem)
            {
                return string.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, this.TimeZoneId, this.Input));
            }
        }

        /// <summary>
        /// A fold step for top-level compound clauses. It behaves like AlternateCompoundFolder and
        /// is used by outputFormatPictureClause for tag 2.
        /// </summary>
        [Serializable]
        internal class PictureClauseCompoundFolder<T0> : OptimizedClosures.FSharpFunc<string, simpleCompoundPictureClause, string> {

            public T0 TimeZoneId;

            public string Input;

            internal PictureClauseCompoundFolder(T0 timeZoneID, string input)
            {
                this.TimeZoneId = timeZoneID;
                this.Input = input;
            }

            public override string Invoke(string state, simpleCompoundPictureClause cpclItem)
            {
                return string.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, this.TimeZoneId, this.Input));
            }
        }

        /// <summary>
        /// A fold step for locale-specific compound clauses. Each call appends one entry's output
        /// to the state, and it is used by outputFormatPictureClause for tag 3.
        /// </summary>
        [Serializable]
        internal class LocaleCompoundFolder<T0> : OptimizedClosures.FSharpFunc<string, simpleLocaleSpecificCompoundPictureClause, string> {

            public T0 TimeZoneId;

            public string Input;

            internal LocaleCompoundFolder(T0 timeZoneID, string input)
            {
                this.TimeZoneId = timeZoneID;
                this.Input = input;
            }

            public override string Invoke(string state, simpleLocaleSpecificCompoundPictureClause item)
            {
                return string.Format("{0}{1}", state, outputFormatSimpleLocaleSpecificCompoundPictureClause(item, this.TimeZoneId, this.Input));
            }
        }

        /// <summary>
        /// A List.Find predicate that tests whether an alternative can format Data. It actually
        /// formats the alternative, so its cost and exceptions are those of full formatting.
        /// </summary>
        [Serializable]
        internal class AlternateMatchPredicate<T0> : FSharpFunc<simpleAlternatePictureClause, bool> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public T0 TimeZoneId;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string PLocale;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Dictionary<string,Dictionary<string,string>> PLocaleMap;

            /// <summary>
            /// The input string each alternative is tried against.
            /// </summary>
            public string Data;

            internal AlternateMatchPredicate(T0 timeZoneID, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string data)
            {
                this.TimeZoneId = timeZoneID;
                this.PLocale = pLocale;
                this.PLocaleMap = pLocaleMap;
                this.Data = data;
            }

            /// <summary>
            /// The formatted text is discarded, and only success or failure is reported.
            /// </summary>
            public override bool Invoke(simpleAlternatePictureClause pattern) {
                try
                {
                    var foo = outputFormatSimpleAlternatePictureClause(pattern, this.TimeZoneId, this.Data, this.PLocale, this.PLocaleMap);
                    return true;
                }
                catch (Exception ex)
                {
                    // A FormatException means this alternative does not fit, so List.Find moves to
                    // the next one. Any other exception stops the search and propagates.
                    if (ex is System.FormatException) {
                        return false;
                    } else {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The fold step validateOut uses for compound clauses. It concatenates part outputs
        /// exactly like PictureClauseCompoundFolder, and only its exceptions matter to the caller.
        /// </summary>
        [Serializable]
        internal class ValidateCompoundFolder<T0> : OptimizedClosures.FSharpFunc<string, simpleCompoundPictureClause, string> {

            public T0 TimeZoneId;

            public string Input;

            internal ValidateCompoundFolder(T0 timeZoneID, string input)
            {
                this.TimeZoneId = timeZoneID;
                this.Input = input;
            }

            public override string Invoke(string state, simpleCompoundPictureClause cpclItem)
            {
                return string.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, this.TimeZoneId, this.Input));
            }
        }

        /// <summary>
        /// The fold step validateOut uses for locale-specific compound clauses. It formats each
        /// entry so that a FormatException can surface and be turned into false.
        /// </summary>
        [Serializable]
        internal class ValidateLocaleCompoundFolder<T0> : OptimizedClosures.FSharpFunc<string, simpleLocaleSpecificCompoundPictureClause, string> {

            public T0 TimeZoneId;

            public string Input;

            internal ValidateLocaleCompoundFolder(T0 timeZoneID, string input)
            {
                this.TimeZoneId = timeZoneID;
                this.Input = input;
            }

            public override string Invoke(string state, simpleLocaleSpecificCompoundPictureClause item)
            {
                return string.Format("{0}{1}", state, outputFormatSimpleLocaleSpecificCompoundPictureClause(item, this.TimeZoneId, this.Input));
            }
        }
    }
}
