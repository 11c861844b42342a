using System;
using DradeZa.Actions;

namespace DradeZa.Forms
{
	/// <summary>
	/// Represents an AFPercentage format action.
	/// </summary>
	public class ActionFormatPercentage
	{
		/// <summary>
		/// The separator style index.
		/// </summary>
		public int SeparatorStyleIndex;

		/// <summary>
		/// Number of decimal places.
		/// </summary>
		public int DecimalPlacesIndex = 2;

		/// <summary>
		/// Converts a JavaScript action into an instance of this action.
		/// </summary>
		/// <param name="pAction">The action.</param>
		public static ActionFormatPercentage CreateFromAction(ActionJavaScript pAction)
		{
			if (pAction == null)
			{
				return null;
			}

			int tmp = -1;
			string[] args = null;
			string script = pAction.Code.Script.Trim();
			ActionFormatPercentage action = null;

			// The first argument is the decimal places and the second is the separator style. An
			// argument that does not parse keeps its default: 2 places and separator style 0.
			if ((args = ActionFormatHelper.GetActionFormatArgs(script, AFPERCENT_FORMAT, 2)) != null ||
					(args = ActionFormatHelper.GetActionFormatArgs(script, AFPERCENT_KEYSTROKE, 2)) != null)
			{
				action = new ActionFormatPercentage();
				if (Int32.TryParse(args[0], out tmp))
				{
					action.DecimalPlacesIndex = tmp;
				}

				if (Int32.TryParse(args[1], out tmp))
				{
					action.SeparatorStyleIndex = tmp;
				}
			}

			return action;
		}

		/// <summary>
		/// Defines the action for the JavaScript code.
		/// </summary>
		public override string ToString()
		{
			return "AFPercent_Format(" + DecimalPlacesIndex.ToString() + ", " +
					SeparatorStyleIndex.ToString() + ");";
		}

		/// <summary>
		/// Defines the keystroke action for the JavaScript code.
		/// </summary>
		public string ToStringKeyStroke()
		{
			return "AFPercent_Keystroke(" + DecimalPlacesIndex.ToString() + ", " +
					SeparatorStyleIndex.ToString() + ");";
		}

		private static string AFPERCENT_FORMAT = "AFPercent_Format";
		private static string AFPERCENT_KEYSTROKE = "AFPercent_Keystroke";
	}
}
