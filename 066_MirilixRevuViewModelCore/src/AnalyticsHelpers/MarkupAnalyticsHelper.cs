using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;
using ILineStyle = Mirilix.Types.Core.Interfaces.ILineStyle;


namespace Mirilix.Revu.ViewModel.Core.AnalyticsHelpers
{
    /// <summary>
    /// Helper class used for analytics tracking for markups.
    /// </summary>
    public class MarkupAnalyticsHelper
    {
        /// <summary>
        /// A string used to represent a regular markup created, used for analytics.
        /// </summary>
        public const string MARKUP_CLASS_REGULAR_MARKUP = "RegularMarkup";

        /// <summary>
        /// A string used to represent a measurement created, used for analytics.
        /// </summary>
        public const string MARKUP_CLASS_MEASUREMENT = "Measurement";

        /// <summary>
        /// A string used to represent a sketch to scale created, used for analytics.
        /// </summary>
        public const string MARKUP_CLASS_SKETCH_TO_SCALE = "SketchToScale";

        /// <summary>
        /// A string used to represent an unknown linestyle source, used for analytics.
        /// </summary>
        public const string MARKUP_LINESTYLE_SOURCE_UNKNOWN = "Unknown";

        /// <summary>
        /// A string used to represent a standard built-in linestyle source, used for analytics.
        /// </summary>
        public const string MARKUP_LINESTYLE_SOURCE_STANDARD = "Standard";

        /// <summary>
        /// A string used to represent an advanced built-in linestyle source, used for analytics.
        /// </summary>
        public const string MARKUP_LINESTYLE_SOURCE_ADVANCED = "Advanced";

        /// <summary>
        /// A string used to represent a custom linestyle source, used for analytics.
        /// </summary>
        public const string MARKUP_LINESTYLE_SOURCE_CUSTOM = "Custom";

        /// <summary>
        /// A string used to represent an unknown linestyle, used for analytics.
        /// </summary>
        public const string MARKUP_LINESTYLE_NAME_UNKNOWN = "Unknown";

        /// <summary>
        /// Returns a string used to identify the type of markup used, used for analytics.
        /// </summary>
        /// <param name="annotationModel">The model of the annotation markup to get the class of.</param>
        /// <returns>A string identifying the markup class.</returns>
        public static string GetMarkupClass(IAnnotationModel annotationModel)
        {
            string markupClass;

            bool isMeasuredAnnotation = annotationModel is IMeasurable;
            // Sketch to scale is tested first, so a markup that is both sketch to scale and
            // IMeasurable is reported as SketchToScale.
            if (Model.Core.ApplicationModel.ActiveAnnotationsMeasurementProperties.AnnotationIsSketchToScale(annotationModel))
                markupClass = MARKUP_CLASS_SKETCH_TO_SCALE;
            else if (isMeasuredAnnotation)
                markupClass = MARKUP_CLASS_MEASUREMENT;
            else
                markupClass = MARKUP_CLASS_REGULAR_MARKUP;

            return markupClass;
        }

        /// <summary>
        /// Returns a string used to identify the type linestyle used, used for analytics.
        /// </summary>
        /// <param name="pLineStyle">The linestyle to get the source of.</param>
        /// <returns>A string identifying the linestyle source.</returns>
        public static string GetLineStyleSource(ILineStyle pLineStyle)
        {
            // A missing line style is reported as Unknown rather than throwing.
            if (pLineStyle == null)
                return MARKUP_LINESTYLE_SOURCE_UNKNOWN;

            // A built-in style is reported as Standard unless it is flagged advanced.
            if (pLineStyle.IsBuiltIn && !pLineStyle.IsAdvanced)
                return MARKUP_LINESTYLE_SOURCE_STANDARD;

            // What remains is an advanced built-in style or a non-built-in style. It is Custom unless it is flagged advanced.
            if (!pLineStyle.IsAdvanced)
                return MARKUP_LINESTYLE_SOURCE_CUSTOM;

            return MARKUP_LINESTYLE_SOURCE_ADVANCED;
        }
    }
}
