using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// Entitlement checks on a markup model: whether the current package lets it be added to the
    /// tool chest. The package named "None" allows no markup; a markup type gated by a feature
    /// needs that feature, and sharing markups needs "Collaboration.ShareMarkups".
    /// </summary>
    public static class AnnotationModelEntitlementExtensions
    {
        public static bool IsEntitledToAddToToolchest(this IAnnotationModel annotation) =>
            annotation.IsEntitled() && UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("Collaboration.ShareMarkups");

        public static bool IsEntitled(this IAnnotationModel annotation)
        {
            var entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            if (entitlementService.ProductPackageName.Equals("None"))
            {
                return false;
            }

            var feature = MarkupTypeFeature(annotation.AnnotationType);
            return feature == null || entitlementService.IsFeatureEnabled(feature);
        }

        /// <summary>
        /// The feature a markup type needs, or null where every package has it.
        /// </summary>
        private static string MarkupTypeFeature(AnnotationTypeEnum annotationType)
        {
            switch (annotationType)
            {
                case AnnotationTypeEnum.Arc:
                    return "Markup.Arc";
                case AnnotationTypeEnum.Image:
                    return "Markup.Image";
                case AnnotationTypeEnum.Legend:
                    return "SpecialtyMarkup.CreateLegends";
                case AnnotationTypeEnum.Circle:
                    return "Markup.Ellipse";
                case AnnotationTypeEnum.Attachment:
                    return "ContentManagement.FileAttachments";
                case AnnotationTypeEnum.Typewriter:
                    return "Markup.Typewriter";
                case AnnotationTypeEnum.Length:
                    return "Measurement.Length";
                case AnnotationTypeEnum.Area:
                    return "Measurement.Area";
                case AnnotationTypeEnum.SketchToScaleEllipse:
                case AnnotationTypeEnum.SketchToScalePolygon:
                case AnnotationTypeEnum.SketchToScalePolyline:
                case AnnotationTypeEnum.SketchToScaleRectangle:
                    return "SpecialtyMarkup.CreateSketchToScale";
                case AnnotationTypeEnum.Angle:
                case AnnotationTypeEnum.Count:
                case AnnotationTypeEnum.Diameter:
                case AnnotationTypeEnum.Perimeter:
                case AnnotationTypeEnum.Polylength:
                case AnnotationTypeEnum.Radius:
                    return "Measurement.AdvancedTools";
                case AnnotationTypeEnum.Polygon:
                    return "Markup.Polygon";
                case AnnotationTypeEnum.Polyline:
                    return "Markup.Polyline";
                case AnnotationTypeEnum.Rectangle:
                    return "Markup.Rectangle";
                case AnnotationTypeEnum.Note:
                    return "Markup.Note";
                default:
                    return null;
            }
        }
    }
}
