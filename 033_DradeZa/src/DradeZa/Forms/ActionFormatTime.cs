/*
 * Parses AFTime format or keystroke calls into a time-format index or a pattern string, and writes
 * either call back out. The one-argument CreateFromAction tries the AFTime_Format prefix first and
 * then AFTime_Keystroke. For each prefix, the Ex form yields a pattern and the plain form yields
 * an index. The output methods choose between the two forms by whether the index is -1.
 */
namespace DradeZa.Forms
{
    using DradeZa.Actions;

    public class ActionFormatTime
    {
        #region Member Vars

        public int TimeFormatIndex = -1;
        public string TimeFormat = string.Empty;

        #endregion

        #region Static Create

        /// <summary>
        /// fctName and its Ex variant are matched case-sensitively, so this same code parses both
        /// the format calls and the keystroke calls.
        /// </summary>
        public static ActionFormatTime CreateFromAction(ActionJavaScript action, string fctName)
        {
            if (action == null)
            {
                return null;
            }

            var script = action.Code.Script;

            var lfctname = fctName.ToLower();

            // The prefix test is case sensitive, and the Ex pattern keeps its original case.
            if (script.Trim().StartsWith(fctName + "Ex("))
            {
                // Example: AFTime_FormatEx("HH:MM"); leaves "HH:MM"); and the split keeps HH:MM
                // with its case. A pattern holding a comma, parenthesis or semicolon is cut at
                // that character.
                script = script.Trim().Replace(fctName + "Ex(", string.Empty);
                char[] trimCommaChars = { ',', ')', ';' };
                string[] scriptSplit = script.Split(trimCommaChars);
                string index = scriptSplit[0].Replace("\"", "");
                var exformat = new ActionFormatTime();
                exformat.TimeFormat = index;
                return exformat;
            }

            if (script.Trim().StartsWith(fctName + "("))
            {
                script = script.ToLower().Trim().Replace(lfctname + "(", string.Empty);
                char[] trimCommaChars = { ',', ')', ';' };
                string[] scriptSplit = script.Split(trimCommaChars);
                string index = scriptSplit[0].Replace("\"", "");
                var format = new ActionFormatTime();
                int qindex = -1;
                // If the argument does not parse, TryParse stores 0, so the index is 0 and the
                // indexed form is the one written later.
                int.TryParse(index, out qindex);
                format.TimeFormatIndex = qindex;
                return format;
            }

            return null;
        }

        public static ActionFormatTime CreateFromAction(ActionJavaScript action)
        {
            var output = CreateFromAction(action, "AFTime_Format");
            if (output == null)
            {
                output = CreateFromAction(action, "AFTime_Keystroke");
            }

            return output;
        }

        #endregion

        #region Format

        public override string ToString()
        {
            string ret = string.Empty;

            if (this.TimeFormatIndex != -1)
            {
                ret = "AFTime_Format(" + this.TimeFormatIndex + ");";
            }
            else
            {
                ret = "AFTime_FormatEx(\"" + this.TimeFormat + "\");";
            }

            return ret;
        }

        #endregion

        #region Keystroke

        public string ToStringKeyStroke()
        {
            string ret = string.Empty;

            if (this.TimeFormatIndex != -1)
            {
                ret = "AFTime_Keystroke(" + this.TimeFormatIndex + ");";
            }
            else
            {
                ret = "AFTime_KeystrokeEx(\"" + this.TimeFormat + "\");";
            }

            return ret;
        }

        #endregion
    }
}
