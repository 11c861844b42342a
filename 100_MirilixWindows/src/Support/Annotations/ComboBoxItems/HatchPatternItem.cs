/*
 * A hatch-pattern combo box entry that wraps either a HatchPattern, a HatchSetMissingItem or a
 * plain string, with StringTypeEnu deciding how a string is shown. Patterns are drawn by a
 * HatchPatternRenderer created for each draw call, missing items as centered red text, Manage
 * strings as a two-line row with a localized hint, Header strings as bold centered text, and any
 * other string through HatchPatternRenderer.DrawNone. Headers and disabled items report themselves
 * as not selectable.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using static Mirilix.Windows.Tabs.PropertyPanels.Hatch.HatchSet;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.Themes;
using System.Drawing;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
#nullable enable
    public class HatchPatternItem : AStyleItem
    {
        /// <summary>
        /// Shared by all items and created from the first drawn row's font; later rows reuse them
        /// even if their own font differs.
        /// </summary>
        private static Font? ITALIC_FONT;
        private static Font? BOLD_FONT;

        /// <summary>
        /// Holds whichever object the constructor received; the draw branches and the HatchPattern
        /// and DisplayText properties test its runtime type.
        /// </summary>
        private readonly object m_oHatchObj;

        private readonly StringTypeEnu m_eType;

        public HatchPatternItem(HatchPattern pHatchPattern, StringTypeEnu pType, bool isEnabled = true)
        {
            m_oHatchObj = pHatchPattern;
            m_eType = pType;
            IsEnabled = isEnabled;
        }

        public HatchPatternItem(string pString, StringTypeEnu pType, bool isEnabled = true)
        {
            m_oHatchObj = pString;
            m_eType = pType;
            IsEnabled = isEnabled;
        }

        public HatchPatternItem(HatchSetMissingItem pMissingItem, bool isEnabled = true)
        {
            m_oHatchObj = pMissingItem;
            // Missing items count as patterns, so IsPattern is true for them.
            m_eType = StringTypeEnu.Pattern;
            IsEnabled = isEnabled;
        }

        public HatchPattern? HatchPattern => m_oHatchObj as HatchPattern;

        public object HatchObj => m_oHatchObj;

        /// <summary>
        /// The pattern name for patterns, the string itself for strings, and null for missing
        /// items.
        /// </summary>
        public string? DisplayText => HatchPattern?.Name ?? m_oHatchObj as string;

        public bool IsEnabled { get; }
        public bool IsPattern => m_eType == StringTypeEnu.Pattern;

        public override bool Selectable => m_eType != StringTypeEnu.Header && IsEnabled;

        /// <summary>
        /// Draw the item as per the Win Forms style
        /// </summary>
        public override void DrawItem(DrawItemEventArgs e)
        {
            // The public overload leaves the background to the caller.
            DrawItem(e, false);
        }

        internal void DrawItem(DrawItemEventArgs e, bool pDrawBackground)
        {
            // Index -1 is the combo's empty slot, which draws nothing.
            if (e.Index > -1)
            {
                Font fontRegular = e.Font;

                if (m_oHatchObj is HatchPattern hatchPattern)
                {
                    using HatchPatternRenderer renderer = new HatchPatternRenderer(hatchPattern);
                    ITALIC_FONT ??= new Font(fontRegular, FontStyle.Italic);
                    renderer.DrawItem(e, fontRegular, ITALIC_FONT, pDrawBackground, IsEnabled);
                }
                else if (m_oHatchObj is HatchSetMissingItem hatchSetMissing)
                {
                    if (pDrawBackground)
                        e.Graphics.FillRectangle(Brushes.White, e.Bounds);
                    TextRenderer.DrawText(e.Graphics, hatchSetMissing.ToString(), fontRegular, e.Bounds,
                        BBTheme.Theme.RedColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }
                else if (m_oHatchObj is string str)
                {
                    if (m_eType == StringTypeEnu.Manage)
                    {
                        //add style
                        ITALIC_FONT ??= new Font(fontRegular, FontStyle.Italic);

                        var selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

                        var back = IsEnabled ? e.BackColor : BBTheme.Theme.UIBackgroundColor;
                        var textColor = IsEnabled ? e.ForeColor : BBTheme.Theme.DisabledColor;
                        // The hint line uses the foreground color only while the row is both
                        // selected and enabled; otherwise it stays dimmed.
                        var italicTextColor = selected && IsEnabled ? e.ForeColor : BBTheme.Theme.DisabledColor;

                        if (pDrawBackground)
                        {
                            using SolidBrush brush = new SolidBrush(back);
                            e.Graphics.FillRectangle(brush, e.Bounds);
                        }

                        // Splits the row in half, the string on top and the hint below, e.g. a
                        // 40-pixel row gives two 20-pixel lines.
                        Rectangle textRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height / 2);
                        TextRenderer.DrawText(e.Graphics, str, fontRegular, textRect, textColor,
                            TextFormatFlags.EndEllipsis);

                        textRect.Y += textRect.Height;
                        TextRenderer.DrawText(e.Graphics, CoreLoc.Translated.StrClickToAddMoreHatchPatterns,
                            ITALIC_FONT, textRect, italicTextColor, TextFormatFlags.EndEllipsis);

                        return;
                    }

                    if (m_eType == StringTypeEnu.Header)
                    {
                        //draw header
                        BOLD_FONT ??= new Font(fontRegular, FontStyle.Bold);

                        if (pDrawBackground)
                        {
                            using SolidBrush brush = new SolidBrush(BBTheme.Theme.UIBackgroundColor);
                            e.Graphics.FillRectangle(brush, e.Bounds);
                        }

                        var color = IsEnabled ? BBTheme.Theme.PrimaryTextColor : BBTheme.Theme.DisabledColor;
                        TextRenderer.DrawText(e.Graphics, str, BOLD_FONT, e.Bounds, color,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                        return;
                    }

                    // Any other string, including StringTypeEnu.Pattern ones, is drawn as a "none"
                    // entry with an empty swatch.
                    HatchPatternRenderer.DrawNone(e, fontRegular, str, pDrawBackground);
                }
            }
        }

        public enum StringTypeEnu
        {
            Manage,
            Header,
            Pattern
        }
    }
}
