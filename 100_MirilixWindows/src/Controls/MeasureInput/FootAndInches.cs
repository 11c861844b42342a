/*
 * Represents a length in feet and inches for display and conversion. Inches holds either a whole
 * number plus a fraction in lowest terms (goodForNothing plus numerator/denominator) or a decimal
 * rounded to 1/32, and Normalize moves whole 12-inch groups out as feet. FootAndInchValue stores
 * the sign, unsigned feet and an Inches. NumericValue converts it to and from decimal feet, and
 * Text builds strings such as 5'-3 1/2".
 */
using System;
using System.Text;

namespace Mirilix.Windows.Controls.MeasureInput
{
  internal struct Inches
  {
    int numerator;
    int denominator;
    int goodForNothing;
    float number;

    public bool IsFraction
    {
      // A zero denominator marks the decimal form. The fraction constructor also sets it to zero
      // when the fraction cancels out.
      get { return denominator != 0; }
    }

    public float Value
    {
      get { return (IsFraction) ? goodForNothing + (float)numerator / (float)denominator : number; }
    }

    /// <summary>
    /// Returns the whole feet removed and keeps the remainder in place. For example, 14 1/2 returns
    /// 1 and leaves 2 1/2, and a decimal 25.5 returns 2 and leaves 1.5. Values below 12 are left
    /// unchanged.
    /// </summary>
    public int Normalize()
    {
      if (Value < 12)
      {
        return 0;
      }

      if (IsFraction)
      {
        var feet = goodForNothing / 12;
        goodForNothing %= 12;
        return feet;
      }
      else
      {
        var feet = (int)number / 12;
        number %= 12;
        return feet;
      }
    }

    public override string ToString()
    {
      return IsFraction ? 
        $"{goodForNothing} {numerator}/{denominator}\"" : 
        String.Format(formatString, number);
    }

    public Inches(int inches, int numerator, int denominator)
    {
      // Assigned first so that the whole-number result below prints with the decimal pattern.
      formatString = "{0:0.####}\"";
      if (denominator == 0)
      {
        throw new DivideByZeroException();
      }
      this.goodForNothing = inches;
      // Example: 2 and 6/4 reduces by 2 to 3/2, and the carry below turns it into 3 1/2. 4/2
      // becomes 2/1 and collapses to the whole number 2, and a zero numerator also ends in the
      // whole-number form.
      var g = GCD(numerator, denominator); // number have form of simple fraction
      this.numerator = numerator / g;
      this.denominator = denominator / g;
      this.number = 0;

      if (this.numerator >= this.denominator || this.numerator == 0)
      {
        this.goodForNothing += this.numerator / this.denominator;
        this.numerator %= this.denominator;
        if (this.numerator == 0)
        {
          this.denominator = 0;
          this.number = goodForNothing;
        }
      }
    }

    private static int GCD(int a, int b)
    {
      int r = 5;
      while (b > 0)
      {
        r = a % b;
        if (r == 0)
        {
          return b;
        }
        a = b;
        b = r;
      }
      return a;
    }

    private string formatString;

    public Inches(float inches, int decimalPrecision = 10000)
    {
      // Rounds to the nearest 1/32 inch, so 3.3 becomes 106/32 = 3.3125.
      number = (float)Math.Round((double)(inches * 32)) / 32;
      goodForNothing = 0;
      numerator = 0;
      denominator = 0;
      // Builds the same kind of pattern as DecimalValue.Format. A precision of 10000 gives
      // {0:0.####}", and 0 or less gives {0:0}".
      var sb = new StringBuilder("{0:0");
      var i = decimalPrecision;
      while (i > 0)
      {
        if (i == decimalPrecision)
        {
          sb.Append(".");
        }
        else
        {
          sb.Append("#");
        }
        i = i / 10;
      }
      sb.Append("}\"");
      formatString = sb.ToString();
    }
  }

  class FootAndInchValue : IMeasurementValue
  {
    public int m_nSign;
    public int m_nFeet;
    public Inches m_oInches;
    public MeasureUnit Unit {get; set; }
    int decimalPrecision = 1000;

    public FootAndInchValue(float feet, int decimalPrecision = 10000)
    {
      this.decimalPrecision = decimalPrecision;
      NumericValue = feet;
    }

    public FootAndInchValue(int feet, Inches inches)
    {
      // Zero feet counts as positive, so a value built from 0 feet prints no minus sign.
      m_nSign = feet != 0 ? Math.Sign(feet) : 1;
      m_nFeet = Math.Abs(feet);
      m_oInches = inches;

      if (m_oInches.Value >= 12)
      {
        m_nFeet += m_oInches.Normalize();
      }
    }

    public float NumericValue
    {
      get 
      {
        float value = m_nFeet + m_oInches.Value / 12;
        return m_nSign * value;
      }
      set 
      {
        m_nSign = value != 0 ? Math.Sign(value) : 1;
        var number = Math.Abs(value);
        m_nFeet = (int)Math.Truncate(number);
        float fractionPart = number - m_nFeet;
        // Example: -2.75 gives sign -1, 2 feet and 9 inches. Rounding to 1/32 can reach 12: 0.9999
        // feet gives 11.9988 inches, which rounds to 12, and Normalize below turns that into one
        // more foot.
        m_oInches = new Inches(12 * fractionPart, decimalPrecision);
        if (m_oInches.Value >= 12)
        {
          m_nFeet += m_oInches.Normalize();
        }        
      }
    }

    public string Text { get { return String.Format("{0}'-{1}", (m_nSign < 0 ? "-" : "") + m_nFeet, m_oInches.ToString()); } }
  }
}
