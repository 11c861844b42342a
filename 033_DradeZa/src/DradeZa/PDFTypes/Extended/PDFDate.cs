#region -- Imports --

using System;
using System.Globalization;
using System.Text;

using DradeZa.Util;
using DradeZa.FDF;

#endregion

namespace DradeZa.PDFTypes.Extended
{
	/// <summary>
	/// This is a PDF Object which represents a PDF Date.  
	/// 
	/// From the PDF Specification:
	/// A date is a PDF text string of the form (D:YYYYMMDDHHmmSSOHH'mm ) 
	/// Where:
	///  YYYY 	is the year
	///  MM 	is the month
	///  DD 	is the day (01Ц31)
	///  HH 	is the hour (00Ц23)
	///  mm 	is the minute (00Ц59)
	///  SS 	is the second (00Ц59)
	///  O 	is the relationship of local time to Universal Time (UT), 
	///      denoted by one of the characters +, ≠, or Z (see below)
	///  HH' 	is the absolute value of the offset from UT in hours (00Ц23)
	///  mm' 	is the absolute value of the offset from UT in minutes (00Ц59)
	/// 
	/// EXAMPLE: The following denote 7:36 PM on February 12, 1999 in each of the 
	/// time zones which are significant in the United States:
	///  		(19990212193600-05'00') 		  New York, Atlanta, Miami
	///  		(19990212183600-06'00') 		  Chicago, Houston, New Orleans
	///  		(19990212173600-07'00') 		  Denver, Phoenix
	///  		(19990212163600-08'00') 		  San Francisco, Seattle, Los Angeles
	///  		(19990213053600Z00'00') 		  Greenwich
	///  		(19990212213600Z00'00') 		  UT
	///  
	/// An ASCII hyphen should be used as the separator in the international format 
	/// shown here (D:YYYYMMDD). The alternative format (and its visual rendering) 
	/// are quite confusing in an international context.
	/// </summary>
	internal class PDFDate
	{
		#region -- Data Members --
		DateTime	_Date;
		PDFString	_PDFString;

        bool mIsPDFDate;
		#endregion

		#region -- Properties --

		/// <summary>
		/// Returns the current date and time as a PDF string.
		/// </summary>
		public static PDFDate Now
		{
			get
			{
				PDFDate new_date = new PDFDate(DateTime.Now);
				return new_date;
			}
		}

        public static PDFDate FromXMLString(string pString)
        {
            return new PDFDate(DateTime.Parse(pString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
        }
		#endregion

		#region -- Constructors --

		/// <summary>
		/// Default constructor for the PDFDate.
		/// </summary>
		public PDFDate(PDFString pString)
		{
			_PDFString = pString;
			DeCode();
		}

		/// <summary>
		/// Default constructor for the PDFDate.
		/// </summary>
		public PDFDate(string pString)
		{
			_PDFString = new PDFString(pString);
			DeCode();
		}

		/// <summary>
		/// Creates a PDFDate from a .NET DateTime
		/// </summary>
		public PDFDate(DateTime pDateTime)
		{
			_Date = pDateTime;
			Encode();
		}
		#endregion

		#region -- Methods --

		/// <summary>
		/// Returns the DateTime representation of this date.
		/// </summary>
		public DateTime DateTime
		{
			get
			{
				return _Date;
			}
		}

		/// <summary>
		/// Returns the DateTime representation of this date.
		/// </summary>
		public PDFString DateString
		{
			get
			{
				return _PDFString;
			}
		}
		#endregion

		#region -- PDFObject Overrides --

		private void Encode()
		{
			StringBuilder	date_string			= new StringBuilder();

			date_string.Append("D:");
			date_string.Append(_Date.Year.ToString("0000"));
			date_string.Append(_Date.Month.ToString("00"));
			date_string.Append(_Date.Day.ToString("00"));
			date_string.Append(_Date.Hour.ToString("00"));
			date_string.Append(_Date.Minute.ToString("00"));
			date_string.Append(_Date.Second.ToString("00"));

			//get the time zone
			TimeZone time_zone		= TimeZone.CurrentTimeZone;
			TimeSpan difference		= _Date.Kind == DateTimeKind.Utc ? TimeSpan.Zero : time_zone.GetUtcOffset(_Date);
			int hours				= difference.Hours;
            // The "% 60" never changes anything, because TimeSpan.Minutes already lies between -59
            // and 59.
            int minutes = difference.Minutes % 60;

			// The sign is taken from the hours only. An offset such as -00:30 therefore gets "Z",
			// and the minutes are dropped because hours is 0.
			if (hours < 0)
			{
				date_string.Append("-");
			}
			else if (hours > 0)
			{
				date_string.Append("+");
			}
			else
			{
				date_string.Append("Z");
			}

			// When the offset is zero, nothing follows the "Z". For UTC+5:30 the output ends
			// "+05'30'".
			if (hours != 0)
			{
				date_string.Append(Math.Abs(hours).ToString("00", PDFUtil.NFI));
				date_string.Append("\'");
				date_string.Append(Math.Abs(minutes).ToString("00"));
				date_string.Append("\'");
			}

			_PDFString			= new PDFString(date_string.ToString());

            mIsPDFDate = true;
		}


        /// <summary>
        /// Outputs the date as a string formatted how the digital signature fiels require it.
        /// </summary>
        public string ToDigitalSignatureFormat()
        {
            StringBuilder date_string = new StringBuilder();

            date_string.Append(_Date.Year.ToString("0000"));
            date_string.Append(".");
            date_string.Append(_Date.Month.ToString("00"));
            date_string.Append(".");
            date_string.Append(_Date.Day.ToString("00"));
            date_string.Append(" ");
            date_string.Append(_Date.Hour.ToString("00"));
            date_string.Append(":");
            date_string.Append(_Date.Minute.ToString("00"));
            date_string.Append(":");
            date_string.Append(_Date.Second.ToString("00"));

            //get the time zone
            TimeZone time_zone = TimeZone.CurrentTimeZone;
            TimeSpan difference = time_zone.GetUtcOffset(_Date);
            int hours = difference.Hours;
            int minutes = difference.Minutes % 60;

            if (hours < 0)
            {
                date_string.Append("-");
            }
            else if (hours > 0)
            {
                date_string.Append("+");
            }
            else
            {
                date_string.Append("Z");
            }

            // Unlike Encode, this always writes the hours and minutes, even after "Z". For UTC,
            // for example, it gives "Z00'00'".
            date_string.Append(Math.Abs(hours).ToString("00", PDFUtil.NFI));
            date_string.Append('\'');
            date_string.Append(Math.Abs(minutes).ToString("00"));
            date_string.Append('\'');

            return date_string.ToString();
        }


		/// <summary>
		/// Fields that are missing fall back to defaults: the month and day to 1, the time parts to
		/// 0. So "D:1999" becomes 1 January 1999 at 00:00:00.
		/// </summary>
		private void DeCode()
		{
			string	date_string = _PDFString.Value;

			//a single null date is allowed and indicates to leave it alone
            //I have also seen instances where simply an empty string was also in the date field.
			if (String.IsNullOrEmpty(date_string))
			{
				return;
			}

			if (date_string.StartsWith("D:"))
			{
				date_string = date_string.Substring(2);
				if (date_string.Length == 0)
				{
					return;
				}
			}

			// A text that does not start with a digit is not in PDF date form. It is parsed as
			// free text with English culture instead.
			if (!Char.IsDigit(date_string[0]))
			{
				DeCodeFromString(date_string);
			}
			else
			{
				try
				{
					int year, month, day, hour, minute, second;
					int number;

					number = int.Parse(date_string.Substring(0, 4));
					year = number;

					month = GetIntFromDateString(date_string, 4, 1);
					day = GetIntFromDateString(date_string, 6, 1);
					hour = GetIntFromDateString(date_string, 8, 0);
					minute = GetIntFromDateString(date_string, 10, 0);
					second = GetIntFromDateString(date_string, 12, 0);

                    // Byte 14 holds the offset sign. If it is missing, the digits are taken as
                    // local time.
                    if (date_string.Length > 14)
					{
						// GMT
						DateTime utc = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);

						char mod = date_string[14];
						int modByte = 1;
						// The offset is subtracted to reach UT. A '+' is turned into a negative
						// adjustment. For example, "19990212193600-05'00" adds 5 hours and gives
						// 00:36 UT on the 13th. Any other character treats the digits as UT.
						switch (mod)
						{
						case '+':
							modByte = -1;
							break;
						case '-':
							break;
						case ',':
						default:
							// just do GMT
							_Date = utc.ToLocalTime();
							mIsPDFDate = true;
							return;
						}

						int modHour = GetIntFromDateString(date_string, 15, 0) * modByte;
						// The minutes start at byte 18, which skips the apostrophe after the
						// hours.
						int modMin = GetIntFromDateString(date_string, 18, 0) * modByte;

						utc = utc.AddHours(modHour);
						utc = utc.AddMinutes(modMin);
						_Date = TimeZone.CurrentTimeZone.ToLocalTime(utc);
					}
					else
					{
						_Date = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
					}

					mIsPDFDate = true;
				}
				catch
				{
					mIsPDFDate = false;
					PDFUtil.Report.Err("PDFDate", "Having trouble parsing the following: " + date_string);
					// We got some trouble parsing, so lets just look for a date
					DeCodeFromString(date_string);
				}
			}
		}

		/// <summary>
		/// Output DateTime format used in in Microsoft Office documents.
		/// </summary>
		public string XMLString
		{
			get
			{
				// The "Z" suffix is added, so a local DateTime is converted to UTC first.
				return (DateTime.Kind == DateTimeKind.Local ? DateTime.ToUniversalTime() : DateTime).ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);
			}
		}
		#endregion

		public bool IsPDFDate
		{
            get
            {
                return mIsPDFDate;
            }
		}

		private void DeCodeFromString(string pDateString)
		{
			try
			{                
                _Date = DateTime.Parse(pDateString, PDFUtil.ENGLISH_CULTURE_INFO);
			}
            catch
            {
                // When even the loose parse fails, the date is set to the current time and the
                // error is reported. No exception is thrown.
                _Date = DateTime.Now;
                PDFUtil.Report.Err("PDFDate", "Could not parse the following date: " + pDateString);
            }
		}

		private int GetIntFromDateString(string pDateString, int pStart, int pDefault)
		{
            if (pDateString.Length >= pStart + 2)
			{
				return int.Parse(pDateString.Substring(pStart, 2));
			}

			return pDefault;
		}
	}
}
