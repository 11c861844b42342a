/*
 * Recomputes which markup, text, control-point, group, checkmark, signature and space commands are
 * enabled, visible or checked, based on the active document, its security flags, the current
 * selection and the current input interaction. RefreshDisplayMarkup first gathers global state,
 * then makes one pass over the selected annotations to fold their kinds and restrictions into
 * boolean summaries, and finally writes those summaries into the feature manager entry by entry.
 * CanSplitPoly and CanResumePoly share GetMouseDownControlPoint, which looks for a control point
 * of an annotation under the last mouse-down point. The method ends by passing the selection to
 * the annotation state manager's own RefreshDisplay.
 */
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.APreferences;
using DradeZa.Forms.Signature;
using DradeZa.Security;
using DradeZa.Signature;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.View.Input.Spaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.User;

namespace Mirilix.Windows.User
{
    using Redline = Mirilix.Framework.Redline;
    using DigitalIDManager = Mirilix.Framework.Support.Security.DigitalIDManager;
    using ApplicationModel = Mirilix.Revu.Model.Core.ApplicationModel;
    using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;
    using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;
    using DockTabSignatures = Mirilix.Framework.Tabs.DockTabSignatures;
    using TreeListView = Mirilix.Utilities.GUI.TreeListView;
    using DockTabSpacesOld = Mirilix.Framework.Tabs.DockTabSpaces;

    public partial class Features : AFeatures
    {
        /// <summary>
        /// Sets CanEnable, Visible, Checked or display text on every markup-related feature;
        /// pCanDelete is combined only into the delete-item-from-group command. Entries that are
        /// set only in some branches are reset explicitly in the other branches, so values from an
        /// earlier refresh are not left behind.
        /// </summary>
        void RefreshDisplayMarkup(bool pCanDelete)
        {
            // The feature manager is read and written through this local alias for the rest of the
            // method.
            FeatureManager fm = this.FeatureManager;
            DocumentCanvas canvas = this.Revu.ActiveDocumentCanvas;

            //Get global values
            DocumentContext context = this.Revu.ActiveDocumentContext;
            // With no active context, doc is null and every later document test falls back to its
            // default through docNotNull or docNotMipDoc.
            Document doc = context?.Document;
            // This is false both for a missing document and for a document flagged as MIP, so one
            // test covers both cases.
            bool docNotMipDoc = doc != null && !doc.IsMipDocument;
            bool docNotNull = doc != null;
            bool isRemote = docNotNull ? doc.IsRemote : false;
            // Without a document the flags are the no-flags value, and all later reads of flags go
            // through this value.
            DocSecurityFlags flags = docNotNull ? doc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;
            // Many Checked states below compare this key with a fixed interaction name, so only
            // the matching tool button shows as checked.
            String interactionKey = this.FeatureManager.InputManager.CurrentInteraction.Key;
            bool textIsSelected = this.Revu.TextManager.IsTextSelected();
            Annotation selectedAnnotation = context != null ? context.ActiveAnnotation : null;
            // The active annotations are copied into a new list, so the loop and the LINQ queries
            // below work on a snapshot; the copy stays null when there is no context.
            List<Annotation> selectedAnnotations = context != null ? new List<Annotation>(context.ActiveAnnotations) : null;
            Annotation currentInputAnnotation = this.FeatureManager.InputManager.CurrentInputAnnotation;
            // A null selection counts as zero, so the count tests below need no separate null
            // check.
            int selectedCnt = selectedAnnotations?.Count ?? 0;

            //Additional selected markup info
            bool oneLegend = selectedCnt == 1 && selectedAnnotation is AnnotationBRXStamp stamp && (!stamp.Document.IsTemp || String.IsNullOrEmpty((selectedAnnotation as AnnotationBRXStamp).BRXFileName));

            // annot2 and annotMarkups are filled only by IsGroupOnly; annot2 stays null when
            // nothing is selected.
            Annotation annot2 = null;
            List<AnnotationMarkup> annotMarkups = null;
            // onlyGroup tells whether the selection is one group and nothing else; several group
            // commands below depend on it.
            bool onlyGroup = false;
            if (selectedAnnotations != null)
            {
                onlyGroup = AnnotationMarkup.IsGroupOnly(selectedAnnotations, out annot2, out annotMarkups);
            }
            // Receives the bitwise OR of every selected annotation's supported properties, so a
            // flag is set if any one item supports it.
            AnnotationPropertyEnu supportedProperties = 0;

            // enables
            bool groupEnable = selectedCnt > 0;
            // A single item or a single whole group both count as one markup for the single-markup
            // commands.
            bool singleMarkupEnable = selectedCnt == 1 || onlyGroup;
            bool hasText = false;
            bool noPoint = false;
            bool hasCallout = false;
            bool hasStamp = false;
            bool hasMeasure = false;
            bool hasCount = false;
            bool hasSequences = false;
            bool hasRestrictedMarkups = false;
            bool canOpenDirectory = false;
            // Starts as "something is selected" and is cleared in the loop when the active
            // annotation cannot take control-point modes.
            bool hasPolyMarkups = groupEnable;
            bool canConvertTextMarkups = false;

            // Set in the loop only for a two-item selection that holds a valid cloud callout; such
            // a pair is then treated like one markup by the control-point, format-painter and
            // set-as-default commands.
            bool skipselection = false;
            bool hasCallout9 = false;
            bool hasGroupedParent = false;
            bool singleSequence = false;
            bool hasLine = false;
            bool hasActions = false;
            bool hasAreaMeasurement = false;
            bool inSpace = false;
            bool has3D = false;
            bool canFlatten = false;
            bool hasToolPickerMarkup = false;
            bool hasReadOnlyCopyProtectingMarkup = false;
            bool hasPostscript = false;
            bool hasTempRemote = false;
            // Central permission for editing commands: requires a loaded, non-MIP document whose
            // flags allow comments; most CanEnable values below include it.
            bool canComment = flags.CanComment && docNotMipDoc;

            if (selectedAnnotations != null)
            {
                // Starts true only when all items share one type; the loop then clears it for any
                // item that is not a count measurement, so it ends true only for a selection made
                // only of counts.
                hasMeasure = AnnotationMarkup.IsSameTypeOnly(selectedAnnotations);
                // Starts as the single-markup state and is cleared after the loop when no selected
                // markup has a sequence.
                singleSequence = singleMarkupEnable;
                // One set of flatten options, restricted to the current selection, is built once
                // and reused for each markup's CheckAnnotation test.
                FlattenMarkupOptions opt = new FlattenMarkupOptions(this.Revu.Documents, true, true)
                {
                    MarkupSet = FlattenMarkupOptions.MarkupSetEnum.Selected,
                    SelectedAnnots = context.ActiveAnnotations
                };
                foreach (Annotation a in selectedAnnotations)
                {
                    // Example: if one item supports grouping and another does not, the union still
                    // has the grouping flag, which later enables the flip and alignment group.
                    supportedProperties |= a.SupportedProperties;

                    if (a is AnnotationFreeText freetext)
                    {
                        hasText = true;
                        if (freetext.IsValidCloud9())
                        {
                            hasCallout9 = true;
                            // The assignment is the condition: skipselection becomes true when
                            // exactly two items are selected, and onlyGroup is then forced false
                            // so the pair is not treated as one group.
                            if (skipselection = selectedAnnotations.Count == 2)
                            {
                                onlyGroup = false;
                            }
                        }
                        // Overwritten for each free-text item, so it reflects the last free-text
                        // item in the selection.
                        hasCallout = freetext.AutosizeText;
                    }

                    // Only dimension-type lines set hasLine, which controls the
                    // flip-dimension-text and reset-extension-length commands.
                    if (a is AnnotationLine line && line.LineType == AnnotationLine.LineTypeEnum.LineDimension)
                    {
                        hasLine = true;
                    }

                    // Counts set hasCallout9 and hasCount; any other type clears hasMeasure, which
                    // is how hasMeasure ends true only for an all-count selection.
                    if (a is AnnotationMeasureCount)
                    {
                        hasCount = true;
                        hasCallout9 = true;
                    }
                    else
                    {
                        hasMeasure = false;
                    }

                    // Only snapshot stamps count here: a markup legend blocks grouping through
                    // hasCallout9, while other snapshot stamps disable set-as-default through
                    // hasStamp.
                    if (a is AnnotationBRXStamp stamp2 && stamp2.Snapshot)
                    {
                        if (stamp2.IsMarkupLegend)
                        {
                            hasCallout9 = true;
                        }
                        else
                        {
                            hasStamp = true;
                        }
                    }

                    AnnotationText text = a as AnnotationText;
                    // A text annotation that is a reply to another annotation blocks group and
                    // ungroup through hasCallout9.
                    if (text != null && text.InReplyTo != null)
                    {
                        hasCallout9 = true;
                    }

                    // is an enable (all markup)
                    if (!(a is AnnotationMarkup))
                    {
                        // One non-markup item disables all commands that need every item to be a
                        // markup; hyperlinks still allow the edit-action, apply-to-pages and
                        // set-as-default commands through canOpenDirectory.
                        groupEnable = false;
                        if (a is AnnotationHyperlink)
                        {
                            canOpenDirectory = true;
                        }
                    }
                    else
                    {
                        AnnotationMarkup markup = a as AnnotationMarkup;
                        if (markup.IsTextMarkup)
                        {
                            canConvertTextMarkups = true;
                        }

                        // A markup with this feature sets three flags: it blocks grouping,
                        // apply-to-all-pages and delete-item-from-group.
                        if (markup.HasToolchestFeature)
                        {
                            hasCallout9 = true;
                            hasReadOnlyCopyProtectingMarkup = true;
                            hasPostscript = true;
                        }

                        // Any markup that may not be copied blocks apply-to-all-pages.
                        if (!markup.IsEntitledToCopy())
                        {
                            hasReadOnlyCopyProtectingMarkup = true;
                        }

                        if(markup.Sequence != null)
                        {
                            hasSequences = true;
                        }

                        if (markup.Action != null)
                        {
                            hasActions = true;
                        }

                        if (markup.Annotation3D != null)
                        {
                            has3D = true;
                        }

                        // canFlatten becomes true if any one markup passes the flatten check; the
                        // flatten command also needs groupEnable, edit rights and no 3D markup.
                        if (opt.CheckAnnotation(markup, null))
                        {
                            canFlatten = true;
                        }

                        // A markup that supports a caption offset or rotation enables
                        // reset-caption-position.
                        if(markup.SupportCaptionOffset || markup.SupportCaptionRotation)
                        {
                            hasToolPickerMarkup = true;
                        }
                    }

                    // These two checks test the active annotation, not the loop item, so they give
                    // the same result on each pass.
                    if (selectedAnnotation is AnnotationMeasureArea)
                    {
                        hasAreaMeasurement = true;
                        inSpace = (selectedAnnotation as AnnotationMarkup).IsInSpace;
                    }

                    if (selectedAnnotation is AnnotationFileAttachment || selectedAnnotation is AnnotationMeasureCount)
                    {
                        hasCallout9 = true;
                        hasReadOnlyCopyProtectingMarkup = true;
                    }

                    // is disabled (readonly)
                    if (a.ReadOnly)
                    {
                        noPoint = true;
                    }

                    // is disabled (readonly or locked)
                    if (a.ReadOnly || a.Locked)
                    {
                        hasRestrictedMarkups = true;
                    }

                    // group nesting is existing
                    if (a.IsGroupedParent)
                    {
                        hasGroupedParent = true;
                    }

                    // whether to enable control point modes
                    if ((!(selectedAnnotation is AnnotationPolyBase) && !skipselection) || selectedAnnotation is AnnotationMeasureCount || selectedAnnotation is AnnotationMeasureAngle || selectedAnnotation is AnnotationMeasureRadius)
                    {
                        hasPolyMarkups = false;
                    }

                    // A temporary remote document for any selected item hides the check and
                    // uncheck commands and disables clear-all-checkmarks.
                    if (a.Document.IsTempRemote)
                    {
                        hasTempRemote = true;
                    }
                }

                // A sequence command makes sense only for one markup that has a sequence; without
                // any sequence the single-sequence state is dropped.
                if (!hasSequences)
                {
                    singleSequence = false;
                }
            }

            bool canMergeCounts = false;
            bool canSplitCount = false;
            bool countFilterOut = false;
            // Subgroup values stay false when there is no active subgroup.
            if (context != null && context.ActiveSubGroup != null)
            {
                // Merging needs more than one subgroup member, more than one selected item, a
                // selection that is not one whole group, and all subgroup members on the page of
                // the first one. Example: three counts on page 2 may merge, while two on page 2
                // and one on page 3 may not.
                canMergeCounts = context.ActiveSubGroup.Count > 1 &&
                    selectedCnt > 1 &&
                    !onlyGroup &&
                    !context.ActiveSubGroup.Any(x => x.Page != context.ActiveSubGroup[0].Page);

                // Splitting needs a multi-item selection that forms one group.
                canSplitCount = (selectedCnt > 1) &&
                    onlyGroup;

                // Except removes every subgroup member from the selection; an empty result means
                // each selected item is in the active subgroup, which then disables
                // delete-item-from-group and split-count.
                countFilterOut = selectedAnnotations.Except(context.ActiveSubGroup).ToList().Count == 0;
            }

            // Alignment needs comment rights, no callout pair and no read-only or locked items.
            bool groupEnable2 = canComment && !skipselection && !hasRestrictedMarkups;
            bool distroAll = groupEnable2 && !onlyGroup;
            // Example: two selected markups allow align and size; distribute (further below) needs
            // three or more because it spaces out the middle items.
            bool distro = distroAll && selectedCnt > 1;
            // Flipping is allowed either when the selection has a grouped parent and is not an
            // all-count selection, or when any item reports grouping support.
            bool nonMeasure = canComment && !hasRestrictedMarkups && ((!hasMeasure && hasGroupedParent) || (supportedProperties & AnnotationPropertyEnu.SUPPORT_GROUPING) == AnnotationPropertyEnu.SUPPORT_GROUPING);
            // The alignment group is enabled if any of its commands can run.
            fm.GetGroup(GroupAlignment).CanEnable = distroAll || nonMeasure;
            fm[AlignLeft].CanEnable = distro;
            fm[AlignCenter].CanEnable = distro;
            fm[AlignRight].CanEnable = distro;
            fm[AlignTop].CanEnable = distro;
            fm[AlignMiddle].CanEnable = distro;
            fm[AlignBottom].CanEnable = distro;
            fm[AlignWidth].CanEnable = distro;
            fm[AlignHeight].CanEnable = distro;
            fm[AlignSize].CanEnable = distro;
            fm[AlignDistributeHorizontally].CanEnable = distroAll && selectedCnt > 2;
            fm[AlignDistributeVertically].CanEnable = distroAll && selectedCnt > 2;
            // The negated test means one or more items are selected.
            fm[AlignCenterDocument].CanEnable = groupEnable2 && !(selectedCnt < 1);
            fm[AlignFlipHorizontal].CanEnable = nonMeasure;
            fm[AlignFlipVertical].CanEnable = nonMeasure;

            // Applying to all pages needs more than one page, a markup-only or hyperlink
            // selection, no copy-protected item, no text markup and comment rights.
            fm[ApplyToAllPages].CanEnable = (doc?.Pages?.Count ?? 0) > 1 && (groupEnable || canOpenDirectory) && !hasReadOnlyCopyProtectingMarkup && !canConvertTextMarkups && canComment;
            fm[ApplyToAllPages].UpdateDisplayString(CoreLoc.Translated.StrFeatureApplyToPages);

            // Autosize also requires the markup-properties entitlement and is disabled when the
            // last free-text item already autosizes.
            fm[AutosizeTextBox].CanEnable = hasText && !hasRestrictedMarkups && canComment && !hasCallout
                                                            && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            fm[AutosizeTextBox].Visible = hasText;

            // Snap-to-space is shown for an area measurement and enabled only when that
            // measurement lies inside a space.
            fm[SnapToSpace].CanEnable = inSpace && docNotMipDoc;
            fm[SnapToSpace].Visible = hasAreaMeasurement && docNotMipDoc;

            // The count test guards against a null selection; tape-measure count styles disable
            // change-colors.
            bool hasMarkupTapeMeasure = selectedCnt > 0 && selectedAnnotations.Any(x => (x is AnnotationMeasureCount vm && vm.CountStyle == MeasureCountStyleEnum.MarkupTapeMeasure));
            // Changing colors applies to several items or to one legend.
            fm[ChangeColors].CanEnable = !hasRestrictedMarkups && docNotMipDoc && flags.CanComment && (selectedCnt > 1 || oneLegend) && !hasMarkupTapeMeasure;
            fm[ChangeColors].Visible = selectedCnt > 1 || oneLegend;

            bool controlPoints = false;
            // Control-point commands are set up for one selected item or the callout pair;
            // otherwise they are set up only when the current interaction is space editing.
            if (selectedAnnotation != null && (selectedCnt == 1 || skipselection))
            {
                // A poly annotation is used directly; other markups are asked for their cloud
                // polygon, which may be null.
                var a = (selectedAnnotation as AnnotationPolyBase) ?? EditPoly.GetCloud9Polygon(selectedAnnotation as AnnotationMarkup);
                // The shape must be the one currently being edited by the input manager, and
                // angle, radius and count measurements never get control-point commands.
                if (a != null && a == currentInputAnnotation && !(a is AnnotationMeasureAngle) && !(a is AnnotationMeasureCount) && !(a is AnnotationMeasureRadius))
                {
                    bool pointAdd = false;
                    bool pointSubtract = false;
                    bool pointConvert = false;
                    controlPoints = true;
                    // When the mouse-down point hits a control point, that point may be removed or
                    // converted; when it hits no point, a point may only be inserted there.
                    ControlPoint cp = this.FeatureManager.InputManager.CurrentInteraction.TryGetControlPoint(a, this.FeatureManager.InputManager.MouseDownPoint);
                    if (cp != null)
                    {
                        pointSubtract = EditPoly.CanSubtractPoint(canvas, cp, false, true, this.FeatureManager.InputManager);
                        pointConvert = EditPoly.CanConvertPoint(cp, false, true, this.FeatureManager.InputManager);
                    }
                    else
                    {
                        if (EditPoly.CanInsertPoint(canvas, a, this.FeatureManager.InputManager.MouseDownPoint, false, true, this.FeatureManager.InputManager))
                        {
                            pointAdd = true;
                        }
                    }


                    fm.GetGroup(GroupControlPoint).CanEnable = true;
                    fm[ControlPointAdd].CanEnable = pointAdd;
                    fm[ControlPointSubtract].CanEnable = pointSubtract;
                    fm[ControlPointConvert].CanEnable = pointConvert;
                    // Converting to an arc is tested at the mouse-down point whether or not a
                    // control point is hit.
                    fm[ConvertToArc].CanEnable = EditPoly.CanConvertToArc(canvas, a, this.FeatureManager.InputManager.MouseDownPoint);
                }
            }
            else if (this.FeatureManager.InputManager.CurrentInteraction.Key == "EditSpace")
            {
                // This branch runs only when the first condition fails; the interaction is then
                // used as a space editor found by its key.
                var edit = this.FeatureManager.InputManager.CurrentInteraction as EditSpace;
                var mouse = this.FeatureManager.InputManager.MouseDownPoint;
                // The screen point is converted to page coordinates to find the space, and the out
                // values say which kind of point was hit and its index.
                var space = edit.FindSpace(canvas, canvas.ScreenToPDF(mouse), out var point, out var index);
                if (space != null)
                {
                    controlPoints = true;
                    bool add = false;
                    bool subtract = false;
                    bool convert = false;
                    // A Vertex hit allows adding a point at the mouse position; Start, End and
                    // Control hits allow subtracting or converting that point; any other value
                    // leaves all three disabled.
                    switch (point)
                    {
                        case EditSpace.ControlPointSelectionEnum.Vertex:
                            add = EditSpace.CanAddPoint(canvas, space, mouse, false, true);
                            break;
                        case EditSpace.ControlPointSelectionEnum.Start:
                        case EditSpace.ControlPointSelectionEnum.End:
                        case EditSpace.ControlPointSelectionEnum.Control:
                            subtract = EditSpace.CanSubtractPoint(space, point, index);
                            convert = EditSpace.CanConvertPoint(space, point, index);
                            break;
                    }
                    fm.GetGroup(GroupControlPoint).CanEnable = true;
                    fm[ControlPointAdd].CanEnable = add;
                    fm[ControlPointSubtract].CanEnable = subtract;
                    fm[ControlPointConvert].CanEnable = convert;
                    // Spaces have no arc conversion, so it is always disabled in this branch.
                    fm[ConvertToArc].CanEnable = false;
                }
            }
            fm.GetGroup(GroupControlPoint).Visible = controlPoints;
            fm[ConvertToArc].Visible = controlPoints;

            // When neither branch found a control point, every control-point command is disabled
            // here, so nothing enabled by an earlier refresh stays enabled.
            if (!controlPoints)
            {
                fm.GetGroup(GroupControlPoint).CanEnable = false;
                fm[ControlPointAdd].CanEnable = false;
                fm[ControlPointSubtract].CanEnable = false;
                fm[ControlPointConvert].CanEnable = false;
                fm[ConvertToArc].CanEnable = false;

            }

            // The three control-point modes share one enable rule and differ only in which
            // interaction key marks them as checked.
            fm[ControlPointAddMode].CanEnable = canComment && !hasRestrictedMarkups && hasPolyMarkups;
            fm[ControlPointAddMode].Checked = interactionKey == "AddControlPoint";

            fm[ControlPointSubtractMode].CanEnable = canComment && !hasRestrictedMarkups && hasPolyMarkups;
            fm[ControlPointSubtractMode].Checked = interactionKey == "SubtractControlPoint";

            fm[ControlPointConvertMode].CanEnable = canComment && !hasRestrictedMarkups && hasPolyMarkups;
            fm[ControlPointConvertMode].Checked = interactionKey == "ConvertControlPoint";

            fm[CropImage].CanEnable = canComment && !hasRestrictedMarkups;
            fm[CropImage].Checked = interactionKey == CropImage;
            // The count test runs first, so index zero is read only when exactly one item exists;
            // image cropping is shown only for that case.
            fm[CropImage].Visible = selectedCnt == 1 && selectedAnnotations[0] is AnnotationBBImage;

            // Removing one item from a group needs a whole group selected, an item being edited,
            // the caller's delete permission and a selection that is not wholly inside the active
            // subgroup.
            fm[DeleteItemFromGroup].CanEnable = pCanDelete && onlyGroup && !hasPostscript && currentInputAnnotation != null && canComment && !countFilterOut;
            fm[DeleteItemFromGroup].Visible = onlyGroup && currentInputAnnotation != null;
            if(fm[DeleteItemFromGroup].Visible)
            {
                // The menu text names the edited item: its subject for markups, or its display
                // text otherwise.
                fm[DeleteItemFromGroup].UpdateDisplayString(String.Format(CoreLoc.Translated.StrDeleteItemFromGroup,
                 currentInputAnnotation is AnnotationMarkup ? ((AnnotationMarkup)currentInputAnnotation).Subject : currentInputAnnotation.DisplayText));
            }

            fm[Eraser].CanEnable = canComment;
            fm[Eraser].Checked = interactionKey == ApplicationModel.InteractionKeys.EraseInk;
            // The eraser is shown only when tablet input support is present.
            fm[Eraser].Visible = TabletUtil.SupportsTabletSDK;

            fm[FlipDimensionText].CanEnable = hasLine && !hasRestrictedMarkups && canComment;
            fm[FlipDimensionText].Visible = hasLine;

            // hasText together with a single item means that item is free text, so the cast does
            // not yield null here.
            bool hasTextWithCallout = hasText && docNotMipDoc && selectedCnt == 1 && (selectedAnnotations[0] as AnnotationFreeText).HasCallout;
            bool hasOpenTextBox = hasText && docNotMipDoc && selectedCnt == 1 && (selectedAnnotations[0] as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.OpenBox;

            // A leader can be added to a free-text callout or an open text box; deleting one
            // further requires a callout and a leader at the mouse-down point.
            fm[LeaderAdd].CanEnable = (hasTextWithCallout || hasOpenTextBox) && !hasRestrictedMarkups && canComment;
            fm[LeaderAdd].Visible = hasTextWithCallout || hasOpenTextBox;

            fm[LeaderDelete].CanEnable = hasTextWithCallout && docNotMipDoc && AddLeader.CanDeleteLeader(canvas, selectedAnnotations[0] as AnnotationFreeText, this.FeatureManager.InputManager.MouseDownPoint);
            fm[LeaderDelete].Visible = hasTextWithCallout;

            fm[MarkupArc].CanEnable = canComment;
            fm[MarkupArc].Checked = interactionKey == "AddArc";

            fm[MarkupArrow].CanEnable = canComment;
            fm[MarkupArrow].Checked = interactionKey == "AddArrow";

            fm.GetGroup(GroupOrder).CanEnable = groupEnable && !hasRestrictedMarkups && canComment;

            fm[MarkupCallout].CanEnable = canComment;
            fm[MarkupCallout].Checked = interactionKey == "AddCallout";

            fm[MarkupCloud].CanEnable = canComment;
            fm[MarkupCloud].Checked = interactionKey == "AddCloud";

            fm[MarkupCloud9].CanEnable = canComment;
            fm[MarkupCloud9].Checked = interactionKey == "AddCloud9Callout";

            // Signature fields need both the add-field and the remote-save flags.
            fm[MarkupDigitalSignature].CanEnable = (flags.CanAddSignatureFields && flags.CanSaveRemote) && docNotMipDoc;
            fm[MarkupDigitalSignature].Checked = interactionKey == "AddDigitalSignature";

            fm[MarkupDimension].CanEnable = canComment;
            fm[MarkupDimension].Checked = interactionKey == "AddLeaderLine";

            fm[MarkupEllipse].CanEnable = canComment;
            fm[MarkupEllipse].Checked = interactionKey == "AddCircle";

            // Exporting and importing markups is blocked for remote documents.
            fm[MarkupExport].CanEnable = canComment && !isRemote;

            fm[MarkupImport].CanEnable = canComment && !isRemote;

            fm[MarkupFlag].CanEnable = canComment && (doc.RemoteDocument == null || doc.RemoteDocument.SupportsFlagMarkups);
            fm[MarkupFlag].Checked = interactionKey == AddFlag;

            fm[MarkupFileAttachment].CanEnable = canComment;
            fm[MarkupFileAttachment].Checked = interactionKey == "AddFileAttachment";

            // With no document loaded canComment is false, so this command stays disabled and doc
            // is not dereferenced.
            fm[MarkupEditAction].CanEnable = (groupEnable || canOpenDirectory) && !hasRestrictedMarkups && canComment && (doc.RemoteDocument == null || doc.RemoteDocument.SupportsEditHyperlinkActions);

            // Deleting actions is allowed only on local documents, with no remote document
            // attached.
            fm[MarkupDeleteAction].CanEnable = hasActions && !hasRestrictedMarkups && canComment && (doc.RemoteDocument == null);
            fm[MarkupDeleteAction].Visible = hasActions;

            // A photo can be attached to one markup or one group only.
            fm[MarkupAttachPhoto].CanEnable = singleMarkupEnable && groupEnable && !hasRestrictedMarkups && canComment;

            fm[MarkupFlatten].CanEnable = groupEnable && flags.CanEdit && !has3D && canFlatten && docNotMipDoc;

            DockTabToolChest tool_chest_tab = null;
            // Each dock tab is read only when it is loaded; the as cast leaves the variable null
            // if the tab has another type.
            if (this.Revu.DockTabs.IsLoaded("Tool Chest"))
            {
                tool_chest_tab = this.Revu.DockTabs["Tool Chest"] as DockTabToolChest;
            }

            // && binds tighter than ||: either the tool chest has a selected item, or one item,
            // one group or the callout pair of markups is selected; both cases then need comment
            // rights.
            bool canFormatPainter = (tool_chest_tab != null && tool_chest_tab.SelectedItem != null || ((selectedCnt == 1 || onlyGroup || skipselection) && groupEnable)) && flags.CanComment;
            fm[MarkupFormatPainter].CanEnable = canFormatPainter && docNotMipDoc;
            fm[MarkupFormatPainter].Visible = canFormatPainter;
            fm[MarkupFormatPainter].Checked = interactionKey == "FormatPainter";

            // Grouping is blocked by callouts, legends, replies, counts, attachments and
            // restricted items, and finally checked by Annotation.CanGroup on the selection.
            fm[MarkupGroup].CanEnable = selectedCnt > 1 && !hasCallout9 && !hasRestrictedMarkups && docNotMipDoc && flags.CanComment && Annotation.CanGroup(selectedAnnotations);
            fm[MarkupGroup].Visible = selectedCnt > 1 && !onlyGroup && !hasCount;

            fm[MarkupUngroup].CanEnable = onlyGroup && !hasCallout9 && !hasRestrictedMarkups && canComment;
            // Ungroup and remove-from-group are shown only for a multi-item whole-group selection
            // without counts.
            fm[MarkupUngroup].Visible = selectedCnt > 1 && onlyGroup && !hasCount;

            DockTabMarkup markup_tab = null;
            if (this.Revu.DockTabs.IsLoaded("Markups"))
            {
                markup_tab = this.Revu.DockTabs["Markups"] as DockTabMarkup;
            }

            bool removeGroup = false;
            bool removeGroupNesting = false;
            if (markup_tab != null)
            {
                // The tree's selected nodes decide whether nesting can be removed; the selection
                // here is the tab's, not the document context's.
                foreach (TreeListView.TLNode node in markup_tab.TLView.SelectedNodes)
                {
                    //if root node or parent without nesting
                    if (node.Parent == null || node.Parent.NestingNode == null)
                    {
                        removeGroup = true;
                    }

                    AnnotationMarkup markup = node.Tag as AnnotationMarkup;
                    if (markup != null)
                    {
                        if (markup.IsGroupedChild)
                        {
                            // A grouped child is replaced by its group parent when there is one,
                            // so nesting depth is read from the parent.
                            markup = markup.GroupParent as AnnotationMarkup ?? markup;
                        }

                        if (markup.IsGroupedParent && markup.GroupNesting != null)
                        {
                            // Depth above one means the group sits inside another group, so one
                            // level of nesting can be removed.
                            if (markup.GroupNesting.NestingDepth > 1)
                            {
                                removeGroupNesting = true;
                            }
                        }
                    }
                }
            }

            // Removing items from a group is disabled once any selected node is at the top level.
            fm[MarkupRemoveFromGroup].CanEnable = onlyGroup && !removeGroup && !hasCallout9 && !hasRestrictedMarkups && canComment;
            fm[MarkupRemoveFromGroup].Visible = selectedCnt > 1 && onlyGroup && !hasCount;
            // Removing nesting needs a top-level node and a nested group among the selected nodes.
            fm[MarkupRemoveGroupNesting].CanEnable = removeGroup && onlyGroup && removeGroupNesting && docNotMipDoc;
            fm[MarkupRemoveGroupNesting].Visible = onlyGroup;

            fm[MarkupHighlight].CanEnable = canComment;
            fm[MarkupHighlight].Checked = interactionKey == "AddInkHighlight";

            // Hyperlinks need a local document.
            fm[MarkupHyperlink].CanEnable = docNotNull && !isRemote && canComment;
            fm[MarkupHyperlink].Checked = interactionKey == "AddLink";

            fm[Markup3D].CanEnable = flags.CanEdit && flags.CanSaveRemote && docNotMipDoc;
            fm[Markup3D].Checked = interactionKey == "Add3D";

            fm[MarkupImage].CanEnable = canComment;
            fm[MarkupImage].Checked = interactionKey == "AddImage";

            fm[MarkupImageFromScanner].CanEnable = canComment;
            fm[MarkupImageFromCamera].CanEnable = canComment && Mirilix.Core.Utilities.MediaFoundation.MFCameraAPI.CameraDeviceExists && (selectedCnt == 0 || singleMarkupEnable && groupEnable && !hasRestrictedMarkups);


            fm[MarkupLine].CanEnable = canComment;
            fm[MarkupLine].Checked = interactionKey == "AddLine";

            fm[MarkupNote].CanEnable = canComment;
            fm[MarkupNote].Checked = interactionKey == "AddText";

            fm[MarkupPen].CanEnable = canComment;
            fm[MarkupPen].Checked = interactionKey == "AddInk";

            fm[MarkupPolygon].CanEnable = canComment;
            fm[MarkupPolygon].Checked = interactionKey == "AddPolygon";

            fm[MarkupPolygonSketchToScale].CanEnable = canComment;
            fm[MarkupPolygonSketchToScale].Checked = interactionKey == "AddPolygonSketchToScale";

            fm[MarkupRectangleSketchToScale].CanEnable = canComment;
            fm[MarkupRectangleSketchToScale].Checked = interactionKey == "AddRectangleSketchToScale";

            fm[MarkupEllipseSketchToScale].CanEnable = canComment;
            fm[MarkupEllipseSketchToScale].Checked = interactionKey == "AddEllipseSketchToScale";

            fm[MarkupPolylineSketchToScale].CanEnable = canComment;
            fm[MarkupPolylineSketchToScale].Checked = interactionKey == "AddPolylineSketchToScale";

            fm[MarkupPolyline].CanEnable = canComment;
            fm[MarkupPolyline].Checked = interactionKey == "AddPolyLine";

            fm[MarkupRebuild].CanEnable = !hasRestrictedMarkups && selectedCnt > 0 && canComment;

            fm[MarkupRectangle].CanEnable = canComment;
            fm[MarkupRectangle].Checked = interactionKey == "AddRectangle";

            // Replying is blocked when the single markup or group reported by IsGroupOnly is
            // filtered.
            fm[MarkupReply].CanEnable = groupEnable && canComment && !(singleMarkupEnable && annot2.Filtered);

            fm[MarkupReviewText].CanEnable = canComment;
            fm[MarkupReviewText].Checked = interactionKey == "ReviewText";

            fm[MarkupSquiggly].CanEnable = canComment;
            fm[MarkupSquiggly].Checked = interactionKey == "AddSquiggly";

            fm[MarkupStrikethrough].CanEnable = canComment;
            fm[MarkupStrikethrough].Checked = interactionKey == "AddStrikeOut";

            fm[MarkupTextBox].CanEnable = canComment;
            fm[MarkupTextBox].Checked = interactionKey == "AddFreeText";

            // Remote documents allow lock toggling when they support it or when all items are
            // markups; read-only items block it.
            fm[MarkupToggleLock].CanEnable = docNotNull && (doc.RemoteDocument == null || doc.RemoteDocument.SupportsToggleMarkupLock || groupEnable) && !noPoint && selectedCnt > 0 && canComment;
            if (selectedAnnotations != null)
            {
                // The lock state may be mixed, so the three-state CheckState is used rather than a
                // plain check.
                fm[MarkupToggleLock].CheckState = this.Revu.AnnotationPropertyManager.GetLockState(selectedAnnotations);
            }
            else
            {
                fm[MarkupToggleLock].Checked = false;
            }

            fm[MarkupUnderline].CanEnable = canComment;
            fm[MarkupUnderline].Checked = interactionKey == "AddUnderline";

            fm[MarkupTypewriter].CanEnable = canComment;
            fm[MarkupTypewriter].Checked = interactionKey == "AddTypewriter";

            // With nothing selected the state stays Unchecked without asking the property manager.
            CheckState checkState = CheckState.Unchecked;
            if (selectedCnt > 0)
            {
                checkState = this.Revu.AnnotationPropertyManager.GetCheckState(selectedAnnotations);
            }

            // Only remote documents that do not support checkmarking others' markups, combined
            // with a read-only item, block checkmarking.
            bool canNotCheckmarkOthers = docNotNull && doc.RemoteDocument != null && !doc.RemoteDocument.SupportsCheckmarkOthersMarkups && noPoint;
            if (flags.CanComment && selectedCnt > 0 && !hasTempRemote && groupEnable && !canNotCheckmarkOthers)
            {
                // Checked shows only Uncheck, Unchecked shows only Check, and a mixed selection
                // shows and enables both.
                switch (checkState)
                {
                    case CheckState.Checked:
                        fm[MarkupCheck].Visible = false;
                        fm[MarkupUncheck].Visible = true;
                        fm[MarkupCheck].CanEnable = false;
                        fm[MarkupUncheck].CanEnable = true;
                        fm[MarkupUncheck].Checked = true;
                        break;
                    case CheckState.Indeterminate:
                        fm[MarkupCheck].Visible = true;
                        fm[MarkupUncheck].Visible = true;
                        fm[MarkupCheck].CanEnable = true;
                        fm[MarkupUncheck].CanEnable = true;
                        fm[MarkupUncheck].Checked = false;
                        break;
                    case CheckState.Unchecked:
                        fm[MarkupCheck].Visible = true;
                        fm[MarkupUncheck].Visible = false;
                        fm[MarkupCheck].CanEnable = true;
                        fm[MarkupUncheck].CanEnable = false;
                        break;
                }
            }
            else
            {
                // When checkmarking is not allowed both commands are hidden and disabled.
                fm[MarkupCheck].CanEnable = false;
                fm[MarkupUncheck].CanEnable = false;
                fm[MarkupUncheck].Checked = false;
                fm[MarkupCheck].Visible = false;
                fm[MarkupUncheck].Visible = false;
            }

            // All on an empty list returns true, so an empty, non-null selection also counts as
            // all remote; the later document and session tests still apply.
            bool allMarkupsAreRemote = selectedAnnotations != null && ((selectedAnnotations.Select(pAnnotation => pAnnotation as AnnotationMarkup)).All(pAnnotationMarkup => pAnnotationMarkup != null && pAnnotationMarkup.RemoteMarkup != null));
            var session = StudioManager.Instance.StudioViewModel.SessionViewModel.Session;
            if (doc != null && allMarkupsAreRemote && doc.RemoteDocument != null && doc.RemoteDocument.SupportsMarkupAlerts && session != null)
            {
                // Alerting needs full control or alert permission and at least two attendees, so
                // there is someone other than the sender to alert.
                if ((session.MyPermissions.FullControl || session.MyPermissions.MarkupAlert) && session.Attendees.Attendees.Count >= 2)
                {
                    fm[MarkupAlertAttendee].CanEnable = true;
                    fm[MarkupAlertAttendee].Visible = true;
                }
                else
                {
                    fm[MarkupAlertAttendee].CanEnable = false;
                    fm[MarkupAlertAttendee].Visible = false;
                }
            }
            else
            {
                fm[MarkupAlertAttendee].CanEnable = false;
                fm[MarkupAlertAttendee].Visible = false;
            }

            fm[MarkupClearAllCheckmarks].CanEnable = canComment && !hasTempRemote && !canNotCheckmarkOthers;

            // Set-as-default applies to one item or the callout pair, and not to snapshot stamps.
            fm[MarkupSetAsSefault].CanEnable = (selectedCnt == 1 || skipselection) && (groupEnable || canOpenDirectory) && !hasStamp && !hasRestrictedMarkups && canComment;
            fm[MarkupSetAsSefault].Visible = selectedCnt == 1 || skipselection;

            bool popupAlreadyExists = false;
            bool canTogglePopup = false;

            // A whole group can always toggle its popup; a single markup can unless it is free
            // text or a dimension line.
            if (onlyGroup)
            {
                canTogglePopup = true;
            }
            else if (singleMarkupEnable)
            {
                canTogglePopup =
                    annot2 is AnnotationMarkup &&
                    !(annot2 is AnnotationFreeText) &&
                    !(annot2 is AnnotationLine line && line.LineType == AnnotationLine.LineTypeEnum.LineDimension);
            }

            if (canTogglePopup)
            {
                bool hasOpenPopup = false;

                // A missing popup list is replaced by an empty one, so the loop simply finds
                // nothing; the first popup whose parent is annot2 decides the open state.
                foreach (AnnotationPopup popup in annot2.Page.Annotations.Popups ?? new List<AnnotationPopup>())
                {
                    if (popup.PopupParent == annot2)
                    {
                        hasOpenPopup = popup.Open;
                        popupAlreadyExists = true;
                        break;
                    }
                }
                // The menu text reads as close when the popup is open and as open otherwise.
                string openClosePopup = hasOpenPopup ? CoreLoc.Translated.StrClosePopupNote : CoreLoc.Translated.StrFeatureOpenPopUpNote;

                fm[MarkupTogglePopup].UpdateDisplayString(openClosePopup);
                // The grouping is (comment rights and writable) or an existing popup, so an
                // existing popup can be toggled even on a read-only markup.
                fm[MarkupTogglePopup].CanEnable = canTogglePopup && (canComment && !annot2.ReadOnly || popupAlreadyExists);
                fm[MarkupTogglePopup].Visible = canTogglePopup;
            }
            else
            {
                fm[MarkupTogglePopup].CanEnable = false;
                fm[MarkupTogglePopup].Visible = false;
            }

            fm[ResetCaptionPosition].CanEnable = hasToolPickerMarkup && !hasRestrictedMarkups && canComment;
            fm[ResetCaptionPosition].Visible = hasToolPickerMarkup;

            fm[ResetExtensionLength].CanEnable = hasLine && !hasRestrictedMarkups && canComment;
            fm[ResetExtensionLength].Visible = hasLine;

            // The same variable is reused: first for splitting one segment, then for splitting
            // all.
            bool canSplitPoly = CanSplitPoly(selectedAnnotation, false);
            fm[SplitPoly].CanEnable = !hasRestrictedMarkups && !noPoint && canComment && canSplitPoly;
            fm[SplitPoly].Visible = canSplitPoly;

            canSplitPoly = CanSplitPoly(selectedAnnotation, true);
            fm[SplitPolyAll].CanEnable = !hasRestrictedMarkups && !noPoint && canComment && canSplitPoly;
            fm[SplitPolyAll].Visible = canSplitPoly;

            bool canResumePoly = CanResumePoly(selectedAnnotation);
            fm[ResumePoly].CanEnable = !hasRestrictedMarkups && !noPoint && canComment && canResumePoly;
            fm[ResumePoly].Visible = canResumePoly;

            if(selectedAnnotation is AnnotationMeasurePerimeter per)
            {
                // Example: for a perimeter with subject Wall, the text becomes the translated
                // resume string followed by a space and 'Wall'.
                fm[ResumePoly].UpdateDisplayString(CoreLoc.Translated.StrFeatureResumePoly + " "  + "'" + per.Subject + "'");
            }

            // All count commands are shown only for an all-count selection.
            fm[ResumeCount].CanEnable = hasMeasure && !hasRestrictedMarkups && canComment;
            fm[ResumeCount].Visible = hasMeasure;

            // Split-count also needs the selection not to be wholly inside the active subgroup;
            // split-all does not.
            fm[SplitCount].CanEnable = hasMeasure && !hasRestrictedMarkups && canComment && canSplitCount && !countFilterOut;
            fm[SplitCount].Visible = hasMeasure;

            fm[SplitAll].CanEnable = hasMeasure && !hasRestrictedMarkups && canComment && canSplitCount;
            fm[SplitAll].Visible = hasMeasure;

            fm[MergeCounts].CanEnable = hasMeasure && canMergeCounts && !hasRestrictedMarkups && canComment;
            fm[MergeCounts].Visible = hasMeasure;

            // Sequence commands require one markup with a sequence; selecting the sequence needs
            // no edit rights.
            fm[ResumeSequence].CanEnable = singleSequence && !hasRestrictedMarkups && canComment;
            fm[ResumeSequence].Visible = singleSequence;

            fm[SelectSequence].CanEnable = singleSequence;
            fm[SelectSequence].Visible = singleSequence;

            fm[ChangeSequenceNumber].CanEnable = singleSequence && !hasRestrictedMarkups && canComment;
            fm[ChangeSequenceNumber].Visible = singleSequence;

            fm[SelectedTextHyperlink].CanEnable = textIsSelected && canComment && !isRemote;
            fm[SelectedTextHighlight].CanEnable = textIsSelected && canComment;
            fm[SelectedTextUnderline].CanEnable = textIsSelected && canComment;
            fm[SelectedTextSquiggly].CanEnable = textIsSelected && canComment;
            fm[SelectedTextStrikethrough].CanEnable = textIsSelected && canComment;

            bool hasSuppCursorInput = this.FeatureManager.InputManager.CurrentInteraction is SelectText;
            // Replacing selected text needs the text-selection interaction to be active.
            fm[SelectedTextReplace].CanEnable = textIsSelected && hasSuppCursorInput && canComment;

            var txtSelect = this.FeatureManager.InputManager.CurrentInteraction as SelectText;
            // Inserting at the cursor needs a cursor-capable text interaction and no text
            // selected.
            bool curSupported = txtSelect != null && txtSelect.IsCursorSupported;
            fm[TextInsertAtCursor].CanEnable = curSupported && hasSuppCursorInput && !textIsSelected && canComment;
            fm[TextInsertAtCursor].Visible = curSupported;

            bool hasDigitalSig = false;
            // Clearing a signature needs remote-save and edit rights from the document management
            // flags.
            bool hasPermission = (flags.CanSaveRemote && flags.FlagDMSCanEdit) && docNotMipDoc;
            DigitalSignature signature = null;

            DockTabSignatures sigManTab = null;
            if (this.Revu.DockTabs.IsLoaded("Signatures"))
            {
                sigManTab = this.Revu.DockTabs["Signatures"] as DockTabSignatures;
            }

            // When the Signatures tab has a certificate focused, the document's DocMDP signature
            // is checked; otherwise the signature of the edited or single selected signature field
            // is used.
            if (sigManTab != null && sigManTab.CertificateFocused)
            {
                if (doc != null)
                {
                    signature = doc.DocCatalog.PermsDocMDP;
                }
            }
            else
            {
                // The annotation being edited takes precedence over the single or group annotation
                // from the selection.
                Annotation selAnnot = currentInputAnnotation ?? annot2;
                if (selAnnot != null)
                {
                    if (selAnnot is AnnotationWidget widget)
                    {
                        if (widget.FormField is DradeZa.Forms.AcroFormFieldSignature sigField &&
                        sigField.Signature != null)
                        {
                            signature = sigField.Signature;
                        }
                    }
                }
            }

            if (signature != null)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = WinSignatureProcessor.LoadCertificate(signature);
                // The using statement disposes the certificate after the block; a null certificate
                // is skipped by the if and needs no disposal.
                using (certificate)
                if (certificate != null)
                {
                    DigitalIDManager digIDManager = this.Revu.DigitalIDManager;
                    // The ID store is opened read-only and always closed in finally, even if the
                    // lookup throws.
                    if (digIDManager.OpenReadOnly())
                    {
                        try
                        {
                            // The clear command is offered only when the signing certificate is
                            // one of the user's own digital IDs.
                            if (digIDManager.Contains(certificate))
                            {
                                hasDigitalSig = true;
                            }
                        }
                        finally
                        {
                            digIDManager.Close();
                        }
                    }
                }
            }

            fm[SignatureClear].CanEnable = hasDigitalSig && hasPermission && docNotMipDoc;
            fm[SignatureClear].Visible = hasDigitalSig;

            // Space add and edit share one enable rule; properties and area creation depend on
            // whether editable spaces are selected.
            bool addSpaceEnable = CanEditSpaces() && docNotMipDoc;
            fm[SpaceAdd].CanEnable = addSpaceEnable;
            fm[SpaceEdit].CanEnable = addSpaceEnable;
            fm[SpaceAdd].Checked = interactionKey == "AddSpace";
            fm[SpaceEdit].Checked = interactionKey == "EditSpace";
            fm[SpaceProperties].CanEnable = SpacesClipboardUtil.HasEditableSelectedSpaces;
            fm[SpaceCreateAreaMeasurement].CanEnable = SpacesClipboardUtil.HasEditableSelectedSpaces && docNotMipDoc;
            fm[SpaceHighlight].Checked = Keg.SpaceHighlight;

            fm[DestinationAdd].CanEnable = (flags.CanEdit && flags.CanSaveRemote) && docNotMipDoc;

            fm[MarkupSnapshotLegend].Visible = selectedCnt == 1 && selectedAnnotations[0] is AnnotationBRXStamp stamp5 && stamp5.IsMarkupLegend;
            // Painting is shown only while the format painter interaction is active and enabled
            // only for writable markup selections.
            fm[MarkupPaint].CanEnable = interactionKey == "FormatPainter" && flags.CanComment && groupEnable && !hasRestrictedMarkups && !noPoint && docNotMipDoc;
            fm[MarkupPaint].Visible = interactionKey == "FormatPainter";
            fm[MarkupAlwaysShowReplyIndicators].Checked = Keg.MarkupAlwaysShowReplyIndicator;

            // Redaction commands are updated only when a redaction manager exists; otherwise their
            // earlier state is left as it is.
            if (Mirilix.Windows.Revu.Application.RedactionManager != null)
            {
                fm[MarkupRedaction].CanEnable = flags.CanEdit && flags.CanSaveRemote;
                fm[MarkupRedaction].Checked = interactionKey == "AddRedact";
            }

            // The collected selection, markup-only state, flags and temporary-remote state are
            // handed on for the annotation state commands.
            Revu.AnnotationStateManager.RefreshDisplay(selectedAnnotations, groupEnable, flags, hasTempRemote);
        }

        /// <summary>
        /// Reads the static space-editing permission from the spaces dock tab type.
        /// </summary>
        private static bool CanEditSpaces()
        {
            return DockTabSpacesOld.CanEditSpaces;
        }

        /// <summary>
        /// Whether the markup can be split (one segment, or the whole line with pSplitAll) at the control point under
        /// the mouse-down point; false with no markup or no control point there.
        /// </summary>
        private bool CanSplitPoly(Annotation pAnnotation, bool pSplitAll)
        {
            ControlPoint controlPoint = GetMouseDownControlPoint(pAnnotation);
            return controlPoint != null && pAnnotation.CanSplitPoly(controlPoint, pSplitAll);
        }

        /// <summary>
        /// Whether the markup can be resumed (drawn on from an end) at the control point under the mouse-down point;
        /// false with no markup or no control point there.
        /// </summary>
        private bool CanResumePoly(Annotation pAnnotation)
        {
            ControlPoint controlPoint = GetMouseDownControlPoint(pAnnotation);
            return controlPoint != null && pAnnotation.CanResumePoly(controlPoint);
        }

        /// <summary>
        /// Returns the control point of the annotation under the last mouse-down point, or null
        /// when there is no annotation, no interaction or no point there.
        /// </summary>
        private ControlPoint GetMouseDownControlPoint(Annotation pAnnotation)
        {
            var inputManager = this.FeatureManager.InputManager;
            // Both checks are needed because CanSplitPoly and CanResumePoly pass the active
            // annotation, which may be null.
            if (pAnnotation == null || inputManager.CurrentInteraction == null)
            {
                return null;
            }
            return inputManager.CurrentInteraction.TryGetControlPoint(pAnnotation, inputManager.MouseDownPoint);
        }
    }
}
