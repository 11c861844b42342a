/*
 * FlattenMarkupOptions holds the settings for one flatten run: which markup set to use, per-type
 * on/off flags, overlay text styling and layer handling. CheckAnnotation turns those settings into
 * a yes/no answer for a single annotation. It runs in a fixed order. Reply notes defer to the note
 * they answer, and a matching sequence forces a yes. The markup set can then veto the annotation,
 * or, in the two PDFA modes, decide it outright. After that the layer filter runs, then a
 * first-match chain of type checks, and FlattenEverythingElse is the fallback. The constructors
 * only assign fields, so callers adjust the public fields afterwards and before calling
 * CheckAnnotation.
 */
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace DradeZa {
  /// <summary>
  /// Options for flattening markups
  /// </summary>
  public class FlattenMarkupOptions {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pDocuments">The assocated Documents instance</param>
    /// <param name="pMakeRecoverable">Whether as flattened markup set is recoverable or not</param>
    public FlattenMarkupOptions(Documents pDocuments, bool pMakeRecoverable) {
      // The fixed defaults turn on ink, image, circle, free text, line, measure area, polyline,
      // polygon, Cloud9, square, group, stamp, snapshot and text markup flattening. File
      // attachments, flags, text notes, redactions, form fields, signatures, 3D and all other
      // types stay off.
      MarkupAppendType = AppendType.Append;
      MakeRecoverable = pMakeRecoverable;
      MarkupSet = MarkupSetEnum.All;
      OverlayLayerText = false;
      LeaveMarkupsOnLayer = false;
      SelectedLayerOnly = false;
      // The default overlay font is the Helvetica entry of the shared font cache reached through
      // PDFFactory.Worker.
      OverlayFont = PDFFactory.Worker.GetFontCache().Helvetica;
      OverlayFontSize = 12.0F;
      OverlayFontColor = Mirilix.Core.Graphics.BBColor.Black;
      OverlayUnderline = false;
      OverlayX = 0.0F;
      OverlayY = 0.0F;
      // With OverlayX and OverlayY at 0, the overlay starts exactly at the upper-left anchor.
      OverlayOrigin = AnchorPosition.UpperLeft;
      AttachCaptureMediaReport = false;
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
      FlattenCloud9 = true;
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
      Flattening = true;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pDocuments">The assocated Documents instance</param>
    /// <param name="pMakeRecoverable">Whether as flattened markup set is recoverable or not</param>
    /// <param name="pDefaultValue">Default flattening value for most flatten features</param>
    public FlattenMarkupOptions(Documents pDocuments, bool pMakeRecoverable, bool pDefaultValue) {
      // This matches the first constructor except that almost every Flatten flag takes
      // pDefaultValue. Passing true turns on types the first constructor leaves off, such as text
      // notes, form fields and 3D.
      MarkupAppendType = AppendType.Append;
      MakeRecoverable = pMakeRecoverable;
      MarkupSet = MarkupSetEnum.All;
      OverlayLayerText = false;
      LeaveMarkupsOnLayer = false;
      SelectedLayerOnly = false;
      OverlayFont = PDFFactory.Worker.GetFontCache().Helvetica;
      OverlayFontSize = 12.0F;
      OverlayFontColor = Mirilix.Core.Graphics.BBColor.Black;
      OverlayUnderline = false;
      OverlayX = 0.0F;
      OverlayY = 0.0F;
      OverlayOrigin = AnchorPosition.UpperLeft;
      AttachCaptureMediaReport = false;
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
      FlattenCloud9 = pDefaultValue;
      FlattenSquare = pDefaultValue;
      FlattenTextNote = pDefaultValue;
      FlattenGroups = pDefaultValue;
      // Redaction flattening stays off whatever pDefaultValue is, so removing redaction markups
      // always needs an explicit FlattenRedact = true.
      FlattenRedact = false;
      FlattenTextStamp = pDefaultValue;
      FlattenSnapshot = pDefaultValue;
      FlattenTextMarkup = pDefaultValue;
      FlattenFormFields = pDefaultValue;
      // Signatures also stay off. With pDefaultValue true, form fields are flattened but signature
      // fields are still skipped by the check in the widget branch below.
      FlattenSignatures = false;
      Flatten3D = pDefaultValue;
      FlattenEverythingElse = pDefaultValue;
      Flattening = true;
    }

    /// <summary>
    /// Check whether the given annotation should be flattened
    /// </summary>
    /// <param name="pAnnotation">The annotation to check if it should be flattened</param>
    /// <param name="pLayerName">Layername to check</param>
    /// <returns>True if the annotation or if textnote should be flattened</returns>
    public bool CheckAnnotation(Annotation pAnnotation, string pLayerName) {

      // A reply note that is not a grouped child takes the decision of the note it replies to. The
      // recursion walks up the reply chain to its root, so replies follow their thread rather than
      // FlattenTextNote.
      if(pAnnotation is AnnotationText && (pAnnotation as AnnotationText).InReplyTo != null && !(pAnnotation as AnnotationText).IsGroupedChild) { //special handling of replies
        return CheckAnnotation((pAnnotation as AnnotationText).InReplyTo, pLayerName);
      }

      // A null Sequences set disables this step. When it is set, a markup whose sequence
      // InstanceID is in it returns true at once, bypassing the markup set, layer and type checks.
      if (Sequences != null) {
        AnnotationMarkup lAnnotationMarkup = pAnnotation as AnnotationMarkup;
        // Grouped children are judged by their parent's sequence so a whole group goes together.
        // If the parent is not an AnnotationMarkup, the variable becomes null and the sequence
        // check is skipped.
        if (lAnnotationMarkup != null && lAnnotationMarkup.IsGroupedChild) { //always handle this via the parent
          lAnnotationMarkup = lAnnotationMarkup.GroupParent as AnnotationMarkup;
        }
        if (lAnnotationMarkup != null) {
          DradeZa.Sequences.BSISequenceItem lSequenceItem = lAnnotationMarkup.Sequence;
          if (lSequenceItem != null && Sequences.Contains(lSequenceItem.InstanceID)) {
            return true;
          }
        }
      }

      // All, END and UseSpecified match no case and add no filter here. Filtered and Selected can
      // only reject and then fall through to the later checks. The PDFA cases always return, so
      // the layer and type checks never run for them.
      switch (MarkupSet) {
        case MarkupSetEnum.Filtered:
          // Under Filtered, an annotation whose Filtered property is true is excluded; only
          // unfiltered ones go on to the later checks.
          if (pAnnotation.Filtered) {
            return false;
          }

          break;
        case MarkupSetEnum.Selected:
          // A null selection list means nothing is selected, so every annotation is rejected.
          if (SelectedAnnots == null) {
            return false;
          }

          if (!SelectedAnnots.Contains(pAnnotation)) {
            return false;
          }

          break;
        case MarkupSetEnum.PDFA:
          // In PDFA mode the per-type flags are not consulted; redactions are the one exception
          // and still follow FlattenRedact.
          if (pAnnotation is AnnotationRedact) {
            return FlattenRedact;
          }

          if (pAnnotation is AnnotationMarkup) {
            AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;
            // For a grouped markup, the group root is examined: the GroupParent, or the markup
            // itself when it has none. The root's children are examined as well. If any member is
            // 3D, caret, count, diameter, radius or poly-base, every member returns true, so a
            // group is never split between flattened and kept.
            if (lMarkup.IsGrouped) {
              Annotation lAnnotationGroupParent = lMarkup.GroupParent;
              if (lAnnotationGroupParent == null) {
                lAnnotationGroupParent = lMarkup;
              }
              if (lAnnotationGroupParent is Annotation3D || lAnnotationGroupParent is AnnotationCaret || lAnnotationGroupParent is AnnotationMeasureCount ||
                  lAnnotationGroupParent is AnnotationMeasureDiameter || lAnnotationGroupParent is AnnotationMeasureRadius ||
                  lAnnotationGroupParent is AnnotationPolyBase) {
                return true;
              }
              AnnotationMarkup lMarkupAnnotation = lAnnotationGroupParent as AnnotationMarkup;
              if (lMarkupAnnotation != null) {
                IEnumerable<Annotation> lChildAnnotations = lMarkupAnnotation.GetGroupChildren();
                foreach (Annotation lAnnotation in lChildAnnotations) {
                  if (lAnnotation is Annotation3D || lAnnotation is AnnotationCaret || lAnnotation is AnnotationMeasureCount ||
                  lAnnotation is AnnotationMeasureDiameter || lAnnotation is AnnotationMeasureRadius ||
                  lAnnotation is AnnotationPolyBase) {
                    return true;
                  }
                }
              }
            }
          }
          // Ungrouped annotations, and members of groups where no member matched, are judged by
          // their own type alone.
          if (pAnnotation is Annotation3D || pAnnotation is AnnotationCaret || pAnnotation is AnnotationMeasureCount ||
              pAnnotation is AnnotationMeasureDiameter || pAnnotation is AnnotationMeasureRadius ||
              pAnnotation is AnnotationPolyBase) {
            return true;
          }
          // Every other annotation, markup or not, is kept unflattened in PDFA mode.
          return false;
        case MarkupSetEnum.PDFAPrepend:
          // PDFAPrepend mirrors the PDFA case, but the test is a blend mode other than Normal on a
          // shape, ink or line annotation.
          if (pAnnotation is AnnotationRedact) {
            return FlattenRedact;
          }

          if (pAnnotation is AnnotationMarkup) {
            AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;
            if (lMarkup.IsGrouped) {
              Annotation lAnnotationGroupParent = lMarkup.GroupParent;
              if (lAnnotationGroupParent == null) {
                lAnnotationGroupParent = lMarkup;
              }
              // For example, a grouped free text whose group parent is a shape with a non-Normal
              // blend mode returns true here, even though the free text has no blend mode of its
              // own.
              if ((lAnnotationGroupParent is AnnotationShapeBase && (lAnnotationGroupParent as AnnotationShapeBase).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
                  (lAnnotationGroupParent is AnnotationInk && (lAnnotationGroupParent as AnnotationInk).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
                  (lAnnotationGroupParent is AnnotationLine && (lAnnotationGroupParent as AnnotationLine).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)) {
                return true;
              }
              AnnotationMarkup lMarkupAnnotation = lAnnotationGroupParent as AnnotationMarkup;
              if (lMarkupAnnotation != null) {
                IEnumerable<Annotation> lChildAnnotations = lMarkupAnnotation.GetGroupChildren();
                foreach (Annotation lAnnotation in lChildAnnotations) {
                  if ((lAnnotation is AnnotationShapeBase && (lAnnotation as AnnotationShapeBase).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
                      (lAnnotation is AnnotationInk && (lAnnotation as AnnotationInk).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
                      (lAnnotation is AnnotationLine && (lAnnotation as AnnotationLine).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)) {
                    return true;
                  }
                }
              }
            }
          }
          if ((pAnnotation is AnnotationShapeBase && (pAnnotation as AnnotationShapeBase).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
              (pAnnotation is AnnotationInk && (pAnnotation as AnnotationInk).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
              (pAnnotation is AnnotationLine && (pAnnotation as AnnotationLine).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)) {
            return true;
          }
          // In this mode, annotations with only Normal blending, and annotations of types without
          // a blend mode, are kept.
          return false;
      }

      // With SelectedLayerOnly set, an annotation without a layer is rejected when a layer name is
      // given, and passes when pLayerName is null or empty. An annotation on a layer passes only
      // when the layer's ToString() equals pLayerName exactly.
      if (SelectedLayerOnly) {
        DradeZa.OptionalContent.IOCGroup layer = pAnnotation.GetOptionalContentGroup();

        if (layer == null && !string.IsNullOrEmpty(pLayerName)) {
          return false;
        }

        if ((layer != null) && (pLayerName != layer.ToString())) {
          return false;
        }
      }

      // The chain below returns on the first match, so its order decides which flag governs an
      // annotation that fits several checks.
      if (pAnnotation is AnnotationMarkup) { //markup annotations
        if (pAnnotation is AnnotationRedact) {
          return FlattenRedact;
        }

        AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;

        if (lMarkup.Annotation3D != null) {
          // A markup tied to a 3D annotation is rejected unless Flatten3D is on and the markup is
          // in that 3D view. If it passes, it still goes through the type checks that follow.
          if (Flatten3D == false || lMarkup.InAnnotation3DView(lMarkup.Annotation3D) == false) {
            return false;
          }
        }
        // The Cloud9 variants are tested before the group check and before the plain polygon and
        // free-text checks. Otherwise a Cloud9 polygon would be governed by FlattenGroups or
        // FlattenPolygon instead of FlattenCloud9.
        if (pAnnotation is AnnotationPolygon && (pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9) {
          return FlattenCloud9;
        }
        if (pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9) {
          return FlattenCloud9;
        }
        // Any other grouped markup follows FlattenGroups, whatever its own type's flag says.
        if (((AnnotationMarkup)pAnnotation).IsGrouped) {
          return FlattenGroups;
        }
        if (pAnnotation is AnnotationBBImage) {
          return FlattenBBImage;
        }
        if (pAnnotation is AnnotationFreeText) {
          // Flag-style free text has its own switch; all other free text uses FlattenFreeText.
          if ((pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag) {
            return FlattenFlag;
          } else {
            return FlattenFreeText;
          }
        }
        if (pAnnotation is AnnotationFileAttachment) {
          return FlattenFileAttachment;
        }
        // Highlights share the ink flag rather than the text markup flag.
        if (pAnnotation is AnnotationInk || pAnnotation is AnnotationHighlight) {
          return FlattenInk;
        }
        if (pAnnotation is AnnotationLine) {
          return FlattenLine;
        }
        if (pAnnotation is AnnotationMeasureArea) {
          return FlattenMeasureArea;
        }
        if (pAnnotation is AnnotationPolyline) {
          return FlattenPolyLine;
        }
        if (pAnnotation is AnnotationPolygon) {
          return FlattenPolygon;
        }
        if (pAnnotation is AnnotationText) {
          return FlattenTextNote;
        }
        if (pAnnotation is AnnotationCircle) {
          return FlattenCircle;
        }
        if (pAnnotation is AnnotationSquare) {
          return FlattenSquare;
        }
        if (pAnnotation is AnnotationBRXStamp) {
          // Stamps split on Snapshot: snapshot stamps use FlattenSnapshot, and all others use
          // FlattenTextStamp.
          if ((pAnnotation as AnnotationBRXStamp).Snapshot) {
            return FlattenSnapshot;
          } else {
            return FlattenTextStamp;
          }
        }

        // Remaining text markups use FlattenTextMarkup. A markup that matched none of these checks
        // drops out of the branch to FlattenEverythingElse.
        if (lMarkup.IsTextMarkup && !(pAnnotation is AnnotationHighlight)) {
          return FlattenTextMarkup;
        }
      }
      else {
        // Non-markup annotations have only two specific rules: 3D annotations and widgets.
        if (pAnnotation is Annotation3D) {
          return Flatten3D;
        }
        // Form Fields are also contained here
        if (pAnnotation is AnnotationWidget) {
          // Widgets are flattened only when FlattenFormFields is on. Signature fields also need
          // FlattenSignatures. For example, with form fields on and signatures off, a text field
          // returns true and a signature field returns false.
          if (FlattenFormFields) {
            if ((pAnnotation as AnnotationWidget).FormField is Forms.AcroFormFieldSignature && !FlattenSignatures) {
              return false;
            }
            else {
              return true;
            }
          }
          return false;
        }
      }
      // This is the fallback for any annotation type the chain does not name.
      return FlattenEverythingElse;
    }

    /// <summary>
    /// Flatten Markup Options
    /// </summary>
    public bool MakeRecoverable;

    /// <summary>
    /// Markup Sets
    /// </summary>
    public MarkupSetEnum MarkupSet;

    /// <summary>
    /// Selected Annotations
    /// </summary>
    public List<Annotation> SelectedAnnots;

    /// <summary>
    /// Sequences
    /// </summary>
    public HashSet<string> Sequences;

    /// <summary>
    /// Appending Artifacts
    /// </summary>
    public AppendType MarkupAppendType;

    /// <summary>
    /// Leave Markups On Layer
    /// </summary>
    public bool LeaveMarkupsOnLayer;

    /// <summary>
    /// Selected Layer Only
    /// </summary>
    public bool SelectedLayerOnly;

    /// <summary>
    /// OverlayLayer Text
    /// </summary>
    public bool OverlayLayerText;

    /// <summary>
    /// Overlay Font
    /// </summary>
    public AFontItem OverlayFont;

    /// <summary>
    /// Overlay Font Size
    /// </summary>
    public float OverlayFontSize;

    /// <summary>
    /// Overlay Font Color
    /// </summary>
    public Mirilix.Core.Graphics.BBColor OverlayFontColor;

    /// <summary>
    /// Overlay Underline
    /// </summary>
    public bool OverlayUnderline;

    /// <summary>
    /// Overlay X
    /// </summary>
    public float OverlayX;

    /// <summary>
    /// Overlay Y
    /// </summary>
    public float OverlayY;

    /// <summary>
    /// Overaly Orgin
    /// </summary>
    public AnchorPosition OverlayOrigin;

    /// <summary>
    /// Attach the CaptureMediaReport
    /// </summary>
    public bool AttachCaptureMediaReport;

    /// <summary>
    /// Flatten BBImages
    /// </summary>
    public bool FlattenBBImage;

    /// <summary>
    /// Flatten Circles
    /// </summary>
    public bool FlattenCircle;

    /// <summary>
    /// Flatten File Attachments
    /// </summary>
    public bool FlattenFileAttachment;

    /// <summary>
    /// Flatten Flags
    /// </summary>
    public bool FlattenFlag;

    /// <summary>
    /// Flatten Free Text
    /// </summary>
    public bool FlattenFreeText;

    /// <summary>
    /// Flatten Ink
    /// </summary>
    public bool FlattenInk;

    /// <summary>
    /// Flatten Lines
    /// </summary>
    public bool FlattenLine;

    /// <summary>
    /// Flatten Measure Areas
    /// </summary>
    public bool FlattenMeasureArea;

    /// <summary>
    /// Flatten Polylines
    /// </summary>
    public bool FlattenPolyLine;

    /// <summary>
    /// Flatten Polygons
    /// </summary>
    public bool FlattenPolygon;

    /// <summary>
    /// Flatten Cloud9s
    /// </summary>
    public bool FlattenCloud9;

    /// <summary>
    /// Flatten Squares
    /// </summary>
    public bool FlattenSquare;

    /// <summary>
    /// Flatten Textnotes
    /// </summary>
    public bool FlattenTextNote;

    /// <summary>
    /// Flatten Groups
    /// </summary>
    public bool FlattenGroups;

    /// <summary>
    /// Flatten Redacts
    /// </summary>
    public bool FlattenRedact;

    /// <summary>
    /// Flatten TextStamps
    /// </summary>
    public bool FlattenTextStamp;

    /// <summary>
    /// Flatten Snapshots
    /// </summary>
    public bool FlattenSnapshot;

    /// <summary>
    /// Flatten Textmarkup
    /// </summary>
    public bool FlattenTextMarkup;

    /// <summary>
    /// Flatten FormFields
    /// </summary>
    public bool FlattenFormFields;

    /// <summary>
    /// Flatten Signatures
    /// </summary>
    public bool FlattenSignatures;

    /// <summary>
    /// Flatten 3Ds
    /// </summary>
    public bool Flatten3D;

    /// <summary>
    /// Flatten Everything Else
    /// </summary>
    public bool FlattenEverythingElse;

    /// <summary>
    /// Flattening?
    /// </summary>
    public bool Flattening;

    /// <summary>
    /// Auxiliary enum
    /// </summary>
    public enum MarkupSetEnum {
      /// <summary>
      /// All applies no set filter; the sequence, layer and per-type checks still decide each
      /// annotation.
      /// </summary>
      All,          //All flattened
      Filtered,     //Nonfiltered
      Selected,     //Selected Markups
      /// <summary>
      /// PDFA flattens only 3D, caret, count, diameter, radius and poly-base annotations, plus
      /// whole groups containing one, along with redactions when FlattenRedact is set.
      /// </summary>
      PDFA,
      /// <summary>
      /// PDFAPrepend flattens shape, ink and line annotations with a non-Normal blend mode, plus
      /// whole groups containing one, along with redactions when FlattenRedact is set.
      /// </summary>
      PDFAPrepend,
      END,          //One past the last set: a stored value at or beyond it is out of range
      /// <summary>
      /// CheckAnnotation handles this value like All and END: it matches no markup set case.
      /// </summary>
      UseSpecified  //Only the per-type flags decide; set by code, never offered as a choice
    }
  }
}
