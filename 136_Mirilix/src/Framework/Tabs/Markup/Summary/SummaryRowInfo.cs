/*
 * Holds the values needed to lay out one summary row: a color, a nesting level, the markup's
 * aspect ratio, the markup itself, and whether the row heads a group. All values are fixed at
 * construction.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Columns;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
    public class SummaryRowInfo
    {
        /// <summary>
        /// BurlyWood serves as the no-box marker: DrawColorBox is false for any row given this
        /// color, including a markup whose own color is BurlyWood.
        /// </summary>
        public static BBColor ColorDontDraw { get { return BBColor.BurlyWood; } }
        public SummaryRowInfo(BBColor pColor, int pLevel, float pAnnotAspectRatio, AnnotationMarkup pAnnotationMarkup, bool pIsGroupHeader)
        {
            m_Color = pColor;
            m_Level = pLevel;
            m_AnnotAspectRatio = pAnnotAspectRatio;
            m_AnnotationMarkup = pAnnotationMarkup;
            m_IsGroupHeader = pIsGroupHeader;
        }
        public BBColor Color { get { return m_Color; } }
        public bool DrawColorBox { get { return (m_Color != ColorDontDraw); } }
        public bool IsGroupHeader { get { return m_IsGroupHeader; } }
        public int Level { get { return m_Level; } }
        public float AnnotAspectRatio { get { return m_AnnotAspectRatio; } }
        public AnnotationMarkup AnnotationMarkup { get { return m_AnnotationMarkup; } }
        BBColor m_Color;
        int m_Level;
        float m_AnnotAspectRatio;
        AnnotationMarkup m_AnnotationMarkup;
        bool m_IsGroupHeader;
    }
}
