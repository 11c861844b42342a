/*
 * Models an arc annotation by extending the circle model and reporting the Arc type. Its LineStyle
 * getter builds a fresh style model on every read: from the border pattern and cloudy intensity
 * when the annotation has no style name, otherwise by looking the name up through
 * PDFFactory.Worker. The setter writes a changed, non-null style back to the annotation inside a
 * StartEdit/EndEdit pair.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Enums;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Annotation Arc model
    /// </summary>
    public class PDFAnnotationArcModel : PDFAnnotationCircleModel, IAnnotationArcModel
    {
        /// <summary>
        /// Constructor for PDF Annotation Arc Model
        /// </summary>
        /// <param name="pAnnotationArc">Annotation arc</param>
        public PDFAnnotationArcModel(AnnotationArc pAnnotationArc)
            : base(pAnnotationArc)
        {
            // Keeps the arc in the shared _annotation field, which the Annotation property below
            // casts back to AnnotationArc.
            _annotation = pAnnotationArc;
        }

        /// <summary>
        /// The `as` cast yields null rather than throwing if _annotation holds some other
        /// annotation type.
        /// </summary>
        private AnnotationArc Annotation => _annotation as AnnotationArc;

        #region IAnnotationArcModel Implementation

        /// <summary>
        /// LineStyle of annotation
        /// </summary>
        public override ILineStyleModel LineStyle
        {
            get
            {
                if (Annotation.LineStyleName == null)
                {
                    // Only a Cloudy border effect passes its intensity; any other effect passes
                    // -1. For example, Cloudy with intensity 2 looks up the pattern with 2, while
                    // no effect looks it up with -1.
                    var lDefaultLineStyle = PDFFactory.Worker.GetBuiltInLineStyle(Annotation.BorderPattern, Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy ? Annotation.BorderEffectIntensity : -1);
                    if (lDefaultLineStyle != null)
                    {
                        return new PDFLineStyleModel(lDefaultLineStyle.Name, lDefaultLineStyle.Description, lDefaultLineStyle);
                    }
                }
                else
                {
                    var lLineStyle = PDFFactory.Worker.GetLineStyle(Annotation.LineStyleName);
                    if (lLineStyle != null)
                    {
                        return new PDFLineStyleModel(lLineStyle.Name, lLineStyle.Description, lLineStyle);
                    }
                    // An unresolvable name still yields a model that carries the name, with an
                    // empty description and null data.
                    return new PDFLineStyleModel(Annotation.LineStyleName, string.Empty, null);
                }
                // Reached only when there is no style name and no built-in style matches the
                // pattern and intensity.
                return null;
            }
            set
            {
                // Compares against a freshly resolved current style. A null current style counts
                // as different from any value, and a null value is ignored.
                if (LineStyle == null || !LineStyle.Equals(value))
                {
                    if (value != null)
                    {
                        StartEdit(nameof(LineStyle));
                        Annotation.SetLineStyle(value.Data);
                        EndEdit(nameof(LineStyle));
                    }
                }
            }
        }

        /// <summary>
        /// Type of annotation
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Arc;
        #endregion IAnnotationArcModel Implementation
    }
}
