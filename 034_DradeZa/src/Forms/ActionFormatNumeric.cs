using System;
using DradeZa.Actions;

namespace DradeZa.Forms
{
	/// <summary>
	/// Represents AFNumber_Format and AFNumber_Keystroke actions.
	/// </summary>
	public class ActionFormatNumeric
	{
		/// <summary>
		/// The separator style index.
		/// </summary>
		public int SeparatorStyleIndex;

		/// <summary>
		/// The negative number style.
		/// </summary>
		public int NegativeStyle;

		/// <summary>
		/// The currency style.
		/// </summary>
		public int CurrencyStyle;

		/// <summary>
		/// The currency symbol.
		/// </summary>
		public string CurrencySymbol = string.Empty;

		/// <summary>
		/// Gets the display currency symbol.
		/// </summary>
		public string GetDisplayCurrencySymbol()
		{
			if (string.IsNullOrEmpty(CurrencySymbol))
			{
				return " ";
			}

			return CurrencySymbol;
		}

		/// <summary>
		/// Sets the display currency symbol.
		/// </summary>
		/// <param name="pDisplaySymbol">The display symbol.</param>
		public void SetDisplayCurrencySymbol(string pDisplaySymbol)
		{
			if (pDisplaySymbol == " ")
			{
				CurrencySymbol = string.Empty;
			}
			else
			{
				CurrencySymbol = pDisplaySymbol;
			}
		}

		/// <summary>
		/// Is currency prepend
		/// </summary>
		public bool CurrencyPrepend;

		/// <summary>
		/// Puts in a space after the currency symbol
		/// </summary>
		public bool AfterWithSpace;

		/// <summary>
		/// Puts in a space before the currency symbol
		/// </summary>
		public bool BeforeWithSpace;

		/// <summary>
		/// Number of decimal places.
		/// </summary>
		public int DecimalPlacesIndex = 2;

		/// <summary>
		/// Creates a FormatNumeric from a javascript code action.
		/// </summary>
		public static ActionFormatNumeric CreateFromAction(ActionJavaScript action)
		{
			if (action == null)
			{
				return null;
			}

			string script = action.Code.Script;
			// The match here is case-sensitive and needs an opening parenthesis, unlike the shared
			// helper.
			if (!script.Trim().StartsWith("AFNumber_Format("))
			{
				return null;
			}

			// Lowercasing only strips the prefix. The closing ");" stays on the last argument,
			// which is why that argument is tested with StartsWith("true").
			script = script.ToLower().Replace("afnumber_format(", String.Empty);
			string[] actionFormatArgs = script.Split(',');
			int numDecimals = 0;
			// Parse failures leave the value at 0. Fewer than six comma-separated parts throws
			// IndexOutOfRangeException, because these reads are outside the try.
			Int32.TryParse(actionFormatArgs[0], out numDecimals);
			int sepStyle = 0;
			Int32.TryParse(actionFormatArgs[1], out sepStyle);
			int negStyle = 0;
			Int32.TryParse(actionFormatArgs[2], out negStyle);
			int currencyStyle = 0;
			Int32.TryParse(actionFormatArgs[3], out currencyStyle);
			ActionFormatNumeric formatNumeric = new ActionFormatNumeric();
			formatNumeric.DecimalPlacesIndex = numDecimals;
			formatNumeric.SeparatorStyleIndex = sepStyle;
			formatNumeric.NegativeStyle = negStyle;
			formatNumeric.CurrencyStyle = currencyStyle;

			// The sixth argument decides whether the symbol is prepended. Any text starting with
			// "true" counts.
			if (actionFormatArgs[5].ToLower().Trim().StartsWith("true"))
			{
				formatNumeric.CurrencyPrepend = true;
			}
			else
			{
				formatNumeric.CurrencyPrepend = false;
			}

			bool beforeSpace = false;
			bool afterSpace = false;
			string currencySymbol = string.Empty;
			try
			{
				string currStr = actionFormatArgs[4];

				if (currStr.IndexOf("\"") != -1)
				{
					currStr = currStr.Trim();
					currStr = currStr.Replace("\"", "");
				}

				// A leading space in the quoted symbol means a space after the number, and a
				// trailing space means a space before it. This mirrors ToStringInternal, which
				// writes "after" first.
				if (currStr.StartsWith(" "))
				{
					afterSpace = true;
				}

				if (currStr.EndsWith(" "))
				{
					beforeSpace = true;
				}

				currStr = currStr.Replace(" ", "");
				currStr = currStr.Replace("\"", "");
				string[] chars = currStr.Split(new string[] { "\\u" }, StringSplitOptions.RemoveEmptyEntries);
				if (currStr.IndexOf("\\u") == -1)
				{
					currencySymbol = currStr;
				}
				else if (chars != null)
				{
					foreach (string charval in chars)
					{
						char c = (char)Convert.ToInt32(charval, 16);
						currencySymbol += c.ToString();
					}
				}
			}
			catch
			{
				//Ignore
			}

			formatNumeric.CurrencySymbol = currencySymbol;
			formatNumeric.AfterWithSpace = afterSpace;
			formatNumeric.BeforeWithSpace = beforeSpace;
			return formatNumeric;
		}

		/// <summary>
		/// Outputs the java script for the actual action
		/// </summary>
		public string ToStringInternal(string fctName)
		{
			string retStr = fctName + "(";
			retStr = retStr + DecimalPlacesIndex.ToString() + ", ";
			retStr = retStr + SeparatorStyleIndex.ToString() + ", ";
			retStr = retStr + NegativeStyle.ToString() + ", ";
			// The currency style is always written as 0, whatever CurrencyStyle holds.
			retStr += "0, ";
			string before = string.Empty, after = string.Empty;
			if (BeforeWithSpace && CurrencyPrepend)
			{
				before = " ";
			}

			if (AfterWithSpace && !CurrencyPrepend)
			{
				after = " ";
			}

			char[] chars = CurrencySymbol.ToCharArray();
			string curStr = string.Empty;
			foreach (char c in chars)
			{
				curStr += String.Format(@"\u{0:x4}", (int)c);
			}

			curStr = "\"" + after + curStr + before + "\"";
			string prepend = "false";
			if (CurrencyPrepend)
			{
				prepend = "true";
			}

			retStr = retStr + curStr + ", " + prepend + ");";
			return retStr;
		}

		/// <summary>
		/// Defines the action for the JavaScript code.
		/// </summary>
		public override string ToString()
		{
			return ToStringInternal("AFNumber_Format");
		}

		/// <summary>
		/// Defines the keystroke action for the JavaScript code.
		/// </summary>
		public string ToStringKeyStroke()
		{
			return ToStringInternal("AFNumber_Keystroke");
		}
	}
}
