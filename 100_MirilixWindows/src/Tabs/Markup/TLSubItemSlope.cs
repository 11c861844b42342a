/*
 * Shows a slope value in a tree list view cell and takes part in sorting and equality by slope
 * type and slope value. Painted text, copied text and summary text all come from GetSummaryString.
 * Formatted display text comes from MeasureUnitHelper.FormatSlope, and the pitch run is passed
 * along to it only for formatting. A slope of exactly zero is shown as an empty string by
 * ToString.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs.Markup
{
    public class TLSubItemSlope : ATLSubItem
    {
        private float m_fSlope;
        private float m_fPitchRun;
        private SlopeTypeEnum m_eSlopeType;

        public TLSubItemSlope(float pSlope, float pPitchRun, SlopeTypeEnum pSlopeType)
        {
            m_fSlope = pSlope;
            m_fPitchRun = pPitchRun;
            m_eSlopeType = pSlopeType;
        }

        public void SetReadonly()
        {
            m_bReadOnly = true;
        }

        public float Slope { get { return m_fSlope; } }
        public float PitchRun { get { return m_fPitchRun; } }
        public SlopeTypeEnum SlopeType { get { return m_eSlopeType; } }

        /// <summary>
        /// Fixed row height that matches the numeric up-down control, whatever the text.
        /// </summary>
        public override int Height
        {
            get { return BBNumericUpDown.DEFAULT_HEIGHT; }
        }

        public override void Paint(Graphics g, bool pActive)
        {
            DoPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
        }

        public override void PaintPopup( Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline )
        {
            DoPaint(g, pRectangle, pForeColor, pActive, true);
        }

        private void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pPopup)
        {
            string sString = GetCopyString();
            
            // The second-to-last flag is set only for in-cell painting when the parent row is not
            // of standard height.
            DrawingUtil.DrawText(
                g,
                m_oParent.Font, sString, pRectangle,
                pForeColor, true, !pPopup && !m_oParent.IsStandardHeight, true);
        }

        public override string GetCopyString( bool pIncludeFormatting = true )
        {
            return this.GetSummaryString( pIncludeFormatting );
        }
	
	    public override bool Equals(object obj)
	    {
            TLSubItemSlope pRHS = obj as TLSubItemSlope;
            if (pRHS == null)
		        return false;
            // Pitch run is ignored, so two slopes with the same type and value are equal even if
            // their pitch runs differ. GetHashCode uses the same two fields.
            return (pRHS.Slope == Slope && pRHS.SlopeType == SlopeType);

	    }
        
        #region IComparable Members

        /// <summary>
        /// A non-slope object always sorts first, because -1 is returned. Slopes sort by the
        /// numeric value of their slope type, then by slope value, and a full tie falls back to the
        /// secondary sorts.
        /// </summary>
        public override int CompareTo( object obj )
        {
            TLSubItemSlope pRHS = obj as TLSubItemSlope;
            if (pRHS == null)
                return -1;

            int iRet = 0;
            if (pRHS.SlopeType != SlopeType)
                iRet = (pRHS.SlopeType < SlopeType) ? 1 : -1;
            else
                iRet = m_fSlope.CompareTo(pRHS.m_fSlope);

            if (iRet == 0)
                return CompareSecondarySorts(pRHS);

            return iRet;
        }

        #endregion

        public override int GetHashCode()
        {
            return m_fSlope.GetHashCode() ^ m_eSlopeType.GetHashCode();
        }

        public override string ToString()
        {
            if (m_fSlope == 0)
                return string.Empty;

            return MeasureUnitHelper.FormatSlope(m_eSlopeType, m_fSlope, m_fPitchRun);
        }

        private string GetUnformattedValueString(decimal val, int prec)
        {
            // Rounds first and then formats with a fixed number of decimals in the current
            // culture, for example 0.4567 with precision 2 gives 0.46.
            return System.Math.Round(val, prec).ToString( string.Format("F{0}", prec ) );
        }

        public override string GetSummaryString( bool pIncludeFormatting = true )
        {
            // Zero slopes and formatted requests go to the base implementation. Only a non-zero
            // slope requested without formatting is written as a bare number with two decimals.
            if ( m_fSlope == 0 || pIncludeFormatting )
                return base.GetSummaryString( pIncludeFormatting );

            return GetUnformattedValueString( (decimal)m_fSlope, 2 );
        }

        public override int GetPreferredWidth()
        {
            // Measures ToString at the current width, so a zero slope, which gives an empty
            // string, has the width of empty text.
            return DrawingUtil.MeasureText(m_oParent.Font, ToString(), Width, TextFormatFlags.Default).Width;
        }

        public override ATLSubItem Clone()
        {
            TLSubItemSlope pCopy = new TLSubItemSlope(m_fSlope, m_fPitchRun, m_eSlopeType);
            // ToList gives the clone its own list of secondary sorts, so changing one subitem's
            // list does not change the other's.
            pCopy.m_oSecondarySorts = m_oSecondarySorts != null ? m_oSecondarySorts.ToList() : null;
            pCopy.m_oTLView = this.m_oTLView;
            // The clone has no parent until it is attached, and painting and measuring read the
            // parent's font.
            pCopy.m_oParent = null;
            pCopy.m_oLocation = this.m_oLocation;
            pCopy.m_iWidth = this.m_iWidth;
            pCopy.m_bReadOnly = this.m_bReadOnly;
            pCopy.m_oColumn = this.m_oColumn;

            return pCopy;
        }
    }
}
