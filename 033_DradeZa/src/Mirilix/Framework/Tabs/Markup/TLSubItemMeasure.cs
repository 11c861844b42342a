using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix;
using Redline = DradeZa.GlobalRedlineSettings;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.MarkupAnnotations;
using DradeZa.Annotations.MarkupAnnotations.AppearanceProperties;
using DradeZa.Appearances;
using DradeZa.Concerns;
using DradeZa.Flags;
using DradeZa.Spaces;
using DradeZa.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.Factories;
using Mirilix.Utilities.GUI.Resources;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Popups;
using Mirilix.Utilities.GUI.Buttons;
using Mirilix.Utilities.GUI.TextBoxes;
using Mirilix.Utilities.GUI.Controls;
using Mirilix.Utilities.GUI.FloatingControls;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Parser;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.RichText.Tags;
using Mirilix.Framework.MainWindow;
using xfa;
using DradeZa.Bookmarks;
using Mirilix.Framework.Views;
namespace Mirilix.Framework.Tabs.Markup
{
    // A tree list view item with a scaled measurement value.
internal class TLSubItemMeasure : ATLSubItem
{
  // The units of the measurement.
  private string _targetUnit;

  // The scaled measurement value in the same units as TargetUnit.
  private float _scaledValue;

  // The number of digits after the decimal place that will be displayed as part of the text.
  private int _precision;

  // The rounded scaled value, which is used for sorting scaled measurements.
  private float _roundedValue;

  // The formatted scaled measurement in the correct units with the correct precision.
  private string _formattedValue;

  /// <summary>
  /// Creates a new instance of the TLSubItemMeasure class
  /// </summary>
  /// <param name="pTargetUnit">The scaled measurement value's units.</param>
  /// <param name="pScaledValue">The measurement value.</param>
  /// <param name="pPrecision">The number of digits after the decimal place that will be displayed as part of the text.</param>
  public TLSubItemMeasure(string pTargetUnit, float pScaledValue, int pPrecision)
  {
    // Zero, negative and NaN values all fall to the else branch, so such an item shows an empty
    // string and sorts as 0.
    _targetUnit = pTargetUnit;
    _precision = pPrecision;
    if (pScaledValue > 0)
    {
      _scaledValue = pScaledValue;
      // Rounding keeps one digit more than is shown, so sorting can still separate values that
      // display the same. For example, with precision 2, 3.14159 is kept as 3.142 and shown as
      // "3.14".
      _roundedValue = (float) System.Math.Round((double) _scaledValue, _precision + 1);
      // The "N" format adds group separators and rounds again to the shown precision. For example,
      // 1234.567 with precision 2 is shown as "1,234.57".
      _formattedValue = _roundedValue.ToString(String.Format("N{0}", pPrecision));
    }
    else
    {
      _scaledValue = 0;
      _roundedValue = 0;
      _formattedValue = "";
    }
  }
  
  /// <summary>
  /// Get the height of the subitem.
  /// </summary>
  /// <value>The height of the subitem in pixels.</value>
  public override int Height
  {
    get
    {
      return m_oTLView.StandardTextHeight;
    }
  }
  
  protected override bool ShowInTree
  {
    get { return true; }
  }

  /// <summary>
  /// Retrieves the scaled measurement value as a formatted string with the correct number of digits after the
  /// decimal and the correct unit symbol.
  /// </summary>
  public string FormattedValue
  {
    get { return _formattedValue; }
  }

  /// <summary>
  /// Retrieves the raw scaled measurement value.
  /// </summary>
  public float ScaledValue
  {
    get { return _scaledValue; }
  }

  /// <summary>
  /// This method is called when this subitem is to be drawn.
  /// </summary>
  /// <param name="g">The graphics context that the subitem should be drawn onto.</param>
  /// <param name="pActive">true if the parent node that the subitem belongs to is the selected item, false otherwise.</param>
  public override void Paint(Graphics g, bool pActive)
  {
    DrawText(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
  }



  /// <summary>
  /// This method is called when this subitem is drawn while being edited (when it is in a popup tree).
  /// </summary>
  /// <param name="g">The graphics context that the subitem should be drawn onto.</param>
  /// <param name="pRectangle">The rectangle that should be drawn in, specified in the form's coordinate system.</param>
  /// <param name="pForeColor">The fore color that should be used when drawing the text of the subitem.</param>
  /// <param name="pActive">true if the parent node that the subitem belongs to is the selected item, false otherwise.</param>
  /// <param name="pAllowMultiline">true to allow long strings to be split onto the next line, false otherwise.</param>
  public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
  {
    DrawText(g, pRectangle, pForeColor, pActive, true);
  }

  /// <summary>
  /// This method is used to draw the cell when drawn both in the tree view and in the popup view.
  /// </summary>
  /// <param name="g">The graphics context that the subitem should be drawn onto.</param>
  /// <param name="pRectangle">The rectangle that should be drawn in, specified in the form's coordinate system.</param>
  /// <param name="pForeColor">The fore color that should be used when drawing the text of the subitem.</param>
  /// <param name="pActive">true if the parent node that the subitem belongs to is the selected item, false otherwise.</param>
  /// <param name="pInPopup">true is we are in popup, which allows different rect to be used</param>
  private void DrawText(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pInPopup)
  {
    // The text comes from GetCopyString so a group header draws its combined total, not its own
    // value.
    string Text = GetCopyString();
    // Wrapping is allowed only in the tree and only on rows that are not standard height. A popup
    // always draws on one line.
    DrawingUtil.DrawText(g, m_oParent.Font, Text, pRectangle, pForeColor, true, !pInPopup && !m_oParent.IsStandardHeight, true);
  }

  /// <summary>
  /// Returns the text that is both drawn and copied. For a group header this is the sum of the
  /// visible children; otherwise it is this item's own formatted value.
  /// </summary>
  public override string GetCopyString()
  {
    string Text = _formattedValue;

    // if this is a group header we need to generate the Text ourselves as it is not just the scaled value.
    if (m_bShowChildCount)
    {
      // This starts at Int32.MaxValue so the first counted child sets it. If it is still MaxValue
      // after the loop, no child was counted.
      int minPrecision = Int32.MaxValue;
      string units = null;
      float iCombineScaledValue = 0;

      // check to see if all the scaled values all have the same units
      foreach (TLNode child in m_oParent.Children)
      {
        TLSubItemMeasure childItem = child.GetSubItem(m_oColumn) as TLSubItemMeasure;
        if (childItem != null)
        {
          // Hidden children are skipped, and so are children with no value (an empty formatted
          // value means the value was zero or less).
          if(!childItem.Parent.Hidden && childItem._formattedValue.Length > 0 )
          {
            if (units == null)
            {
              units = childItem._targetUnit;
            }
            else if (!CompareUnits(units, childItem._targetUnit))
            {
              // When units are mixed, the whole total is dropped and the header shows an empty
              // string instead of a sum of unlike units.
              iCombineScaledValue = 0;
              break;
            }

            // We need to get the _combined measures so that we can round them at the end. Otherwise
            // we get rounding errors with the children as they are rounded first then combined together
            iCombineScaledValue += childItem.ScaledValue;
            // The total uses the smallest precision among the counted children. For example,
            // children with precision 1 and 3 give a total shown with 1 decimal.
            if (childItem._precision < minPrecision)
              minPrecision = childItem._precision;
          }
        }
      }
      if (minPrecision == Int32.MaxValue)
        minPrecision = 0;

          // combined the scaled values from the children nodes if all the chilren nodes have the same units
      if (iCombineScaledValue > 0)
      {
        // The raw values are summed first and rounded once. Summing values that were already
        // rounded would carry the rounding error of each child.
        float iRound = (float)Math.Round((double)iCombineScaledValue, minPrecision + 1);
        Text = iRound.ToString(String.Format("N{0}", minPrecision));
      }
      else
      {
        Text = "";
      }
    }

    return Text;
  }

  /// <summary>
  /// Units count as the same when they are equal, or when both are at least two characters long and
  /// start with "ft". So any two strings that both begin with "ft" are treated as compatible.
  /// </summary>
  private bool CompareUnits(string a, string b)
  {
    if (a == b)
      return true;
    if (a != null && b != null
                  && a.Length >= 2
                  && b.Length >= 2
                  && a.Substring(0, 2) == "ft" && b.Substring(0, 2) == "ft")
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Determines if this object is equal to another object.
  /// </summary>
  /// <param name="obj">The object to compare to.</param>
  /// <returns>true if the objects are equal, false otherwise.</returns>
  public override bool Equals(object obj)
  {
    TLSubItemMeasure x = obj as TLSubItemMeasure;
    if (x == null)
    {
      return false;
    }
    // Equality uses the displayed text, but ordering uses the rounded value. Two items can be
    // equal yet not compare as 0; for example, 1.004 and 0.996 both show "1.00" at precision 2.
    return x._formattedValue.Equals(_formattedValue);
  }

  /// <summary>
  /// Compares this object against some other object.
  /// </summary>
  /// <param name="obj">The object to compare to.</param>
  /// <returns>-1 if this object should be listed before the obj, 0 if they are the same, 1 if this object should come after obj</returns>
  public override int CompareTo(object obj)
  {
    TLSubItemMeasure x = obj as TLSubItemMeasure;
    if (x == null)
      return -1; //dock this sucker to the bottom

    return _roundedValue.CompareTo(x._roundedValue);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public override string ToString()
  {
    return _formattedValue;
  }

  #region Clonable

  public override int GetPreferredWidth()
  {
    // The width is measured on the drawn text, so a group header's total is taken into account.
    Size preffered = DrawingUtil.MeasureText(m_oParent.Font, GetCopyString(), Width);
    return preffered.Width;
  }

  public override ATLSubItem Clone()
  {
    // The constructor rebuilds the rounded and formatted values from the raw value, so the clone
    // keeps the same precision and text.
    TLSubItemMeasure clone = new TLSubItemMeasure(_targetUnit, _scaledValue, _precision);
    clone.m_oTLView = m_oTLView;
    // The parent is left null; the clone must not point at the source item's node.
    clone.m_oParent = null; // parent will get set when clone is assigned.
    clone.m_oLocation = m_oLocation;
    clone.m_iWidth = m_iWidth;
    clone.m_bReadOnly = m_bReadOnly;
    clone.m_oColumn = m_oColumn;
    return clone;
  }

  #endregion
}
}
