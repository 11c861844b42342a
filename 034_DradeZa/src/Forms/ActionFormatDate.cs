using System;
using System.Text;
using DradeZa.Actions;

namespace DradeZa.Forms
{
	/// <summary>
	/// Represents an AFDateFormat format action.
	/// </summary>
	public class ActionFormatDate
	{
		/// <summary>
		/// -1 for none, otherwise the selected date format.
		/// </summary>
		public int DateFormatIndex = -1;

		/// <summary>
		/// The standard PDF JavaScript Date format.
		/// </summary>
		public string DateFormat = string.Empty;

		/// <summary>
		/// Converts a JavaScript action into an instance of this action.
		/// </summary>
		/// <param name="pAction">The action.</param>
		public static ActionFormatDate CreateFromAction(ActionJavaScript pAction)
		{
			if (pAction == null)
			{
				return null;
			}

			int tmp = -1;
			string[] args = null;
			string script = pAction.Code.Script.Trim();
			ActionFormatDate action = null;

			// Both Ex names go first, because the shorter Format and Keystroke names are prefixes
			// of them.
			if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFDATE_FORMATEX, 1)) != null ||
					(args = ActionFormatHelper.GetActionFormatArgs(script, AFDATE_KEYSTROKEEX, 1)) != null)
			{
				action = new ActionFormatDate();
				action.DateFormat = args[0];
			}
			else if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFDATE_FORMAT, 1)) != null ||
					(args = ActionFormatHelper.GetActionFormatArgs(script, AFDATE_KEYSTROKE, 1)) != null)
			{
				if (Int32.TryParse(args[0], out tmp))
				{
					action = new ActionFormatDate();
					action.DateFormatIndex = tmp;
				}
			}

			return action;
		}

		/// <summary>
		/// Swaps the case of 'm' and 'M' so that minutes and months are written as pdf actions expect them.
		/// </summary>
		/// <param name="pFormatString">The .net format string</param>
		/// <returns>Date format string applicable to pdf actions.</returns>
		public string ConvertFromDotNetFormatting(string pFormatString)
		{
			StringBuilder builder = new StringBuilder();

			for (int i = 0; i < pFormatString.Length; i++)
			{
				char c = pFormatString[i];
				if (c == 'm')
				{
					builder.Append('M');
				}
				else if (c == 'M')
				{
					builder.Append('m');
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Defines the action for the JavaScript code.
		/// </summary>
		public override string ToString()
		{
			// An indexed source with no pattern set is written back in the indexed form.
			if (string.IsNullOrEmpty(DateFormat) && DateFormatIndex >= 0)
			{
				return "AFDate_Format(" + DateFormatIndex + ");";
			}
			return "AFDate_FormatEx(\"" + DateFormat + "\");";
		}

		/// <summary>
		/// Defines the keystroke action for the JavaScript code.
		/// </summary>
		public string ToStringKeyStroke()
		{
			return "AFDate_KeystrokeEx(\"" + DateFormat + "\");";
		}

		private static string AFDATE_FORMAT = "AFDate_Format";
		private static string AFDATE_KEYSTROKE = "AFDate_Keystroke";
		private static string AFDATE_FORMATEX = "AFDate_FormatEx";
		private static string AFDATE_KEYSTROKEEX = "AFDate_KeystrokeEx";
	}
}
