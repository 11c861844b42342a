/*
 * Base for markup script commands: it holds the property key names and line-style names that
 * derived commands share, plus the dash arrays for the dashed styles. The public MatchDashPattern
 * turns a dash array back into a style name by checking it against each dashed table in turn with
 * the private overload. That overload needs equal length and equal elements in the same order.
 * Null input, or an array that matches no table, yields "solid". The cloudy style names are
 * declared here but never returned by that lookup.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Types;
using Mirilix.Core.Graphics;

namespace Mirilix.Script.Commands
{
  /// <summary>
  /// The abstract class for Markup commands.
  /// </summary>
  internal abstract class ASCmdMarkup : ASCmd
  {
    protected const String KEY_TYPE = "type";
    protected const String KEY_PAGE = "page";
    protected const String KEY_AUTHOR = "author";
    protected const String KEY_SUBJECT = "subject";
    protected const String KEY_COMMENT = "comment";
    protected const String KEY_COLOR = "color";
    protected const String KEY_COLOR_FILL = "colorfill";
    protected const String KEY_COLOR_TEXT = "colortext";
    protected const String KEY_OPACITY = "opacity";
    protected const String KEY_OPACITY_FILL = "opacityfill";
    protected const String KEY_ROTATION = "rotation";
    protected const String KEY_PARENT = "parent";
    protected const String KEY_GROUPED = "grouped";
    protected const String KEY_STATUS = "status";
    protected const String KEY_CHECKED = "checked";
    protected const String KEY_LOCKED = "locked";
    protected const String KEY_DATECREATED = "datecreated";
    protected const String KEY_DATEMODIFIED = "datemodified";
    protected const String KEY_LINEWIDTH = "linewidth";
    protected const String KEY_LINESTYLE = "linestyle";
    protected const String KEY_X = "x";
    protected const String KEY_Y = "y";
    protected const String KEY_WIDTH = "width";
    protected const String KEY_HEIGHT = "height";
    protected const String KEY_SPACE = "space";
    protected const String KEY_LAYER = "layer";
    protected const String KEY_CAPTURE_COUNT = "captureCount";

    /// <summary>
    /// Line-style names, each paired by name with a VAL_LINESTYLE_ array below; solid and the two
    /// cloudy styles have no dash array here.
    /// </summary>
    protected const String KEY_LINESTYLE_SOLID = "solid";
    protected const String KEY_LINESTYLE_DASHED1 = "dashed1";
    protected const String KEY_LINESTYLE_DASHED2 = "dashed2";
    protected const String KEY_LINESTYLE_DASHED3 = "dashed3";
    protected const String KEY_LINESTYLE_DASHED4 = "dashed4";
    protected const String KEY_LINESTYLE_DASHED5 = "dashed5";
    protected const String KEY_LINESTYLE_DASHED6 = "dashed6";
    protected const String KEY_LINESTYLE_CLOUDY1 = "cloudy1";
    protected const String KEY_LINESTYLE_CLOUDY2 = "cloudy2";

    /// <summary>
    /// Each array alternates dash and gap lengths, as in a PDF dash array. Matching is exact by
    /// count and order, so {2,2,2,2} does not count as dashed1 even though it draws the same.
    /// </summary>
    protected static readonly float[] VAL_LINESTYLE_DASHED1 = { 2, 2 };
    protected static readonly float[] VAL_LINESTYLE_DASHED2 = { 3, 3 };
    protected static readonly float[] VAL_LINESTYLE_DASHED3 = { 4, 4 };
    protected static readonly float[] VAL_LINESTYLE_DASHED4 = { 4, 3, 2, 3 };
    protected static readonly float[] VAL_LINESTYLE_DASHED5 = { 4, 3, 16, 3 };
    protected static readonly float[] VAL_LINESTYLE_DASHED6 = { 8, 4, 4, 4 };


    /// <summary>
    /// Constructor.
    /// </summary>
    public ASCmdMarkup(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    { }

    /// <summary>
    /// Return the result string for the provided dash pattern.
    /// </summary>
    protected String MatchDashPattern(float[] pDashPattern)
    {
      // A null pattern skips every comparison and falls through to solid, so callers get a style
      // name and not an exception.
      if (pDashPattern != null)
      {
        // Tables are tried from dashed1 to dashed6 and the first match wins; no two tables are
        // equal, so the order never changes the result.
        if (MatchDashPattern(pDashPattern, VAL_LINESTYLE_DASHED1))
          return KEY_LINESTYLE_DASHED1;
        if (MatchDashPattern(pDashPattern, VAL_LINESTYLE_DASHED2))
          return KEY_LINESTYLE_DASHED2;
        if (MatchDashPattern(pDashPattern, VAL_LINESTYLE_DASHED3))
          return KEY_LINESTYLE_DASHED3;
        if (MatchDashPattern(pDashPattern, VAL_LINESTYLE_DASHED4))
          return KEY_LINESTYLE_DASHED4;
        if (MatchDashPattern(pDashPattern, VAL_LINESTYLE_DASHED5))
          return KEY_LINESTYLE_DASHED5;
        if (MatchDashPattern(pDashPattern, VAL_LINESTYLE_DASHED6))
          return KEY_LINESTYLE_DASHED6;
      }

      // Also reached for an empty array, since no table has length 0, and for any unknown pattern
      // such as {5,5}.
      return KEY_LINESTYLE_SOLID;
    }

    /// <summary>
    /// Compare two dash patterns to see if they are an exact match.
    /// </summary>
    private bool MatchDashPattern(float[] pPattern1, float[] pPattern2)
    {
      // Arrays of different length never match, which also keeps the loop below from indexing past
      // the shorter array.
      if (pPattern1.Length == pPattern2.Length)
      {
        for (int i = 0; i < pPattern1.Length; ++i)
        {
          // Stops at the first element that differs: {4,3,2,3} against dashed5 {4,3,16,3} fails at
          // index 2.
          if (!BBMath.Equals(pPattern1[i], pPattern2[i]))
            return false;
        }

        // Every element compared equal; two empty arrays also reach here.
        return true;
      }

      return false;
    }
  }
}
