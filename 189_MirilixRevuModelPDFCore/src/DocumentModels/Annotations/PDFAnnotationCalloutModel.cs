/*
 * Exposes a free-text annotation's line-end style, scale and color as callout properties, reading
 * from the wrapped AnnotationFreeText and writing through it. Each setter first compares against
 * the current value, and only when the value differs does it wrap the write between StartEdit and
 * EndEdit with the property's name.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
  public class PDFAnnotationCalloutModel : PDFAnnotationFreeTextModel, IAnnotationCalloutModel
  {
    /// <summary>
    /// The as cast makes this null when the stored annotation is not an AnnotationFreeText, and
    /// every property below would then throw.
    /// </summary>
    private AnnotationFreeText Annotation => _annotation as AnnotationFreeText;

    public PDFAnnotationCalloutModel(AnnotationFreeText pAnnotationFreeText) : base(pAnnotationFreeText)
    {
      _annotation = pAnnotationFreeText;
    }

    public LineEndEnum LineEndStyle
    {
      get { return Annotation.LineEnd; }
      set
      {
        // Assigning the value already held makes no StartEdit or EndEdit call.
        if (LineEndStyle != value)
        {
          this.StartEdit(nameof(LineEndStyle));
          Annotation.LineEnd = value;
          this.EndEdit(nameof(LineEndStyle));
        }
      }
    }

    public float LineEndScale
    {
      get { return Annotation.LineEndScale; }
      set
      {
        if (value != LineEndScale)
        {
          this.StartEdit(nameof(LineEndScale));
          Annotation.LineEndScale = value;
          this.EndEdit(nameof(LineEndScale));
        }
      }
    }

    public BBColor LineEndColor
    {
      get { return Annotation.LineEndColor; }
      set
      {
        if (value != LineEndColor)
        {
          this.StartEdit(nameof(LineEndColor));
          Annotation.LineEndColor = value;
          this.EndEdit(nameof(LineEndColor));
        }
      }
    }

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Callout;
  }
}
