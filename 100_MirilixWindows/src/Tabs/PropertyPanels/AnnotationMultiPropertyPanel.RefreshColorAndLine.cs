/*
 * Refreshes the property panel shown when two or more annotations are selected, and writes edited
 * values back to them. RefreshDisplay_Invoked sets m_bLoading, makes one pass over the selection
 * to work out group mode, toolchest-only and text-markup status and lock state, and then calls a
 * fixed series of per-property Refresh methods. Most per-property methods enable their controls
 * from a support bit in the combined property flags plus an allowed flag. They scan the
 * annotations that support the property and show the shared value, or a blank or neutral value
 * once two annotations differ. UpdateAnnotation does nothing while m_bLoading is set, so setting
 * controls during a refresh does not write back to the annotations.
 */
namespace Mirilix.Windows.Tabs.PropertyPanels
{
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tabs.PropertyPanels.UserControls;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Dialogs;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI.Support;
using Redline = Mirilix.Framework.Redline;
using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;


    public partial class AnnotationMultiPropertyPanel : AnnotationPropertyPanel, IAnnotationPropertyProvider, ILineStyleComboContainer, IHatchComboContainer
    {
        /// <summary>
        /// Rebuilds every control from ActiveAnnotations. The whole body runs with m_bLoading set
        /// so that UpdateAnnotation returns early while controls are being assigned. The outer
        /// finally clears the flag on the early return for a small selection and on any exception.
        /// </summary>
        private void RefreshDisplay_Invoked()
        {
            m_bLoading = true; //turn off update annotation when refreshing

            try
            {
                // The application's unit preference is turned into text once and shared by the
                // four layout unit labels.
                string appUnits = APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits);
                labelLayoutXUnits.Text = appUnits;
                labelLayoutYUnits.Text = appUnits;
                labelLayoutWidthUnits.Text = appUnits;
                labelLayoutHeightUnits.Text = appUnits;

                // Clears the mask of properties edited since the last update, so nothing pending
                // from the previous selection is applied to the new one.
                m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.None;

                List<Annotation> lstActiveAnnotations = ActiveAnnotations;
                // A null list or a single annotation disables the whole panel and leaves every
                // control as it was; the finally below still clears m_bLoading.
                if (lstActiveAnnotations == null || lstActiveAnnotations.Count < 2)
                {
                    Enabled = false;
                    return;
                }

                // These combined support flags go to every per-property Refresh method, which
                // tests its own property bit against them.
                AnnotationPropertyEnu eAllSupported = m_oAnnotationPropertyManager.AllSupportedProperties(lstActiveAnnotations);

                Annotation annotation = null;
                List<AnnotationMarkup> lstGroupOnly = null;
                // IsGroupOnly also returns a representative annotation, which is used later for
                // the group caption, the replies count, the date and the author, subject, label
                // and comments fields.
                bool bGroupOnly = AnnotationMarkup.IsGroupOnly(lstActiveAnnotations, out annotation, out lstGroupOnly);

                // An annotation that belongs to a temporary document is treated as a group as
                // well, so the date, modified and replies controls are shown for it too.
                if (annotation != null && annotation.Document.IsTemp)
                {
                    bGroupOnly = true;
                }

                //start showing the author stuff if we are dealing with the group
                labelDate.Visible = bGroupOnly;
                labelModified.Visible = bGroupOnly;
                linkLabelReplies.Visible = bGroupOnly;

                // make sure we have a supported combination of stuff
                bool bTemporary = lstActiveAnnotations[0].Document.IsTemp;

                bool bToolchestOnly = false;
                bool bTextMarkupOnly = false;

                bool bAllowed = true;

                // Collects why editing is blocked (Locked, Readonly or both) and passes it to the
                // hatch and line-style managers.
                AnnotationPropertyPanel.RefreshEnabledStatusEnu eStatus = RefreshEnabledStatusEnu.None;

                //cycle thru all annotations and look for non standard combinations
                foreach (Annotation pnote in lstActiveAnnotations)
                {
                    // A file attachment, a count measurement or any annotation that passes
                    // IsCloud9 marks the selection as toolchest-only. This disables grouping,
                    // ungrouping and adding to the tool chest.
                    if (pnote is AnnotationFileAttachment
                        || pnote is AnnotationMeasureCount || IsCloud9(pnote))
                    {
                        bToolchestOnly = true;
                    }
                    // A markup that reports a toolchest feature has the same effect as the types
                    // above.
                    if (pnote is AnnotationMarkup && ((AnnotationMarkup)pnote).HasToolchestFeature)
                    {
                        bToolchestOnly = true;
                    }
                    // Any text markup in the selection blocks adding to the tool chest, and the
                    // flag is passed to the rotation and layout refreshes.
                    if (pnote is AnnotationMarkup && ((AnnotationMarkup)pnote).IsTextMarkup)
                    {
                        bTextMarkupOnly = true;
                    }

                    // The loop never stops early, so a selection that holds both a locked and a
                    // read-only annotation ends with both flags in eStatus. Either one clears
                    // bAllowed, which disables the group button and the controls whose Refresh
                    // methods receive bAllowed.
                    if (pnote.Locked)
                    {
                        bAllowed = false;
                        eStatus |= RefreshEnabledStatusEnu.Locked;
                    }
                    if (pnote.ReadOnly)
                    {
                        bAllowed = false;
                        eStatus |= RefreshEnabledStatusEnu.Readonly;
                    }
                }

                // show properties pane
                if (bGroupOnly) //we are dealing with a group and should show group caption
                {
                    // In group mode the button becomes Ungroup.
                    PanelCaption = CoreLoc.Translated.StrGroupAnnotation;
                    buttonGroup.Text = CoreLoc.Translated.StrFeatureUngroup;

                    // Ungroup needs a representative annotation in a non-temporary document, no
                    // toolchest-only item and nothing locked or read-only.
                    buttonGroup.Enabled = (annotation != null) && !annotation.Document.IsTemp && !bToolchestOnly && bAllowed;

                    // A replies count is shown only when the representative annotation is a
                    // markup; otherwise the link text is cleared.
                    AnnotationMarkup pnote = annotation as AnnotationMarkup;
                    if (pnote != null)
                        linkLabelReplies.Text = string.Format(CoreLoc.Translated.StrReplies, pnote.Replies.Length.ToString());
                    else
                        linkLabelReplies.Text = string.Empty;

                    // The date label is written only when a modification date is set; if ModDate
                    // is MinValue the label keeps its previous text.
                    if (annotation?.ModDate != System.DateTime.MinValue)
                        labelDate.Text = annotation.ModDate.ToShortDateString() + " " + annotation.ModDate.ToLongTimeString();
                }
                else //dealing multiple annotations
                {
                    // Outside group mode, Annotation.CanGroup decides whether the selection can be
                    // grouped, under the same toolchest and lock limits as ungrouping.
                    bool bCanGroup = Annotation.CanGroup(lstActiveAnnotations);

                    buttonGroup.Text = CoreLoc.Translated.StrFeatureGroup;
                    buttonGroup.Enabled = bCanGroup && !bToolchestOnly && bAllowed;

                    PanelCaption = CoreLoc.Translated.StrMultipleProperties;
                }


                // This depends on the annotation returned by IsGroupOnly, so the button stays
                // disabled whenever that is null. It also needs a non-temporary document,
                // SupportAddToToolChest and a selection with no toolchest-only item and no text
                // markup.
                buttonAddToMyTools.Enabled = (annotation != null) && !annotation.Document.IsTemp && SupportAddToToolChest && !bToolchestOnly && !bTextMarkupOnly;
                // Changing multiple colors needs nothing locked or read-only, plus the
                // markup-properties entitlement.
                buttonChangeMultipleColors.Enabled = bAllowed && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

                // Hatch controls are refreshed by the application-wide hatch manager.
                // m_bHatchComboLoaded is passed by ref so the manager can update it across
                // refreshes.
                Revu.Application.HatchSetManager.
                    RefreshHatchPatterns(comboBoxHatch, numericUpDownHatchScale, labelHatch, labelHatchScale, buttonHatchColor,
                    lstActiveAnnotations, eAllSupported, ref m_bHatchComboLoaded, eStatus);

                // Line styles are refreshed the same way, with m_eLineState passed by ref.
                Revu.Application.LineSetManager.
                    RefreshLineStyles(comboBoxLineStyle, labelLineStyle, lstActiveAnnotations, eAllSupported, ref m_eLineState, eStatus, string.Empty);

                // The start and end combos are repopulated here, before RefreshLineStart and
                // RefreshLineEnd pick their selected items, so those picks are made against the
                // current item lists.
                RefreshLineStartEndCombos();

                // Cloud size depends on CloudSizeVisible and the entitlement; bAllowed is not part
                // of this condition.
                bool bEnableCloud = CloudSizeVisible && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

                RefreshCloudSize(lstActiveAnnotations, eAllSupported, bEnableCloud);
                // Each of these methods combines bAllowed with its own support bit to decide
                // whether its controls are enabled.
                RefreshColor(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshColorFill(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshColorMask(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshColorMaskTolerance(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshOpacity(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshOpacityFill(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshLineWidth(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshLineStart(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshLineEnd(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshLineStartScale(lstActiveAnnotations, eAllSupported, bAllowed);
                RefreshLineEndScale(lstActiveAnnotations, eAllSupported, bAllowed);

                // Font controls are also disabled while the active text editor is a
                // RichTextEditor, in addition to when anything is locked or read-only.
                bool bFontAllowed = !(Redline.Core.EditTextManager.ActiveEditor is RichTextEditor) && bAllowed;
                RefreshFont(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontSize(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontSizeAuto(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontColor(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontAlignment(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontVAlignment(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontStyle(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontUnderline(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontStrikethrough(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontSuperscript(lstActiveAnnotations, eAllSupported, bFontAllowed);
                RefreshFontSubscript(lstActiveAnnotations, eAllSupported, bFontAllowed);

                // Rotation and layout also receive the group, text-markup and temporary-document
                // flags computed above.
                RefreshRotation(lstActiveAnnotations, eAllSupported, bGroupOnly, bTextMarkupOnly, bTemporary, bAllowed);
                RefreshLayoutLocation(lstActiveAnnotations, eAllSupported, bGroupOnly, bTextMarkupOnly, bTemporary, bAllowed);
                RefreshLayoutSize(lstActiveAnnotations, eAllSupported, bGroupOnly, bTextMarkupOnly, bTemporary, bAllowed);

                // These fields receive the representative annotation from IsGroupOnly as well as
                // the full list.
                RefreshAuthor(lstActiveAnnotations, eAllSupported, bGroupOnly, annotation);
                RefreshSubject(lstActiveAnnotations, eAllSupported, bGroupOnly, annotation);
                RefreshLabel(lstActiveAnnotations, eAllSupported, bGroupOnly, annotation);
                RefreshComments(lstActiveAnnotations, eAllSupported, bGroupOnly, annotation);
                RefreshLock(lstActiveAnnotations, eAllSupported);
                RefreshShowCaption(lstActiveAnnotations, eAllSupported);
                RefreshEditCaption(lstActiveAnnotations, eAllSupported);

                RefreshSegmentTextCheckBoxes(lstActiveAnnotations, eAllSupported);
                RefreshBlendMode(lstActiveAnnotations, eAllSupported);

                // this was annoying when we reinstated label visibility overriding
                panelMain.Location = new System.Drawing.Point(0, DrawingUtil.HEADER_HEIGHT);
                panelMain.Height = this.Height - DrawingUtil.HEADER_HEIGHT;

                // Overall enabled state is applied only after every control has been given its
                // value.
                RefreshEnabled();
                try
                {
                    // m_bLabelAllowed is true only for the length of RefreshDisplayLabel and only
                    // outside group mode. The inner finally puts it back to false even if the
                    // label refresh throws, so LabelAllowed returns false at all other times.
                    m_bLabelAllowed = !bGroupOnly;
                    RefreshDisplayLabel();
                }
                finally
                {
                    m_bLabelAllowed = false;
                }

            }
            finally // make sure you turn off Loading
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// Users are not allowed to add labels to groups. RS-55878.
        /// </summary>
        protected override bool LabelAllowed
        {
            // Returns the field that RefreshDisplay_Invoked sets only around RefreshDisplayLabel,
            // so a group never allows a label and the value is false outside that call.
            get => m_bLabelAllowed;
        }

        /// <summary>
        /// Applies the properties flagged in m_eValidProperty to the selection through the property
        /// manager, with this panel supplying the values. It returns without doing anything during
        /// a refresh or when nothing has been edited. Focus goes back to the document canvas unless
        /// m_bPreventFocusStealing is set, and the mask is cleared at the end so the same edits are
        /// not applied twice.
        /// </summary>
        public override void UpdateAnnotation()
        {
            if (m_bLoading || m_eValidProperty == 0)
            {
                return;
            }

            m_oAnnotationPropertyManager.UpdateAnnotations(m_eValidProperty, this);
            if (!m_bPreventFocusStealing)
            {
                FocusDocumentCanvas();
            }

            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.None;
        }

        /// <summary>
        /// All three cloud controls follow pEnabled, and when disabled their values are left
        /// untouched. Only annotations whose SupportedProperties include Color are read.
        /// Border-effect intensity and the inverted flag are tracked separately, and each can
        /// become mixed without affecting the other.
        /// </summary>
        private void RefreshCloudSize(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            labelCloudSize.Enabled = pEnabled;
            numericUpDownCloudSize.Enabled = pEnabled;
            checkBoxCloudInvert.Enabled = pEnabled;

            if (pEnabled)
            {
                bool bValueFound = false;
                bool bCloudInvert = false;

                bool bValueConsistant = true;
                bool bInvertConsistant = true;

                bool bEffectValueFound = false;
                float fEffectValue = -1f;
                float fEffectIntensity;

                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color)
                    {
                        fEffectIntensity = pnote.BorderEffectIntensity;
                        bool cloudInvert = pnote.BorderEffectInverted;

                        // The first annotation sets the inverted state. Any later disagreement
                        // unchecks the box and marks inversion as mixed; after that the value
                        // stays false, because later annotations can only agree with false or
                        // disagree again.
                        if (!bValueFound)
                        {
                            bCloudInvert = cloudInvert;
                            bValueFound = true;
                        }
                        else
                        {
                            if (bCloudInvert != cloudInvert)
                            {
                                bCloudInvert = false;
                                bInvertConsistant = false;
                            }
                        }

                        // Intensity uses -1 as its "mixed" sentinel. For example, intensities 1, 1
                        // and 2 keep 1 after the second annotation and become -1 at the third,
                        // which blanks the box.
                        if (!bEffectValueFound)
                        {
                            fEffectValue = fEffectIntensity;
                            bEffectValueFound = true;
                        }
                        else if (fEffectValue != fEffectIntensity)
                        {
                            fEffectValue = -1f;                         //effect index is undefined
                            bValueConsistant = false;
                        }

                        // The scan stops only when both values are known to be mixed; while one
                        // still agrees it keeps going.
                        if (!bValueConsistant && !bInvertConsistant)
                            break;
                    }
                }

                // A negative value blanks the box. This covers mixed intensities, a selection with
                // no Color-supporting annotation and an intensity that is itself negative.
                if (fEffectValue < 0)
                {
                    numericUpDownCloudSize.ResetText();
                }
                else
                {
                    // The float is cast to decimal for the spinner, so a value outside the
                    // spinner's Minimum to Maximum range would be rejected by the control.
                    numericUpDownCloudSize.Value = (decimal)fEffectValue;
                    numericUpDownCloudSize.Text = fEffectValue.ToString(); //do this to initialize because the setter does event propgation
                }

                checkBoxCloudInvert.Checked = bCloudInvert;
            }
        }

        /// <summary>
        /// The button's ColorSource is always set to Line, even when the button is disabled. A free
        /// text annotation contributes its LineColor instead of Color. The first mismatch shows
        /// Transparent and stops the scan. A selection that is uniformly transparent, one with
        /// mixed colors and one with no supporting annotation all look the same.
        /// </summary>
        private void RefreshColor(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color && pEnabled;
            labelColor.Enabled = bEnable;
            buttonColor.Enabled = bEnable;
            buttonColor.ColorSource = ColorSources.Line;

            if (bEnable)
            {
                bool bValueFound = false;
                BBColor eValue = BBColor.Transparent;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color)
                    {
                        BBColor eTemp = pnote.Color;

                        if (pnote is AnnotationFreeText)
                        {
                            eTemp = (pnote as AnnotationFreeText).LineColor;
                        }

                        if (!bValueFound)
                        {
                            eValue = eTemp;
                            bValueFound = true;
                        }
                        else if (eTemp != eValue)
                        {
                            eValue = BBColor.Transparent;   //inconsistant colors for this property
                            break;
                        }
                    }
                }
                // The internal color type is converted to a GDI color for the button background.
                buttonColor.BackColor = eValue.ToGDIColor();
            }
            else
            {
                buttonColor.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Fills the start and end arrowhead combos. The start combo is filled from whether the
        /// combined flags include LineStart. If any free text annotation has a callout, the end
        /// combo is filled with start support turned off. Its callout flag is set only when the
        /// selection did not support LineStart. For example, callout with LineStart support gives
        /// (false, false), and callout without it gives (true, false). Only the first callout found
        /// is looked at, because of the break.
        /// </summary>
        private void RefreshLineStartEndCombos()
        {
            bool bIsCallout = false;
            bool bAllowsStart = (Revu.Application.AnnotationPropertyManager.AllSupportedProperties(ActiveAnnotations) & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart;
            AnnotationPropertyManager.PopulateLineEndCombos(comboBoxStart, true, false, bAllowsStart);

            foreach (Annotation pnote in ActiveAnnotations)
            {
                AnnotationFreeText tc = pnote as AnnotationFreeText;
                if (tc != null && tc.HasCallout)
                {
                    bIsCallout = !bAllowsStart;
                    bAllowsStart = false;
                    break;
                }
            }

            AnnotationPropertyManager.PopulateLineEndCombos(comboBoxEnd, false, bIsCallout, bAllowsStart);
        }

        /// <summary>
        /// ColorSource is set to Fill. Values come from InteriorColor. A mismatch here yields
        /// BBColor.Empty, whereas RefreshColor yields Transparent, and a selection with no
        /// supporting annotation stays Transparent.
        /// </summary>
        private void RefreshColorFill(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill && pEnabled;
            labelFillColor.Enabled = bEnable;
            buttonFillColor.Enabled = bEnable;
            buttonFillColor.ColorSource = ColorSources.Fill;

            if (bEnable)
            {
                bool bValueFound = false;
                BBColor eValue = BBColor.Transparent;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
                    {
                        BBColor eTemp = pnote.InteriorColor;
                        if (!bValueFound)
                        {
                            eValue = eTemp;
                            bValueFound = true;
                        }
                        else if (eTemp != eValue)
                        {
                            eValue = BBColor.Empty;   //inconsistant colors for this property
                            break;
                        }
                    }
                }
                buttonFillColor.BackColor = eValue.ToGDIColor();
            }
            else
            {
                buttonFillColor.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Only AnnotationBBImage supplies a real mask color. Any other type that supports
        /// ColorMask counts as Transparent, so an image with a colored mask mixed with such a type
        /// shows Transparent.
        /// </summary>
        private void RefreshColorMask(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.ColorMask) == AnnotationPropertyEnu.ColorMask && pEnabled;
            labelTransparentColor.Enabled = buttonTransparentColor.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                BBColor eValue = BBColor.Transparent;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.ColorMask) == AnnotationPropertyEnu.ColorMask)
                    {
                        BBColor eTemp = BBColor.Transparent;

                        if (pnote is AnnotationBBImage)
                        {
                            eTemp = (pnote as AnnotationBBImage).MaskColor;
                        }

                        if (!bValueFound)
                        {
                            eValue = eTemp;
                            bValueFound = true;
                        }
                        else if (eTemp != eValue)
                        {
                            eValue = BBColor.Transparent;   //inconsistant colors for this property
                            break;
                        }
                    }
                }
                buttonTransparentColor.BackColor = eValue.ToGDIColor();
            }
            else
            {
                buttonTransparentColor.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Uses the same ColorMask support bit as the mask color. A supporting type that is not
        /// AnnotationBBImage counts as tolerance 0. Values are compared with BBMath.Equals rather
        /// than exact float equality.
        /// </summary>
        private void RefreshColorMaskTolerance(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.ColorMask) == AnnotationPropertyEnu.ColorMask && pEnabled;
            labelMaskPlusMinus.Enabled = numericUpDownMaskTolerance.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                float eValue = -1f;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.ColorMask) == AnnotationPropertyEnu.ColorMask)
                    {
                        float eTemp = 0f;

                        if (pnote is AnnotationBBImage)
                        {
                            eTemp = (pnote as AnnotationBBImage).MaskTolerance;
                        }

                        if (!bValueFound)
                        {
                            eValue = eTemp;
                            bValueFound = true;
                        }
                        else if (!BBMath.Equals(eTemp, eValue))
                        {
                            eValue = -1f;   //inconsistant tolerances for this property
                            break;
                        }
                    }
                }

                // -1 means mixed or no supporting annotation and blanks the box. Otherwise the
                // 0-to-1 tolerance is shown as a percentage, for example 0.15 becomes 15.
                if (eValue == -1f)
                {
                    numericUpDownMaskTolerance.ResetText();
                }
                else
                {
                    numericUpDownMaskTolerance.Value = (decimal)(eValue * 100f);
                }
            }
            else
            {
                // When disabled the box shows 0 rather than being blanked, unlike the opacity
                // boxes.
                numericUpDownMaskTolerance.Value = (decimal)0.0f;
            }
        }

        /// <summary>
        /// Opacity also needs the entitlement. Only AnnotationMarkup instances contribute, so a
        /// non-markup annotation with the Opacity bit is skipped rather than counted. Values are
        /// compared exactly, and a shared value is shown as a percentage, for example 0.5 becomes
        /// 50.
        /// </summary>
        private void RefreshOpacity(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            labelOpacity.Enabled = numericUpDownOpacity.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                float eValue = -1f;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity)
                    {
                        AnnotationMarkup pnoteMarkup = pnote as AnnotationMarkup;
                        if (pnoteMarkup != null)
                        {
                            float eTemp = pnoteMarkup.Opacity;
                            if (!bValueFound)
                            {
                                eValue = eTemp;
                                bValueFound = true;
                            }
                            else if (eTemp != eValue)
                            {
                                eValue = -1f;   //inconsistant opacities for this property
                                break;
                            }
                        }
                    }
                }

                if (eValue == -1f)
                {
                    numericUpDownOpacity.ResetText();
                }
                else
                {
                    numericUpDownOpacity.Value = (decimal)(eValue * 100f);
                }
            }
            else
            {
                numericUpDownOpacity.ResetText();
            }
        }

        /// <summary>
        /// Fill opacity is read from shape-based and free text markups. Any other markup with the
        /// OpacityFill bit contributes -1. If that is the first value found the box is blank, and
        /// if it comes later it mismatches and blanks the box too. A shared value is shown as a
        /// percentage, as with line opacity.
        /// </summary>
        private void RefreshOpacityFill(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            labelFillOpacity.Enabled = numericUpDownFillOpacity.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                float eValue = -1f;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill)
                    {
                        AnnotationMarkup pnoteMarkup = pnote as AnnotationMarkup;
                        if (pnoteMarkup != null)
                        {
                            float eTemp = -1f;

                            if (pnoteMarkup is AnnotationShapeBase)
                            {
                                eTemp = (pnoteMarkup as AnnotationShapeBase).OpacityFill;
                            }
                            else if (pnoteMarkup is AnnotationFreeText)
                            {
                                eTemp = (pnoteMarkup as AnnotationFreeText).OpacityFill;
                            }

                            if (!bValueFound)
                            {
                                eValue = eTemp;
                                bValueFound = true;
                            }
                            else if (eTemp != eValue)
                            {
                                eValue = -1;   //inconsistant opacities for this property
                                break;
                            }
                        }
                    }
                }

                if (eValue == -1f)
                {
                    numericUpDownFillOpacity.ResetText();
                }
                else
                {
                    numericUpDownFillOpacity.Value = (decimal)(eValue * 100f);
                }
            }
            else
            {
                numericUpDownFillOpacity.ResetText();
            }
        }

        /// <summary>
        /// Widths are compared exactly. Maximum is set to MAX_THICKNESS before the value is passed
        /// in, and RefreshDisplay receives -1 both for mixed widths and for a selection with no
        /// LineWidth support, leaving it to decide how to show that.
        /// </summary>
        private void RefreshLineWidth(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth & pEnabled;
            labelThickness.Enabled = numericUpDownThickness.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                float eValue = -1f;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth)
                    {
                        float eTemp = pnote.BorderWidth;

                        if (!bValueFound)
                        {
                            eValue = eTemp;
                            bValueFound = true;
                        }
                        else if (eTemp != eValue)
                        {
                            eValue = -1f;   //inconsistant widths for this property
                            break;
                        }
                    }
                }
                numericUpDownThickness.Maximum = (decimal)AnnotationBorderThicknessNumericUpDown.MAX_THICKNESS;
                numericUpDownThickness.RefreshDisplay(eValue);
            }
            else
            {
                numericUpDownThickness.ResetText();
            }
        }

        /// <summary>
        /// Start arrowheads come only from lines and polylines; any other LineStart-supporting type
        /// counts as LineEndEnum.None. Mixed values set eValue to null.
        /// </summary>
        private void RefreshLineStart(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart & pEnabled;
            labelStart.Enabled = comboBoxStart.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                LineEndItem eValue = null;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart)
                    {
                        LineEndEnum eTemp = LineEndEnum.None;

                        if (pnote is AnnotationLine)
                        {
                            eTemp = (pnote as AnnotationLine).StartLine;
                        }
                        else if (pnote is AnnotationPolyline)
                        {
                            eTemp = (pnote as AnnotationPolyline).StartLine;
                        }

                        if (!bValueFound)
                        {
                            eValue = new LineEndItem(eTemp, true);
                            bValueFound = true;
                        }
                        else if (eValue != null && eTemp != eValue.LineEndEnu)
                        {
                            eValue = null;   //inconsistant line end styles for this property
                            break;
                        }
                    }
                }

                // On a mix the text is cleared and the cached index is set to -1 before the null
                // selection is assigned, so nothing stays highlighted.
                if (eValue == null)
                {
                    comboBoxStart.ResetText();
                    comboBoxStart.CachedSelectedIndex = -1;
                }
                comboBoxStart.SelectedItem = eValue;
            }
            else
            {
                comboBoxStart.ResetText();
            }
        }

        /// <summary>
        /// Like RefreshLineStart, but free text annotations also contribute their LineEnd, and the
        /// item is built with false instead of true.
        /// </summary>
        private void RefreshLineEnd(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.LineEnd) == AnnotationPropertyEnu.LineEnd & pEnabled;
            labelEnd.Enabled = comboBoxEnd.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                LineEndItem eValue = null;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.LineEnd) == AnnotationPropertyEnu.LineEnd)
                    {
                        LineEndEnum eTemp = LineEndEnum.None;

                        if (pnote is AnnotationLine)
                        {
                            eTemp = (pnote as AnnotationLine).EndLine;
                        }
                        else if (pnote is AnnotationPolyline)
                        {
                            eTemp = (pnote as AnnotationPolyline).EndLine;
                        }
                        else if (pnote is AnnotationFreeText)
                        {
                            eTemp = (pnote as AnnotationFreeText).LineEnd;
                        }


                        if (!bValueFound)
                        {
                            eValue = new LineEndItem(eTemp, false);
                            bValueFound = true;
                        }
                        else if (eValue != null && eTemp != eValue.LineEndEnu)
                        {
                            eValue = null;   //inconsistant line end styles for this property
                            break;
                        }
                    }
                }

                if (eValue == null)
                {
                    comboBoxEnd.ResetText();
                    comboBoxEnd.CachedSelectedIndex = -1;
                }
                comboBoxEnd.SelectedItem = eValue;
            }
            else
            {
                comboBoxEnd.ResetText();
            }
        }

        /// <summary>
        /// null means no value found yet while scanning, and mixed after a break; SetLineEndScale
        /// receives null in both cases. The loop reads annotations whose SupportedProperties
        /// include LineStart. Types other than line and polyline count as scale 0.
        /// </summary>
        private void RefreshLineStartScale(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.LineStartScale) == AnnotationPropertyEnu.LineStartScale && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            comboBoxStartScale.Enabled = bEnable;

            if (bEnable)
            {
                float? eValue = null;
                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart)
                    {
                        float eTemp = 0f;
                        if (pnote is AnnotationLine)
                        {
                            eTemp = (pnote as AnnotationLine).StartLineScale;
                        }
                        else if (pnote is AnnotationPolyline)
                        {
                            eTemp = (pnote as AnnotationPolyline).StartLineScale;
                        }


                        if (eValue == null)
                        {
                            eValue = eTemp;
                        }
                        else if (!BBMath.Equals(eValue.Value, eTemp))   //previously found value
                        {
                            eValue = null;   //inconsistant line end scales for this property
                            break;
                        }
                    }
                }

                AnnotationPropertyManager.SetLineEndScale(comboBoxStartScale, eValue);
            }
            else
            {
                comboBoxStartScale.ResetText();
            }
        }

        /// <summary>
        /// Same pattern as the start scale, filtering on the LineStart bit. Free text annotations
        /// also contribute their LineEndScale.
        /// </summary>
        private void RefreshLineEndScale(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.LineEndScale) == AnnotationPropertyEnu.LineEndScale && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            comboBoxEndScale.Enabled = bEnable;

            if (bEnable)
            {
                float? eValue = null;

                foreach (Annotation pnote in pAnnotations)
                {
                    if ((pnote.SupportedProperties & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart)
                    {
                        float eTemp = 0f;
                        if (pnote is AnnotationLine)
                        {
                            eTemp = (pnote as AnnotationLine).EndLineScale;
                        }
                        else if (pnote is AnnotationPolyline)
                        {
                            eTemp = (pnote as AnnotationPolyline).EndLineScale;
                        }
                        else if (pnote is AnnotationFreeText)
                        {
                            eTemp = (pnote as AnnotationFreeText).LineEndScale;
                        }

                        if (eValue == null)
                        {
                            eValue = eTemp;
                        }
                        else if (!BBMath.Equals(eValue.Value, eTemp))   //previously found value
                        {
                            eValue = null;   //inconsistant line end scales for this property
                            break;
                        }
                    }
                }

                AnnotationPropertyManager.SetLineEndScale(comboBoxEndScale, eValue);
            }
            else
            {
                comboBoxEndScale.ResetText();
            }
        }

        /// <summary>
        /// Only markup annotations with the Font bit contribute. The family is looked up from the
        /// rich text's default font item. A MissingFontItem produces a null family, and that null
        /// still counts as a value. So a missing font next to a found one reads as mixed, and the
        /// combo shows no selection in both cases.
        /// </summary>
        private void RefreshFont(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
        {
            bool bEnable = (pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            labelFont.Enabled = comboBoxFont.Enabled = bEnable;

            if (bEnable)
            {
                bool bValueFound = false;
                FontFamilyItem item = null;
                foreach (Annotation pnote in pAnnotations)
                {
                    var annot = pnote as AnnotationMarkup;
                    if (annot != null && ((annot.SupportedProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font))
                    {
                        AFontItem eTemp = annot.RichText.GetDefaultFontItem(true);
                        FontFamilyItem eTempFont = null;
                        if (!(eTemp is MissingFontItem) )
                        {
                            eTempFont = Revu.Application.AnnotationPropertyManager.FindFamily(eTemp);
                        }
                        if (!bValueFound)
                        {
                            item = eTempFont;
                            bValueFound = true;
                        }
                        else if (eTempFont != item)
                        {
                            item = null; //inconsistant fonts for this property
                            break;
                        }
                    }
                }
                comboBoxFont.SelectedItem = item;
            }
            else
            {
                // With the controls disabled, the combo is left with no selected family.
                comboBoxFont.SelectedItem = null;
            }
        }

    }
}
