/*
 * Turns a parsed picture clause and an input string into output text by dispatching on the
 * clause's case to the date, time, numeric, text, null and zero formatters. outputFormat is the
 * outer entry: it calls outputFormatPictureClause and, if a FormatException escapes, returns the
 * input unchanged. Compound clauses are folded left to right into one concatenated string.
 * Predefined clauses are turned into a pattern string through the locale map, then reparsed and
 * formatted. Alternate clauses are tried in list order until one formats without FormatException,
 * and validateOut runs the same dispatch but reports success as a boolean.
 */
using static Mirilix.Core.XFA.PictureClause.AST;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace Mirilix.Core.XFA.PictureClause
{
  
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class OutputFormatter
  {
      /// <summary>
      /// Formats a null picture clause. Only the empty string is accepted as input. Any other input
      /// throws FormatException, so a caller trying alternatives moves on to the next one.
      /// </summary>
      [CompilationArgumentCounts(new int[]{ 1, 1})]
      public static string outputNull(FSharpList<numToken> npc, string input) {
          
        return string.Equals(input, string.Empty) ? NumericFormatter.outputNullFormat<string>(npc, input) : throw new FormatException();
      }
      
    /// <summary>
    /// Accepts the input only if it parses, with EN_US_NUMFORMAT, to a number equal to zero: "0",
    /// "0.0" and "-0" pass, while "5" or "abc" throw FormatException. Instead of formatting at
    /// once, it returns a ZeroClauseFormatter closure over the tokens and input, which the caller
    /// must invoke to get the text.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1})]
    public static FSharpFunc<bool, string> outputZero(FSharpList<numToken> zpc, string input) {
          
        return double.TryParse(input, NumberStyles.Float, LocaleInfo.EN_US_NUMFORMAT, out var n) ? (n == 0 ? new ZeroClauseFormatter(zpc, input) : throw new FormatException()) : throw new FormatException();
    }
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static string outputFormatSimplePictureClause(simplePictureClause spc, string input)
    {
        // Selects the formatter by union tag. The default label shares case 0, so any tag not
        // listed is formatted as a date clause.
        switch (spc.Tag)
        {
            case 0:
            default:
            {
                var date = (simplePictureClause.DatePictureClause)(object)spc;
                return DateFormatter.outputDate(date.item, input);
            }
            case 1:
            {
                var time = (simplePictureClause.TimePictureClause)(object)spc;
                return TimeFormatter.outputTime(time.item, input);
            }
            case 2:
            {
                var numeric = (simplePictureClause.NumericPictureClause)(object)spc;
                // false is passed for the isZeroClause flag. Only the zero-clause path passes
                // true.
                return NumericFormatter.outputNumber(numeric.item, input, false);
            }
            case 3:
            {
                var text = (simplePictureClause.TextPictureClause)(object)spc;
                return TextFormatter.outputText(text.item, input);
            }
            case 4:
            {
                var nullClause = (simplePictureClause.NullPictureClause)(object)spc;
                return outputNull(nullClause.item, input);
            }
            case 5:
            {
                var zeroClause = (simplePictureClause.ZeroPictureClause)(object)spc;
                // The zero check has already passed when outputZero returns. Invoke(true) then
                // formats the input with the zero clause's numeric tokens, flagged as a zero
                // clause.
                return outputZero(zeroClause.item, input).Invoke(true);
            }
        }
    }

    /// <summary>
    /// Any part that is not the time case is treated as the date case.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1})]
    public static string outputFormatSimpleCompoundPart(simpleCompoundPictureClausePart spc, string input) {
      if(spc is simpleCompoundPictureClausePart.TimeCompoundPictureClause time)
        return TimeFormatter.outputTime(time.item, input);
      var date = (simpleCompoundPictureClausePart.DateCompoundPictureClause)(object)spc;
      return DateFormatter.outputDate(date.item, input);
    }
    
    /// <summary>
    /// Formats one element of a compound clause. Comment and literal elements return their stored
    /// text as is and never look at the input. Only a date or time element formats the input.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1})]
    public static string outputFormatSimpleCompoundPictureClause(simpleCompoundPictureClause scpc, string input) {
      simpleCompoundPictureClause clause = scpc;
      if(clause is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)
        return ((simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)(object)scpc).item;
      if(clause is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
        return ((simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)(object)scpc).item;
        simpleCompoundPictureClause.SimpleCompoundPictureClause part = (simpleCompoundPictureClause.SimpleCompoundPictureClause) (object) scpc;
        return outputFormatSimpleCompoundPart(part.item, input);
    }

    /// <summary>
    /// The locale-specific simple case formats its item2 clause with the same simple-clause
    /// dispatch. item1 is not read here.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1})]
    public static string outputFormatLocaleSpecificPictureClause(localeSpecificPictureClause pc, string input) {
        if (pc is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)
            throw new NotImplementedException();
        var simple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)pc;
        return outputFormatSimplePictureClause(simple.item2, input);
    }
    
    /// <summary>
    /// Mirrors outputFormatSimpleCompoundPictureClause for locale-specific compounds. Comment and
    /// literal elements yield their own text, and any other element is formatted through the
    /// locale-specific clause dispatch.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1})]
    public static string outputFormatSimpleLocaleSpecificCompoundPictureClause(simpleLocaleSpecificCompoundPictureClause pc, string input) {
      simpleLocaleSpecificCompoundPictureClause clause = pc;
      if(clause is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
        return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)(object)pc).item;
      if(clause is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
        return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)pc).item;
        return outputFormatLocaleSpecificPictureClause(((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)pc).item, input);       
    }
    
    /// <summary>
    /// Formats one alternative. The simple, compound and locale-specific cases ignore pLocale and
    /// pLocaleMap. Only the predefined case needs them to look up its pattern.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1})]
    public static string outputFormatSimpleAlternatePictureClause(simpleAlternatePictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
     simpleAlternatePictureClause clause = pc;
     if (clause.IsSimpleAlternatePictureClause)
     {
         return outputFormatSimplePictureClause(
         ((simpleAlternatePictureClause.SimpleAlternatePictureClause)(object)pc).item, input);
     }
     else if (clause.IsSimpleAlternateCompoundPictureClause)
     {
        FSharpList<simpleCompoundPictureClause> cpcl = ((simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)(object)pc).item;
        // Folds the compound parts starting from an empty string, appending each part's output in
        // list order. An empty list therefore yields an empty string.
        return ListModule.Fold(new CompoundFolder(input), string.Empty, cpcl);
     }
     else if(clause.IsSimpleAlternatePredefinedPictureClause)
       return outputFormatPredefinedClause(((simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) (object) pc).item, input, pLocale, pLocaleMap);
     else
       //Last case can ONLY be SimpleAlternateLocaleSpecificPictureClause
       return outputFormatLocaleSpecificPictureClause(((simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)(object)pc).item, input);        
    }
    
    /// <summary>
    /// Looks up the pattern for a key in the requested locale. It returns that locale's entry only
    /// when the locale exists and also holds the key. Otherwise it falls back to
    /// DEFAULT_LOCALE_INFO, so a locale that defines only some keys still resolves the rest.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1})]
    public static string translationHelper(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string pattern) {
      Dictionary<string, string> localePatterns = null;       
      if(pLocaleMap.TryGetValue(pLocale, out localePatterns) && localePatterns.ContainsKey(pattern)) {
        return localePatterns[pattern];
      }
      return LocaleInfo.DEFAULT_LOCALE_INFO[pattern];
    }

    /// <summary>
    /// Maps each predefined clause tag to a pattern key, resolves the key through
    /// translationHelper, then parses the resulting pattern and formats the input with it.
    /// Formatting goes back through outputFormatPictureClause, so the reparsed pattern can be of
    /// any clause kind.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1})]
    public static string outputFormatPredefinedClause(predefinedPictureClause pdc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
        string pattern = "";
        switch (pdc.Tag)
        {
            // As in the simple-clause switch, unknown tags fall into the first case and use
            // DATE_SHORT.
            case 0:
            default:
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_SHORT");
                break;
            case 1:
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_MED");
                break;
            case 2:
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_LONG");
                break;
            case 3:
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_FULL");
                break;
            case 4:
                pattern = translationHelper(pLocale, pLocaleMap, "DATE_MED");
                break;
            case 5:
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_SHORT");
                break;
            case 6:
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_MED");
                break;
            case 7:
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_LONG");
                break;
            case 8:
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_FULL");
                break;
            case 9:
                pattern = translationHelper(pLocale, pLocaleMap, "TIME_MED");
                break;
            case 10:
                // Builds a compound date-time pattern from the locale's date and time entries. If
                // DATE_SHORT resolves to P and TIME_SHORT to Q, the doubled braces produce the
                // text date{P} time{Q}, which is then parsed like any picture clause.
                pattern = $"date{{{translationHelper(pLocale, pLocaleMap, "DATE_SHORT")}}} time{{{translationHelper(pLocale, pLocaleMap, "TIME_SHORT")}}}";
                break;
            case 11:
                pattern = $"date{{{translationHelper(pLocale, pLocaleMap, "DATE_MED")}}} time{{{translationHelper(pLocale, pLocaleMap, "TIME_MED")}}}";
                break;
            case 12:
                pattern = $"date{{{translationHelper(pLocale, pLocaleMap, "DATE_LONG")}}} time{{{translationHelper(pLocale, pLocaleMap, "TIME_LONG")}}}";
                break;
            case 13:
                pattern = $"date{{{translationHelper(pLocale, pLocaleMap, "DATE_FULL")}}} time{{{translationHelper(pLocale, pLocaleMap, "TIME_FULL")}}}";
                break;
            case 14:
                pattern = $"date{{{translationHelper(pLocale, pLocaleMap, "DATE_MED")}}} time{{{translationHelper(pLocale, pLocaleMap, "TIME_MED")}}}";
                break;
            case 15:
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_INTEGER");
                break;
            case 16:
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_NUMERIC");
                break;
            case 17:
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_CURRENCY");
                break;
            case 18:
                pattern = translationHelper(pLocale, pLocaleMap, "NUM_PAT_PERCENT");
                break;
        }
        string selected = pattern;
        // Parser.test parses the pattern string with the pictureClause parser. The resulting
        // clause is formatted with the same locale so that nested lookups use the same map.
        return outputFormatPictureClause(Parser.test<pictureClause>(Parser.pictureClause, selected), input, pLocale, pLocaleMap);
    }

    /// <summary>
    /// Builds the predicate used with ListModule.Find to pick the first alternative that formats
    /// data without a FormatException.
    /// </summary>
    internal static FSharpFunc<simpleAlternatePictureClause, bool> alternateMatches(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string data) {
        return new AlternateMatcher(pLocale, pLocaleMap, data);
    }

    /// <summary>
    /// Central dispatch on the top-level clause kind. The last branch handles the alternate case,
    /// in which the first alternative that succeeds is formatted.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1})]
    public static string outputFormatPictureClause(pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
      pictureClause clause = pc;
      if(clause.IsSimplePictureClause)
        return outputFormatSimplePictureClause(((pictureClause.SimplePictureClause)(object)pc).item, input);
      else if(clause.IsCompoundPictureClause) {
        FSharpList<simpleCompoundPictureClause> cpcl = ((pictureClause.CompoundPictureClause)(object)pc).item;
        return ListModule.Fold(new CompoundFolder(input), string.Empty, cpcl);        
      }
      else if(clause.IsPredefinedPictureClause)
        return outputFormatPredefinedClause(((pictureClause.PredefinedPictureClause)(object)pc).item, input, pLocale, pLocaleMap);
      else if(clause.IsLocaleSpecificCompoundPictureClause) {
        FSharpList<simpleLocaleSpecificCompoundPictureClause> slscpcl = ((pictureClause.LocaleSpecificCompoundPictureClause)(object)pc).item;
        // Locale-specific compounds are concatenated in the same way as plain compounds, starting
        // from an empty string.
        return ListModule.Fold(new LocaleCompoundFolder(input), string.Empty, slscpcl);        
      }
      else {        
        FSharpList<simpleAlternatePictureClause> asc = ((pictureClause.AlternatePictureClause)(object)pc).item;
        try {
          // Find calls AlternateMatcher on each alternative in order and stops at the first
          // success. That alternative is then formatted a second time here to produce the returned
          // text.
          return outputFormatSimpleAlternatePictureClause(ListModule.Find(alternateMatches(pLocale, pLocaleMap, input), asc), input, pLocale, pLocaleMap);
        }
        catch(Exception ex) {
          // A thrown object that is not an Exception reaches the catch wrapped in
          // RuntimeWrappedException. Unwrapping it lets the type test see the original object.
          object unwrapped = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException) ex).WrappedException : ex;
          Exception error = (Exception) unwrapped;
          // ListModule.Find throws KeyNotFoundException when no alternative matches. Turning it
          // into FormatException gives the same failure signal as a single clause that does not
          // fit, which outputFormat then handles.
          KeyNotFoundException notFound = error as KeyNotFoundException;
          if(notFound != null) {
            FormatException formatError = new FormatException();
            throw formatError;
          }
          else
            throw;         
        }
      }
    }

    /// <summary>
    /// Public entry point. Input that no clause can format is returned unchanged rather than
    /// raising an error. Exceptions other than FormatException still propagate.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1})]
    public static string outputFormat(pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
      try {
          return outputFormatPictureClause(pc, input, pLocale, pLocaleMap);
      }
      catch(Exception ex) {
    object unwrapped = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException) ex).WrappedException : ex;
          Exception error = (Exception) unwrapped;
          if(error is FormatException)
          {
              return input;
          }
          throw;
      }
    }
    
    /// <summary>
    /// Builds the same AlternateMatcher predicate for validation. Its return value only tells
    /// whether some alternative accepts the data.
    /// </summary>
    internal static FSharpFunc<simpleAlternatePictureClause, bool> alternateValidates(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string data) {
        return new AlternateMatcher(pLocale, pLocaleMap, data);
    }

    /// <summary>
    /// Answers whether the input can be formatted with the clause by running the matching formatter
    /// and discarding its text. It returns true when no FormatException occurs and false when one
    /// does. Other exceptions propagate.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1})]
    public static bool validateOut(pictureClause pc, string input, string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap) {
      try {
        pictureClause clause = pc;
        bool result;
        if(clause.IsSimplePictureClause) {
          pictureClause.SimplePictureClause simple = (pictureClause.SimplePictureClause) (object) pc;
          simplePictureClause simpleItem = simple.item;
          // The formatted text is not used. The call is made only so that a FormatException can
          // reach the outer catch.
          string formatted = outputFormatSimplePictureClause(simpleItem, input);
          result = true;
        }
        else if(clause.IsCompoundPictureClause) {
          pictureClause.CompoundPictureClause compound = (pictureClause.CompoundPictureClause) (object) pc;
          FSharpList<simpleCompoundPictureClause> cpcl = compound.item;
          string formatted = ListModule.Fold(new CompoundFolder(input), string.Empty, cpcl);
          result = true;
        }
        else if(clause.IsPredefinedPictureClause) {
          pictureClause.PredefinedPictureClause predefined = (pictureClause.PredefinedPictureClause) (object) pc;
          predefinedPictureClause predefinedItem = predefined.item;
          string formatted = outputFormatPredefinedClause(predefinedItem, input, pLocale, pLocaleMap);
          result = true;
        }
        else if(clause.IsLocaleSpecificCompoundPictureClause) {
          pictureClause.LocaleSpecificCompoundPictureClause localeCompound = (pictureClause.LocaleSpecificCompoundPictureClause) (object) pc;
          FSharpList<simpleLocaleSpecificCompoundPictureClause> slscpcl = localeCompound.item;
          string formatted = ListModule.Fold(new LocaleCompoundFolder(input), string.Empty, slscpcl);
          result = true;
        }
        else {
          pictureClause.AlternatePictureClause alternate = (pictureClause.AlternatePictureClause) (object) pc;
          FSharpList<simpleAlternatePictureClause> asc = alternate.item;
          try {
            // Only the existence of a matching alternative is checked. Unlike
            // outputFormatPictureClause, the match is not formatted again.
            simpleAlternatePictureClause match = ListModule.Find(alternateValidates(pLocale, pLocaleMap, input), asc);
            result = true;
          }
          catch(Exception ex) {
            object unwrapped = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException) ex).WrappedException : ex;
            Exception error = (Exception) unwrapped;
                // Find found no matching alternative, so validation fails instead of throwing.
                if (error is KeyNotFoundException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
          }
        }
        return result;
      }
      catch(Exception ex) {
        object unwrapped = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException) ex).WrappedException : ex;
        Exception error = (Exception) unwrapped;
        // A FormatException from any branch means the input does not fit the clause, and false is
        // returned.
        if (error is FormatException)
          return false;
        throw;
      }
    }

    /// <summary>
    /// Closure returned by outputZero. It holds the zero clause's numeric tokens and the input
    /// until invoked.
    /// </summary>
    internal sealed class ZeroClauseFormatter : FSharpFunc<bool, string> {
      public FSharpList<numToken> zpc;
      public string input;

      internal ZeroClauseFormatter(FSharpList<numToken> zpc, string input) {
        this.zpc = zpc;
        this.input = input;
      }

      /// <summary>
      /// Formats the held input with the held tokens. The flag is passed straight to
      /// NumericFormatter.outputNumber as its zero-clause argument.
      /// </summary>
      public override string Invoke(bool isZeroClause) {
        return NumericFormatter.outputNumber(zpc, input, isZeroClause);
      }
    }

    /// <summary>
    /// Two-argument fold step for plain compound clauses. Each call appends the formatted element
    /// to the accumulated text, using the input captured at construction.
    /// </summary>
    internal sealed class CompoundFolder : OptimizedClosures.FSharpFunc<string, simpleCompoundPictureClause, string> {
      public string input;

      internal CompoundFolder(string input) {
        this.input = input;
      }

      public override string Invoke(string state, simpleCompoundPictureClause cpclItem) {
        // Example: after a literal "at " and a time part that formats to T, the state goes "" then
        // "at " then "at T".
        return string.Format("{0}{1}", state, outputFormatSimpleCompoundPictureClause(cpclItem, input));
      }
    }

    /// <summary>
    /// Fold step for locale-specific compound clauses. It works like CompoundFolder but formats
    /// elements through the locale-specific dispatch.
    /// </summary>
    internal sealed class LocaleCompoundFolder : OptimizedClosures.FSharpFunc<string, simpleLocaleSpecificCompoundPictureClause, string> {
      public string input;

      internal LocaleCompoundFolder(string input) {
        this.input = input;
      }

      public override string Invoke(string state, simpleLocaleSpecificCompoundPictureClause item) {
        return string.Format("{0}{1}", state, outputFormatSimpleLocaleSpecificCompoundPictureClause(item, input));
      }
    }

    /// <summary>
    /// Find predicate over alternatives. It captures the locale, the locale map and the data to
    /// format.
    /// </summary>
    internal sealed class AlternateMatcher : FSharpFunc<simpleAlternatePictureClause, bool> {
      public string pLocale;
      public Dictionary<string, Dictionary<string, string>> pLocaleMap;
      public string data;

      internal AlternateMatcher(string pLocale, Dictionary<string, Dictionary<string, string>> pLocaleMap, string data) {
        this.pLocale = pLocale;
        this.pLocaleMap = pLocaleMap;
        this.data = data;
      }

      /// <summary>
      /// Tries to format the data with one alternative. A FormatException marks that alternative as
      /// not matching and returns false. Any other exception propagates and stops the search.
      /// </summary>
      public override bool Invoke(simpleAlternatePictureClause pattern) {
        try {
          string formatted = outputFormatSimpleAlternatePictureClause(pattern, data, pLocale, pLocaleMap);
          return true;
        }
        catch(Exception ex) {
          object unwrapped = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException) ex).WrappedException : ex;
          Exception error = (Exception) unwrapped;
          if (error is FormatException)
            return false;
          throw;
        }
      }
    }
  }

}
