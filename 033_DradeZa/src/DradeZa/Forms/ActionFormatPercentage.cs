/*
 * Parses the decimal-places and separator-style arguments of an AFPercent_Format call, and writes
 * them back as either AFPercent_Format or AFPercent_Keystroke with the same two arguments.
 */
namespace DradeZa.Forms
{
    using System;

    using DradeZa.Actions;

    public class ActionFormatPercentage
    {
        #region Member Vars

        /// <summary>
        /// This default of 2 holds only for instances not built by CreateFromAction, which always
        /// overwrites both fields.
        /// </summary>
        public int DecimalPlacesIndex = 2;

        public int SeparatorStyleIndex = 0;

        #endregion

        #region Static Create

        public static ActionFormatPercentage CreateFromAction(ActionJavaScript action)
        {
            if (action == null)
            {
                return null;
            }

            var script = action.Code.Script;

            if (!script.Trim().StartsWith("AFPercent_Format("))
            {
                return null;
            }

            // Example: AFPercent_Format(2, 0); becomes 2, 0 once the prefix and ); are removed,
            // and then splits into 2 and 0. TryParse accepts the space before 0, and it leaves 0
            // for any argument it cannot parse.
            script = script.ToLower().Replace("afpercent_format(", string.Empty);
            script = script.ToLower().Replace(");", string.Empty);
            string[] formatParams = script.Split(new Char[] { ',' });

            int decGtIdx = 0;
            int.TryParse(formatParams[0], out decGtIdx);

            int seperatorStyleIdx = 0;
            int.TryParse(formatParams[1], out seperatorStyleIdx);

            ActionFormatPercentage porcentage = new ActionFormatPercentage();

            porcentage.DecimalPlacesIndex = decGtIdx;
            porcentage.SeparatorStyleIndex = seperatorStyleIdx;

            return porcentage;
        }

        #endregion

        #region Format

        public override string ToString()
        {
            string ret =
                "AFPercent_Format(";

            ret += (this.DecimalPlacesIndex.ToString()) + ", ";
            ret += SeparatorStyleIndex.ToString() + ");";

            return ret;
        }

        #endregion

        #region Keystroke

        public string ToStringKeyStroke()
        {
            string ret =
                "AFPercent_Keystroke(";

            ret += (this.DecimalPlacesIndex.ToString()) + ", ";
            ret += SeparatorStyleIndex.ToString() + ");";

            return ret;
        }

        #endregion
    }
}
