namespace DradeZa.Forms
{
    using DradeZa.Actions;

    /// <summary>
    /// Holds the argument of a special-format script: a numeric index from the plain call, or a
    /// pattern string from the Ex call.
    /// </summary>
    public class ActionFormatSpecial
    {
        #region Member Vars

        /// <summary>
        /// -1 means no index was parsed; the pattern string is used instead.
        /// </summary>
        public int SpecialFormatIndex = -1;
        public string SpecialFormat = string.Empty;

        #endregion

        #region Static Create

        public static ActionFormatSpecial CreateFromAction(ActionJavaScript action, string fctName)
        {
            if (action == null)
            {
                return null;
            }

            var script = action.Code.Script;

            var lfctname = fctName.ToLower();

            // The Ex prefix is tested first because the plain prefix check would not match it
            // anyway, but the Ex branch must run before falling through. The match is case
            // sensitive, and the prefix is stripped by its length so the pattern keeps its case.
            if (script.Trim().StartsWith(fctName + "Ex("))
            {
                script = script.Trim().Substring((fctName + "Ex(").Length);
                char[] trimCommaChars = { ',', ')', ';' };
                string[] scriptSplit = script.Split(trimCommaChars);
                // Keeps the quoted first argument whole; an unquoted argument is cut at a comma,
                // parenthesis or semicolon, with quotes removed. The pattern keeps its case.
                int closeQuote = script.StartsWith("\"") ? script.IndexOf('"', 1) : -1;
                string index = closeQuote > 0 ? script.Substring(1, closeQuote - 1) : scriptSplit[0].Replace("\"", "");
                var exformat = new ActionFormatSpecial();
                exformat.SpecialFormat = index;
                return exformat;
            }

            if (script.Trim().StartsWith(fctName + "("))
            {
                script = script.ToLower().Trim().Replace(lfctname + "(", string.Empty);
                char[] trimCommaChars = { ',', ')', ';' };
                string[] scriptSplit = script.Split(trimCommaChars);
                string index = scriptSplit[0].Replace("\"", "");
                var format = new ActionFormatSpecial();
                int qindex = -1;
                // If parsing fails, TryParse sets the index to 0, not -1.
                int.TryParse(index, out qindex);
                format.SpecialFormatIndex = qindex;
                return format;
            }

            return null;
        }

        public static ActionFormatSpecial CreateFromAction(ActionJavaScript action)
        {
            // The format call is tried first and the keystroke call only when that does not match.
            var output = CreateFromAction(action, "AFSpecial_Format");
            if (output == null)
            {
                output = CreateFromAction(action, "AFSpecial_Keystroke");
            }

            return output;
        }

        #endregion

        #region Format

        public override string ToString()
        {
            string ret = string.Empty;

            // With no index this writes nothing, while the keystroke form falls back to the Ex
            // pattern.
            if (this.SpecialFormatIndex != -1)
            {
                ret = "AFSpecial_Format(" + this.SpecialFormatIndex + ");";
            }

            return ret;
        }

        #endregion

        #region Keystroke

        public string ToStringKeyStroke()
        {
            string ret = string.Empty;

            if (this.SpecialFormatIndex != -1)
            {
                ret = "AFSpecial_Keystroke(" + this.SpecialFormatIndex + ");";
            }
            else
            {
                ret = "AFSpecial_KeystrokeEx(\"" + this.SpecialFormat + "\");";
            }

            return ret;
        }

        #endregion
    }
}
