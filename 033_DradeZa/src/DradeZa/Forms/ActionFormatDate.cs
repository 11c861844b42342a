/*
 * Parses an Acrobat date-format JavaScript call into either a numeric format index or a pattern
 * string, and writes the call back out as script text. CreateFromAction tells the two call shapes
 * apart by a case-sensitive prefix test. ToString picks the indexed form only when an index is set
 * and the pattern is empty; otherwise it writes the pattern form.
 */
namespace DradeZa.Forms
{
    using DradeZa.Actions;

    /// <summary>
    /// Reads either an indexed or a pattern date format, and writes the pattern form unless only an index is set.
    /// </summary>
    public class ActionFormatDate
    {
        #region Member Vars

        /// <summary>
        /// -1 means no index is set; the indexed branch of ToString needs a value of 0 or more.
        /// </summary>
        public int DateFormatIndex = -1;
        public string DateFormat = string.Empty;

        #endregion

        #region Static Create

        public static ActionFormatDate CreateFromAction(ActionJavaScript action)
        {
            if (action == null)
            {
                return null;
            }

            var script = action.Code.Script;

            // Example: AFDate_FormatEx("mm/dd/yyyy"); loses its prefix, the closing ); and every
            // quote, leaving mm/dd/yyyy with its case kept.
            if (script.Trim().StartsWith("AFDate_FormatEx("))
            {
                script = script.Trim().Replace("afdate_formatex(", string.Empty);
                script = script.Trim().Replace("AFDate_FormatEx(", string.Empty);
                script = script.Replace(");", string.Empty);
                string qidx2 = script.Replace("\"", "");
                var exformat = new ActionFormatDate();
                exformat.DateFormat = qidx2;
                return exformat;
            }

            if (script.Trim().StartsWith("AFDate_Format("))
            {
                // Example: AFDate_Format(2); becomes 2); and the split keeps 2. If the argument
                // does not parse, TryParse stores 0, so the index becomes 0 rather than -1.
                script = script.ToLower().Trim().Replace("afdate_format(", string.Empty);
                char[] trimCommaChars = { ',', ')', ';' };
                string[] scriptSplit = script.Split(trimCommaChars);
                string index = scriptSplit[0].Replace("\"", "");
                var format = new ActionFormatDate();
                int qindex = -1;
                int.TryParse(index, out qindex);
                format.DateFormatIndex = qindex;
                return format;
            }

            return null;
        }

        #endregion

        #region Format

        public override string ToString()
        {
            // An indexed source with no pattern set is written back in the indexed form.
            if (string.IsNullOrEmpty(this.DateFormat) && this.DateFormatIndex >= 0)
            {
                return "AFDate_Format(" + this.DateFormatIndex + ");";
            }

            string ret = "AFDate_FormatEx(\"" + this.DateFormat + "\");";
            return ret;
        }

        #endregion

        #region Keystroke

        /// <summary>
        /// Uses only DateFormat; the index is not consulted here.
        /// </summary>
        public string ToStringKeyStroke()
        {
            string ret = "AFDate_KeystrokeEx(\"" + this.DateFormat + "\");";
            return ret;
        }

        #endregion
    }
}
