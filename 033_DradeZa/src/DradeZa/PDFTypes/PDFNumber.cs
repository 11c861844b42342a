/*
 * Holds a PDF numeric value as either an int or a float, with m_bInt choosing which field counts,
 * and parses such values, or an indirect reference, out of a PDFBlock. ParseData moves the
 * caller's marker past what it consumed, so the caller must pass the same marker back for the next
 * token. Output goes through NFI formatting: float values near zero print as "0" and large
 * positive ones as whole numbers. Static helpers compare floats and doubles with absolute or
 * relative tolerances and return powers of ten from tables.
 */
using System;
using Mirilix.Utilities;
using DradeZa.Util;
using System.IO;

namespace DradeZa.PDFTypes
{
  /// <summary>
  /// Only one of m_iValue and m_fValue is meaningful at a time; the ValueInt and ValueFloat setters
  /// switch m_bInt along with the value.
  /// </summary>
  internal class PDFNumber : PDFObject
  {
    /// <summary>
    /// Used as an absolute tolerance in CompareData and near zero, and as the relative tolerance in
    /// CompareToLarge.
    /// </summary>
    public const float COMPARE_EPSILON_LARGE = 0.003f;
    /// <summary>
    /// Below this magnitude a float prints as "0"; it is also the relative tolerance in
    /// CompareTo(float, float).
    /// </summary>
    public const float COMPARE_EPSILON = 0.0001f;
    private bool m_bInt;
    private int m_iValue;
    private float m_fValue;

    /// <summary>
    /// Values within Int32 range become a PDFNumber; larger ones, e.g. 3000000000, become a
    /// PDFNumberLong and a silent report message is logged.
    /// </summary>
    internal static PDFObject CreatePDFNumber(long pValue)
    {
      if (pValue >= Int32.MinValue && pValue <= Int32.MaxValue)
        return new PDFNumber((int)pValue);
      else
      {
        PDFUtil.Report.MsgSilent("PDfNumberLong", "Created");
        return new PDFNumberLong(pValue);
      }
    }
    public static PDFObject ParseData(PDFBlock pData, ref int pMarker)
    {
      int iStopMarker = pData.IndexOfAny(PDFObject.MARKERS_NUMBER, pMarker);
      bool bDecimal = false;
      // With no stop byte the text runs to the end of the block and is always parsed as a float,
      // with or without a '.'.
      if (iStopMarker == -1)
      {
        bDecimal = true;
        iStopMarker = pData.Count;
      }
      PDFBlock oNumberText = pData.SubBlock(pMarker, iStopMarker - pMarker);
      if (bDecimal || oNumberText.IndexOf((byte)'.') > -1) // Is a number
      {
        pMarker = iStopMarker;
        return new PDFNumber(oNumberText.ToFloat());
      }

      // Only a space, newline or carriage return after an integer can start an indirect reference;
      // any other stop byte falls through to a plain integer.
      byte bStopMarker = pData[iStopMarker];
      if (bStopMarker == ' ' || bStopMarker == '\n' || bStopMarker == '\r')
      {
        try
        {
          // The lookahead starts after the separator and any extra spaces, but the generation text
          // taken below still begins at iStopMarker + 1.
          pMarker = iStopMarker + 1;
          //Two cases here, either a sequencial number value like "/MediaBox [0 0 720 720]"
          //or a sequencial number value like "3 0 R/Type/Annot ..."
          while (pMarker < pData.Length && pData[pMarker] == ' ')
            pMarker++;

          // Looks for a MARKERS_XREF_PTR byte in a 5-byte window one past pMarker; -1 skips
          // straight to the plain-integer result.
          int iStopMarkerTwo = pData.IndexOfAny(MARKERS_XREF_PTR, pMarker + 1, 5);
          if (iStopMarkerTwo > -1)
          {
            int iCount = pData.Count;
            // Newlines, carriage returns and spaces from the found marker onward are skipped; the
            // first other byte decides the result and the loop returns there.
            for (int ii = 0; iCount > iStopMarkerTwo + ii; ii++)
            {
              byte bTemp = pData[iStopMarkerTwo + ii];
              if (bTemp != PDFUtil.NEW_LINE)
                if (bTemp != PDFUtil.CARRAIGE_RETURN)
                  if (bTemp != ' ')
                    if (bTemp == 'R')
                    {
                      PDFBlock oGenNumber = pData.SubBlock(iStopMarker + 1, iStopMarkerTwo - iStopMarker - 1);
                      // A negative result is taken as "no generation number", so the first token
                      // is returned as an integer with pMarker back at the separator.
                      int iGenNumber = oGenNumber.ToIntNOE();
                      if (iGenNumber > -1)
                      {
                        // pMarker lands just past the 'R', so the reference consumes all three
                        // tokens.
                        pMarker = iStopMarkerTwo + ii + 1;
                        return new PDFXRefPtr(oNumberText.ToInt(), (ushort)iGenNumber);
                      }
                      pMarker = iStopMarker;
                      return new PDFNumber(oNumberText.ToInt());
                    }
                    else
                    {
                      pMarker = iStopMarker;
                      return new PDFNumber(oNumberText.ToInt());
                    }
            }
          }
        }
        catch
        {
        }
      }
      // Exceptions in the lookahead are swallowed and parsing ends here with pMarker at the stop
      // byte, so the caller reads the separator next.
      pMarker = iStopMarker;
      // With LongCheck set, values outside Int32 range go through CreatePDFNumber and become a
      // PDFNumberLong instead of going to ToInt.
      if (pData.LongCheck)
        return CreatePDFNumber(oNumberText.ToLong());
      return new PDFNumber(oNumberText.ToInt());
    }

    public PDFNumber(int pVal)
    {
      m_bInt = true;
      m_iValue = pVal;
    }
    public PDFNumber(float pVal)
    {
      m_bInt = false;
      m_fValue = pVal;
    }
    /// <summary>
    /// The double is narrowed to float, so digits beyond float precision are lost.
    /// </summary>
    public PDFNumber(double pVal)
    {
      m_bInt = false;
      m_fValue = (float)pVal;
    }
    /// <summary>
    /// The copy keeps the int or float kind, so CompareData and output behave the same on the
    /// clone.
    /// </summary>
    public override PDFObject Clone()
    {
      if (m_bInt)
        return new PDFNumber(m_iValue);
      else
        return new PDFNumber(m_fValue);
    }
    public bool IsInteger
    {
      get { return m_bInt; }
    }
    /// <summary>
    /// A float is truncated toward zero, e.g. 2.7 gives 2 and -2.7 gives -2.
    /// </summary>
    public int ValueInt
    {
      get
      {
        if (!m_bInt) return (int)m_fValue;
        else return m_iValue;
      }
      set
      {
        m_iValue = value;
        m_bInt = true;
      }
    }
    /// <summary>
    /// An int is converted to float, which rounds integers whose magnitude is above 2^24.
    /// </summary>
    public float ValueFloat
    {
      get
      {
        if (!m_bInt) return m_fValue;
        else return m_iValue;
      }
      set
      {
        m_fValue = value;
        m_bInt = false;
      }
    }

    /// <summary>
    /// The value passes through ValueFloat, so an integer gets float rounding before the decimal is
    /// built.
    /// </summary>
    public decimal ToDecimal()
    {
      return new decimal(this.ValueFloat);
    }

    /// <summary>
    /// Integers print as they are. A float under 0.0001 in magnitude prints "0". A float of
    /// 10,000,000 or more is cut to Int64, e.g. 12345678.9f prints "12345679". Large negative
    /// floats use the plain float format.
    /// </summary>
    public override string ToPDFString()
    {
      if (m_bInt)
        return m_iValue.ToString(PDFUtil.NFI);
      else if (Math.Abs(m_fValue) < COMPARE_EPSILON)
        return "0";
      else if (m_fValue >= 100000.0F * 100.0F)
        return ((Int64)m_fValue).ToString(PDFUtil.NFI);
      else
        return m_fValue.ToString(PDFUtil.NFI);
    }
    /// <summary>
    /// Writes the same text ToPDFString would produce.
    /// </summary>
    public override void ToPDFStream(Document pDoc, Stream pStream)
    {
      if (m_bInt)
        WriteASCIIStream(pStream, m_iValue.ToString(PDFUtil.NFI));
      else if (Math.Abs(m_fValue) < COMPARE_EPSILON)
        WriteASCIIStream(pStream, "0");
      else if (m_fValue >= 100000.0F * 100.0F)
        WriteASCIIStream(pStream, ((Int64)m_fValue).ToString(PDFUtil.NFI));
      else
        WriteASCIIStream(pStream, m_fValue.ToString(PDFUtil.NFI));
    }

    /// <summary>
    /// Returns false for anything that is not a PDFNumber. Two ints must match exactly; any pair
    /// involving a float counts as equal within 0.003, e.g. 1 and 1.002.
    /// </summary>
    public override bool CompareData(PDFObject pData)
    {
      PDFNumber oNum = pData as PDFNumber;
      if (oNum == null) return false;
      if (m_bInt)
        if (oNum.m_bInt)
          return m_iValue == oNum.m_iValue;
        else
          return Math.Abs(m_iValue - oNum.m_fValue) <= COMPARE_EPSILON_LARGE;
      else
        if (oNum.m_bInt)
          return Math.Abs(m_fValue - oNum.m_iValue) <= COMPARE_EPSILON_LARGE;
        else
          return Math.Abs(m_fValue - oNum.m_fValue) <= COMPARE_EPSILON_LARGE;
    }

    /// <summary>
    /// Unlike ToPDFString, floats get no zero snapping and no Int64 form here.
    /// </summary>
    public override string ToString()
    {
      if (m_bInt)
        return m_iValue.ToString(PDFUtil.NFI);
      return m_fValue.ToString(PDFUtil.NFI);
    }

    /// <summary>
    /// Purely absolute: a difference strictly below pEPSILON returns 0, otherwise the sign of pA -
    /// pB.
    /// </summary>
    internal static int CompareTo(float pA, float pB, double pEPSILON)
    {
      if (Math.Abs(pA - pB) < pEPSILON)
        return 0;
      if (pA > pB)
        return +1;
      return -1;
    }
    /// <summary>
    /// If either value is zero or below 0.003 in magnitude, the test is an absolute 0.003.
    /// Otherwise the difference is divided by the smaller magnitude and must stay under 0.0001,
    /// e.g. 10000 and 10000.5 give 0.00005 and return 0.
    /// </summary>
    internal static int CompareTo(float pA, float pB)
    {
      if (pA == pB)
        return 0;
      if (pA == 0 || pB == 0)
      {
        if (Math.Abs(pA - pB) < COMPARE_EPSILON_LARGE)
          return 0;
        if (pA > pB)
          return +1;
        return -1;
      }
      else
      {
        if ((Math.Abs(pA) < COMPARE_EPSILON_LARGE) || (Math.Abs(pB) < COMPARE_EPSILON_LARGE))
        {
          if (Math.Abs(pA - pB) < COMPARE_EPSILON_LARGE)
            return 0;
          if (pA > pB)
            return +1;
          return -1;
        }
        else if (Math.Abs(pA) > Math.Abs(pB))
        {
          if (Math.Abs((pA - pB) / pB) < COMPARE_EPSILON)
            return 0;
          if (pA > pB)
            return +1;
          return -1;
        }
        else
        {
          if (Math.Abs((pA - pB) / pA) < COMPARE_EPSILON)
            return 0;
          if (pA > pB)
            return +1;
          return -1;
        }
      }
    }
    /// <summary>
    /// Same steps as CompareTo(float, float) but with a relative tolerance of 0.003, e.g. 1000 and
    /// 1002 give 0.002 and return 0.
    /// </summary>
    internal static int CompareToLarge(float pA, float pB)
    {
      if (pA == pB)
        return 0;
      if (pA == 0 || pB == 0)
      {
        if (Math.Abs(pA - pB) < COMPARE_EPSILON_LARGE)
          return 0;
        if (pA > pB)
          return +1;
        return -1;
      }
      else
      {
        if ((Math.Abs(pA) < COMPARE_EPSILON_LARGE) || (Math.Abs(pB) < COMPARE_EPSILON_LARGE))
        {
          if (Math.Abs(pA - pB) < COMPARE_EPSILON_LARGE)
            return 0;
          if (pA > pB)
            return +1;
          return -1;
        }
        else if (Math.Abs(pA) > Math.Abs(pB))
        {
          if (Math.Abs((pA - pB) / pB) < COMPARE_EPSILON_LARGE)
            return 0;
          if (pA > pB)
            return +1;
          return -1;
        }
        else
        {
          if (Math.Abs((pA - pB) / pA) < COMPARE_EPSILON_LARGE)
            return 0;
          if (pA > pB)
            return +1;
          return -1;
        }
      }
    }

    /// <summary>
    /// Double version of the absolute comparison, with a caller-chosen tolerance.
    /// </summary>
    internal static int CompareTo(double pA, double pB, double pEPSILON)
    {
      if (Math.Abs(pA - pB) < pEPSILON)
        return 0;
      if (pA > pB)
        return +1;
      return -1;
    }

    /// <summary>
    /// Absolute 0.003 only; this double overload has no relative branch.
    /// </summary>
    internal static int CompareTo(double pA, double pB)
    {
      if (Math.Abs(pA - pB) < COMPARE_EPSILON_LARGE)
        return 0;
      if (pA > pB)
        return +1;
      return -1;
    }

    /// <summary>
    /// Exponents 0 to 16 come from the table; anything else, including negatives, goes to Math.Pow,
    /// e.g. -1 gives 0.1.
    /// </summary>
    public static float GetPow10f(int pSize)
    {
      switch (pSize)
      {
        case 0: return 1.0f;
        case 1: return 10.0f;
        case 2: return 100.0f;
        case 3: return 1000.0f;
        case 4: return 10000.0f;
        case 5: return 100000.0f;
        case 6: return 1000000.0f;
        case 7: return 10000000.0f;
        case 8: return 100000000.0f;
        case 9: return 1000000000.0f;
        case 10: return 10000000000.0f;
        case 11: return 100000000000.0f;
        case 12: return 1000000000000.0f;
        case 13: return 10000000000000.0f;
        case 14: return 100000000000000.0f;
        case 15: return 1000000000000000.0f;
        case 16: return 10000000000000000.0f;
        default: return (float)Math.Pow(10, pSize);
      }
    }
    /// <summary>
    /// Same table in double, with Math.Pow used outside 0 to 16.
    /// </summary>
    public static double GetPow10d(int pSize)
    {
      switch (pSize)
      {
        case 0: return 1.0;
        case 1: return 10.0;
        case 2: return 100.0;
        case 3: return 1000.0;
        case 4: return 10000.0;
        case 5: return 100000.0;
        case 6: return 1000000.0;
        case 7: return 10000000.0;
        case 8: return 100000000.0;
        case 9: return 1000000000.0;
        case 10: return 10000000000.0;
        case 11: return 100000000000.0;
        case 12: return 1000000000000.0;
        case 13: return 10000000000000.0;
        case 14: return 100000000000000.0;
        case 15: return 1000000000000000.0;
        case 16: return 10000000000000000.0;
        default: return Math.Pow(10, pSize);
      }
    }

    /// <summary>
    /// Returns 10 to the power of minus pSize; outside 0 to 16 it computes the reciprocal, so -2
    /// gives 100.
    /// </summary>
    public static float GetInvPow10f(int pSize)
    {
      switch (pSize)
      {
        case 0: return 1.0f;
        case 1: return 0.1f;
        case 2: return 0.01f;
        case 3: return 0.001f;
        case 4: return 0.0001f;
        case 5: return 0.00001f;
        case 6: return 0.000001f;
        case 7: return 0.0000001f;
        case 8: return 0.00000001f;
        case 9: return 0.000000001f;
        case 10: return 0.0000000001f;
        case 11: return 0.00000000001f;
        case 12: return 0.000000000001f;
        case 13: return 0.0000000000001f;
        case 14: return 0.00000000000001f;
        case 15: return 0.000000000000001f;
        case 16: return 0.0000000000000001f;
        default: return 1.0f / (float)Math.Pow(10, pSize);
      }
    }
    /// <summary>
    /// Double version of GetInvPow10f with the same table range and fallback.
    /// </summary>
    public static double GetInvPow10d(int pSize)
    {
      switch (pSize)
      {
        case 0: return 1.0;
        case 1: return 0.1;
        case 2: return 0.01;
        case 3: return 0.001;
        case 4: return 0.0001;
        case 5: return 0.00001;
        case 6: return 0.000001;
        case 7: return 0.0000001;
        case 8: return 0.00000001;
        case 9: return 0.000000001;
        case 10: return 0.0000000001;
        case 11: return 0.00000000001;
        case 12: return 0.000000000001;
        case 13: return 0.0000000000001;
        case 14: return 0.00000000000001;
        case 15: return 0.000000000000001;
        case 16: return 0.0000000000000001;
        default: return 1.0 / Math.Pow(10, pSize);
      }
    }

    public static string ToString(int pNum)
    {
      return pNum.ToString(PDFUtil.NFI);
    }
    /// <summary>
    /// Snaps values under 0.0001 in magnitude to "0", but has no Int64 form for large values.
    /// </summary>
    public static string ToString(float pNum)
    {
      if (Math.Abs(pNum) < COMPARE_EPSILON)
        return "0";
      return pNum.ToString(PDFUtil.NFI);
    }
  }

  /// <summary>
  /// Overrides only ToPDFStream; ToPDFString, Clone and comparisons still use the PDFNumber rules.
  /// </summary>
  internal class PDFNumberTiny : PDFNumber
  {
    public PDFNumberTiny(float pVal)
      : base(pVal)
    { }

    public override void ToPDFStream(Document pDoc, Stream pStream)
    {
      // Small values print in fixed-point with up to 16 decimals instead of "0", e.g. 0.00005
      // gives "0.00005", and exact zero still gives "0".
      if (Math.Abs(this.ValueFloat) < COMPARE_EPSILON)
        WriteASCIIStream(pStream, this.ValueFloat.ToString("0.################", PDFUtil.NFI));
      else if (this.ValueFloat >= 100000.0F * 100.0F)
        WriteASCIIStream(pStream, ((Int64)this.ValueFloat).ToString(PDFUtil.NFI));
      else
        WriteASCIIStream(pStream, this.ValueFloat.ToString(PDFUtil.NFI));
    }
  }
}
