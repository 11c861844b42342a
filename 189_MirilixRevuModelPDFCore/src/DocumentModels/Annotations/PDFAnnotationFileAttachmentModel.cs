using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

/// <seealso cref="PDFAnnotationMarkupModel" />
/// <seealso cref="IAnnotationFileAttachmentModel" />
public class PDFAnnotationFileAttachmentModel : PDFAnnotationMarkupModel, IAnnotationFileAttachmentModel
{
    #region Properties

    /// <summary>Source Annotation using Mirilixs API</summary>
    private AnnotationFileAttachment SourceAnnotation => _annotation as AnnotationFileAttachment;
    #endregion

    #region Constructors

    /// <summary>Constructor.</summary>
    /// <param name="pAnnotationFileAttachment">a file attachment annotation from mirilixs API to base this model on</param>
    public PDFAnnotationFileAttachmentModel(AnnotationFileAttachment pAnnotationFileAttachment) : base(pAnnotationFileAttachment)
    {
    }

    #endregion

    #region IAnnotationFileAttachmentModel Members

    /// <summary>Gets the name of the base file attatchment in PDF land.</summary>
    public string FileName => SourceAnnotation.FileName;

    /// <summary>Gets or sets the color of the base.</summary>
    public BBColor IconColor
    {
        get => SourceAnnotation.Color;
        set
        {
            // The equality check keeps an unchanged value from opening an edit step, so listeners
            // are notified only on a real change.
            if (!Equals(value, IconColor))
            {
                // Every change sits between StartEdit and EndEdit so it is recorded as one edit
                // step and announced once.
                StartEdit();
                SourceAnnotation.Color = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the base color opacity.</summary>
    public float Opacity
    {
        get => SourceAnnotation.Opacity;
        set
        {
            // Equals boxes both floats, so a NaN compares equal to a stored NaN and does not
            // trigger an edit.
            if (!Equals(value, Opacity))
            {
                StartEdit();
                SourceAnnotation.Opacity = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the type of the icon.</summary>
    public FileAttachmentIconEnum Icon
    {
        get => SourceAnnotation.Icon;
        set
        {
            if (!Equals(value, Icon))
            {
                StartEdit();
                SourceAnnotation.Icon = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets a value indicating whether this instance has attachment.</summary>
    public bool HasAttachment => SourceAnnotation.FileAttachment != null;

    /// <summary>Gets or sets a value indicating whether [show file name].</summary>
    public bool ShowFileName
    {
        get => SourceAnnotation.ShowFileName;
        set
        {
            if (value != ShowFileName)
            {
                StartEdit();
                SourceAnnotation.ShowFileName = value;
                EndEdit();
            }
        }
    }

    #endregion

    #region IAnnotationModel Members

    /// <summary>The type of annotation, this corresponds to the enum present in revu itself</summary>
    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Attachment;

    #endregion

}
