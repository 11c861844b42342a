/*
 * Decides whether an annotation may be used under the current entitlement. The check looks at the
 * product package name, then maps the annotation's type and sub-type to a feature key, then tests
 * its fill, line and text colours against the allowed palettes in ColorSources. Copy and toolchest
 * permissions combine that result with collaboration features. The entitlement service is fetched
 * anew from the utilities factory on every use.
 */
using Mirilix.Admin;
using Mirilix.Core;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.XFA;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Studio;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Annotation = DradeZa.Annotations.Annotation;

namespace Mirilix.Windows.Entitlement
{
    public static class EntitlementExtensions
    {
        /// <summary>
        /// An expression-bodied property, so each reference calls the factory again rather than
        /// reusing a stored service.
        /// </summary>
        private static IEntitlementService _entitlementService => UtilitiesFactory.Worker.GetEntitlementService();

        /// <summary>
        /// Checks run in order package, markup type, then colour, and the first failure returns
        /// false without running the later checks.
        /// </summary>
        public static bool IsEntitled(this Annotation annotation)
        {
            // A case-sensitive comparison; only a package named exactly "None" denies every
            // annotation.
            if (_entitlementService.ProductPackageName.Equals("None"))
            {
                return false;
            }

            if (!IsMarkupTypeEntitled(annotation))
            {
                return false;
            }

            if (!IsColorEntitled(annotation))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports the first failing check, using the same type-then-colour order as IsEntitled; it
        /// does not consult the package name.
        /// </summary>
        public static EntitlementFailureReason GetEntitlementFailureReason(this Annotation annotation)
        {
            if (!IsMarkupTypeEntitled(annotation))
            {
                return (EntitlementFailureReason.MarkupType);
            }

            if (!IsColorEntitled(annotation))
            {
                return (EntitlementFailureReason.Colors);
            }

            return EntitlementFailureReason.ItsFine;
        }

        /// <summary>
        /// Cases are tested top to bottom and the first match wins. For example, a perimeter
        /// measure with the PolylineSketchToScale intent returns at the sketch-to-scale case and
        /// never reaches the general perimeter case below it.
        /// </summary>
        private static bool IsMarkupTypeEntitled(Annotation annotation)
        {
            switch (annotation)
            {
                case AnnotationArc _:
                    return _entitlementService.IsFeatureEnabled("Markup.Arc");
                case AnnotationBBImage _:
                    return _entitlementService.IsFeatureEnabled("Markup.Image");
                // Only legend stamps are gated; every other stamp is allowed.
                case AnnotationBRXStamp stamp:
                    if (stamp.IsMarkupLegend)
                    {
                        return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateLegends");
                    }

                    var _ = stamp.Snapshot;
                    return true;
                case AnnotationMeasureDiameter _:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                case AnnotationCircle _:
                    return _entitlementService.IsFeatureEnabled("Markup.Ellipse");
                case AnnotationFileAttachment _:
                    return _entitlementService.IsFeatureEnabled("ContentManagement.FileAttachments");
                // Only typewriter free text needs a feature; other free text breaks out and is
                // allowed by the final return.
                case AnnotationFreeText ft:
                    if (ft.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter)
                    {
                        return _entitlementService.IsFeatureEnabled("Markup.Typewriter");
                    }
                    break;
                case AnnotationHighlight _:
                    return true;
                case AnnotationInk _:
                    return true;
                case AnnotationLine line:
                    if (line.IsMeasure)
                    {
                        return _entitlementService.IsFeatureEnabled("Measurement.Length");
                    }
                    break;
                case AnnotationMeasureAngle _:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                // An area measure whose intent matches none of these guards is not caught here; it
                // is tested against the later cases and ends at default, which allows it, if none
                // match.
                case AnnotationMeasureArea ma when ma.MeasureIntent == PolygonMeasureIntentEnum.MeasureArea:
                    return _entitlementService.IsFeatureEnabled("Measurement.Area");
                case AnnotationMeasureArea ma when ma.MeasureIntent == PolygonMeasureIntentEnum.ImageMeasureArea:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                case AnnotationMeasureArea ma when ma.MeasureIntent == PolygonMeasureIntentEnum.SketchToScalePolygon ||
                                                   ma.MeasureIntent == PolygonMeasureIntentEnum.SketchToScaleRectangle ||
                                                   ma.MeasureIntent == PolygonMeasureIntentEnum.SketchToScaleEllipse:
                    return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateSketchToScale");
                case AnnotationMeasureCount _:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                case AnnotationMeasurePerimeter mpl when mpl.MeasureIntent == PolylineMeasureIntentEnum.PolylineSketchToScale:
                    return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateSketchToScale");
                case AnnotationMeasurePolylength _:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                case AnnotationMeasurePerimeter _:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                case AnnotationMeasureRadius _:
                    return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                // Only plain polygons, whose type is None, are gated; other polygon types break
                // out and are allowed.
                case AnnotationPolygon plg:
                    if (plg.PolygonType == DradeZa.Annotations.AnnotationPolygon.PolygonTypeEnum.None)
                    {
                        return _entitlementService.IsFeatureEnabled("Markup.Polygon");
                    }
                    break;
                case AnnotationPolyline _:
                    return _entitlementService.IsFeatureEnabled("Markup.Polyline");
                case AnnotationSquare _:
                    return _entitlementService.IsFeatureEnabled("Markup.Rectangle");
                case AnnotationText _:
                    return _entitlementService.IsFeatureEnabled("Markup.Note");
                // Annotation types not listed are always allowed.
                default:
                    return true;
            }

            // Reached only through a break, where the sub-type did not require any feature.
            return true;
        }

        /// <summary>
        /// A null palette places no limit on that colour group, and a fully transparent colour (A
        /// == 0) always passes. Fill colours are checked only when the annotation supports
        /// ColorFill. Example: with a fill palette holding only red, an opaque red interior passes,
        /// a transparent hatch colour is skipped, and an opaque blue interior fails.
        /// </summary>
        private static bool IsColorEntitled(Annotation annotation)
        {
            if (ColorSources.BBFill != null && annotation.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
            {
                foreach (var bbColor in GetFillColorsForAnnotation(annotation))
                {
                    if (bbColor.A != 0 &&
                        !ColorSources.BBFill.Contains(bbColor))
                    {
                        return false;
                    }
                }
            }
            
            if (ColorSources.BBLine != null)
            {
                foreach (var bbColor in GetLineColorsForAnnotation(annotation))
                {
                    if (bbColor.A != 0 &&
                        !ColorSources.BBLine.Contains(bbColor))
                    {
                        return false;
                    }
                }
            }

            if (ColorSources.BBText != null)
            {
                foreach (var bbColor in GetTextColorsForAnnotation(annotation))
                {
                    if (bbColor.A != 0 &&
                        !ColorSources.BBText.Contains(bbColor))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Yields the interior colour and, for shape annotations, the hatch colour as well.
        /// </summary>
        private static IEnumerable<BBColor> GetFillColorsForAnnotation(Annotation annotation)
        {
            yield return annotation.InteriorColor;
            if (annotation is AnnotationShapeBase shape)
            {
                yield return shape.HatchColor;
            }
        }
        
        /// <summary>
        /// Yields the main colour, plus the border and line-end colours for free text.
        /// </summary>
        private static IEnumerable<BBColor> GetLineColorsForAnnotation(Annotation annotation)
        {
            yield return annotation.Color;
            if (annotation is AnnotationFreeText ft)
            {
                yield return ft.LineColor;
                yield return ft.LineEndColor;
            }
        }

        /// <summary>
        /// Only free text has a text colour; other annotations yield nothing, so they pass the text
        /// check.
        /// </summary>
        private static IEnumerable<BBColor> GetTextColorsForAnnotation(Annotation annotation)
        {
            if (annotation is AnnotationFreeText ft)
            {
                yield return ft.TextColor;
            }
        }

        /// <summary>
        /// Both conditions must hold. For example, an entitled markup created by someone else can
        /// be copied only when ShareMarkups is enabled.
        /// </summary>
        public static bool IsEntitledToCopy(this Annotation annotation) =>
            (_entitlementService.IsFeatureEnabled("Markup.CopyAnyType") || annotation.IsEntitled()) &&
            (_entitlementService.IsFeatureEnabled("Collaboration.ShareMarkups") || annotation.IsCreatedByMe);

        /// <summary>
        /// Unlike copying, this requires the annotation itself to be entitled and always requires
        /// ShareMarkups, whoever created it.
        /// </summary>
        public static bool IsEntitledToAddToToolchest(this Annotation annotation) =>
            annotation.IsEntitled() && _entitlementService.IsFeatureEnabled("Collaboration.ShareMarkups");

        /// <summary>
        /// Values are ordered to match the order of the checks in GetEntitlementFailureReason.
        /// </summary>
        public enum EntitlementFailureReason
        {
            ItsFine,
            MarkupType,
            Colors,
        }
    }
}
