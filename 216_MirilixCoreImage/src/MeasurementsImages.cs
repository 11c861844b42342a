/*
 * Embedded resource paths for the measurement tool icons, every one themed through the <theme>
 * token. Under the light loader, MeasureArea becomes
 * Resources/Measurements/measure_area_light.svg. The resource loader then turns that into the
 * assembly name followed by Resources.Measurements.measure_area_light.svg.
 */
namespace Mirilix.Core.Image
{
    /// <summary>
    /// The embedded resource path of image files.
    /// </summary>
    public static class MeasurementsImages
    {
        public const string AddViewport = "Resources/Measurements/add_viewport<theme>.svg";
        /// <summary>
        /// Calibrate and MeasureCalibrate name different files: calibrate and measure_calibrate.
        /// </summary>
        public const string Calibrate = "Resources/Measurements/calibrate<theme>.svg";
        public const string DynamicFill = "Resources/Measurements/dynamic_fill<theme>.svg";
        public const string DynamicFillBoundary = "Resources/Measurements/dynamic_fill_boundary<theme>.svg";
        /// <summary>
        /// DynamicFillFill maps to dynamic_fill_fill, a file separate from both DynamicFill and
        /// DynamicFillBoundary.
        /// </summary>
        public const string DynamicFillFill = "Resources/Measurements/dynamic_fill_fill<theme>.svg";
        /// <summary>
        /// The file name writes the count as a digit, measure_3_point_radius, while the constant
        /// spells out Three.
        /// </summary>
        public const string MeasureThreePointRadius = "Resources/Measurements/measure_3_point_radius<theme>.svg";
        public const string MeasureAngle = "Resources/Measurements/measure_angle<theme>.svg";
        public const string MeasureArea = "Resources/Measurements/measure_area<theme>.svg";
        public const string MeasureCalibrate = "Resources/Measurements/measure_calibrate<theme>.svg";
        public const string MeasureCaption = "Resources/Measurements/measure_caption<theme>.svg";
        public const string MeasureCenterRadius = "Resources/Measurements/measure_center_radius<theme>.svg";
        public const string MeasureCount = "Resources/Measurements/measure_count<theme>.svg";
        public const string MeasureCutoutEllipse = "Resources/Measurements/measure_cutout_ellipse<theme>.svg";
        public const string MeasureCutoutPolygon = "Resources/Measurements/measure_cutout_polygon<theme>.svg";
        public const string MeasureDiameter = "Resources/Measurements/measure_diameter<theme>.svg";
        public const string MeasureLength = "Resources/Measurements/measure_length<theme>.svg";
        public const string MeasurePerimeter = "Resources/Measurements/measure_perimeter<theme>.svg";
        public const string MeasurePolylength = "Resources/Measurements/measure_polylength<theme>.svg";
        public const string MeasureShowSegments = "Resources/Measurements/measure_show_segments<theme>.svg";
        public const string MeasureTool = "Resources/Measurements/measure_tool<theme>.svg";
        public const string MeasureVolume = "Resources/Measurements/measure_volume<theme>.svg";
        /// <summary>
        /// This path sits in the Measurements folder and differs from TabImages.Measurements, which
        /// uses the Tab folder, so the two resolve to separate resources.
        /// </summary>
        public const string Measurements = "Resources/Measurements/measurements<theme>.svg";
        public const string ScalePages = "Resources/Measurements/scale_pages<theme>.svg";
        public const string ShowCentroid = "Resources/Measurements/show_centroid<theme>.svg";
        /// <summary>
        /// LargeMeasurements maps to large_dialog_measurements, so the constant name leaves out the
        /// dialog part of the file name.
        /// </summary>
        public const string LargeMeasurements = "Resources/Measurements/large_dialog_measurements<theme>.svg";
    }
}
