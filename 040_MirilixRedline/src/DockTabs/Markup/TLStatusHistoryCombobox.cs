/*
 * Tree-list cell that shows an annotation's review state. The painted cell and the equality,
 * ordering and hash members all use only the latest state, or the unspecified text when there is
 * none. So sorting and grouping by this column follow the latest state. The display and summary
 * strings instead list the whole state history, joined with a carriage return or a pipe.
 */
using System;
using System.Text;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.TreeListView;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities;

namespace Mirilix.Redline.DockTabs.Markup
{
    public class TLStatusHistoryCombobox : TLSubItemCombobox
    {
        /// <summary>
        /// Annotation whose state history and latest state are read on every call, so the cell
        /// always reflects the annotation's current states.
        /// </summary>
        AnnotationMarkup mAnnMarkup;

        public TLStatusHistoryCombobox(AnnotationMarkup pAnnMarkup,
            object[] pItems, int pDefault)
            : base(pItems, pDefault)
        {
            mAnnMarkup = pAnnMarkup;
        }
        /// <summary>
        /// Draws only the latest state, in the tree view's font, not the full history.
        /// </summary>
        public override void PaintPopup(Graphics g, Rectangle pRectangle,
                Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            string s = GetString();

            DrawingUtil.DrawText(g, m_oTLView.Font,
                s, pRectangle,
                pForeColor, true, false);

        }
        public override string DisplayString()
        {
            return GetString('\r');
        }
        public override string GetSummaryString()
        {
            return GetString('|');
        }

        /// <summary>
        /// Formats each history entry with its state, title, short date and long time. The
        /// separator goes only between entries, so three entries give "A|B|C". A null history
        /// yields the unspecified text, while an empty history yields an empty string.
        /// </summary>
        private string GetString(char sep)
        {
            AnnotationText[] history = mAnnMarkup.StateHistory;
            if (history == null)
                return Properties.Resources.TLUnspecified;

            StringBuilder sb = new StringBuilder();

            for (int i=0; i < history.Length; i++)
            {
                AnnotationText a = history[i];

                sb.AppendFormat(Properties.Resources.REPLYSTATUS_TEXT_REPLYLINE,
                    a.State,
                    a.Title,
                    a.ModDate.ToShortDateString(), 
                    a.ModDate.ToLongTimeString());

                if (i != (history.Length - 1))
                    sb.Append(sep);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Latest state text, or the unspecified text when there is no latest state.
        /// </summary>
        string GetString()
        {
            AnnotationText ann = mAnnMarkup.StateLatest;
            if (ann == null)
                return Properties.Resources.TLUnspecified;

            return ann.State;
        }

        /// <summary>
        /// Two cells are equal when their latest state strings match, which keeps Equals consistent
        /// with GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            TLStatusHistoryCombobox comb = obj as TLStatusHistoryCombobox;
            if (comb == null)
                return false;

            return GetString().Equals(comb.GetString());
        }
        /// <summary>
        /// Orders by latest state using string.CompareTo, which is culture-sensitive. Any object
        /// that is not this cell type compares as -1.
        /// </summary>
        public override int CompareTo(object obj)
        {
            TLStatusHistoryCombobox comb = obj as TLStatusHistoryCombobox;

            if (comb == null)
                return -1;

            return GetString().CompareTo(comb.GetString());
        }

        public override int GetHashCode()
        {
            return GetString().GetHashCode();
        }

    }
}
