using System;

namespace DradeZa.Forms
{
	/// <summary>
	/// Helper class to parse the different AFNumber_Format, AFDate_Format etc.
	/// They all have identical syntax and just differ by the base name, and the number of arguments.
	/// </summary>
	public static class ActionFormatHelper
	{
		/// <summary>
		/// Gets the specific action format arguments for the script.
		/// </summary>
		/// <param name="pScript">The script.</param>
		/// <param name="pFuncName">Name of the function.</param>
		/// <param name="pArgc">The expected number of arguments.</param>
		public static string[] GetActionFormatArgs(string pScript, string pFuncName, int pArgc)
		{
			if (pArgc < 1 || string.IsNullOrEmpty(pFuncName) || !pScript.StartsWith(pFuncName, StringComparison.OrdinalIgnoreCase) || pScript.Length <= pFuncName.Length)
			{
				return null;
			}

			int count = 0, start = pFuncName.Length, end = pScript.Length;
			bool inString = false;
			string[] actionFormatArgs = new string[pArgc];

			// Only a call written with parentheses right after the name is split; otherwise every
			// slot stays null.
			if (pScript[start] == '(')
			{
				end = pScript.LastIndexOf(')');

				// Quotes toggle inString so commas inside a quoted argument do not split it. The
				// closing parenthesis also ends the last argument.
				for (int i = start + 1; i <= end && count < pArgc; i++)
				{
					if (pScript[i] == '"')
					{
						inString = !inString;
					}
					else if ((!inString && pScript[i] == ',') || i == end)
					{
						// Takes the text between the previous separator and this one and drops the
						// quotes. For AFX("a,b", 2) this gives "a,b" and " 2".
						actionFormatArgs[count++] = pScript.Substring(start + 1, i - 1 - start).Replace("\"", "");
						start = i;
					}
				}
			}

			return actionFormatArgs;
		}
	}
}
