using System;
using DradeZa.Actions;

namespace DradeZa.Forms
{
	/// <summary>
	/// Represents an AFSpecific format action.
	/// </summary>
	public class ActionFormatSpecial
	{
		/// <summary>
		/// -1 for none, otherwise the selected special format.
		/// </summary>
		public int SpecialFormatIndex = -1;

		/// <summary>
		/// The special format
		/// </summary>
		public string SpecialFormat = string.Empty;

		/// <summary>
		/// Converts a JavaScript action into an instance of this action.
		/// </summary>
		/// <param name="pAction">The action.</param>
		public static ActionFormatSpecial CreateFromAction(ActionJavaScript pAction)
		{
			if (pAction == null)
			{
				return null;
			}

			int tmp = -1;
			string[] args = null;
			string script = pAction.Code.Script.Trim();
			ActionFormatSpecial action = null;

			// The Ex name is tried first because the shorter Keystroke name is a prefix of it and
			// would match too. The Ex argument is stored as the format string, not as an index.
			if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFSPECIAL_KEYSTROKEEX, 1)) != null)
			{
				action = new ActionFormatSpecial();
				action.SpecialFormat = args[0];
			}
			else if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFSPECIAL_KEYSTROKE, 1)) != null ||
					(args = ActionFormatHelper.GetActionFormatArgs(script, AFSPECIAL_FORMAT, 1)) != null)
			{
				// When the argument does not parse as an integer, null is returned and not an
				// empty action.
				if (Int32.TryParse(args[0], out tmp))
				{
					action = new ActionFormatSpecial();
					action.SpecialFormatIndex = tmp;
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

			if (SpecialFormatIndex != -1)
			{
				script = "AFSpecial_Format(" + SpecialFormatIndex.ToString() + ");";
			}

			return script;
		}

		/// <summary>
		/// Defines the keystroke action for the JavaScript code.
		/// </summary>
		public string ToStringKeyStroke()
		{
			string script = string.Empty;

			if (SpecialFormatIndex != -1)
			{
				script = "AFSpecial_Keystroke(" + SpecialFormatIndex.ToString() + ");";
			}
			else
			{
				// With no index set, the keystroke script falls back to the free-form format
				// string. ToString has no such fallback and returns an empty string.
				script = "AFSpecial_KeystrokeEx(\"" + SpecialFormat + "\");";
			}

			return script;
		}

		private static string AFSPECIAL_FORMAT = "AFSpecial_Format";
		private static string AFSPECIAL_KEYSTROKE = "AFSpecial_Keystroke";
		private static string AFSPECIAL_KEYSTROKEEX = "AFSpecial_KeystrokeEx";
	}
}
