/*
 * Checks a formatted number string and strips it one picture element per call, working from the
 * right end of the string toward the start. Each step method takes the remaining input and five
 * state values (stateBuf, noRadix, needRadix, stateComma, statePar). Each returns an eight-item
 * tuple: the remaining input, the text it consumed as output, four updated state values, a flag,
 * and statePar nested in the Rest slot. The flag is set only when a minus sign, CR, DB or opening
 * parenthesis is stripped. A caller passes each returned tuple into the next step, so state flows
 * from call to call, and a mismatch throws FormatException unless the step is one of the lenient
 * ones that leave input unchanged.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
  /// <summary>
  /// State values that a step does not inspect are generic and pass through untouched, so each step
  /// can accept whatever types the caller threads along.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class NumericHelper
  {
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<char> WhiteSpaces
    {
      // Returns the shared list held by WhiteSpaceTable rather than building a new one on each
      // access.
      get
      {
        return WhiteSpaceTable.WhiteSpaceChars;
      }
    }

    /// <summary>
    /// Consumes one required digit from the end. When noRadix is true and stateBuf is positive,
    /// nothing is read and stateBuf drops by one, so digit positions counted earlier are skipped
    /// instead. Otherwise the last char must be a digit and stateComma must be false, else
    /// FormatException is thrown; the digit becomes the output text. With noRadix false, stateBuf
    /// grows by one and needRadix is forced true, which makes a later trimPeriod throw unless a
    /// period is found.
    /// </summary>
    public static Tuple<string, string, int, bool, bool, bool, bool, Tuple<T1>> trimNumericStrict<T1>(string input, int stateBuf, bool noRadix, bool needRadix, bool stateComma, T1 statePar)
    {
      // Equivalent to noRadix && stateBuf > 0. This skip runs before the emptiness check, so a
      // skipped position never fails on empty input.
      if ((!noRadix) ? false : stateBuf > 0)
      {
        return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<T1>>(input, "", stateBuf - 1, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
      }
      // A required digit has nothing to match against, so empty input is rejected here.
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      // The substring length simplifies to 1, so this reads the last character.
      char head = input.Substring(input.Length - 1, 1 + (input.Length - 1) - (input.Length - 1))[0];
      if (head >= '0' && head <= '9')
      {
        // stateComma true means an earlier trimComma did not find its comma, so a digit here is
        // rejected.
        if (stateComma)
        {
          FormatException error = new FormatException();
          throw error;
        }
        else
        {
          if (noRadix)
          {
            return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<T1>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
          }
          else
          {
            return new Tuple<string, string, int, bool, bool, bool, bool, Tuple<T1>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf + 1, noRadix, true, stateComma, false, new Tuple<T1>(statePar));
          }
        }
      }
      else
      {
        FormatException error = new FormatException();
        throw error;
      }
    }

    /// <summary>
    /// Same skip and digit rules as trimNumericStrict, but an empty input or a non-digit last char
    /// returns the input unchanged with empty output instead of throwing, and needRadix passes
    /// through rather than being set. Example: input "12" with needRadix false. This step takes '2'
    /// (stateBuf 1), then trimPeriod sees '1' and sets noRadix true. The next call skips and brings
    /// stateBuf to 0, and the call after that consumes '1'.
    /// </summary>
    public static Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>> trimNumericLoose<T2, T3>(string input, int stateBuf, bool noRadix, T2 needRadix, bool stateComma, T3 statePar)
    {
      if ((!noRadix) ? false : stateBuf > 0)
      {
        return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>>(input, "", stateBuf - 1, noRadix, needRadix, stateComma, false, new Tuple<T3>(statePar));
      }
      else
      {
        if (input.Length == 0)
        {
          return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T3>(statePar));
        }
        else
        {
          char head = input.Substring(input.Length - 1, 1 + (input.Length - 1) - (input.Length - 1))[0];
          if (head >= '0' && head <= '9')
          {
            // Even in this lenient step, a digit that follows a missing comma still throws.
            if (stateComma)
            {
              FormatException error = new FormatException();
              throw error;
            }
            else
            {
              if (noRadix)
              {
                return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T3>(statePar));
              }
              else
              {
                return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf + 1, noRadix, needRadix, stateComma, false, new Tuple<T3>(statePar));
              }
            }
          }
          else
          {
            return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T3>(statePar));
          }
        }
      }
    }

    /// <summary>
    /// Shared body behind trimZ, with the same skip and digit handling as trimNumericLoose; in
    /// addition, a trailing space is stripped with empty output, and any other char leaves the
    /// input unchanged. It indexes the last char without a length check, so the input must be
    /// non-empty, which trimZ ensures. Its parameters come in a different order from the public
    /// steps.
    /// </summary>
    internal static Tuple<string, string, int, bool, T2, bool, bool, Tuple<T1>> TrimNumericCore<T2, T1>(T1 statePar, bool stateComma, int stateBuf, bool noRadix, T2 needRadix, string input, Unit unit)
    {
      if ((!noRadix) ? false : stateBuf > 0)
      {
        return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T1>>(input, "", stateBuf - 1, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
      }
      char head = input[input.Length - 1];
      if (head >= '0' && head <= '9')
      {
        if (stateComma)
        {
          FormatException error = new FormatException();
          throw error;
        }
        else
        {
          if (noRadix)
          {
            return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T1>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
          }
          else
          {
            return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T1>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf + 1, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
          }
        }
      }
      else
      {
        // A space in a digit position is dropped and adds nothing to the output.
        if (head == ' ')
        {
          return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T1>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
        }
        else
        {
          return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T1>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T1>(statePar));
        }
      }
    }

    /// <summary>
    /// Returns empty input unchanged and otherwise hands the work to TrimNumericCore, reordering
    /// the arguments to match the core's signature.
    /// </summary>
    public static Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>> trimZ<T2, T3>(string input, int stateBuf, bool noRadix, T2 needRadix, bool stateComma, T3 statePar)
    {
      if (input.Length == 0)
      {
        return new Tuple<string, string, int, bool, T2, bool, bool, Tuple<T3>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T3>(statePar));
      }
      else
      {
        return NumericHelper.TrimNumericCore<T2, T3>(statePar, stateComma, stateBuf, noRadix, needRadix, input, null);
      }
    }

    /// <summary>
    /// Strips a trailing '+' or space with the flag false, or a trailing '-' with the flag true.
    /// Anything else, including empty input, is left in place and nothing throws. The output text
    /// is always empty.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimSign<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '+' || head == ' ')
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          if (head == '-')
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<T6>(statePar));
          }
          else
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
          }
        }
      }
    }

    /// <summary>
    /// Like trimSign except that a space is not accepted, so only '+' or '-' is stripped; '-' sets
    /// the flag.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimSignLower<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '+')
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          if (head == '-')
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<T6>(statePar));
          }
          else
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
          }
        }
      }
    }

    /// <summary>
    /// Looks at the last two chars. "CR" is stripped and sets the flag, two spaces are stripped
    /// with the flag false, and anything else, or input shorter than two chars, is left unchanged.
    /// string.Equals compares ordinally and is case-sensitive, so "cr" does not match.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimCR<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length < 2)
      {
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        string comp = input.Substring(input.Length - 2, 2);
        if (string.Equals(comp, "CR"))
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<T6>(statePar));
        }
        else
        {
          if (string.Equals(comp, "  "))
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
          }
          else
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
          }
        }
      }
    }

    /// <summary>
    /// Like trimCR, but only "CR" is stripped; two trailing spaces are left in place.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimcr<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length < 2)
      {
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        string comp = input.Substring(input.Length - 2, 2);
        if (string.Equals(comp, "CR"))
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<T6>(statePar));
        }
        else
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
      }
    }

    /// <summary>
    /// Same two-char rule as trimCR, but matching "DB": "DB" sets the flag, two spaces are dropped,
    /// and other text stays.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimDB<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length < 2)
      {
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        string comp = input.Substring(input.Length - 2, 2);
        if (string.Equals(comp, "DB"))
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<T6>(statePar));
        }
        else
        {
          if (string.Equals(comp, "  "))
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
          }
          else
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
          }
        }
      }
    }

    /// <summary>
    /// Like trimDB, but two trailing spaces are not stripped.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimdb<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length < 2)
      {
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        string comp = input.Substring(input.Length - 2, 2);
        if (string.Equals(comp, "DB"))
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 2), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<T6>(statePar));
        }
        else
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input, "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
      }
    }

    /// <summary>
    /// Takes no stateComma argument and produces a fresh one. A trailing ',' is stripped and
    /// stateComma becomes false; any other last char stays and stateComma becomes true; empty input
    /// gives false. Every other step passes stateComma through, so a true value makes the next
    /// digit actually read throw. Example: "1234" against a comma position; this step sees '4' and
    /// sets stateComma, and trimNumericStrict then rejects '4'.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static Tuple<string, string, T2, T3, T4, bool, bool, Tuple<T5>> trimComma<T2, T3, T4, T5>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 statePar)
    {
      if (input.Length == 0)
      {
        return new Tuple<string, string, T2, T3, T4, bool, bool, Tuple<T5>>(input, "", stateBuf, noRadix, needRadix, false, false, new Tuple<T5>(statePar));
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == ',')
        {
          return new Tuple<string, string, T2, T3, T4, bool, bool, Tuple<T5>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, false, false, new Tuple<T5>(statePar));
        }
        else
        {
          return new Tuple<string, string, T2, T3, T4, bool, bool, Tuple<T5>>(input, "", stateBuf, noRadix, needRadix, true, false, new Tuple<T5>(statePar));
        }
      }
    }

    /// <summary>
    /// Requires a trailing '$' and strips it with empty output; empty input or any other char
    /// throws.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimDollar<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '$')
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          FormatException error = new FormatException();
          throw error;
        }
      }
    }

    /// <summary>
    /// Decides whether a radix is present. A trailing '.' is stripped, the output is ".", and
    /// noRadix becomes false. With no period (another char or empty input), the step throws if
    /// needRadix is set and otherwise sets noRadix true. needRadix is cleared on every successful
    /// return, so the requirement covers this call only.
    /// </summary>
    public static Tuple<string, string, T2, bool, bool, T4, bool, Tuple<T5>> trimPeriod<T2, T3, T4, T5>(string input, T2 stateBuf, T3 noRadix, bool needRadix, T4 stateComma, T5 statePar)
    {
      if (input.Length == 0)
      {
        if (needRadix)
        {
          FormatException error = new FormatException();
          throw error;
        }
        else
        {
          // Setting noRadix true here is what makes later digit steps skip stateBuf positions
          // instead of reading them.
          return new Tuple<string, string, T2, bool, bool, T4, bool, Tuple<T5>>(input, "", stateBuf, true, false, stateComma, false, new Tuple<T5>(statePar));
        }
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '.')
        {
          return new Tuple<string, string, T2, bool, bool, T4, bool, Tuple<T5>>(input.Substring(0, input.Length - 1), ".", stateBuf, false, false, stateComma, false, new Tuple<T5>(statePar));
        }
        else
        {
          if (needRadix)
          {
            FormatException error = new FormatException();
            throw error;
          }
          else
          {
            return new Tuple<string, string, T2, bool, bool, T4, bool, Tuple<T5>>(input, "", stateBuf, true, false, stateComma, false, new Tuple<T5>(statePar));
          }
        }
      }
    }

    /// <summary>
    /// Always reports the radix as present: the output is "." and noRadix and needRadix are false,
    /// whether or not there was a trailing '.' to strip. Empty input is accepted.
    /// </summary>
    public static Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>> trimV<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        return new Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '.')
        {
          return new Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), ".", stateBuf, false, false, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          return new Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<T6>(statePar));
        }
      }
    }

    /// <summary>
    /// Behaves exactly like trimV: a trailing '.' is optional and the output is always ".".
    /// </summary>
    public static Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>> trimv<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        return new Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<T6>(statePar));
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '.')
        {
          return new Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), ".", stateBuf, false, false, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          return new Tuple<string, string, T2, bool, bool, T5, bool, Tuple<T6>>(input, ".", stateBuf, false, false, stateComma, false, new Tuple<T6>(statePar));
        }
      }
    }

    /// <summary>
    /// Handles the right-hand position of a parenthesis pair. ')' is stripped and sets statePar
    /// true, and a space is stripped and sets statePar false. Empty input, any other char, or ')'
    /// while statePar is already true throws. The new statePar is returned in the Rest slot for
    /// trimLeftPar to check.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<bool>> trimRightPar<T2, T3, T4, T5>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, bool statePar)
    {
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == ')')
        {
          if (statePar)
          {
            FormatException error = new FormatException();
            throw error;
          }
          else
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<bool>(true));
          }
        }
        else
        {
          if (head == ' ')
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<bool>(false));
          }
          else
          {
            FormatException error = new FormatException();
            throw error;
          }
        }
      }
    }

    /// <summary>
    /// Matches the pair started by trimRightPar. '(' requires statePar true; it is stripped, sets
    /// the flag and resets statePar to false. A space is accepted only when statePar is false. So "
    /// 5)" fails at the space because statePar is true, and "(5 " fails at '(' because statePar is
    /// false. Empty input and other chars throw.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<bool>> trimLeftPar<T2, T3, T4, T5>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, bool statePar)
    {
      // comp is always true, so the check below tests statePar == true.
      bool comp = true;
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '(')
        {
          if (!statePar)
          {
            FormatException error = new FormatException();
            throw error;
          }
          else
          {
            return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, true, new Tuple<bool>(false));
          }
        }
        else
        {
          if (head == ' ')
          {
            if (statePar == comp)
            {
              FormatException error = new FormatException();
              throw error;
            }
            else
            {
              return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<bool>>(input.Substring(0, input.Length - 1), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<bool>(false));
            }
          }
          else
          {
            FormatException error = new FormatException();
            throw error;
          }
        }
      }
    }

    /// <summary>
    /// Requires the input to end with the given literal and strips that many chars, with empty
    /// output; no match or empty input throws. EndsWith without a comparison argument uses the
    /// current culture's rules.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimNumericComLit<T2, T3, T4, T5, T6>(string literal, string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      else
      {
        if (input.EndsWith(literal))
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - literal.Length), "", stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          FormatException error = new FormatException();
          throw error;
        }
      }
    }

    /// <summary>
    /// Requires a trailing '%', strips it and returns "%" as the output text; empty input or any
    /// other char throws.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimPercent<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      else
      {
        char head = input[input.Length - 1];
        if (head == '%')
        {
          return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(input.Substring(0, input.Length - 1), (head.ToString()), stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
        }
        else
        {
          FormatException error = new FormatException();
          throw error;
        }
      }
    }

    /// <summary>
    /// Walks left from the end, prepending each digit, '+' or '-' to the output and counting them,
    /// until it reaches 'E'. It then returns the input before 'E' and "E" followed by the collected
    /// text. Running out of input, meeting any other char, or reaching 'E' with a count of zero
    /// throws. Example: "1.5E+3" takes '3' and '+' (count 2) and returns ("1.5", "E+3"). Signs
    /// count like digits, so "1E+" also returns ("1", "E+").
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Tuple<string, string> consumeExponent(string input, string output, int digitsConsumed)
    {
      while (true)
      {
        if (input.Length == 0)
        {
          FormatException error = new FormatException();
          throw error;
        }
        char head = input[input.Length - 1];
        // Only an uppercase 'E' ends the scan; 'e' goes to the error branch below.
        if (head == 'E')
        {
          if (digitsConsumed == 0)
          {
            FormatException error = new FormatException();
            throw error;
          }
          else
          {
            return new Tuple<string, string>(input.Substring(0, input.Length - 1), (head.ToString() + output));
          }
        }
        if (((head >= '0' && head <= '9') || head == '+') || head == '-')
        {
          string input1 = input.Substring(0, input.Length - 1);
          string output1 = head.ToString() + output;
          // The loop then repeats with the shorter input and the longer output, moving one char
          // left on each pass.
          digitsConsumed += 1;
          output = output1;
          input = input1;
        }
        else
        {
          FormatException error = new FormatException();
          throw error;
        }
      }
    }

    /// <summary>
    /// Rejects empty input, then runs consumeExponent with empty output and a zero count. The state
    /// values pass through unchanged with the flag false.
    /// </summary>
    public static Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>> trimExponent<T2, T3, T4, T5, T6>(string input, T2 stateBuf, T3 noRadix, T4 needRadix, T5 stateComma, T6 statePar)
    {
      if (input.Length == 0)
      {
        FormatException error = new FormatException();
        throw error;
      }
      else
      {
        Tuple<string, string> tup = consumeExponent(input, "", 0);
        return new Tuple<string, string, T2, T3, T4, T5, bool, Tuple<T6>>(tup.Item1, tup.Item2, stateBuf, noRadix, needRadix, stateComma, false, new Tuple<T6>(statePar));
      }
    }
  }
}

/// <summary>
/// Holds the fixed whitespace list that NumericHelper.WhiteSpaces returns.
/// </summary>
internal static class WhiteSpaceTable
{
  /// <summary>
  /// Built once as an immutable F# list, in the order tab, vertical tab, form feed, space.
  /// </summary>
  internal static readonly FSharpList<char> WhiteSpaceChars = FSharpList<char>.Cons('\t', FSharpList<char>.Cons('\u000b', FSharpList<char>.Cons('\f', FSharpList<char>.Cons(' ', FSharpList<char>.Empty))));
}
