/*
 * Supplies builders that turn parsed pieces into Inches: whole inches with an optional fraction
 * pair (Key is the numerator, Value the denominator), a decimal, a fraction alone, or a whole
 * number. A whole count without a fraction goes through the float constructor with precision
 * 10000.
 */
using Mirilix.Core.Utilities.Parser;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Controls.MeasureInput
{
  public class InchesParser : DisjunctionParser
  {
    static Func<List<object>, object> create = (a) => {
      return createInches((int)a[0], a[2]);
    };

    static Inches createInches(int inch, object a)
    {
      if (a == null)
      {
        return new Inches(inch, 10000);
      }
      else
      {
        var num = (KeyValuePair<int, int>)a;
        return new Inches(inch, num.Key, num.Value);
      }
    }

    static Func<List<object>, object> create2 = (a) => new Inches((float)a[0], 10000);
    static Func<List<object>, object> create3 = (a) => createInches(0, a[0]);
    static Func<List<object>, object> create4 = (a) => new Inches((float)(int)a[0], 10000);
  }
}
