/*
 * Holds a measurement as a plain float with an optional unit and turns it into display text. Text
 * uses the caller-supplied FormatNumber delegate when one is set, and otherwise a pattern built
 * from DecimalPrecision.
 */
using Mirilix.Windows.Tabs.Measurement;
using System;
using System.Linq;
using System.Text;

namespace Mirilix.Windows.Controls.MeasureInput
{
  public class DecimalValue : IMeasurementValue
  {
    private float numericValue;

    public Func<float, string> FormatNumber;

    public MeasureUnit Unit { get; set; }
    public int DecimalPrecision { get; set; }

    public DecimalValue(float value, MeasureUnit unit, int decimalPrecision = 10000)
    {
      this.numericValue = value;
      this.Unit = unit;
      DecimalPrecision = decimalPrecision;
    }

    /// <summary>
    /// Unit is left unset by this constructor.
    /// </summary>
    public DecimalValue(float value, int decimalPrecision = 10000)
    {
      this.numericValue = value;
      DecimalPrecision = decimalPrecision;
    }

    public string Text
    {
      get 
      {
        if (FormatNumber != null)
        {
          return FormatNumber(numericValue);
        }
        return Format(numericValue, DecimalPrecision);
      }
    }

    public float NumericValue { get { return this.numericValue; } set { numericValue = value; } }

    /// <summary>
    /// Each division of precision by 10 until it reaches 1 adds one optional digit, and the point
    /// goes before the first one. So 10000 gives "0.####", 100 gives "0.##", and 1 or less gives
    /// "0", which rounds to that many places and drops trailing zeros.
    /// </summary>
    public static string Format(float val, int precision)
    {
      // Algorithmically create a format string for the decimal precision
      var sb = new StringBuilder();
      sb.Append("0");
      int x = 0;
      while (precision > 1)
      {
        if (x == 0)
        {
          sb.Append(".");
        }
        x++;
        precision = precision / 10;
        sb.Append("#");
      }
      return val.ToString(sb.ToString());
    }
  }
}
