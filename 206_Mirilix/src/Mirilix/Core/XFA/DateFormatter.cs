/*
 * Turns a parsed date picture into text. hw picks one piece of text from a DateTime for a single
 * date token, mostly through standard .NET custom format strings and HelperOperations, and hands
 * common tokens to TextFormatter. outputDate maps every token of a picture through
 * outputFormatDateToken with the same unchanged input and joins the pieces in list order.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using AST;
using static Mirilix.Core.XFA.PictureClause.TextFormatter;
namespace Mirilix.Core.XFA{
namespace PictureClause{

[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class DateFormatter {

  internal static string hw(dateToken dt, string input, FSharpOption<DateTime> dateTime, Unit unitVar) {
    // The option must hold a value, and Day and DayOfWeek are read here for every tag, even the
    // tags that never use them.
    DateTime val = dateTime.Value;
    int tmp = val.Day;
    System.DayOfWeek tmp2 = val.DayOfWeek;
    switch (dt.Tag) {
      case dateToken_Tags.DATE_NUM_DAY: {
        return tmp.ToString();
        break;
      }
      case dateToken_Tags.DATE_DAY: {
        return val.ToString("dd");
        break;
      }
      case dateToken_Tags.DATE_DAY_OF_MONTH: {
        return HelperOperations.getDayOfTheYear(val).ToString();
        break;
      }
      case dateToken_Tags.DATE_DAY_OF_YEAR: {
        return String.Format("{0:000}", HelperOperations.getDayOfTheYear(val));
        break;
      }
      case dateToken_Tags.DATE_MINUTE: {
        return String.Format("{0:%M}", val);
        break;
      }
      case dateToken_Tags.DATE_MONTH: {
        return String.Format("{0:MM}", val);
        break;
      }
      case dateToken_Tags.DATE_MONTH_ABBREVIATED: {
        return String.Format("{0:MMM}", val);
        break;
      }
      case dateToken_Tags.DATE_MONTH_FULL: {
        return String.Format("{0:MMMM}", val);
        break;
      }
      case dateToken_Tags.DATE_NUM_OF_MONTH: {
        // DayOfWeek counts Sunday as 0, so adding 1 gives 1 for Sunday up to 7 for Saturday.
        int tmp3 = (int)tmp2 + 1;
        return tmp3.ToString();
        break;
      }
      case dateToken_Tags.DATE_SHORT_DAY: {
        return val.ToString("ddd");
        break;
      }
      case dateToken_Tags.DATE_FULL_DAY: {
        return val.ToString("dddd");
        break;
      }
      case dateToken_Tags.DATE_DAY_OF_WEEK: {
        // Unlike the case above, this keeps the zero-based value, so Sunday gives 0 and Saturday
        // gives 6.
        return ((int)tmp2).ToString();
        break;
      }
      case dateToken_Tags.DATE_TIME_BASED_ON_LOCALE: {
        // The % prefix makes g the single era specifier. Removing index 1 and then index 2 of the
        // shortened text drops the periods of an era such as A.D., which gives AD. The era text
        // needs at least four characters, or Remove throws ArgumentOutOfRangeException.
        string tmp4 = val.ToString("%g");
        return tmp4.Remove(1, 1).Remove(2, 1);
        break;
      }
      case dateToken_Tags.DATE_YEAR_WO_CENTURY: {
        return val.ToString("yy");
        break;
      }
      case dateToken_Tags.DATE_YEAR: {
        return val.ToString("yyyy");
        break;
      }
      case dateToken_Tags.DATE_WEEK_OF_MONTH: {
        int tmp5 = HelperOperations.getWeekOfMonth(val);
        return tmp5.ToString();
        break;
      }
      case dateToken_Tags.DATE_WEEK_OF_YEAR: {
        return HelperOperations.twoDigitWeekOfTheYear(val);
        break;
      }
      default: {
        // Every tag not handled above must be a DATE_COMMON_TOKEN, or this cast throws
        // InvalidCastException; literals, comments and separators are then rendered by
        // TextFormatter.
        AST.dateToken.DATE_COMMON_TOKEN _DATE_COMMON_TOKEN = (AST.dateToken.DATE_COMMON_TOKEN)dt;
        AST.commonToken item = _DATE_COMMON_TOKEN.item;
        return XFA.PictureClause.TextFormatter.outputFormatCommonToken<string>(item, input);
      }
    }
  }

  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1})]
  public static string outputDate(FSharpList<AST.dateToken> dpc, string input) {
  {
    // No input is consumed here: each token sees the whole input string.
    FSharpList<string> mappedValues = Microsoft.FSharp.Collections.ListModule.Map<AST.dateToken, string>(FSharpFunc<AST.dateToken, string>.FromConverter(delegate(AST.dateToken token) {return XFA.PictureClause.DateFormatter.outputFormatDateToken(token, input);}), dpc);
    // Folding from String.Empty appends in list order, so the mapped values 07, - and 03 give
    // 07-03, and an empty picture gives an empty string.
    return Microsoft.FSharp.Collections.ListModule.Fold<string, string>(FSharpFunc<string, FSharpFunc<string, string>>.FromConverter(delegate(string state) {
             return FSharpFunc<string, string>.FromConverter(delegate(string mappedValue) {return String.Format("{0}{1}", state, mappedValue);});}), String.Empty, mappedValues);
  }
  }
}
}// end of namespace PictureClause
}// end of namespace XFA
