using System;
using DradeZa.Actions;

namespace DradeZa.Forms
{
	/// <summary>
	/// Represents an AFTime format action.
	/// </summary>
	public class ActionFormatTime
	{
		/// <summary>
		/// -1 for none, otherwise the selected time format.
		/// </summary>
		public int TimeFormatIndex = -1;

		/// <summary>
		/// The standard Javascript time format string.
		/// </summary>
		public string TimeFormat = string.Empty;

		/// <summary>
		/// Converts a JavaScript action into an instance of this action.
		/// </summary>
		/// <param name="pAction">The action.</param>
		public static ActionFormatTime CreateFromAction(ActionJavaScript pAction)
		{
			if (pAction == null)
			{
				return null;
			}

			int tmp = -1;
			string[] args = null;
			string script = pAction.Code.Script.Trim();
			ActionFormatTime action = null;

			// FormatEx is checked first because AFTime_Format is a prefix of AFTime_FormatEx and
			// would also match it.
			if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFTIME_FORMATEX, 1)) != null)
			{
				action = new ActionFormatTime();
				action.TimeFormat = args[0];
			}
			else if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFTIME_FORMAT, 1)) != null ||
					(args = ActionFormatHelper.GetActionFormatArgs(script, AFTIME_KEYSTROKE, 1)) != null)
			{
				if (Int32.TryParse(args[0], out tmp))
				{
					action = new ActionFormatTime();
					action.TimeFormatIndex = tmp;
				}
			}

			return action;
		}
		
		/// <summary>
		/// Defines the action for the JavaScript code.
		/// </summary>
		public override string ToString()
		{
			string script = string.Empty;

			if (TimeFormatIndex != -1)
			{
				script = "AFTime_Format(" + TimeFormatIndex.ToString() + ");";
			}
			else
			{
				// An index of -1 makes this emit the string form, even when TimeFormat is empty.
				script = "AFTime_FormatEx(\"" + TimeFormat + "\");";
			}

			return script;
		}

		/// <summary>
		/// Defines the keystroke action for the JavaScript code.
		/// </summary>
		public string ToStringKeyStroke()
		{
			string script = string.Empty;

			if (TimeFormatIndex != -1)
			{
				script = "AFTime_Keystroke(" + TimeFormatIndex.ToString() + ");";
			}
			else
			{
				script = "AFTime_KeystrokeEx(\"" + TimeFormat + "\");";
			}

			return script;
		}

		private static string AFTIME_FORMAT = "AFTime_Format";
		private static string AFTIME_KEYSTROKE = "AFTime_Keystroke";
		private static string AFTIME_FORMATEX = "AFTime_FormatEx";
	}
}
