/*
 * Exposes the cloud settings of an annotation's built-in line style as editable properties. Each
 * getter reads the styleable's current line style data. Each setter changes that data only when
 * the style is built-in and the value differs. It then writes the whole style back to the source
 * annotation, between StartEdit and EndEdit calls named after the property. With no built-in
 * style, reads return defaults and writes do nothing.
 */
using System.Linq;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles
{
    public class PDFCloudLineStyleOptionsModel : BasePDFModel, ICloudLineStyleOptions 
    {
        #region Members

        /// <summary>
        /// The current line style is read from here on every access, so no value is cached in this
        /// model.
        /// </summary>
        private readonly ILineStyleable _styleable;

        /// <summary>
        /// Receives the modified style through SetLineStyle after each change.
        /// </summary>
        private readonly AnnotationMarkup _sourceAnnotation;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCloudLineStyleOptionsModel"/> class.
        /// </summary>
        /// <param name="styleable">The object whose style options this instance represents</param>
        /// <param name="sourceAnnotation">The PDF Annotation from which this instance will read and to which changes must be written</param>
        public PDFCloudLineStyleOptionsModel(ILineStyleable styleable, AnnotationMarkup sourceAnnotation)
            : base()
        {
            _styleable = styleable;
            _sourceAnnotation = sourceAnnotation;
        }

        #region Properties

        public float CloudSize
        {
            get
            {
                if (_styleable?.LineStyle?.Data is LineStyleBuiltIn lData)
                {
                    return lData.CloudIntensity;
                }

                // This is the fallback when there is no styleable or its style is not built-in. A
                // built-in style can also report -1, which CloudLineStyleOptionsState treats as
                // not a cloud.
                return 0;
            }
            set
            {
                if (_styleable?.LineStyle?.Data is LineStyleBuiltIn lData)
                {
                    // Comparing with the current value skips the edit bracket and the write-back
                    // when nothing changes, for example when setting 2 while CloudIntensity is
                    // already 2.
                    if(!Equals(value, CloudSize))
                    { 
                        (_styleable as PDFAnnotationModel).StartEdit(nameof(CloudSize));

                        lData.CloudIntensity = value;
                        // Changes must be written to the source annotation, so the mutated style
                        // is set on it again here.
                        _sourceAnnotation.SetLineStyle(lData);

                        (_styleable as PDFAnnotationModel).EndEdit(nameof(CloudSize));
                    }
                }
            }
        }

        public bool Inverted
        {
            get
            {
                if (_styleable?.LineStyle?.Data is LineStyleBuiltIn lData)
                {
                    return lData.CloudInverted;
                }

                return false;
            }
            set
            {
                if(_styleable?.LineStyle?.Data is LineStyleBuiltIn lData)
                {
                    // Same guard as CloudSize: an unchanged flag causes no edit and no write.
                    if (value != Inverted)
                    {
                        (_styleable as PDFAnnotationModel).StartEdit(nameof(Inverted));

                        lData.CloudInverted = value;
                        _sourceAnnotation.SetLineStyle(lData);

                        (_styleable as PDFAnnotationModel).EndEdit(nameof(Inverted));
                    }
                }
            }
        }

        #endregion
    }
}
