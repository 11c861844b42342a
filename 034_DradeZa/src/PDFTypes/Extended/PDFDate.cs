using System;
using System.Text;
using System.Globalization;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{

    /// <summary>Summary description for PDFDate.</summary>
    internal class PDFDate
    {
        /// <summary>
        /// Gets the current local date
        /// </summary>
        public static PDFDate Now
        {
            get
            {
                // Now builds from a Local DateTime, so the PDF string gets the machine's current
                // UTC offset.
                return new PDFDate(System.DateTime.Now);
            }
        }
        /// <summary>
        /// Returns a new PDFDate from the XML string representation
        /// </summary>
        /// <param name="pString"></param>
        /// <returns></returns>
        public static PDFDate FromXMLString(string pString)
        {
            // Like this because we need the Adjust flag.
            return new PDFDate(DateTime.Parse(pString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pString"></param>
        public PDFDate(PDFString pString)
        {
            this.m_oPDFString = pString;
            // The PDFString is kept exactly as given. Only m_oDateTime is derived, so DateString
            // returns the input even when parsing fell back.
            this.ParseString();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pString"></param>
        public PDFDate(string pString)
        {
            this.m_oPDFString = new PDFString(pString, PDFStringEncodeEnum.ASCII);
            this.ParseString();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDateTime"></param>
        public PDFDate(DateTime pDateTime)
        {
            this.m_oDateTime = pDateTime;
            // For a DateTime the flow runs the other way: the date is stored and the PDF string is
            // built from it.
            this.ParseDateTime();
        }
        /// <summary>
        /// The parsed date time value.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return this.m_oDateTime;
            }
        }
        /// <summary>
        /// The PDF formatted, encoded date time string
        /// </summary>
        public PDFString DateString
        {
            get
            {
                return this.m_oPDFString;
            }
        }
        
        /// <summary>
        /// Converts DateTime into PDFString.
        /// </summary>
        private void ParseDateTime()
        {
            StringBuilder strBdr = new StringBuilder();
            strBdr.Append("D:");
            strBdr.Append(this.m_oDateTime.Year.ToString("0000"));
            strBdr.Append(this.m_oDateTime.Month.ToString("00"));
            strBdr.Append(this.m_oDateTime.Day.ToString("00"));
            strBdr.Append(this.m_oDateTime.Hour.ToString("00"));
            strBdr.Append(this.m_oDateTime.Minute.ToString("00"));
            strBdr.Append(this.m_oDateTime.Second.ToString("00"));

            // The offset comes from the local time zone, or is zero for a Utc value.
            TimeSpan oTimeZone = this.m_oDateTime.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(this.m_oDateTime);

            int iHours = oTimeZone.Hours;
            // TimeSpan.Minutes is already within -59..59, so the modulo does nothing. Abs keeps
            // the sign out of the minutes, since the sign is written only once, before the hours.
            int iMinutes = System.Math.Abs(oTimeZone.Minutes % 60);
            // The sign is chosen from the hours alone. An offset such as -00:30 has Hours 0, so it
            // is written as 'Z' and its minutes are dropped.
            if (iHours < 0)
            {
                strBdr.Append('-');
            }
            else if (iHours > 0)
            {
                strBdr.Append('+');
            }
            else
            {
                strBdr.Append('Z');
            }
            // With 'Z' no hour or minute part follows. For example, +05:30 gives "+05'30'".
            if (iHours != 0)
            {
                strBdr.Append(System.Math.Abs(iHours).ToString("00", PDFUtil.NFI));
                strBdr.Append('\'');
                strBdr.Append(iMinutes.ToString("00"));
                strBdr.Append('\'');
            }
            // m_bIsPDFDate is set because this string is always in the D: form.
            this.m_oPDFString = new PDFString(strBdr.ToString(), PDFStringEncodeEnum.ASCII);
            this.m_bIsPDFDate = true;
        }
        /// <summary>
        /// Converts Date into a string format appropriate for digital signatures.
        /// </summary>
        public string ToDigitalSignatureFormat()
        {
            StringBuilder strBdr = new StringBuilder();
            strBdr.Append(this.m_oDateTime.Year.ToString("0000"));
            strBdr.Append('.');
            strBdr.Append(this.m_oDateTime.Month.ToString("00"));
            strBdr.Append('.');
            strBdr.Append(this.m_oDateTime.Day.ToString("00"));
            strBdr.Append(' ');
            strBdr.Append(this.m_oDateTime.Hour.ToString("00"));
            strBdr.Append(':');
            strBdr.Append(this.m_oDateTime.Minute.ToString("00"));
            strBdr.Append(':');
            strBdr.Append(this.m_oDateTime.Second.ToString("00"));

            TimeSpan oTimeZone = TimeZoneInfo.Local.GetUtcOffset(this.m_oDateTime);

            int iHours = oTimeZone.Hours;
            int iMinutes = System.Math.Abs(oTimeZone.Minutes % 60);
            if (iHours < 0)
            {
                strBdr.Append('-');
            }
            else if (iHours > 0)
            {
                strBdr.Append('+');
            }
            else
            {
                strBdr.Append('Z');
            }
            // Unlike ParseDateTime, this writes hours and minutes even after 'Z'. UTC+0 gives
            // "Z00'00'".
            strBdr.Append(System.Math.Abs(iHours).ToString("00", PDFUtil.NFI));
            strBdr.Append('\'');
            strBdr.Append(iMinutes.ToString("00"));
            strBdr.Append('\'');
            return strBdr.ToString();
        }
        /// <summary>
        /// Parses a string of data to build a DateTime.
        /// </summary>
        private void ParseString()
        {
            string val = this.m_oPDFString.Value;
            if (string.IsNullOrEmpty(val))
            {
                // A null or empty value leaves m_oDateTime at default(DateTime) and IsPDFDate
                // false.
                return;
            }
            //if the string begins with D:, we will see what follows
            //and do the translation accordingly, otherwise, we will simply
            //let DateTime.Parse do it for us, should the calendar type would
            //take care of itself in the Parse function
            if (val.StartsWith("D:"))
            {
                // The "D:" prefix is optional; the digits that follow are read the same way with
                // or without it.
                val = val.Substring(2);
                if (val.Length == 0)
                {
                    return;
                }
            }

            //if the string does not begin with a digit, there may be a wide display
            //formatting string in it
            if (!char.IsDigit(val[0]))
            {
                this.DefaultDateTimeParser(val);
                return;
            }

            try
            {
                // Fields sit at fixed positions: YYYY at 0, MM at 4, DD at 6, HH at 8, mm at 10,
                // SS at 12. A missing month or day defaults to 1, and a missing time part defaults
                // to 0. A string shorter than 4 characters makes Substring throw, which the catch
                // handles.
                int year = int.Parse(val.Substring(0, 4));
                int month = this.ParseWord(val, 4, 1);
                int day = this.ParseWord(val, 6, 1);
                int hour = this.ParseWord(val, 8, 0);
                int minute = this.ParseWord(val, 10, 0);
                int second = this.ParseWord(val, 12, 0);

                if (val.Length > 14)
                {
                    // With time zone information present, the fields are first read as UTC and
                    // then shifted back by the offset.
                    DateTime dt = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);

                    char tOffset = val[14];
                    int sign = 1;
                    switch (tOffset)
                    {
                        case '+':
                            // A '+' offset means local time is ahead of UTC, so it is subtracted.
                            // For example, 12:00+02'00' becomes 10:00 UTC.
                            sign = -1;
                            break;
                        case '-':
                            break;
                        default:
                            // Any other character here, typically 'Z', means the fields are
                            // already UTC.
                            this.m_oDateTime = dt.ToLocalTime();
                            this.m_bIsPDFDate = true;
                            return;                            
                    }
                    // The hours sit at 15-16, and the minutes at 18-19 after the apostrophe. A
                    // missing part counts as 0. The minutes take the same sign, so -05'30' adds 5
                    // h 30 min.
                    int tHour = this.ParseWord(val, 15, 0) * sign;
                    int tMinute = this.ParseWord(val, 18, 0) * sign;

                    dt = dt.AddHours(tHour);
                    dt = dt.AddMinutes(tMinute);
                    this.m_oDateTime = dt.ToLocalTime();
                }
                else
                {
                    // Without any zone information the fields are taken as local time.
                    this.m_oDateTime = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
                }
                this.m_bIsPDFDate = true;
            }
            catch
            {
                // On any parse failure, the fallback still sets a date. IsPDFDate stays false to
                // mark that this was not a proper PDF date.
                this.m_bIsPDFDate = false;
                PDFUtil.Report.Err("PDFDate", "Having trouble parsing the following: " + val);
                this.DefaultDateTimeParser(val);
            }
        }
        /// <summary>
        /// The string representation.
        /// </summary>
        public string XMLString
        {
            get
            {
                // The result is suffixed with a literal 'Z', so a Local value is converted to UTC first.
                return (this.DateTime.Kind == DateTimeKind.Local ? this.DateTime.ToUniversalTime() : this.DateTime).ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ",CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Whether this was a true pdf date.
        /// </summary>
        public bool IsPDFDate
        {
            get
            {
                return this.m_bIsPDFDate;
            }
        }
        /// <summary>
        /// Attempts to parse the date with the .NET built-in date parser,
        /// defaulting to now if it fails.
        /// </summary>
        /// <param name="pString">The string to parse</param>
        private void DefaultDateTimeParser(string pString)
        {
            try
            {
                // The English culture is fixed so that parsing does not depend on the machine's
                // locale.
                this.m_oDateTime = DateTime.Parse(pString, PDFUtil.ENGLISH_CULTURE_INFO);
                return;
            }
            catch
            {
                // The last resort is the current time. Callers cannot tell this apart from a real
                // date except through the error report.
                this.m_oDateTime = DateTime.Now;
                PDFUtil.Report.Err("PDFDate", "Could not parse the following date: " + pString);
            }
        }
        /// <summary>
        /// Converts a string into an int.
        /// </summary>
        /// <param name="pString">the string that to be converted</param>
        /// <param name="pOffset">the position to start</param>
        /// <param name="pDefault">the default value if the conversion failed</param>
        /// <returns></returns>
        private int ParseWord(string pString, int pOffset, int pDefault)
        {
            // A two-digit field is read only when both characters exist. A truncated string falls
            // back to the default rather than reading one digit. Non-digits throw FormatException.
            if (pString.Length >= pOffset + 2)
            {
                return int.Parse(pString.Substring(pOffset, 2));
            }
            return pDefault;
        }

        /// <summary>The encoded date string.</summary>
        private PDFString m_oPDFString;
        /// <summary>The encoded date time.</summary>
        private DateTime m_oDateTime;
        /// <summary>Whether this was a true PDF date.</summary>
        private bool m_bIsPDFDate;
    }
}
