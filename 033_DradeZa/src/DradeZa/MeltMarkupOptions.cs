using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.Sequences;
using System.Drawing;
using DradeZa.Forms;
using DradeZa.Fonts.Cache;
using Mirilix.Utilities.Redline;

namespace DradeZa
{
    /// <summary>
    /// Encapsulates options available when melting markup.
    /// </summary>
    public class MeltMarkupOptions
    {
        /// <summary>
        /// Enumeration of the available modes when deciding which set of markups to melt.
        /// </summary>
        public enum MarkupSetEnum
        {
            /// <summary>
            /// All markups will be considered.
            /// </summary>
            All = 0,
            /// <summary>
            /// Only non-filtered markups will be considered.
            /// </summary>
            Filtered = 1,
            /// <summary>
            /// Only the selected markups will be considered.
            /// </summary>
            Selected = 2,
            /// <summary>
            /// Melt to meet PDF/A-1 standards. Other flatten options will be disregarded.
            /// </summary>
            PDFA = 3,
            /// <summary>
            /// Melt to meet PDF/A-1 standards, prepending the page contents. Other flatten options will be disregarded.
            /// </summary>
            PDFAPrepend = 4,
        }

        /// <summary>
        /// Whether the melted document should keep recoverable redline data.  
        /// </summary>
        /// <seealso cref="Document.Melt"/>
        public bool MakeRecoverable;


        /// <summary>
        /// The set to melt (applies only if an explicit set of the markups is passed).
        /// </summary>
        public MarkupSetEnum MarkupSet;


        /// <summary>
        /// The explicitly selected markups (applies only if <see cref="MarkupSet"/> is <see cref="MarkupSetEnum.Selected"/>).
        /// </summary>
        public List<Annotation> SelectedAnnots;

        
        /// <summary>
        /// The markups in the specified sequences will be considered (applies only if <see cref="MarkupSet"/> is <see cref="MarkupSetEnum.All"/> or <see cref="MarkupSetEnum.Filtered"/>).
        /// </summary>
        public HashSet<string> Sequences;


        /// <summary>
        /// The AppendType (append, prepend, none) new contents will have (overlay text, digital signature appearance).
        /// </summary>
        public AppendType MarkupAppendType;


        /// <summary>
        /// Determines if markups should remain on optional content layer.
        /// </summary>
        public bool LeaveMarkupsOnLayer;

        /// <summary>
        /// Melt markup which belong to the selected layer only.
        /// The selected layer is 
        ///  the active layer only if there is only one selected layer
        ///  null if there are two or more layers selected
        ///  or a boolean value indicating whether empty/no layer is selected
        ///  or not if there is exactly one selected layer
        /// </summary>
        public bool SelectedLayerOnly;


        /// <summary>
        /// Determines if text should be melted into the document.
        /// </summary>
        public bool OverlayLayerText;


        /// <summary>
        /// The font with which text will be melted in.
        /// </summary>
        public Fonts.Cache.FontItem.AFontItem OverlayFont;


        /// <summary>
        /// The relative font size for melting text, e.g. content replacement.
        /// </summary>
        public float OverlayFontSize;


        /// <summary>
        /// The fill color for melting text, e.g. content replacement
        /// </summary>
        public Color OverlayFontColor;


        /// <summary>
        /// Add underlines when melting text.
        /// </summary>
        public bool OverlayUnderline;


        /// <summary>
        /// The horizontal coordinate in a PDF document space where measurement is in Postscript points.
        /// This value is relative to the location set by <see cref="OverlayOrigin"/>.
        /// </summary>
        public float OverlayX;


        /// <summary>
        /// The vertical coordinate in a PDF document space where measurement is in Postscript points.
        /// This value is relative to the location set by <see cref="OverlayOrigin"/>.
        /// </summary>
        public float OverlayY;


        /// <summary>
        /// The type of origin to which the coordinates <see cref="OverlayX"/> and <see cref="OverlayY"/> relative to.
        /// </summary>
        public AnnotationBRXStamp.StampOriginEnum OverlayOrigin;




        #region FlattenAnnotation Options
        /// <summary>
        /// Melt Mirilix Images.
        /// </summary>
        public bool FlattenBBImage;

        /// <summary>
        /// Melt Circle annotation.
        /// </summary>
        public bool FlattenCircle;

        /// <summary>
        /// Melt FileAttachment annotation.
        /// </summary>
        public bool FlattenFileAttachment;

        /// <summary>
        /// Melt Flag annotation.
        /// </summary>
        public bool FlattenFlag;

        /// <summary>
        /// Melt FreeText (NOT flag) annotation.
        /// </summary>
        public bool FlattenFreeText;

        /// <summary>
        /// Melt Ink (INCLUDES HIGHLIGHT) annotation.
        /// </summary>
        public bool FlattenInk;

        /// <summary>
        /// Melt Line annotation.
        /// </summary>
        public bool FlattenLine;

        /// <summary>
        /// Melt MeasureArea annotation.
        /// </summary>
        public bool FlattenMeasureArea;

        /// <summary>
        /// Melt PolyLine annotation.
        /// </summary>
        public bool FlattenPolyLine;

        /// <summary>
        /// Melt Polygon annotation.
        /// </summary>
        public bool FlattenPolygon;

        /// <summary>
        /// Melt Square annotation.
        /// </summary>
        public bool FlattenSquare;

        /// <summary>
        /// Melt TextNote annotation.
        /// </summary>
        public bool FlattenTextNote;

        /// <summary>
        /// Melt Grouped annotations.
        /// </summary>
        public bool FlattenGroups;

        /// <summary>
        /// Melt Redact annotations.
        /// </summary>
        public bool FlattenRedact;

        /// <summary>
        /// Melt Text Stamp annotations, but not snapshot stamps.
        /// </summary>
        public bool FlattenTextStamp;

        /// <summary>
        /// Melt snapshot Stamp annotations. 
        /// </summary>
        public bool FlattenSnapshot;

        /// <summary>
        /// Melt Text Markups (Squiggly, StrikeOut and Underline).
        /// </summary>
        public bool FlattenTextMarkup;

        /// <summary>
        /// Melt AFormField Widget annotations.
        /// </summary>
        public bool FlattenFormFields;

        /// <summary>
        /// Melt AFormFieldSignature's AnnotationWidget and AnnotationBBImage annotations.
        /// </summary>
        public bool FlattenSignatures;

        /// <summary>
        /// Melt 3D annotations.
        /// </summary>
        public bool Flatten3D;

        /// <summary>
        /// Place all annotations not listed above onto sheet.
        /// </summary>
        public bool FlattenEverythingElse;
        #endregion


        /// <summary>
        /// Construct a default annotation flattening options.
        /// </summary>
        /// <param name="pDocuments">Documents instance to retrieve settings from.</param>
        /// <param name="pMakeRecoverable">Whether to make the markup recoverable after melting.</param>
        public MeltMarkupOptions(Documents pDocuments, bool pMakeRecoverable)
        {
            MarkupAppendType = AppendType.Append;

            MakeRecoverable = pMakeRecoverable;

            MarkupSet = MarkupSetEnum.All;

            OverlayLayerText = false;

            LeaveMarkupsOnLayer = false;

            SelectedLayerOnly = false;

            // The overlay font is taken from the document's font cache, so pDocuments must not be
            // null.
            OverlayFont = pDocuments.FontCache.Helvetica;
            OverlayFontSize = 12.0f;
            OverlayFontColor = System.Drawing.Color.Black;

            OverlayUnderline = false;
            OverlayX = 0.0f;
            OverlayY = 0.0f;
            OverlayOrigin = AnnotationBRXStamp.StampOriginEnum.UpperLeft;


            // The defaults leave file attachments, flags, text notes, redactions, form fields,
            // signatures, 3D and unlisted types unmelted.
            FlattenInk = true;
            FlattenBBImage = true;
            FlattenCircle = true;
            FlattenFileAttachment = false;
            FlattenFlag = false;
            FlattenFreeText = true;
            FlattenLine = true;
            FlattenMeasureArea = true;
            FlattenPolyLine = true;
            FlattenPolygon = true;
            FlattenSquare = true;
            FlattenTextNote = false;
            FlattenGroups = true;
            FlattenRedact = false;
            FlattenTextStamp = true;
            FlattenSnapshot = true;
            FlattenTextMarkup = true;
            FlattenFormFields = false;
            FlattenSignatures = false;
            Flatten3D = false;
            FlattenEverythingElse = false;

        }

        /// <summary>
        /// Construct a default annotation flattening options.
        /// </summary>
        /// <param name="pDocuments">Documents instance to retrieve settings from.</param>
        /// <param name="pMakeRecoverable">Whether to make the markup recoverable after melting.</param>
        /// <param name="pDefaultValue">Default value of all the flatten options.</param>
        public MeltMarkupOptions(Documents pDocuments, bool pMakeRecoverable, bool pDefaultValue)
        {
            MarkupAppendType = AppendType.Append;

            MakeRecoverable = pMakeRecoverable;

            MarkupSet = MarkupSetEnum.All;

            OverlayLayerText = false;

            LeaveMarkupsOnLayer = false;

            SelectedLayerOnly = false;

            OverlayFont = pDocuments.FontCache.Helvetica;
            OverlayFontSize = 12.0f;
            OverlayFontColor = System.Drawing.Color.Black;

            OverlayUnderline = false;
            OverlayX = 0.0f;
            OverlayY = 0.0f;
            OverlayOrigin = AnnotationBRXStamp.StampOriginEnum.UpperLeft;

            FlattenInk = pDefaultValue;
            FlattenBBImage = pDefaultValue;
            FlattenCircle = pDefaultValue;
            FlattenFileAttachment = pDefaultValue;
            FlattenFlag = pDefaultValue;
            FlattenFreeText = pDefaultValue;
            FlattenLine = pDefaultValue;
            FlattenMeasureArea = pDefaultValue;
            FlattenPolyLine = pDefaultValue;
            FlattenPolygon = pDefaultValue;
            FlattenSquare = pDefaultValue;
            FlattenTextNote = pDefaultValue;
            FlattenGroups = pDefaultValue;
            // Redactions and signatures are never enabled here whatever pDefaultValue is, so they
            // need to be turned on explicitly.
            FlattenRedact = false;
            FlattenTextStamp = pDefaultValue;
            FlattenSnapshot = pDefaultValue;
            FlattenTextMarkup = pDefaultValue;
            FlattenFormFields = pDefaultValue;
            FlattenSignatures = false;
            Flatten3D = pDefaultValue;
            FlattenEverythingElse = pDefaultValue;
        }

        /// <summary>
        /// Validate if the annotation should be melted.
        /// </summary>
        /// <param name="pAnnotation">Annotation to check.</param>
        /// <param name="pLayerName">Layer name of the page in case the annotation is not in any layer.</param>
        /// <returns>True if the annotation should be melted.</returns>
        public bool CheckAnnotation(Annotation pAnnotation, String pLayerName)
        {
            // Replies to text annotations follow the annotation they reply to
            if (pAnnotation is AnnotationText && (pAnnotation as AnnotationText).InReplyTo != null && !(pAnnotation as AnnotationText).IsGroupedChild)
            {
                // A reply that is not a grouped child takes the decision of the annotation it
                // answers, so a note and its replies are melted or kept together. Chains of
                // replies are followed until an annotation with no InReplyTo is reached.
                return CheckAnnotation((pAnnotation as AnnotationText).InReplyTo, pLayerName);
            }
            else
            {
                // In All and Filtered modes a sequence match returns true before the filter, the
                // layer filter and the per-type switches are consulted, so a markup in a listed
                // sequence is melted even when it is filtered, on another layer or of a type
                // switched off. A null set skips this step, while an empty set matches nothing.
                if (Sequences != null && (MarkupSet == MarkupSetEnum.All || MarkupSet == MarkupSetEnum.Filtered))
                {
                    AnnotationMarkup annot = pAnnotation as AnnotationMarkup;
                    // A grouped child is matched by its group parent's sequence, so all members of
                    // a group share one decision. If the parent is not an AnnotationMarkup the
                    // child is not matched here.
                    if (annot != null && annot.IsGroupedChild)
                        annot = annot.GroupParent as AnnotationMarkup;
                    if (annot != null)
                    {
                        BSISequenceItem sequence = annot.Sequence;
                        if (sequence != null && Sequences.Contains(sequence.InstanceID))
                            return true;
                    }
                }

                switch (MarkupSet)
                {
                    case MarkupSetEnum.Filtered:
                        if (pAnnotation.Filtered)
                            return false;
                        // Filtered and Selected only narrow the set. An annotation that passes
                        // still goes through the layer filter and the per-type switches below.
                        break;
                    case MarkupSetEnum.Selected:
                        // With Selected and no list, nothing is melted.
                        if (SelectedAnnots == null)
                            return false;
                        if (!SelectedAnnots.Contains(pAnnotation))
                            return false;
                        break;
                    // In PDFA mode this case returns for every annotation, so the layer filter,
                    // FlattenGroups and the per-type switches are never reached. Only
                    // FlattenRedact still applies.
                    case MarkupSetEnum.PDFA:
                        if (pAnnotation is AnnotationRedact)
                            return FlattenRedact;
                        if (pAnnotation is AnnotationMarkup)
                        {
                            AnnotationMarkup annot = pAnnotation as AnnotationMarkup;
                            if (annot.IsGrouped)
                            {
                                Annotation parent = annot.GroupParent;
                                // A grouped annotation with no GroupParent is treated as the
                                // parent itself, and its own GroupChildren are then scanned.
                                if (parent == null)
                                    parent = annot;

                                // If the group parent or any of its children is one of these
                                // types, every member of the group is melted, not just the
                                // matching one. The group is handled as a unit.
                                if (parent is Annotation3D
                                    || parent is AnnotationCaret
                                    || parent is AnnotationMeasureCount
                                    || parent is AnnotationMeasureDiameter
                                    || parent is AnnotationMeasureRadius
                                    || parent is AnnotationPolyBase)
                                    return true;

                                AnnotationMarkup parentMarkup = parent as AnnotationMarkup;
                                if (parentMarkup != null)
                                {
                                    foreach (Annotation child in parentMarkup.GroupChildren)
                                    {
                                        if (child is Annotation3D
                                            || child is AnnotationCaret
                                            || child is AnnotationMeasureCount
                                            || child is AnnotationMeasureDiameter
                                            || child is AnnotationMeasureRadius
                                            || child is AnnotationPolyBase)
                                            return true;
                                    }
                                }
                            }
                        }

                        return pAnnotation is Annotation3D
                            || pAnnotation is AnnotationCaret
                            || pAnnotation is AnnotationMeasureCount
                            || pAnnotation is AnnotationMeasureDiameter
                            || pAnnotation is AnnotationMeasureRadius
                            || pAnnotation is AnnotationPolyBase;
                    // In PDFAPrepend mode the same early return applies, but the test is a
                    // non-normal blend mode on shape, ink or line annotations instead of a type
                    // list. Any such member pulls its whole group in.
                    case MarkupSetEnum.PDFAPrepend:
                        if (pAnnotation is AnnotationRedact)
                            return FlattenRedact;
                        if (pAnnotation is AnnotationMarkup)
                        {
                            AnnotationMarkup annot = pAnnotation as AnnotationMarkup;
                            if (annot.IsGrouped)
                            {
                                Annotation parent = annot.GroupParent;
                                if (parent == null)
                                    parent = annot;

                                if ((parent is AnnotationShapeBase && (parent as AnnotationShapeBase).BlendMode != BlendModeEnum.BLEND_NORMAL)
                                    || (parent is AnnotationInk && (parent as AnnotationInk).BlendMode != BlendModeEnum.BLEND_NORMAL)
                                    || (parent is AnnotationLine && (parent as AnnotationLine).BlendMode != BlendModeEnum.BLEND_NORMAL))
                                    return true;

                                AnnotationMarkup parentMarkup = parent as AnnotationMarkup;
                                if (parentMarkup != null)
                                {
                                    foreach (Annotation child in parentMarkup.GroupChildren)
                                    {
                                        if ((child is AnnotationShapeBase && (child as AnnotationShapeBase).BlendMode != BlendModeEnum.BLEND_NORMAL)
                                            || (child is AnnotationInk && (child as AnnotationInk).BlendMode != BlendModeEnum.BLEND_NORMAL)
                                            || (child is AnnotationLine && (child as AnnotationLine).BlendMode != BlendModeEnum.BLEND_NORMAL))
                                            return true;
                                    }
                                }
                            }
                        }

                        return (pAnnotation is AnnotationShapeBase && (pAnnotation as AnnotationShapeBase).BlendMode != BlendModeEnum.BLEND_NORMAL)
                            || (pAnnotation is AnnotationInk && (pAnnotation as AnnotationInk).BlendMode != BlendModeEnum.BLEND_NORMAL)
                            || (pAnnotation is AnnotationLine && (pAnnotation as AnnotationLine).BlendMode != BlendModeEnum.BLEND_NORMAL);
                }

                // An annotation with no layer passes only when pLayerName is null or empty. A
                // layered annotation passes only when its group's ToString equals pLayerName, so a
                // layered annotation is rejected when pLayerName is empty.
                if (SelectedLayerOnly)
                {
                    // annotations without any layer are included only when
                    // no layer is selected (pLayerName is empty)
                    DradeZa.OptionalContent.IOCGroup oc = pAnnotation.GetOptionalContentGroup();

                    if (oc == null && !String.IsNullOrEmpty(pLayerName))
                    {
                        return false;
                    }
                    else if (oc != null)
                    {
                        if (pLayerName != oc.ToString())
                            return false;
                    }
                }

                if (pAnnotation is AnnotationMarkup)
                {
                    // Redact is tested before the group and 3D checks, so FlattenRedact alone
                    // decides for redactions, even grouped ones.
                    if (pAnnotation is AnnotationRedact)
                        return FlattenRedact;

                    AnnotationMarkup annot = pAnnotation as AnnotationMarkup;
                    // An annotation tied to a 3D annotation is rejected when Flatten3D is off or
                    // when it is not in that annotation's 3D view. Either way its own type switch
                    // is never reached.
                    if (annot.Annotation3D != null && (!Flatten3D || !annot.InAnnotation3DView(annot.Annotation3D)))
                        return false;
                    // Every grouped markup follows FlattenGroups regardless of its own type
                    // switch.
                    if (annot.IsGrouped)
                        return FlattenGroups;
                    if (pAnnotation is AnnotationBBImage)
                        return FlattenBBImage;
                    else if (pAnnotation is AnnotationFreeText)
                    {
                        // Flag-style free text has its own switch, so FlattenFreeText does not
                        // cover it.
                        if ((pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag)
                            return FlattenFlag;
                        else
                            return FlattenFreeText;
                    }
                    else if (pAnnotation is AnnotationFileAttachment)
                        return FlattenFileAttachment;
                    else if (pAnnotation is AnnotationInk || pAnnotation is AnnotationHighlight)
                        return FlattenInk;
                    else if (pAnnotation is AnnotationLine)
                        return FlattenLine;
                    else if (pAnnotation is AnnotationMeasureArea)
                        return FlattenMeasureArea;
                    else if (pAnnotation is AnnotationPolyline)
                        return FlattenPolyLine;
                    else if (pAnnotation is AnnotationPolygon)
                        return FlattenPolygon;
                    else if (pAnnotation is AnnotationText)
                        return FlattenTextNote;
                    else if (pAnnotation is AnnotationCircle)
                        return FlattenCircle;
                    else if (pAnnotation is AnnotationSquare)
                        return FlattenSquare;
                    else if (pAnnotation is AnnotationBRXStamp)
                    {
                        if ((pAnnotation as AnnotationBRXStamp).Snapshot)
                            return FlattenSnapshot;
                        else
                            return FlattenTextStamp;
                    }
                    else if (annot.IsTextMarkup && !(pAnnotation is AnnotationHighlight))
                        return FlattenTextMarkup;
                }
                else 
                {
                    if (pAnnotation is Annotation3D)
                        return Flatten3D;
                    else if (pAnnotation is AnnotationWidget)
                    {
                        // A signature widget needs both FlattenFormFields and FlattenSignatures. A
                        // widget with no signature field needs only FlattenFormFields.
                        if (FlattenFormFields)
                        {
                            AnnotationWidget widget = pAnnotation as AnnotationWidget;
                            AcroFormFieldSignature signature = widget.FormField as AcroFormFieldSignature;
                            if (signature != null)
                            {
                                if (!FlattenSignatures)
                                    return false;
                            }

                            return true;
                        } else
                            return false;
                    }
                }

                // Reached by non-widget, non-3D annotations, and by markups whose type is not
                // listed above.
                return FlattenEverythingElse;
            }
        }
    }
}
