using System;
using System.Globalization;
using System.Text;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
  /// <summary>
  /// This object represents a PDF date. This object may be a date
  /// object or formatted string. Use this object to determine the
  /// underlying type of the date.
  /// </summary>
  /// <seealso cref="PDFString" />
  internal class PDFDate
  {
    DateTime m_oDateTime;
    PDFString m_oPDFString;
    bool m_bIsPDFDate = false;


    /// <summary>
    /// Gets a new PDFDate based upon the current time.
    /// </summary>
    public static PDFDate Now
    {
      get
      {
        return new PDFDate(DateTime.Now);
      }
    }

    /// <summary>
    /// Assumes XMP date format and returns a PDFDate instance.
    /// </summary>
    public static PDFDate FromXMLString(string pString)
    {
      // AdjustToUniversal means the result always has Kind Utc.
      return new PDFDate(DateTime.Parse(pString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
    }

    /// <summary>
    /// Creates a new PDFDate based upon the supplied PDFString.
    /// </summary>
    /// <param name="pString">A PDFString containing a date.</param>
    public PDFDate(PDFString pString)
    {
      m_oPDFString = pString;
      ParseString();
    }

    /// <summary>
    /// Creates a new PDFDate based upon the supplied String.
    /// </summary>
    /// <param name="pString">A String containing a date.</param>
    public PDFDate(string pString)
    {
      m_oPDFString = new PDFString(pString, PDFStringEncodeEnum.Default);
      ParseString();
    }

    /// <summary>
    /// Creates a new PDFDate based upon the supplied DateTime object.
    /// </summary>
    /// <param name="pDateTime">The date and time that this object represents.</param>
    public PDFDate(DateTime pDateTime)
    {
      m_oDateTime = pDateTime;
      ParseDateTime();
    }

    #region Properties

    /// <summary>
    ///  Gets the date time object that represents this PDFDate
    /// </summary>
    public DateTime DateTime { get { return m_oDateTime; } }
    /// <summary>
    ///  Gets the String representation of this object is
    ///  of the form, "D:YYYYMMDDHHmmSSOHH'mm.
    /// </summary>
    public PDFString DateString { get { return m_oPDFString; } }

    #endregion

    #region Private Methods

    private void ParseDateTime()
    {
      StringBuilder oBuilder = new StringBuilder();
      oBuilder.Append("D:");
      oBuilder.Append(m_oDateTime.Year.ToString("0000"));
      oBuilder.Append(m_oDateTime.Month.ToString("00"));
      oBuilder.Append(m_oDateTime.Day.ToString("00"));
      oBuilder.Append(m_oDateTime.Hour.ToString("00"));
      oBuilder.Append(m_oDateTime.Minute.ToString("00"));
      oBuilder.Append(m_oDateTime.Second.ToString("00"));

      // The local zone's offset for that particular date (zero for a UTC value), so daylight saving
      // follows the date rather than the current time.
      TimeSpan oOffset = m_oDateTime.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(m_oDateTime);
      int iHours = oOffset.Hours;
      // The sign is already written as the prefix, so only absolute values follow. For example, an
      // offset of -03:30 gives "-03'30'".
      int iMinutes = oOffset.Minutes % 60;
      if (iHours < 0)
      {
        oBuilder.Append('-');
      }
      else if (iHours > 0)
      {
        oBuilder.Append('+');
      }
      else
      {
        oBuilder.Append('Z');
      }

      // When the hour offset is zero, the string ends at 'Z' with no digits, giving
      // "D:YYYYMMDDHHmmSSZ".
      if (iHours != 0)
      {
        oBuilder.Append(Math.Abs(iHours).ToString("00", PDFUtil.NFI));
        oBuilder.Append('\'');
        oBuilder.Append(Math.Abs(iMinutes).ToString("00"));
        oBuilder.Append('\'');
      }

      m_oPDFString = new PDFString(oBuilder.ToString(), PDFStringEncodeEnum.Default);
      m_bIsPDFDate = true;
    }

    /// <summary>
    /// Produces "YYYY.MM.DD HH:mm:SS" followed by an offset. Unlike DateString, hours and minutes
    /// are always appended, even after 'Z', for example "Z00'00'".
    /// </summary>
    public string ToDigitalSignatureFormat()
    {
      StringBuilder oBuilder = new StringBuilder();
      oBuilder.Append(m_oDateTime.Year.ToString("0000"));
      oBuilder.Append('.');
      oBuilder.Append(m_oDateTime.Month.ToString("00"));
      oBuilder.Append('.');
      oBuilder.Append(m_oDateTime.Day.ToString("00"));
      oBuilder.Append(' ');
      oBuilder.Append(m_oDateTime.Hour.ToString("00"));
      oBuilder.Append(':');
      oBuilder.Append(m_oDateTime.Minute.ToString("00"));
      oBuilder.Append(':');
      oBuilder.Append(m_oDateTime.Second.ToString("00"));

      TimeSpan oOffset = TimeZoneInfo.Local.GetUtcOffset(m_oDateTime);
      int iHours = oOffset.Hours;
      int iMinutes = oOffset.Minutes % 60;
      if (iHours < 0)
      {
        oBuilder.Append('-');
      }
      else if (iHours > 0)
      {
        oBuilder.Append('+');
      }
      else
      {
        oBuilder.Append('Z');
      }

      oBuilder.Append(Math.Abs(iHours).ToString("00", PDFUtil.NFI));
      oBuilder.Append('\'');
      oBuilder.Append(Math.Abs(iMinutes).ToString("00"));
      oBuilder.Append('\'');

      return oBuilder.ToString();
    }

    private void ParseString()
    {
      var sutf16 = m_oPDFString.Value;
      // An empty value leaves DateTime at its default and IsPDFDate false.
      if (string.IsNullOrEmpty(sutf16))
      {
        return;
      }

      if (sutf16.StartsWith("D:"))
      {
        sutf16 = sutf16.Substring(2);
        if (sutf16.Length == 0)
        {
          return;
        }
      }

      // Strings that do not start with a digit skip PDF parsing entirely.
      if (!char.IsDigit(sutf16[0]))
      {
        DefaultDateTimeParser(sutf16);
        return;
      }

      try
      {
        // The year needs four digits. Missing fields after it default: month and day to 1, time to
        // 0.
        var iYear = int.Parse(sutf16.Substring(0, 4));
        var iMonth = ParseWord(sutf16, 4, 1);
        var iDay = ParseWord(sutf16, 6, 1);
        var iHour = ParseWord(sutf16, 8, 0);
        var iMinute = ParseWord(sutf16, 10, 0);
        var iSecond = ParseWord(sutf16, 12, 0);

        // The character at position 14 marks the offset. Anything other than '+' or '-', such as
        // 'Z', means the digits are already UTC.
        if (sutf16.Length > 14)
        {
          var oTime = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond, DateTimeKind.Utc);
          var tOffsetRelation = sutf16[14];
          // The offset is subtracted to reach UTC. For example, 12:00 with +05'00 becomes 07:00
          // UTC.
          int iOffsetRelation = 1; //-1 if it is '+', 1 if it is '-'

          switch (tOffsetRelation)
          {
            case '+':
              iOffsetRelation = -1;
              break;
            case '-':
              iOffsetRelation = 1;
              break;
            default:
              m_oDateTime = oTime.ToLocalTime();
              m_bIsPDFDate = true;
              return;
          }
          int iOffsetHours = ParseWord(sutf16, 15, 0) * iOffsetRelation;
          // Minutes start at 18 because position 17 holds the apostrophe, as in "+05'30".
          int iOffsetMinutes = ParseWord(sutf16, 18, 0) * iOffsetRelation;

          oTime = oTime.AddHours(iOffsetHours);
          oTime = oTime.AddMinutes(iOffsetMinutes);
          m_oDateTime = oTime.ToLocalTime();
        }
        else
        {
          // Without an offset, the digits are taken as local time.
          m_oDateTime = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond, DateTimeKind.Local);
        }
        m_bIsPDFDate = true;
      }
      catch
      {
        // Any failure, including out-of-range fields, falls back to the .NET parser.
        m_bIsPDFDate = false;
        PDFUtil.Report.Err("PDFDate", "Having trouble parsing the following: " + sutf16);
        DefaultDateTimeParser(sutf16);
      }
    }

    #endregion

    #region XMP

    public string XMLString => (DateTime.Kind == DateTimeKind.Local ? DateTime.ToUniversalTime() : DateTime).ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);

    /// <summary>
    /// Whether or not this date time object was parsed from a PDF Date type
    /// </summary>
    public bool IsPDFDate { get { return m_bIsPDFDate; } }

    #endregion

    #region .NET DateTime Parsing

    /// <summary>
    /// Never throws. An unparseable string yields the current time.
    /// </summary>
    private void DefaultDateTimeParser(string pString)
    {
      try
      {
        m_oDateTime = DateTime.Parse(pString, PDFUtil.ENGLISH_CULTURE_INFO);
      }
      catch
      {
        m_oDateTime = DateTime.Now;
        PDFUtil.Report.Err("PDFDate", "Could not parse the following date: " + pString);
      }
    }

    #endregion

    /// <summary>
    /// Reads a two-digit field at pOffset. If the string is too short, pDefault is returned.
    /// Non-digits throw, which ParseString catches.
    /// </summary>
    private int ParseWord(string pString, int pOffset, int pDefault)
    {
      if (pString.Length >= pOffset + 2)
      {
        return int.Parse(pString.Substring(pOffset, 2));
      }
      else
      {
        return pDefault;
      }
    }
  }
}
