using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Text;

using DradeZa.Util;

namespace Mirilix.JavaScript
{
	internal class JSUtil : JSObject
	{
		public JSUtil() : base() { }

		protected override string ClassName
		{
			get { return "util"; }
		}

		protected override bool BuildMethods()
		{
			BuildMethod(PrintD, "printd", 2);
			BuildMethod(ScanD, "scand", 2);
			BuildMethod(PrintF, "printf", 1);
			BuildMethod(PrintX, "printx", 2);

			BuildMethod(StreamFromString, "streamFromString", 1);
			BuildMethod(StringFromStream, "stringFromStream", 1);

			BuildMethodsFinalizer();
			return true;
		}

		/// <summary>
		/// Accepts two or three arguments, but only the format (argv[0]) and the date (argv[1]) are
		/// read.
		/// </summary>
		public bool PrintD(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 2)
				return ThrowError(cx, JSErrorEnum.MissingArgError);
			if (argc > 3)
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

			IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			// Script formats use 'm' for month and 'M' for minute, the reverse of .NET, so
			// LowerAMPM swaps them before formatting.
			string lcFormat = LowerAMPM(JavaScriptEngine.JS_GetStringBytes(lJSString));

			IntPtr lpDate = IntPtr.Zero;

			if (JavaScriptEngine.JS_ValueToObject(cx, argv[1], ref lpDate))
			{
				// The script Date holds milliseconds since 1970-01-01 UTC. Adding them to the
				// epoch gives a UTC time, which is then shifted to local time.
				double msSince1970 = JavaScriptEngine.JS_DateGetMsecSinceEpoch(cx, lpDate);

				TimeSpan ts = TimeSpan.FromMilliseconds(msSince1970);

				DateTime date = new DateTime(1970, 1, 1) + ts;
				DateTime localDate = TimeZone.CurrentTimeZone.ToLocalTime(date);

				// The AM/PM designators are lowercased so "tt" prints "am"/"pm" rather than
				// "AM"/"PM".
				DateTimeFormatInfo lDTFI = new DateTimeFormatInfo();
				lDTFI.AMDesignator = lDTFI.AMDesignator.ToLower();
				lDTFI.PMDesignator = lDTFI.PMDesignator.ToLower();

				string lDateString = localDate.ToString(lcFormat, lDTFI);

				IntPtr lStringRes = JavaScriptEngine.JS_NewUCStringCopyZ(cx, lDateString);

				rval = JavaScriptEngine.STRING_TO_JSVAL(lStringRes);

				return true;
			}
			return ThrowError(cx, JSErrorEnum.TypeError);
		}

		[Flags]
		enum PrintFcFlagsEnu
		{
			None = 0x00,
			Signed = 0x01,
			NoSignPrefixSpace = 0x02,
			PadZeros = 0x04,
			Alternate = 0x08
		}

		enum PrintXCaseModeEnu
		{
			Preserve = 0x00,
			Upper = 0x01,
			Lower = 0x02
		}

		/// <summary>
		/// Splits the format into literal runs and %-specifiers, then formats each in order. Each
		/// specifier that consumes an argument takes the next one, starting at argv[1].
		/// </summary>
		public bool PrintF(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc == 0)
				return ThrowError(cx, JSErrorEnum.MissingArgError);

			IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			string lcFormat = JavaScriptEngine.JS_GetStringBytes(lJSString);

			List<string> formatParts = new List<string>();
			StringBuilder callFormat = new StringBuilder();

			for (int x = 0; x < lcFormat.Length; x++)
			{
				char lChr = lcFormat[x];

				// Collects one specifier: '%' followed by flag characters, separators, digits and
				// the first other character. That character is kept in the specifier and skipped
				// by the outer loop.
				if (lChr == '%')
				{
					StringBuilder hexFormat = new StringBuilder();
					hexFormat.Append('%');

					bool endFormat = false;
					int y = x + 1;
					for (; y < lcFormat.Length && !endFormat; y++)
					{
						char c = lcFormat[y];
						hexFormat.Append(c);
						if (c == ' ' || c == '#' || c == '+' || c == ',' || c == '.')
							continue;

						if( c == 'd' || c == 'e' || c == 'f' || c == 's' || c == 'x')
						{
							// Steps back so the loop's increment leaves y on the terminating
							// character. The outer loop then moves x past it.
							y--;
							endFormat = true;
							continue;
						}

						if (!Char.IsDigit(c))
						{
							// Any other non-digit also ends the specifier and is included in it.
							// ParsePDFFeedbackFormat then writes such a specifier out literally.
							y--;
							endFormat = true;
						}
					}

					// Flushes pending literal text first so the output order matches the format.
					if (callFormat.Length > 0)
					{
						formatParts.Add(callFormat.ToString());
						callFormat.Length = 0;
					}

					if (hexFormat.Length > 0)
					{
						formatParts.Add(hexFormat.ToString());
						x = y;
					}
				}
				else
					callFormat.Append(lChr);
			}
			if (callFormat.Length > 0)
				formatParts.Add(callFormat.ToString());

			int argIdx = 1;
			StringBuilder lFormattedString = new StringBuilder();
			try
			{
				// argIdx only advances when a specifier actually consumed an argument. Literal
				// text and unrecognised specifiers leave it unchanged.
				foreach (string s in formatParts)
				{
					if (ParsePDFFeedbackFormat(lFormattedString, s, cx, obj, argv, argIdx))
						argIdx++;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return ThrowError(cx, JSErrorEnum.GeneralError);
			}

			IntPtr retString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, lFormattedString.ToString());

			rval = JavaScriptEngine.STRING_TO_JSVAL(retString);
			return true;
		}

		/// <summary>
		/// format  = %[,sep{0-4}][flags][width][.precision]format
		///   sep = 0, "," is the group separator and "." the decimal separator
		///       = 1, "." is the decimal separator without grouping (default)
		///       = 2, "." is the group separator and "," the decimal separator
		///       = 3, "," is the decimal separator without grouping
		///       = 4, "'" is the group separator and "." the decimal separator
		///   flags = +, always prefix a sign
		///         = space, prefix a space when no sign is present
		///         = 0, pad with zeros up to the width
		///         = #, alternate format
		///   width = The minimum character width
		///   precision = The number of decimals, only applied to %f
		///   format = One of format types: d, f, x or s.
		/// </summary>
		/// <returns>true when an argument was consumed</returns>
		bool ParsePDFFeedbackFormat(StringBuilder hexReplacement, string lcString, IntPtr cx, IntPtr obj, IntPtr[] e, int idx)
		{
			// "%,1+1.2d"

			#region Check for Format Specifier
			if (!lcString.StartsWith("%"))
			{
				hexReplacement.Append(lcString);
				return false;
			}

			int lcLen = lcString.Length;
			//A minimum format is 2 characters
			if (lcLen < 2)
			{
				hexReplacement.Append(lcString);
				return false;
			}
			#endregion

			#region Parse initial format specification
			int firstChar = 1;
			int separator = 1;
			// A comma is only a separator prefix directly after '%'. IndexOf gives -1 when there
			// is no comma, and both -1 and 1 pass this check. A comma anywhere else makes the
			// whole specifier literal text.
			int sepPos = lcString.IndexOf(',');
			if (Math.Abs(sepPos) != 1)
			{
				hexReplacement.Append(lcString);
				return false;
			}

			if (sepPos == 1)
			{
				firstChar++;
				// The digit after ",", e.g. ",2" in "%,2.2f", selects one of the five separator
				// styles listed above.
				switch (lcString[firstChar])
				{
					case '0':
						{
							separator = 0;
							break;
						}
					case '1':
						{
							separator = 1;
							break;
						}
					case '2':
						{
							separator = 2;
							break;
						}
					case '3':
						{
							separator = 3;
							break;
						}
					case '4':
						{
							separator = 4;
							break;
						}
					default:
						throw new Exception("Invalid Arguments");
				}
				firstChar++;
			}
			#endregion

			#region Parse flags
			PrintFcFlagsEnu flags = PrintFcFlagsEnu.None;
			bool finished = false;
			while (!finished)
			{
				// Running out of characters before a type letter means the specifier is
				// incomplete, so it is copied through unchanged.
				if (firstChar == lcLen)
				{
					hexReplacement.Append(lcString);
					return false;
				}

				char c = lcString[firstChar];
				switch (c)
				{
					//Signed
					case '+':
						flags |= PrintFcFlagsEnu.Signed;
						break;
					//Prefix a space when no sign is present
					case ' ':
						flags |= PrintFcFlagsEnu.NoSignPrefixSpace;
						break;
					//Pad with zeros where possible
					case '0':
						flags |= PrintFcFlagsEnu.PadZeros;
						break;
					//Alternate format
					case '#':
						flags |= PrintFcFlagsEnu.Alternate;
						break;
					default:
						// Steps back so the increment below lands on the first character that is
						// not a flag.
						firstChar--;
						finished = true;
						break;
				}
				// A '0' right after '%' is read as the zero-padding flag, never as part of the
				// width. "%05d" means pad with zeros to width 5.
				firstChar++;
			} 
			#endregion

			#region Collect Width
			//Collect the Width
			StringBuilder lcWidth = new StringBuilder();
			while (true)
			{
				if (firstChar == lcLen)
				{
					hexReplacement.Append(lcString);
					return false;
				}

				if (!Char.IsDigit(lcString[firstChar]))
					break;

				lcWidth.Append(lcString[firstChar++]);
			}

			int lnWidth = -1;
			// When lcWidth is empty, lnWidth stays -1, meaning no width.
			if (lcWidth.Length > 0)
				Int32.TryParse(lcWidth.ToString(), out lnWidth);
			#endregion

			#region Collect Decimal
			int lnDecimals = -1;
			//Collect the decimals
			if (lcString[firstChar] == '.')
			{
				StringBuilder lcDeci = new StringBuilder();
				firstChar++;
				while (true)
				{
					if (firstChar == lcLen || !Char.IsDigit(lcString[firstChar]))
						break;

					lcDeci.Append(lcString[firstChar++]);
				}

				if (lcDeci.Length == 0)
					throw new Exception("Invalid Arguments");

				Int32.TryParse(lcDeci.ToString(), out lnDecimals);
			}
			#endregion

			#region Formatting
			if (firstChar == lcLen)
			{
				hexReplacement.Append(lcString);
				return false;
			}

			//Select the format
			switch (lcString[firstChar])
			{
				#region String
				case 's':
					{
						// Every consuming specifier throws when the argument list is shorter than
						// its index. printf catches this and reports it as a script error.
						if (idx >= e.Length)
							throw new Exception("Invalid Arguments");

						IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, e[idx]);
						string lFString = JavaScriptEngine.JS_GetStringBytes(lJSString);
						hexReplacement.Append(lFString);

						return true;
					} 
				#endregion
				#region Floating Point & Decimal
				case 'd':
				case 'f':
					{
						bool isDecimal = lcString[firstChar] == 'd';

						//Faild asking for an invalid parameter
						if (idx >= e.Length)
							throw new Exception("Invalid Arguments");

						decimal dValue = 0;
						IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, e[idx]);
						string lValueString = JavaScriptEngine.JS_GetStringBytes(lJSString);

						//If the value is empty skip it
						if (String.IsNullOrEmpty(lValueString))
							return true;

						// Parsed with PDFUtil.NFI rather than the current culture, so the input's
						// decimal separator does not follow the user's locale.
						dValue = Decimal.Parse(lValueString, PDFUtil.NFI);

						//Check for applied format
						StringBuilder sb = new StringBuilder();
						NumberFormatInfo ni = new NumberFormatInfo();
						switch (separator)
						{

								//Grouping
							case 0:
								{
									// "#,0" turns on digit grouping, and ni supplies the actual
									// group and decimal characters. With separator 2, 1234.5 as
									// "%,2.2f" prints "1.234,50".
									sb.Append("{0:#,0");
									ni.NumberGroupSeparator = ",";
									ni.NumberDecimalSeparator = ".";
									break;
								}
							case 2:
								{
									sb.Append("{0:#,0");
									ni.NumberGroupSeparator = ".";
									ni.NumberDecimalSeparator = ",";
									break;
								}
								//No Grouping
							case 1:
								{
									sb.Append("{0:0");
									ni.NumberGroupSeparator = ",";
									ni.NumberDecimalSeparator = ".";
									break;
								}
							case 3:
								{
									sb.Append("{0:0");
									ni.NumberGroupSeparator = ".";
									ni.NumberDecimalSeparator = ",";
									break;
								}
							case 4:
								{
									sb.Append("{0:#,0");
									ni.NumberGroupSeparator = "'";
									ni.NumberDecimalSeparator = ".";
									break;
								}
						}

						//Decimals only apply to %f
						if (!isDecimal && lnDecimals > 0)
						{
							sb.Append('.');
							sb.Append('0', lnDecimals);
						}
						sb.Append('}');

						StringBuilder s = new StringBuilder();
						s.AppendFormat(ni, sb.ToString(), dValue);
						string t = s.ToString();
						s.Length = 0;

						//If the value is negative move the sign to the front after all the processing
						if (dValue < 0)
						{
							// The pattern's own '-' is removed and written first, so sign and zero
							// padding come out as "-0042" rather than "00-42".
							t = t.Substring(1);
							s.Append('-');
						}

						//Prefix + sign
						if ((flags & PrintFcFlagsEnu.Signed) == PrintFcFlagsEnu.Signed && dValue >= 0)
							s.Append('+');
						//Prefix ' ' when no sign is present
						else if ((flags & PrintFcFlagsEnu.NoSignPrefixSpace) == PrintFcFlagsEnu.NoSignPrefixSpace && dValue >= 0)
							s.Append(' ');

						//Zero Padding
						if ((lnWidth - t.Length - s.Length) > 0 && (flags & PrintFcFlagsEnu.PadZeros) == PrintFcFlagsEnu.PadZeros)
							s.Append('0', lnWidth - t.Length - s.Length);

						s.Append(t);

						//Pad to the width
						if (lnWidth > 0)
							hexReplacement.AppendFormat("{0," + lnWidth.ToString() + "}", s.ToString());
						else
							hexReplacement.Append(s.ToString());

						//Append the decimal separator when no precision is given
						if (!isDecimal && lnDecimals == -1)
							hexReplacement.Append(ni.NumberDecimalSeparator);

						return true;
					} 
				#endregion
				case 'x':  //Hex
					{
						//Faild asking for an invalid parameter
						if (idx >= e.Length)
							throw new Exception("Invalid Arguments");

						double dValue = 0;
						// A value that is not a number consumes its argument but writes nothing.
						if (JavaScriptEngine.JS_ValueToNumber(cx, e[idx], ref dValue))
						{
							// Truncated to int. Convert.ToString prints negatives in two's
							// complement, so -1 gives "FFFFFFFF".
							int iValue = (int)dValue;
							hexReplacement.Append(Convert.ToString(iValue, 16).ToUpper());
						}

						return true;
					}
				// %e is not supported. It is copied literally and consumes no argument.
				case 'e':
				default:
					hexReplacement.Append(lcString);
					return false;
			}
			#endregion
		}

		/*
		 * Similar to printf, however the formatting is based on characters of the string instead of 
		 * single characters, e.g., calling util.printx with "99-99" and 1234 results in "12-34"
		 * 
		 * Format: Pass all characters through directly, except
		 * "?": fills in one character from the string
		 * "X": skips to the next alphanumeric character in str and fills it in
		 * "A": skips to the next letter in str and fills it in
		 * "9": skips to the next digit in str and fills it in
		 * "*": fills in remainder of str into format, "??*" will fill in the remainder of the str after skipping the 1st 2 chars
		 * "\": next char is passed directly
		 * ">": rest of format in uppercase, case of str ignored
		 * "<": rest of format in lowercase, case of str ignored
		 * "=": rest of format in whatever case specified by str
		 */
		public bool PrintX(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			//Check for errors
			if (argc < 2)
				return ThrowError(cx, JSErrorEnum.MissingArgError);
			if (argc > 2)
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

			//Convert Format
			IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			string formatString = JavaScriptEngine.JS_GetStringBytes(lJSString);

			//Convert str
			lJSString = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
			string targetString = JavaScriptEngine.JS_GetStringBytes(lJSString);

			//Setup the result string
			StringBuilder sb = new StringBuilder();
			// Set by '\'. The next format character is copied as is, but it still follows the
			// current case mode.
			bool literalChar = false;
			// The case mode set by '>', '<' or '=' lasts until the next mode character and affects
			// both literal and filled-in characters.
			PrintXCaseModeEnu caseMode = PrintXCaseModeEnu.Preserve;
			int targetIndex = 0;
			//Loop through the format string
			foreach (char c in formatString)
			{
				//Processing a literal char, pass directly through
				if (literalChar)
				{
					sb.Append(ConvertPrintXChar(c, caseMode));
					literalChar = false;
					continue;
				}

				//Setup the replace
				switch (c)
				{
					//Replace with a single char from the string
					case '?':
						// If str is used up, '?' outputs nothing, so the result can be shorter
						// than the format.
						if (targetIndex < targetString.Length)
						{
							sb.Append(ConvertPrintXChar(targetString[targetIndex], caseMode));
							targetIndex++;
						}
						break;

					//Replace with an single char from the string satisfying condition
					case 'X':
						//Consume chars until char is alphanumeric
						while (targetIndex < targetString.Length && !Char.IsLetterOrDigit(targetString[targetIndex]))
							targetIndex++;

						if (targetIndex >= targetString.Length)
							break;

						sb.Append(ConvertPrintXChar(targetString[targetIndex], caseMode));
						targetIndex++;
						break;

					//Replace with an single char from the string satisfying condition
					case 'A':
						//Consume chars until char is a letter
						while (targetIndex < targetString.Length && !Char.IsLetter(targetString[targetIndex]))
							targetIndex++;

						if (targetIndex >= targetString.Length)
							break;

						sb.Append(ConvertPrintXChar(targetString[targetIndex], caseMode));
						targetIndex++;
						break;

					//Replace with an single char from the string satisfying condition
					case '9':
						//Consume chars until char is a digit
						while (targetIndex < targetString.Length && !Char.IsDigit(targetString[targetIndex]))
							targetIndex++;

						if (targetIndex >= targetString.Length)
							break;

						sb.Append(ConvertPrintXChar(targetString[targetIndex], caseMode));
						targetIndex++;
						break;

					//Replace with the rest of string regarding of how much is left of string
					case '*':
						// '*' takes everything that is left. Any later fill character finds str
						// used up and outputs nothing.
						while (targetIndex < targetString.Length)
						{
							sb.Append(ConvertPrintXChar(targetString[targetIndex], caseMode));
							targetIndex++;
						}
						break;

					//Pass through the replace char
					case '\\':
						literalChar = true;
						break;

					//Turn on upper case replacement
					case '>':
						caseMode = PrintXCaseModeEnu.Upper;
						break;
					//Turn on lower case replacement
					case '<':
						caseMode = PrintXCaseModeEnu.Lower;
						break;
					//Preserve the case
					case '=':
						caseMode = PrintXCaseModeEnu.Preserve;
						break;

					//No replacement needed
					default:
						sb.Append(ConvertPrintXChar(c, caseMode));
						break;
				}
			}

			//Setup the return
			IntPtr retString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, sb.ToString());
			rval = JavaScriptEngine.STRING_TO_JSVAL(retString);
			return true;
		}

		char ConvertPrintXChar(char c, PrintXCaseModeEnu caseMode)
		{
			switch (caseMode)
			{
				case PrintXCaseModeEnu.Preserve:
					return c;
				case PrintXCaseModeEnu.Upper:
					return Char.ToUpper(c);
				default: //PrintXCaseModeEnu.Lower:
					return Char.ToLower(c);
			}
		}

		/// <summary>
		/// return = util.scand( cFormat, cDate )
		/// cFormat: date format
		/// cDate: the date string to parse with the format
		/// FORMAT CHARS: http://msdn2.microsoft.com/en-us/library/8kb3ddd4(VS.80).aspx
		/// scand is opposite of printd
		/// </summary>
		public bool ScanD(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 2)
				return ThrowError(cx, JSErrorEnum.MissingArgError);
			if (argc > 2)
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

			IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
			// Uses the same m/M swap and lowercase am/pm as printd, so a string made by printd can
			// be read back with the same format.
			string lcFormat = LowerAMPM(JavaScriptEngine.JS_GetStringBytes(lJSString));

			lJSString = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
			string lJSDate = JavaScriptEngine.JS_GetStringBytes(lJSString);

			DateTimeFormatInfo lDTFI = new DateTimeFormatInfo();
			lDTFI.AMDesignator = lDTFI.AMDesignator.ToLower();
			lDTFI.PMDesignator = lDTFI.PMDesignator.ToLower();

			DateTime date;
			// The text is read as local time and converted to UTC, so the result is the reverse of
			// printd's UTC-to-local step.
			if (DateTime.TryParseExact(lJSDate, lcFormat, lDTFI, DateTimeStyles.AssumeLocal, out date))
			{
				DateTime localDate = TimeZone.CurrentTimeZone.ToUniversalTime(date);

				TimeSpan ts = localDate - new DateTime(1970, 1, 1);

				double msSince1970 = ts.TotalMilliseconds;

				lJSString = JavaScriptEngine.JS_NewDateObjectMsec(cx, msSince1970);

				rval = JavaScriptEngine.OBJECT_TO_JSVAL(lJSString);

				return true;
			}
			// Text that does not match the format exactly raises a GeneralError instead of
			// returning null.
			return ThrowError(cx, JSErrorEnum.GeneralError);
		}

		/// <summary>
		/// Swaps 'm' and 'M' except directly after a backslash. The backslash itself is kept, so
		/// .NET still treats the next character as a literal.
		/// </summary>
		string LowerAMPM(string lcString)
		{
			bool isDescriptor = false;
			char[] lcFormat = lcString.ToCharArray();

			for (int x = 0; x < lcFormat.Length; x++)
			{
				if (isDescriptor)
				{
					isDescriptor = false;
					continue;
				}

				switch (lcFormat[x])
				{
					//Escaped character
					case '\\':
						isDescriptor = true;
						break;

					//Uppercase M for months
					case 'm':
						lcFormat[x] = 'M';
						break;

					//Lowercase m for minutes
					case 'M':
						lcFormat[x] = 'm';
						break;

				}
			}

			// A one-letter format gets a leading "%", so .NET reads "d" as the day, not as the
			// short date pattern.
			return lcFormat.Length == 1 ? "%" + new String(lcFormat) : new String(lcFormat);
		}

		public bool StreamFromString(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1)
				return ThrowError(cx, JSErrorEnum.MissingArgError);

			Dictionary<string, IntPtr> cArgs = ProcessOptionalParameters(cx, argc, argv, new string[] { "cString", "cCharSet" });

			IntPtr jsvalue;
			if (!cArgs.TryGetValue("cString", out jsvalue))
				return ThrowError(cx, JSErrorEnum.MissingArgError);
			//Get cString
			IntPtr lJSString = JavaScriptEngine.JS_ValueToString(cx, jsvalue);
			string cString = JavaScriptEngine.JS_GetStringBytes(lJSString);

			//Get cCharSet that defaults to "utf-8"
			string cCharSet = "utf-8";
			if (cArgs.TryGetValue("cCharSet", out jsvalue))
			{
				lJSString = JavaScriptEngine.JS_ValueToString(cx, jsvalue);
				cCharSet = JavaScriptEngine.JS_GetStringBytes(lJSString);
			}

			Encoding lEncode;
			// Charset names are matched exactly and are case-sensitive. Any other name is a
			// TypeError. "utf-16" maps to little-endian UTF-16, and UHC is code page 949.
			switch (cCharSet)
			{
				case "utf-8":
					lEncode = System.Text.Encoding.UTF8;
					break;
				case "utf-16":
					lEncode = System.Text.Encoding.Unicode;
					break;
				case "Shift-JIS":
					lEncode = Encoding.GetEncoding("shift-jis");
					break;
				case "BigFive":
					lEncode = Encoding.GetEncoding("big5");
					break;
				case "GBK":
					lEncode = Encoding.GetEncoding("gb2312");
					break;
				case "UHC":
					lEncode = Encoding.GetEncoding(949);
					break;
				default:
					return ThrowError(cx, JSErrorEnum.TypeError);
			}

			// GetBytes writes no byte order mark, so the stream holds only the encoded text.
			byte[] cBytes = lEncode.GetBytes(cString);
			MemoryStream lms = new MemoryStream(cBytes);


			JSReadStream jsStream = new JSReadStream(lms);
			IntPtr jsStreamObject = jsStream.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
			rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsStreamObject);

			return true;
		}

		/// <summary>
		/// Turns a stream object into a JavaScript string.
		/// The encoding defaults to utf-8 and can be set with cCharSet.
		/// </summary>
		public bool StringFromStream(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1)
				return ThrowError(cx, JSErrorEnum.MissingArgError);

			Dictionary<string, IntPtr> cArgs = ProcessOptionalParameters(cx, argc, argv, new string[] { "oStream", "cCharSet" });

			IntPtr jsvalue;
			//Get oStream
			if (!cArgs.TryGetValue("oStream", out jsvalue))
				return ThrowError(cx, JSErrorEnum.MissingArgError);

			IntPtr lJSString = IntPtr.Zero;
			// The stream is used only through its script "read" method, so any object with a
			// compatible read() works.
			IntPtr lpStream = JavaScriptEngine.JSVAL_TO_OBJECT(jsvalue);

			MemoryStream lms = new MemoryStream();

			//Loop to read
			while (true)
			{
				//Read the stream
				IntPtr lReadMeth = IntPtr.Zero; //the read method
				IntPtr arg = IntPtr.Zero;
				try
				{
					// Requests up to 1024 bytes per call. The read result is expected as a hex
					// string with two digits per byte.
					IntPtr lArgument = JavaScriptEngine.JS_PushArguments(cx, ref arg, "i", 1024);
					if (JavaScriptEngine.JS_CallFunctionName(cx, lpStream, "read", 1, lArgument, ref lReadMeth))
					{
						//Convert to a string
						lJSString = JavaScriptEngine.JS_ValueToString(cx, lReadMeth);
						string lHex = JavaScriptEngine.JS_GetStringBytes(lJSString); //strings with hexidicemals

						//Read in till there is nothing else to read
						if (String.IsNullOrEmpty(lHex))
						{
							break;
						}

						//Convert hex to bytes
						for (int x = 0; x < lHex.Length; x += 2)
						{
							lms.WriteByte(Convert.ToByte(lHex.Substring(x, 2), 16));
						}
					}
					else
						return ThrowError(cx, JSErrorEnum.TypeError);
				}
				finally
				{
					// The arguments pushed for each read are popped even when a read fails or the
					// loop breaks.
					JavaScriptEngine.JS_PopArguments(cx, arg);
				}
			}

			Encoding lEncode;


			//Get cCharSet that defaults to "utf-8"
			string cCharSet = "utf-8";
			// The charset is only checked after the whole stream has been read, so an unknown name
			// still drains the stream first.
			if (cArgs.TryGetValue("cCharSet", out jsvalue))
			{
				lJSString = JavaScriptEngine.JS_ValueToString(cx, jsvalue);
				cCharSet = JavaScriptEngine.JS_GetStringBytes(lJSString);
			}

			switch (cCharSet)
			{
				case "utf-8":
					lEncode = System.Text.Encoding.UTF8;
					break;
				case "utf-16":
					lEncode = System.Text.Encoding.Unicode;
					break;
				case "Shift-JIS":
					lEncode = Encoding.GetEncoding("shift-jis");
					break;
				case "BigFive":
					lEncode = Encoding.GetEncoding("big5");
					break;
				case "GBK":
					lEncode = Encoding.GetEncoding("gb2312");
					break;
				case "UHC":
					lEncode = Encoding.GetEncoding(949);
					break;
				default:
					return ThrowError(cx, JSErrorEnum.TypeError);
			}

			byte[] lBuffer = lms.ToArray();
			string lString = lEncode.GetString(lBuffer);

			lJSString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, lString);
			rval = JavaScriptEngine.STRING_TO_JSVAL(lJSString);

			return true;
		}
	}
}
