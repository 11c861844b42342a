/*
 * Exposes a measured polylength annotation as a model by extending the perimeter model with a
 * rise/drop value, adding the RiseDrop caption type to the inherited supported types and reporting
 * the Polylength annotation type. The annotation stores rise/drop in its own units. This model
 * shows it in display units by scaling with the conversion factor of the first distance format.
 */
#region Includes

    using DradeZa.Annotations;
    using Mirilix.Revu.Model.Core.Enums.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Types.Core.Enums;

#endregion Includes


namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// Model object representing a <see cref="AnnotationMeasurePolylength"/>.
    /// </summary>
    public class PDFAnnotationMeasurePolylengthModel : PDFAnnotationMeasurePerimeterModel, IAnnotationMeasurePolylengthModel
    {
        #region Fields and Properties

        /// <summary>
        /// Gets the <see cref="AnnotationMeasurePolylength"/> of annotation.
        /// </summary>
        private AnnotationMeasurePolylength AnnotationMeasurePolylength => _annotation as AnnotationMeasurePolylength;

        #endregion Fields and Properties


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAnnotationMeasurePolylengthModel" /> class.
        /// </summary>
        /// <param name="pAnnotationMeasurePolylength">Measure Polylength annotation</param>
        public PDFAnnotationMeasurePolylengthModel(AnnotationMeasurePolylength 
            pAnnotationMeasurePolylength) : base(pAnnotationMeasurePolylength)
        { }

        #endregion Constructors


        #region Interface Properties

        /// <summary>
        /// Gets or sets the rise drop.
        /// </summary>
        public float RiseDrop
        {
            // Multiplies the stored value by the first distance format's conversion. When Measure
            // is null the nullable product is null, so 0 is returned. For example, a stored 2.0
            // with conversion 12 reads as 24.
            get
            {
                double vRiseDrop = AnnotationMeasurePolylength.RiseDrop;
                return (float?)(vRiseDrop * AnnotationMeasurePolylength.Measure?.DistanceFormat[0].Conversion) ?? default;
            }
            set
            {
                // Compares against the converted display value, so assigning the value already
                // shown causes no edit.
                if (!RiseDrop.Equals(value))
                {
                    // Without a distance format there is no factor to convert by, so the
                    // assignment leaves the annotation unchanged.
                    if (AnnotationMeasurePolylength.Measure?.DistanceFormat != null)
                    {
                        // StartEdit suspends text style change notifications until the matching
                        // EndEdit.
                        StartEdit();
                        // Dividing reverses the getter's scaling: a display value of 24 with
                        // conversion 12 stores 2.
                        AnnotationMeasurePolylength.RiseDrop = value / AnnotationMeasurePolylength.Measure.DistanceFormat[0].Conversion;
                        AnnotationMeasurePolylength.ReformatMeasure();
                        EndEdit();

                        // Runs after EndEdit and only when the label formula uses RiseDrop or
                        // Measurement, whose values this change alters.
                        if (AnnotationMeasurePolylength.LabelReferencesFormulaCustomColumnWithVariable("RiseDrop") ||
                        AnnotationMeasurePolylength.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                        {
                            AnnotationMeasurePolylength.EditReformatMeasureRebuild();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the caption types available on this annotation.
        /// </summary>
        public override MeasurementTypesEnu SupportedCaptionTypes => base.SupportedCaptionTypes
                                                                     | MeasurementTypesEnu.RiseDrop;

        #endregion Interface Properties


        #region Interface Methods

        /// <summary>
        /// Gets the <see cref="IAnnotationModel"/> subtype for this model
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Polylength;

        #endregion Interface Methods
    }
}
