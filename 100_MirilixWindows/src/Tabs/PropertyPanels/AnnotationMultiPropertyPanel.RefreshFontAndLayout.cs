using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using System.ComponentModel;
using Mirilix.Windows.Entitlement;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Windows.Support.Annotations;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText;
using Mirilix.Types.Core.Enums;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Mirilix.Windows.Properties;
using Mirilix.Core.XFA;
using Mirilix.Windows.Tabs.PropertyPanels.UserControls;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using Redline = Mirilix.Framework.Redline;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    public partial class AnnotationMultiPropertyPanel
        : AnnotationPropertyPanel
        , IAnnotationPropertyProvider
        , ILineStyleComboContainer
        , IHatchComboContainer
    {
        #region RefreshXXX

        /// <summary>
        /// Updates font size controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontSize entitlements are enabled.</param>
        private void RefreshFontSize(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            // All three conditions must hold before any markup is examined: the combined flags
            // include FontSize, and the caller allows it.
            bool contains = ((pProperties & AnnotationPropertyEnu.FontSize) == AnnotationPropertyEnu.FontSize) && pEnabled;

            if (contains)
            {
                // Check for auto-sized FreeText
                bool allAutoSize = true;
                bool anyAutoSize = false;

                // Only markups that support both FontSize and AutoSizeText are looked at. A single
                // FreeText markup that is not auto-sized is enough to keep the size box usable.
                foreach (Annotation annotation in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annotation as AnnotationMarkup;
                    if (annotMarkup != null)
                    {
                        if (annotMarkup.SupportedProperties.HasFlag((AnnotationPropertyEnu.FontSize)) &&
                            annotMarkup.SupportedProperties.HasFlag((AnnotationPropertyEnu.AutoFontSize)))
                        {
                            AnnotationFreeText annotFreeText = annotMarkup as AnnotationFreeText;
                            if (annotFreeText != null && !annotFreeText.AutosizeText)
                            {
                                allAutoSize = false;
                                break;
                            }
                            else if (annotFreeText != null)
                            {
                                anyAutoSize = true;
                            }
                        }
                    }
                }

                // When every relevant markup sizes its text automatically, a typed size would have
                // no effect, so the box is disabled and blanked.
                if (allAutoSize && anyAutoSize)
                {
                    contains = false;
                }
            }

            // The entitlement is checked only when the control's enabled state is set. A disabled
            // entitlement greys the control but still lets the size value below be filled in.
            labelFontSize.Enabled = comboBoxFontSize.Enabled = contains && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            if (!contains)
            {
                comboBoxFontSize.Text = string.Empty;
                return;
            }

            float? size = null;
            foreach (var annot in pAnnotations)
            {
                AnnotationMarkup markup = annot as AnnotationMarkup;

                if (markup != null)
                {
                    // Auto-sized FreeText is left out of the comparison, so a mix of auto-sized
                    // and fixed markups shows the common fixed size.
                    if (markup.SupportedProperties.HasFlag((AnnotationPropertyEnu.AutoFontSize)))
                    {
                        AnnotationFreeText autoText = markup as AnnotationFreeText;
                        if(autoText != null)
                        {
                            if (autoText.AutosizeText)
                            {
                                continue;
                            }
                        }
                    }

                    if ((markup.SupportedProperties & AnnotationPropertyEnu.FontSize) == AnnotationPropertyEnu.FontSize)
                    {
                        float currentSize = markup.RichText.DefaultFontSize;
                        if (!size.HasValue)
                            size = currentSize;
                        else if (!BBMath.IsZero(currentSize - size.Value))
                        {
                            size = null;
                            break;
                        }
                    }
                }
            }

            // Mixed sizes, or no markup with a fixed size, leave the box empty.
            if (!size.HasValue)
            {
                comboBoxFontSize.Text = string.Empty;
                return;
            }

            // Whole sizes show without a decimal and others with one place. For example, 12 shows
            // as "12" and 10.5 shows as "10.5"; 10.25 rounds to "10.3".
            string format = BBMath.IsZero(size.Value - (float)Math.Round(size.Value)) ? "0" : "0.0";
            string s = size.Value.ToString(format);

            comboBoxFontSize.Text = s;
        }

        /// <summary>
        /// Updates auto font size controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and AutoFontSize entitlements are enabled.</param>
        private void RefreshFontSizeAuto(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            // The entitlement is part of contains here, so without it the checkbox is both
            // disabled and unchecked.
            bool contains = pProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize) && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

            checkBoxAutoFontSize.Enabled = contains;

            if (contains)
            {
                // Iterate the common selected properties and if it's unified then update the GUI to represent the unified state of those properties
                bool? auto = null;
                foreach (var annot in pAnnotations)
                {
                    AnnotationMarkup markup = annot as AnnotationMarkup;

                    if (markup != null)
                    {
                        if (markup.SupportedProperties.HasFlag((AnnotationPropertyEnu.AutoFontSize)))
                        {
                            // The AutoSizeText flag is taken to mean the markup is a FreeText, and
                            // the cast result is used directly.
                            bool currentAuto = (markup as AnnotationFreeText).AutosizeText;
                            if (!auto.HasValue)
                                auto = currentAuto;
                            else if (auto.Value != currentAuto)
                            {
                                auto = null;
                                break;
                            }
                        }
                    }
                }

                // Disagreeing markups show the third, indeterminate checkbox state. If no markup
                // supports auto-size, auto stays null, so the indeterminate state appears then
                // too.
                if (!auto.HasValue)
                {
                    checkBoxAutoFontSize.CheckState = CheckState.Indeterminate;
                    return;
                }

                // Setting Checked also replaces any indeterminate state left from an earlier
                // selection.
                checkBoxAutoFontSize.Checked = auto.Value;
            }
            else
            {
                checkBoxAutoFontSize.Checked = false;
            }
        }

        /// <summary>
        /// Updates font color controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontColor entitlements are enabled.</param>
        private void RefreshFontColor(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            // Text color has no entitlement check, only the FontColor flag and pEnabled.
            bool contains = ((pProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont) && pEnabled;

            labelTextColor.Enabled = buttonTextColor.Enabled = contains;

            labelTextColor.Enabled = contains;
            buttonTextColor.Enabled = contains;
            // The button is told it edits text color, so its picker applies to text rather than
            // line or fill.
            buttonTextColor.ColorSource = ColorSources.Text;

            if (contains)
            {
                bool fFirst = false;
                // Transparent stands for "no single color", both when colors differ and when no
                // markup supports FontColor. The button then shows no swatch.
                BBColor color = BBColor.Transparent;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null)
                    {
                        if ((annotMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFont)
                            == AnnotationPropertyEnu.ColorFont)
                        {
                            PDFRichText body = annotMarkup.RichText;
                            BBColor curColor = body.DefaultColor;

                            if (!fFirst)
                            {
                                color = curColor;
                                fFirst = true;
                            }
                            else if (curColor != color)
                            {
                                color = BBColor.Transparent;
                                break;
                            }
                        }
                    }
                }

                buttonTextColor.BackColor = color.ToGDIColor();
                return;
            }

            buttonTextColor.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Updates font alignment controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontAlignment entitlements are enabled.</param>
        private void RefreshFontAlignment(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool contains = ((pProperties & AnnotationPropertyEnu.FontAlignment) == AnnotationPropertyEnu.FontAlignment) && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

            labelJustify.Enabled = toolStripButtonAlignLeft.Enabled = toolStripButtonAlignCenter.Enabled = toolStripButtonAlignRight.Enabled = contains;
            if (contains)
            {
                bool fFirst = false;
                bool fIsMixed = false;
                HorizontalAlignmentEnum align = HorizontalAlignmentEnum.Left;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    // Markups that force centered text are ignored, because their alignment cannot
                    // change and would otherwise make the selection look mixed.
                    if (annotMarkup != null && !annotMarkup.RichTextForceCenterJustify && (annotMarkup.SupportedProperties & AnnotationPropertyEnu.FontAlignment) == AnnotationPropertyEnu.FontAlignment)
                    {
                        HorizontalAlignmentEnum curAlign = annotMarkup.RichText.DefaultJustification;
                        if (!fFirst)
                        {
                            align = curAlign;
                            fFirst = true;
                        }
                        else if (curAlign != align)
                        {
                            fIsMixed = true;
                            break;
                        }
                    }
                }

                // Mixed alignment unchecks all three buttons rather than picking one.
                if (fIsMixed)
                {
                    toolStripButtonAlignLeft.Checked = false;
                    toolStripButtonAlignCenter.Checked = false;
                    toolStripButtonAlignRight.Checked = false;
                    return;
                }

                // If no markup took part, align keeps its Left default and Left is shown checked.
                toolStripButtonAlignLeft.Checked = ((align == HorizontalAlignmentEnum.Left));
                toolStripButtonAlignCenter.Checked = ((align == HorizontalAlignmentEnum.Center));
                toolStripButtonAlignRight.Checked = ((align == HorizontalAlignmentEnum.Right));
                return;
            }

            toolStripButtonAlignLeft.Checked = false;
            toolStripButtonAlignCenter.Checked = false;
            toolStripButtonAlignRight.Checked = false;
        }

        /// <summary>
        /// Updates font alignment controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontVAlignment entitlements are enabled.</param>
        private void RefreshFontVAlignment(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool contains = pProperties.HasFlag(AnnotationPropertyEnu.FontVAlignment) && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

            toolStripButtonVAlignTop.Enabled = toolStripButtonVAlignMiddle.Enabled = toolStripButtonVAlignBottom.Enabled = contains;
            if (contains)
            {
                bool fFirst = false;
                bool fIsMixed = false;
                // Top is only the starting value. It is shown only if no markup supports vertical
                // alignment, or all markups are Top.
                VerticalAlignmentEnum align = VerticalAlignmentEnum.Top;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null && annotMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontVAlignment))
                    {
                        // Vertical alignment is read from the body element, not from a default on
                        // the rich text. The body is cast to AElement.
                        VerticalAlignmentEnum curAlign = ((AElement)annotMarkup.RichText.Body).VJustification;
                        if (!fFirst)
                        {
                            align = curAlign;
                            fFirst = true;
                        }
                        else if (curAlign != align)
                        {
                            fIsMixed = true;
                            break;
                        }
                    }
                }

                if (fIsMixed)
                {
                    toolStripButtonVAlignTop.Checked = false;
                    toolStripButtonVAlignMiddle.Checked = false;
                    toolStripButtonVAlignBottom.Checked = false;
                    return;
                }

                toolStripButtonVAlignTop.Checked = (align == VerticalAlignmentEnum.Top);
                toolStripButtonVAlignMiddle.Checked = (align == VerticalAlignmentEnum.Middle);
                toolStripButtonVAlignBottom.Checked = (align == VerticalAlignmentEnum.Bottom);
                return;
            }

            toolStripButtonVAlignTop.Checked = false;
            toolStripButtonVAlignMiddle.Checked = false;
            toolStripButtonVAlignBottom.Checked = false;
        }

        /// <summary>
        /// Updates font style controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontStyle entitlements are enabled.</param>
        private void RefreshFontStyle(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool contains = ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font) && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

            labelFontStyle.Enabled = toolStripFontStyle.Enabled = contains;
            if (contains)
            {
                bool fFirst = false;
                // Zero means no style bits, so a mixed selection shows both Bold and Italic
                // unchecked.
                Standard14.FontStyleEnu fStyle = 0;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null && (annotMarkup.SupportedProperties & AnnotationPropertyEnu.Font)
                        == AnnotationPropertyEnu.Font)
                    {
                        Standard14.FontStyleEnu curStyle = annotMarkup.RichText.DefaultFontStyle;

                        if (!fFirst)
                        {
                            fStyle = curStyle;
                            fFirst = true;
                        }
                        else if (curStyle != fStyle)
                        {
                            // Any difference clears the whole style, even if, for example, all
                            // markups are bold and only italic differs.
                            fStyle = 0;
                            break;
                        }
                    }
                }

                toolStripButtonFontBold.Checked =
                    ((fStyle & Standard14.FontStyleEnu.Bold)
                    == Standard14.FontStyleEnu.Bold);
                toolStripButtonFontItalic.Checked =
                    ((fStyle & Standard14.FontStyleEnu.Italic)
                    == Standard14.FontStyleEnu.Italic);
                return;
            }

            toolStripButtonFontBold.Checked = false;
            toolStripButtonFontItalic.Checked = false;

        }

        /// <summary>
        /// Updates font underline controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontStyle entitlements are enabled.</param>
        private void RefreshFontUnderline(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            // Underline, strikethrough, superscript and subscript are gated on the FontStyle flag
            // and have no entitlement check.
            bool contains = ((pProperties & AnnotationPropertyEnu.FontUnderline) == AnnotationPropertyEnu.FontUnderline) && pEnabled;

            toolStripButtonFontUnderline.Enabled = contains;
            if (contains)
            {
                bool first = false;
                bool leadDefault = false;
                bool isMixed = false;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null && (annotMarkup.SupportedProperties & AnnotationPropertyEnu.FontUnderline)
                        == AnnotationPropertyEnu.FontUnderline)
                    {
                        var currentDefault = annotMarkup.RichText.DefaultUnderline;

                        if (!first)
                        {
                            leadDefault = currentDefault;
                            first = true;
                        }
                        else if (currentDefault != leadDefault)
                        {
                            isMixed = true;
                            break;
                        }
                    }
                }

                // The button is checked only when every markup that took part is underlined. A
                // mixed selection reads as unchecked.
                toolStripButtonFontUnderline.Checked = leadDefault && !isMixed;
                return;
            }

            toolStripButtonFontUnderline.Checked = false;
        }

        /// <summary>
        /// Updates font strikethrough controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontStyle entitlements are enabled.</param>
        private void RefreshFontStrikethrough(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool contains = ((pProperties & AnnotationPropertyEnu.FontStrikeThrough) == AnnotationPropertyEnu.FontStrikeThrough) && pEnabled;
            toolStripButtonFontStrikeThrough.Enabled = contains;
            if (contains)
            {
                bool first = false;
                bool leadDefault = false;
                bool isMixed = false;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null && (annotMarkup.SupportedProperties & AnnotationPropertyEnu.FontStrikeThrough)
                        == AnnotationPropertyEnu.FontStrikeThrough)
                    {
                        var currentDefault = annotMarkup.RichText.DefaultStrikeThrough;

                        if (!first)
                        {
                            leadDefault = currentDefault;
                            first = true;
                        }
                        else if (currentDefault != leadDefault)
                        {
                            isMixed = true;
                            break;
                        }
                    }
                }

                // The same rule applies here: checked only when every markup that took part has
                // strikethrough.
                toolStripButtonFontStrikeThrough.Checked = leadDefault && !isMixed;
                return;
            }

            toolStripButtonFontStrikeThrough.Checked = false;
        }

        /// <summary>
        /// Updates font superscript controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontStyle entitlements are enabled.</param>
        private void RefreshFontSuperscript(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool contains = ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font) && pEnabled;
            toolStripButtonFontSuperscript.Enabled = contains;
            if (contains)
            {
                bool first = false;
                bool leadDefault = false;
                bool isMixed = false;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null && (annotMarkup.SupportedProperties & AnnotationPropertyEnu.Font)
                        == AnnotationPropertyEnu.Font)
                    {
                        var currentDefault = annotMarkup.RichText.DefaultSuperscript;

                        if (!first)
                        {
                            leadDefault = currentDefault;
                            first = true;
                        }
                        else if (currentDefault != leadDefault)
                        {
                            isMixed = true;
                            break;
                        }
                    }
                }

                // Checked only when all participating markups default to superscript.
                toolStripButtonFontSuperscript.Checked = leadDefault && !isMixed;
                return;
            }

            toolStripButtonFontSuperscript.Checked = false;
        }

        /// <summary>
        /// Updates font subscript controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and FontStyle entitlements are enabled.</param>
        private void RefreshFontSubscript(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool contains = ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font) && pEnabled;
            toolStripButtonFontSubscript.Enabled = contains;
            if (contains)
            {
                bool first = false;
                bool leadDefault = false;
                bool isMixed = false;

                foreach (Annotation annot in pAnnotations)
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup != null && (annotMarkup.SupportedProperties & AnnotationPropertyEnu.Font)
                        == AnnotationPropertyEnu.Font)
                    {
                        var currentDefault = annotMarkup.RichText.DefaultSubscript;

                        if (!first)
                        {
                            leadDefault = currentDefault;
                            first = true;
                        }
                        else if (currentDefault != leadDefault)
                        {
                            isMixed = true;
                            break;
                        }
                    }
                }

                // Checked only when all participating markups default to subscript.
                toolStripButtonFontSubscript.Checked = leadDefault && !isMixed;
                return;
            }

            toolStripButtonFontSubscript.Checked = false;
        }

        /// <summary>
        /// Updates rotation controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pGroupOnly">Can annotation group.</param>
        /// <param name="pContainsTextAnnotations">Annotations contain a text annotation.</param>
        /// <param name="pIsTemp">Whether it is temp or not.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and rotation entitlements are enabled.</param>
        private void RefreshRotation(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, bool pContainsTextAnnotations, bool pIsTemp, bool pEnabled)
        {
            // The control is live either when no group-only selection is involved and every markup
            // supports Rotation, or when the selection is group-only with no text markups. A
            // temporary selection never enables it, and pEnabled must also hold.
            bool contains = (((!pGroupOnly && (pProperties & AnnotationPropertyEnu.Rotation) == AnnotationPropertyEnu.Rotation) || (pGroupOnly && !pContainsTextAnnotations)) && !pIsTemp) && pEnabled;

            labelRotation.Enabled = numericUpDownRotation.Enabled = contains;
            if (contains)
            {
                bool fFirst = false;
                float lead = -1;

                // Iterate the common selected properties and if it's unified then update the GUI to represent the unified state of those properties
                foreach (var annot in pAnnotations)
                {
                    AnnotationMarkup markup = annot as AnnotationMarkup;

                    // Group parents count here even when they lack the Rotation flag, so a group
                    // shows its own rotation. Grouped children are skipped because they turn with
                    // their parent.
                    if (markup != null &&
                        (((markup.SupportedProperties & AnnotationPropertyEnu.Rotation) == AnnotationPropertyEnu.Rotation) ||
                        (markup.IsGroupedParent)) &&
                        !markup.IsGroupedChild)
                    {
                        float curRot = markup.DisplayRotation;
                        if (!fFirst)
                        {
                            lead = curRot;
                            fFirst = true;
                        }
                        else if (!BBMath.Equals(curRot, lead))
                        {
                            // Rotations differ, so set the "mixed" marker and stop; later markups
                            // cannot make them agree again.
                            lead = -1;
                            break;
                        }
                    }
                }

                // A lead of -1 is the marker for "no single rotation", so the spin box text is
                // cleared rather than showing a number.
                if (lead == -1)
                {
                    numericUpDownRotation.ResetText();
                    return;
                }

                numericUpDownRotation.Value = (decimal)lead;
                return;
            }

            // The control is disabled, so zero is shown as a neutral value rather than leaving the
            // previous selection's rotation.
            numericUpDownRotation.Value = 0;
        }

        /// <summary>
        /// Updates layout location controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pGroupOnly">Can annotation group.</param>
        /// <param name="pContainsTextAnnotations">Annotations contain a text annotation.</param>
        /// <param name="pIsTemp">Whether it is temp or not.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and Location entitlements are enabled.</param>
        private void RefreshLayoutLocation(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, bool pContainsTextAnnotations, bool pIsTemp, bool pEnabled)
        {
            // Location uses the same enable rule as rotation: either the Location flag without
            // group-only, or a group-only selection with no text markups. It is never enabled
            // while temporary.
            bool contains = (((!pGroupOnly && (pProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation) || (pGroupOnly && !pContainsTextAnnotations)) && !pIsTemp) && pEnabled;

            labelX.Enabled = textBoxX.Enabled = contains;
            labelY.Enabled = textBoxY.Enabled = contains;
            if (contains)
            {
                bool fFirstX = false;
                // float.MaxValue marks "no common X" and bead does the same for Y. Each axis is
                // tracked on its own, so a row of markups with equal Y but different X still shows
                // Y.
                float lead = float.MaxValue;

                bool fFirstY = false;
                float bead = float.MaxValue;

                // Iterate the common selected properties and if it's unified then update the GUI to represent the unified state of those properties
                foreach (var annot in pAnnotations)
                {
                    AnnotationMarkup markup = annot as AnnotationMarkup;

                    // Group parents are measured as a whole and grouped children are skipped, so a
                    // child's own position never makes the selection look mixed.
                    if (markup != null &&
                        (((markup.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation) ||
                        (markup.IsGroupedParent)) &&
                        !markup.IsGroupedChild)
                    {
                        var curLoc = markup.LayoutLocation;

                        // Positions are stored in points and compared after conversion to display
                        // units. Two values that differ by less than BBMath's tolerance in those
                        // units count as equal.
                        var curLocX = Redline.Core.UnitsManager.ConvertPointsToUnits(curLoc.X);
                        if (!fFirstX)
                        {
                            lead = curLocX;
                            fFirstX = true;
                        }
                        else if (!BBMath.Equals(curLocX, lead))
                        {
                            // No break here, unlike the other refresh methods: the Y comparison
                            // must keep running even after X is found to differ. Once lead is
                            // MaxValue, a later markup almost never matches it, so X stays blank.
                            lead = float.MaxValue;
                        }

                        var curLocY = Redline.Core.UnitsManager.ConvertPointsToUnits(curLoc.Y);
                        if (!fFirstY)
                        {
                            bead = curLocY;
                            fFirstY = true;
                        }
                        else if (!BBMath.Equals(curLocY, bead))
                        {
                            bead = float.MaxValue;
                        }
                    }
                }

                // lead is X, bead is Y.
                if (lead == float.MaxValue)
                {
                    textBoxX.Text = "";
                }
                else
                {
                    // Four decimals, for example 1.5 inches shows as "1.5000".
                    textBoxX.Text = lead.ToString("0.0000");
                }

                if (bead == float.MaxValue)
                {
                    textBoxY.Text = "";
                    return;
                }

                textBoxY.Text = bead.ToString("0.0000");
                return;
            }

            textBoxX.Text = "";
            textBoxY.Text = "";
        }

        /// <summary>
        /// Updates layout size controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pGroupOnly">Can annotation group.</param>
        /// <param name="pContainsTextAnnotations">Annotations contain a text annotation.</param>
        /// <param name="pIsTemp">Whether it is temp or not.</param>
        /// <param name="pEnabled">Controls whether the control will be enabled if the annotations are valid and Size entitlements are enabled.</param>
        private void RefreshLayoutSize(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, bool pContainsTextAnnotations, bool pIsTemp, bool pEnabled)
        {
            // Size enabling mirrors location and rotation: the Size flag without group-only, or
            // group-only without text markups, and never while temporary.
            bool contains = (((!pGroupOnly && (pProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize) || (pGroupOnly && !pContainsTextAnnotations)) && !pIsTemp) && pEnabled;

            labelWidth.Enabled = textBoxWidth.Enabled = contains;
            labelHeight.Enabled = textBoxHeight.Enabled = contains;
            if (contains)
            {
                bool fFirstW = false;
                // float.MaxValue marks "no common width" and bead marks "no common height". Width
                // and height are decided independently.
                float lead = float.MaxValue;

                bool fFirstH = false;
                float bead = float.MaxValue;

                // Iterate the common selected properties and if it's unified then update the GUI to represent the unified state of those properties
                foreach (var annot in pAnnotations)
                {
                    AnnotationMarkup markup = annot as AnnotationMarkup;

                    if (markup != null &&
                        (((markup.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize) ||
                        (markup.IsGroupedParent)) &&
                        !markup.IsGroupedChild)
                    {
                        var curSize = markup.LayoutSize;

                        // Sizes are converted from points to display units before comparing. For
                        // example, 72 points is 1 inch when the units are inches.
                        var curSizeW = Redline.Core.UnitsManager.ConvertPointsToUnits(curSize.Width);
                        if (!fFirstW)
                        {
                            lead = curSizeW;
                            fFirstW = true;
                        }
                        else if (!BBMath.Equals(curSizeW, lead))
                        {
                            // No break, so the height comparison still sees every markup after
                            // widths are found to differ.
                            lead = float.MaxValue;
                        }

                        var curSizeH = Redline.Core.UnitsManager.ConvertPointsToUnits(curSize.Height);
                        if (!fFirstH)
                        {
                            bead = curSizeH;
                            fFirstH = true;
                        }
                        else if (!BBMath.Equals(curSizeH, bead))
                        {
                            bead = float.MaxValue;
                        }
                    }
                }

                // lead is W, bead is H.
                if (lead == float.MaxValue)
                {
                    textBoxWidth.Text = "";
                }
                else
                {
                    textBoxWidth.Text = lead.ToString("0.0000");
                }

                if (bead == float.MaxValue)
                {
                    textBoxHeight.Text = "";
                    return;
                }

                textBoxHeight.Text = bead.ToString("0.0000");
                return;
            }

            textBoxWidth.Text = "";
            textBoxHeight.Text = "";
        }

        /// <summary>
        /// Updates author controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pGroupOnly">Can annotation group.</param>
        private void RefreshAuthor(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, Annotation pPrimary)
        {
            // For group-only selections, the primary annotation alone supplies the author, and the
            // others are not compared.
            if (pGroupOnly)
            {
                var annotMarkup = pPrimary as AnnotationMarkup;

                if (annotMarkup != null)
                {
                    // Update the displayed values.
                    textBoxAuthor.Text = annotMarkup.Author;
                    // A reassigned markup's author is shown read-only. This is set only on this
                    // group-only path, so the non-group path keeps whatever ReadOnly state was set
                    // before.
                    textBoxAuthor.ReadOnly = annotMarkup.Reassigned;
                    return;
                }

                textBoxAuthor.Text = "";
                return;
            }

            bool fFirst = false;
            string lead = null;

            // Iterate the common selected properties and if it's unified then update the GUI to represent the unified state of those properties
            foreach (var annot in pAnnotations)
            {
                AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                if (annotMarkup != null)
                {
                    string curText = annotMarkup.Author;
                    if (!fFirst)
                    {
                        lead = curText;
                        fFirst = true;
                    }
                    else if (curText != lead)
                    {
                        // null marks a mixed author. An author that is null on every markup also
                        // leads here and shows blank.
                        lead = null;
                        break;
                    }
                }
            }

            // An empty selection, or one with no markups, leaves lead null and clears the box.
            if (lead == null)
            {
                textBoxAuthor.Text = "";
                return;
            }

            textBoxAuthor.Text = lead;
        }

        /// <summary>
        /// Updates subject controls based off of the current state of the panel.
        /// </summary>
        /// <param name="pAnnotations">The selected annotations.</param>
        /// <param name="pProperties">The combined annotation properties of the selected annotations.</param>
        /// <param name="pGroupOnly">Can annotation group.</param>
        private void RefreshSubject(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, Annotation pPrimary)
        {
            // For group-only selections, the primary's DisplayText is shown rather than Subject.
            // This path is the only one that uses DisplayText.
            if (pGroupOnly)
            {
                var annotMarkup = pPrimary as AnnotationMarkup;

                if (annotMarkup != null)
                {
                    textBoxSubject.Text = annotMarkup.DisplayText;
                    return;
                }

                textBoxSubject.Text = "";
                return;
            }

            bool fFirst = false;
            string lead = null;

            // Iterate the common selected properties and if it's unified then update the GUI to represent the unified state of those properties
            foreach (var annot in pAnnotations)
            {
                AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                if (annotMarkup != null)
                {
                    string curText = annotMarkup.Subject;
                    if (!fFirst)
                    {
                        lead = curText;
                        fFirst = true;
                    }
                    else if (curText != lead)
                    {
                        // Subjects are compared as exact, case-sensitive strings, so "Note" and
                        // "note" count as mixed.
                        lead = null;
                        break;
                    }
                }
            }

            if (lead == null)
            {
                textBoxSubject.Text = "";
                return;
            }

            textBoxSubject.Text = lead;
        }
        #endregion
    }
}
