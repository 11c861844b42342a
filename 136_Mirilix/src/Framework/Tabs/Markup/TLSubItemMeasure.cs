namespace Mirilix.Framework.Tabs.Markup
{
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.TreeListView;
    using Mirilix.Windows.PDF;

    /// <summary>
    /// This is a suditem extending the ATreeListSubItem. It provides specific support to the measurements. 
    /// </summary>
    public class TLSubItemMeasure : ATLSubItem
    {
        #region Member Variables

        private string m_sMeasurementEngUnit;
        /// <summary>
        /// This stays zero for any value that is not positive, so such rows add nothing to group
        /// sums.
        /// </summary>
        private float m_fScaledValue;

        private int m_iEngPrecision;
        private float m_fRoundedScaledValue;
        private string m_sFormattedValue;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pScaledValue">Scaled vale.</param>
        /// <param name="pTargetUnit">PDF unit of the value string.</param>
        /// <param name="pPrecision">Engineering precision</param>
        public TLSubItemMeasure(string pTargetUnit, float pScaledValue, int pPrecision)
        {
            m_sMeasurementEngUnit = pTargetUnit;
            m_iEngPrecision = pPrecision;

            // Zero, negative and NaN values fall into the else branch and display as empty. The
            // empty formatted value also makes them skip summing.
            if (pScaledValue > 0)
            {
                m_fScaledValue = pScaledValue;
                // Rounding keeps one extra digit before the "N" format rounds to the requested
                // precision. For example, 2.3456 with precision 2 becomes 2.346 and displays as
                // "2.35".
                m_fRoundedScaledValue = (float)Math.Round(m_fScaledValue, m_iEngPrecision + 1);
                m_sFormattedValue = m_fRoundedScaledValue.ToString(string.Format("N{0}", pPrecision));
            }
            else
            {
                m_fScaledValue = 0;
                m_fRoundedScaledValue = 0;
                m_sFormattedValue = "";
            }
        }

        #endregion

        #region Method Overides

        /// <summary>
        /// Returns the height of the subitem
        /// </summary>
        public override int Height
        {
            get
            {
                return m_oTLView.StandardTextHeight;
            }
        }

        /// <summary>
        /// Should node with only one subitem be summarized with caption...
        /// </summary>
        protected override bool ShowInTree
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the formatted value
        /// </summary>
        public string FormattedValue
        {
            get { return m_sFormattedValue; }
        }

        public float ScaledValue
        {
            get { return m_fScaledValue; }
        }
        /// <summary>
        /// Paints the subitem on the graphics device
        /// </summary>
        /// <param name="g">The graphics device to paint on</param>
        /// <param name="pActive">Whether or not the item is active</param>
        public override void Paint(Graphics g, bool pActive)
        {
            Paint(g, Rectangle, this.m_oParent.GetTextColor(pActive), pActive, false);
        }

        /// <summary>
        /// Paints the subitem on the graphics device in the popup window
        /// </summary>
        /// <param name="g">The graphics device to paint on</param>
        /// <param name="pRectangle">The rectangle to paint in</param>
        /// <param name="pForeColor">Recommended fore color</param>
        /// <param name="pActive">Is the subitem active</param>
        /// <param name="pAllowMultiline">Is multiline text allowed</param>
        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            Paint(g, pRectangle, pForeColor, pActive, true);
        }

        private void Paint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            string sDisplayStr = GetCopyString();
            // Single-line layout is forced only for in-row painting on a row that is not at
            // standard height. Popups always allow several lines.
            DrawingUtil.DrawText(g, m_oParent.Font, sDisplayStr, pRectangle, pForeColor, true, !pAllowMultiline && !m_oParent.IsStandardHeight, true);
        }

        /// <summary>
        /// Returns a string that represents this subitem
        /// </summary>
        /// <param name="pIncludeFormatting">Include or exclude formatting</param>
        /// <returns>String representing this subitem</returns>
        public override string GetSummaryString(bool pIncludeFormatting = true)
        {
            if (pIncludeFormatting)
                return base.GetSummaryString(pIncludeFormatting);
            else
            {
                // The unformatted form uses "F" so there are no group separators, which keeps
                // "1234.50" readable as a number when copied.
                return m_fRoundedScaledValue.ToString("F" + m_iEngPrecision);
            }
        }

        /// <summary>
        /// Gets a string representation for clipboard copy
        /// </summary>
        /// <returns>String representing this subitem</returns>
        public override string GetCopyString(bool pIncludeFormatting = true)
        {
            string copyString = GetSummaryString(pIncludeFormatting);

            //summary values overrules the values.
            if (m_bShowChildCount)
            {
                // The smallest precision among the summed children is used; if nothing is summed,
                // the fallback is 0.
                int iPrecision = int.MaxValue;
                string sUnitString = null;
                float fSum = 0;
                foreach (var oChild in m_oParent.Children)
                {
                    var oSubItem = oChild.GetSubItem(m_oColumn) as TLSubItemMeasure;
                    if (oSubItem != null && !oSubItem.Parent.Hidden)
                    {
                        // Children with an empty value, meaning they were not positive, are
                        // skipped and do not set the unit.
                        if (!string.IsNullOrEmpty(oSubItem.m_sFormattedValue))
                        {
                            if (sUnitString == null)
                                sUnitString = oSubItem.m_sMeasurementEngUnit;
                            else if (!IsSameUnit(sUnitString, oSubItem.m_sMeasurementEngUnit))
                            {
                                // Mixing incompatible units cancels the whole sum, so the group
                                // shows an empty string rather than a wrong total.
                                fSum = 0;
                                break;
                            }

                            // The raw scaled value is summed, not the rounded one. This avoids
                            // accumulating rounding error, for example 1.004 + 1.004 gives 2.01 at
                            // precision 2.
                            fSum += oSubItem.ScaledValue;
                            if (oSubItem.m_iEngPrecision < iPrecision)
                                iPrecision = oSubItem.m_iEngPrecision;
                        }
                    }
                }
                if (iPrecision == int.MaxValue)
                    iPrecision = 0;

                if (fSum > 0)
                {
                    float fRoundedScaledValue = (float)Math.Round(fSum, iPrecision + 1);
                    copyString = pIncludeFormatting ? fRoundedScaledValue.ToString("N" + iPrecision) : fRoundedScaledValue.ToString("F" + iPrecision);
                }
                else
                {
                    copyString = "";
                }
            }

            return copyString;
        }

        /// <summary>
        /// Checks if two units can be summed together
        /// </summary>
        /// <param name="pUnitA">First unit</param>
        /// <param name="pUnitB">Second unit</param>
        /// <returns>True if the units are the same or both are feet based</returns>
        private bool IsSameUnit(string pUnitA, string pUnitB)
        {
            if (pUnitA == pUnitB)
                return true;

            // Units that start with "ft" are treated as summable with each other, for example "ft"
            // with "ft-in". The check only compares prefixes and does not convert anything.
            if (pUnitA != null && pUnitB != null && pUnitA.Length >= 2 && pUnitB.Length >= 2 && pUnitA.Substring(0, 2) == "ft" && pUnitB.Substring(0, 2) == "ft")
                return true;

            return false;
        }

        #endregion

        #region ATreeListSubItem Implementation

        /// <summary>
        /// Checks if the specified state is compatable with this one
        /// </summary>
        public override bool Equals(object obj)
        {
            var oTLSSStatus = obj as TLSubItemMeasure;
            if (oTLSSStatus == null)
                return false;
            else
                return oTLSSStatus.m_sFormattedValue.Equals(m_sFormattedValue);
        }

        /// <summary>
        /// Compares this sub item with the specified one. Returns -1 if not same type
        /// </summary>
        public override int CompareTo(object obj)
        {
            TLSubItemMeasure oTLSSMeasure = obj as TLSubItemMeasure;
            if (oTLSSMeasure == null)
                return -1;
            else
                return m_fRoundedScaledValue.CompareTo(oTLSSMeasure.m_fRoundedScaledValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Converts this subitem to string
        /// </summary>
        /// <returns>String representation of the subitem</returns>
        public override string ToString()
        {
            return m_sFormattedValue;
        }

        /// <summary>
        /// Returns the preferred width of this strubItem
        /// </summary>
        /// <returns>(Preferred) Width of the subitem</returns>
        public override int GetPreferredWidth()
        {
            Size sizeText = DrawingUtil.MeasureText(m_oParent.Font, GetCopyString(), Width);
            return sizeText.Width;
        }

        /// <summary>
        /// Clones this subitem
        /// </summary>
        public override ATLSubItem Clone()
        {
            // Passing the raw scaled value back to the constructor recomputes the same rounding
            // and formatting.
            return new TLSubItemMeasure(m_sMeasurementEngUnit, m_fScaledValue, m_iEngPrecision)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn,
            };
        }
        #endregion
    }
}
