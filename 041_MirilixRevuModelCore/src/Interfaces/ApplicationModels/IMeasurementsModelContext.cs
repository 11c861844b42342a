namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
    /// <summary>
    /// Useful info passed to the controller when creating a measurement. 
    /// </summary>
    public interface IMeasurementsModelContext
    {
        /// <summary>
        /// Determines whether the created measurement should be snapped to 45 degrees when in orthogonal mode
        /// </summary>
        bool SnapOrthogonal { get; }

        /// <summary>
        /// Determines whether a Model/Stamp should be created. If not, we're in preview mod. 
        /// </summary>
        bool CreateAnnotations { get; }

        /// <summary>
        /// True if raking/slope calculations should be made
        /// </summary>
        bool IsDepthEnabled { get; }

        /// <summary>
        /// The depth/cut used in raking calculations
        /// </summary>
        float Depth { get; }

        /// <summary>
        /// The Meausement Units that correlate to the <see cref="Depth"/>
        /// </summary>
        Types.Core.Measurements.MeasureUnit DepthUnit { get; }

        /// <summary>
        /// Value for the width of a linear measure, used for volume calculations
        /// </summary>
        float Width { get; }
        
        /// <summary>
        /// Value for the height of a linear measure, used for volume calculations
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Determines whether the page is using an embedded scale and to use it
        /// </summary>
        bool UseEmbeddedScale { get; }

        /// <summary>
        /// Determines whether to embed the scale in the page
        /// </summary>
        bool StoreScaleInPage { get; set; }

        /// <summary>
        /// Determines whether the current settings use a separate scale for vertical
        /// </summary>
        bool SeparateVerticalScale { get; }

        /// <summary>
        /// The default base unit to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit DefaultBaseUnit { get; }

        /// <summary>
        /// The default target unit to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit DefaultTargetUnit { get; }
        
        /// <summary>
        /// The default base scale to be used in the measurement
        /// </summary>
        string DefaultBaseScale { get; }

        /// <summary>
        /// The target scale to be used in the measurement
        /// </summary>
        string DefaultTargetScale { get; }
        
        /// <summary>
        /// The applied scale to be used in the measurement
        /// </summary>
        Mirilix.Types.Core.Measurements.Scale CurrentScale { get; set; }

        /// <summary>
        /// The base scale to be used in the measurement
        /// </summary>
        string BaseScale { get; }

        /// <summary>
        /// The base unit to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit BaseScaleUnit { get; }
        
        /// <summary>
        /// The target scale to be used in the measurement
        /// </summary>
        string TargetScale { get; }

        /// <summary>
        /// The target unit to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit TargetScaleUnit { get; }

        /// <summary>
        /// The base x value from for the scale to be used in the measurement
        /// </summary>
        string ScaleBaseValueX { get; }

        /// <summary>
        /// The base y value from for the scale to be used in the measurement
        /// </summary>
        string ScaleBaseValueY { get; }

        /// <summary>
        /// The base x unit from for the scale to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit ScaleBaseUnitX { get; }

        /// <summary>
        /// The base y unit from for the scale to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit ScaleBaseUnitY { get; }

        /// <summary>
        /// The target x value for the scale to be used in the measurement
        /// </summary>
        string ScaleTargetValueX { get; }

        /// <summary>
        /// The target y value for the scale to be used in the measurement
        /// </summary>
        string ScaleTargetValueY { get; }

        /// <summary>
        /// The target x unit value for the scale to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit ScaleTargetUnitX { get; }

        /// <summary>
        /// The target y unit value for the scale to be used in the measurement
        /// </summary>
        Types.Core.Measurements.MeasureUnit ScaleTargetUnitY { get; }

        /// <summary>
        /// The precision to use in the measurement
        /// </summary>
        Types.Core.Measurements.APrecision Precision { get; }
        
        /// <summary>
        /// Determines whether the snap to content is on
        /// </summary>
        bool SnapToContent { get; }

        /// <summary>
        /// Gets the active viewport.
        /// </summary>
        object ActiveViewport { get; }

        /// <summary>
        /// Deselects the current viewport in the active document.
        /// </summary>
        void DeselectViewport();
    }
}
