/*
 * Holds single shared instances that HelperOperations' static properties return, so every read
 * yields the same list, function object or pattern array instead of a new one.
 */
using Mirilix.XFA.PictureClause;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

internal static class HelperOperationsCache
{
  /// <summary>
  /// Tab, vertical tab, form feed and space; matchOneOrMoreWhiteSpace tests the input's first or
  /// last character against only these.
  /// </summary>
  internal static readonly FSharpList<char> WhiteSpaceCharList =
    FSharpList<char>.Cons('\t', FSharpList<char>.Cons('\u000B', FSharpList<char>.Cons('\u000C', FSharpList<char>.Cons(' ', FSharpList<char>.Empty))));

  internal static readonly FSharpFunc<string, string> DigitOrSpaceFormat = new HelperOperations.DigitOrSpaceFormatter();

  internal static readonly FSharpFunc<string, string> DigitOrZeroFormat = new HelperOperations.DigitOrZeroFormatter();

  /// <summary>
  /// An empty placeholder makes blank or space input yield an empty string; other non-digits still
  /// throw FormatException.
  /// </summary>
  internal static readonly FSharpFunc<string, string> DigitOrEmptyFormat = new HelperOperations.DigitOrPlaceHolderFormatter(string.Empty);

  /// <summary>
  /// True for empty input or a leading digit.
  /// </summary>
  internal static readonly FSharpFunc<string, bool> NothingOrDigitCheck = new HelperOperations.DigitOrSomethingMatcher(string.Empty);

  /// <summary>
  /// parseDateTime tries these with ParseExact only after DateTime.TryParse fails.
  /// </summary>
  internal static readonly string[] DateFormatPatterns =
  {
    StringDecoder.Decode("ᓢᓢᓢᓢ"),
    StringDecoder.Decode("ᓢᓢᓢᓢᒶᒶ"),
    StringDecoder.Decode("ᓢᓢᓢᓢᒶᒶᓍᓍ"),
    StringDecoder.Decode("ᓢᓢᓢᓢᒖᒶᒶ"),
    StringDecoder.Decode("ᓢᓢᓢᓢᒖᒶᒶᒖᓍᓍ"),
    StringDecoder.Decode("ᒶᒶᒘᓍᓍᒘᓢᓢ"),
  };

  internal static readonly string[] TimeFormatPatterns =
  {
    StringDecoder.Decode("ᒱᒱ"),
    StringDecoder.Decode("ᒱᒱᓖᓖ"),
    StringDecoder.Decode("ᒱᒱᓖᓖᓜᓜ"),
    StringDecoder.Decode("ᒱᒱᓖᓖᓜᓜᒗᒯᒯᒯ"),
  };
}
