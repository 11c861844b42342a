/*
 * Base for markup script commands. It holds the lower-case key names these commands share, the
 * line style names and six dash arrays. MatchDashPattern turns a dash array into a line style name
 * by testing it against those arrays in a fixed order through MatchArray. MatchArray compares the
 * lengths first and then each element with BBMath.Equals. Derived commands pass their engine,
 * command text and parameter list up through the constructor to ASCmd.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;
using DradeZa.Util;
using Mirilix.Windows;

namespace Mirilix.Script.Commands
{
    internal abstract class ASCmdMarkup : ASCmd
    {
        #region Fields

        protected const string KEY_TYPE = "type";
        protected const string KEY_PAGE = "page";
        protected const string KEY_AUTHOR = "author";
        protected const string KEY_SUBJECT = "subject";
        protected const string KEY_COMMENT = "comment";
        protected const string KEY_COLOR = "color";
        protected const string KEY_COLOR_FILL = "colorfill";
        protected const string KEY_COLOR_TEXT = "colortext";
        protected const string KEY_OPACITY = "opacity";
        protected const string KEY_OPACITY_FILL = "opacityfill";
        protected const string KEY_ROTATION = "rotation";
        protected const string KEY_PARENT = "parent";
        protected const string KEY_GROUPED = "grouped";
        protected const string KEY_STATUS = "status";
        protected const string KEY_CHECKED = "checked";
        protected const string KEY_LOCKED = "locked";
        protected const string KEY_DATECREATED = "datecreated";
        protected const string KEY_DATEMODIFIED = "datemodified";
        protected const string KEY_LINEWIDTH = "linewidth";
        protected const string KEY_LINESTYLE = "linestyle";
        protected const string KEY_X = "x";
        protected const string KEY_Y = "y";
        protected const string KEY_WIDTH = "width";
        protected const string KEY_HEIGHT = "height";
        protected const string KEY_SPACE = "space";
        protected const string KEY_LAYER = "layer";

        /// <summary>
        /// Line style names. MatchDashPattern only ever returns solid or one of the six dashed
        /// names; it never produces the two cloudy names.
        /// </summary>
        protected const string KEY_LINESTYLE_SOLID = "solid";
        protected const string KEY_LINESTYLE_DASHED1 = "dashed1";
        protected const string KEY_LINESTYLE_DASHED2 = "dashed2";
        protected const string KEY_LINESTYLE_DASHED3 = "dashed3";
        protected const string KEY_LINESTYLE_DASHED4 = "dashed4";
        protected const string KEY_LINESTYLE_DASHED5 = "dashed5";
        protected const string KEY_LINESTYLE_DASHED6 = "dashed6";

        protected const string KEY_LINESTYLE_CLOUDY1 = "cloudy1";
        protected const string KEY_LINESTYLE_CLOUDY2 = "cloudy2";

        /// <summary>
        /// Dash arrays paired by number with the dashed names; for example, dashed4 is {4, 3, 2,
        /// 3}. The fields are readonly but the array elements are not, and the arrays are static,
        /// so writing into one would change matching for every command.
        /// </summary>
        protected static readonly float[] VAL_LINESTYLE_DASHED1 = new[] { 2f, 2f };
        protected static readonly float[] VAL_LINESTYLE_DASHED2 = new[] { 3f, 3f };
        protected static readonly float[] VAL_LINESTYLE_DASHED3 = new[] { 4f, 4f };
        protected static readonly float[] VAL_LINESTYLE_DASHED4 = new[] { 4f, 3f, 2f, 3f };
        protected static readonly float[] VAL_LINESTYLE_DASHED5 = new[] { 4f, 3f, 16f, 3f };
        protected static readonly float[] VAL_LINESTYLE_DASHED6 = new[] { 8f, 4f, 4f, 4f };

        #endregion Fields

        #region Constructor

        public ASCmdMarkup(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Protected Methods

        /// <summary>
        /// Tests the arrays from dashed1 to dashed6 and returns the first match. Null, an empty
        /// array, or an array that matches none of them gives solid. Example: {3, 3} fails dashed1
        /// on its first element, then matches dashed2. {2, 2, 2, 2} fails every test on length and
        /// returns solid.
        /// </summary>
        protected string MatchDashPattern(float[] pDashPattern)
        {
            if (pDashPattern != null)
            {
                if (MatchArray(pDashPattern, VAL_LINESTYLE_DASHED1))
                    return KEY_LINESTYLE_DASHED1;
                if (MatchArray(pDashPattern, VAL_LINESTYLE_DASHED2))
                    return KEY_LINESTYLE_DASHED2;
                if (MatchArray(pDashPattern, VAL_LINESTYLE_DASHED3))
                    return KEY_LINESTYLE_DASHED3;
                if (MatchArray(pDashPattern, VAL_LINESTYLE_DASHED4))
                    return KEY_LINESTYLE_DASHED4;
                if (MatchArray(pDashPattern, VAL_LINESTYLE_DASHED5))
                    return KEY_LINESTYLE_DASHED5;
                if (MatchArray(pDashPattern, VAL_LINESTYLE_DASHED6))
                    return KEY_LINESTYLE_DASHED6;
            }
            return KEY_LINESTYLE_SOLID;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Returns false at once when the lengths differ, so {4, 3} against {4, 3, 2, 3} is false
        /// without any element test. Otherwise the first element pair that fails BBMath.Equals
        /// gives false. pSource must not be null; MatchDashPattern checks that before calling.
        /// </summary>
        private bool MatchArray(float[] pSource, float[] pTarget)
        {
            if (pSource.Length == pTarget.Length)
            {
                for (int i = 0; i < pSource.Length; i++)
                {
                    if (!BBMath.Equals(pSource[i], pTarget[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        #endregion Private Methods
    }
}
