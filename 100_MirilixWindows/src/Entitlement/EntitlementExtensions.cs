/*
 * Decides whether an annotation may be used under the current entitlements by asking the
 * entitlement service about named features. IsEntitled rejects everything when the product package
 * name is "None". It then requires the annotation's type to be allowed, and every non-transparent
 * colour it uses to lie in the configured palettes. GetEntitlementFailureReason runs the same two
 * checks and reports which one failed first. The copy and tool-chest checks build on IsEntitled
 * and add sharing rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;

namespace Mirilix.Windows.Entitlement
{
	public static class EntitlementExtensions
	{
		/// <summary>
		/// The property is expression-bodied, so every use asks UtilitiesFactory.Worker for the
		/// service again instead of holding one instance.
		/// </summary>
		private static IEntitlementService _entitlementService => UtilitiesFactory.Worker.GetEntitlementService();

		public static bool IsEntitled(this Annotation annotation)
		{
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
		/// Unlike IsEntitled, this ignores the package name and reports only the first failing
		/// check, testing type before colour.
		/// </summary>
		public static EntitlementFailureReason GetEntitlementFailureReason(Annotation annotation)
		{
			if (!IsMarkupTypeEntitled(annotation))
			{
				return EntitlementFailureReason.MarkupType;
			}
			if (!IsColorEntitled(annotation))
			{
				return EntitlementFailureReason.Colors;
			}
			return EntitlementFailureReason.ItsFine;
		}

		/// <summary>
		/// Cases are matched top to bottom, so the guarded AnnotationFreeText, AnnotationLine and
		/// AnnotationMeasurePerimeter cases must stay above their unguarded forms.
		/// AnnotationMeasureArea, which is also passed on as an AnnotationPolygon, must stay above
		/// AnnotationPolygon. Types that are not listed are allowed.
		/// </summary>
		private static bool IsMarkupTypeEntitled(Annotation annotation)
		{
			switch (annotation)
			{
			case AnnotationArc _:
				return _entitlementService.IsFeatureEnabled("Markup.Arc");
			case AnnotationBBImage _:
				return _entitlementService.IsFeatureEnabled("Markup.Image");
			case AnnotationBRXStamp annotationBRXStamp:
				// Only stamps marked as a legend need the legend feature; all other stamps pass.
				if (annotationBRXStamp.IsMarkupLegend)
				{
					return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateLegends");
				}
				return true;
			case AnnotationMeasureDiameter _:
				return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
			case AnnotationCircle _:
				return _entitlementService.IsFeatureEnabled("Markup.Ellipse");
			case AnnotationFileAttachment _:
				return _entitlementService.IsFeatureEnabled("ContentManagement.FileAttachments");
			case AnnotationFreeText annotationFreeText when annotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter:
				return _entitlementService.IsFeatureEnabled("Markup.Typewriter");
			case AnnotationFreeText _:
			case AnnotationHighlight _:
			case AnnotationInk _:
				return true;
			case AnnotationLine annotationLine when annotationLine.IsMeasure:
				return _entitlementService.IsFeatureEnabled("Measurement.Length");
			case AnnotationLine _:
				return true;
			case AnnotationMeasureAngle _:
				return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
			case AnnotationMeasureArea annotationMeasureArea:
				// Each listed measure intent maps to its own feature, and any other intent falls
				// back to the plain polygon rule.
				switch (annotationMeasureArea.MeasureIntent)
				{
				case PolygonMeasureIntentEnum.Measure:
					return _entitlementService.IsFeatureEnabled("Measurement.Area");
				case PolygonMeasureIntentEnum.MeasureAdvanced:
					return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
				case PolygonMeasureIntentEnum.MeasureVolume:
					return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateSketchToScale");
				case PolygonMeasureIntentEnum.DVTakeoffCalc:
					return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateSketchToScale");
				case PolygonMeasureIntentEnum.MeasureSpace:
					return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateSketchToScale");
				default:
					return IsPolygonTypeEntitled(annotationMeasureArea);
				}
			case AnnotationMeasureCount _:
				return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
			case AnnotationMeasurePerimeter annotationMeasurePerimeter when annotationMeasurePerimeter.MeasureIntent == PolylineMeasureIntentEnum.DVTakeoffCalc:
				return _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateSketchToScale");
			case AnnotationMeasurePolylength _:
			case AnnotationMeasurePerimeter _:
			case AnnotationMeasureRadius _:
				return _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
			case AnnotationPolygon annotationPolygon:
				return IsPolygonTypeEntitled(annotationPolygon);
			case AnnotationPolyline _:
				return _entitlementService.IsFeatureEnabled("Markup.Polyline");
			case AnnotationSquare _:
				return _entitlementService.IsFeatureEnabled("Markup.Rectangle");
			case AnnotationText _:
				return _entitlementService.IsFeatureEnabled("Markup.Note");
			default:
				return true;
			}
		}

		/// <summary>
		/// Only the Polygon type needs the polygon feature; every other polygon type passes.
		/// </summary>
		private static bool IsPolygonTypeEntitled(AnnotationPolygon annotationPolygon)
		{
			if (annotationPolygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.Polygon)
			{
				return _entitlementService.IsFeatureEnabled("Markup.Polygon");
			}
			return true;
		}

		/// <summary>
		/// A null palette leaves that colour group unrestricted, and colours with alpha 0 are
		/// skipped, so a transparent fill passes even if BBFill lacks it. For example, a free-text
		/// annotation with an opaque LineEndColor missing from BBLine fails even when its main
		/// Color is listed. Fill colours are checked only when the annotation supports an interior
		/// colour.
		/// </summary>
		private static bool IsColorEntitled(Annotation annotation)
		{
			if (ColorSources.BBFill != null && annotation.SupportedProperties.HasFlag(AnnotationPropertyEnu.InteriorColor))
			{
				foreach (var fillColor in GetFillColorsForAnnotation(annotation))
				{
					if (fillColor.A != 0 && !ColorSources.BBFill.Contains(fillColor))
					{
						return false;
					}
				}
			}
			if (ColorSources.BBLine != null)
			{
				foreach (var lineColor in GetLineColorsForAnnotation(annotation))
				{
					if (lineColor.A != 0 && !ColorSources.BBLine.Contains(lineColor))
					{
						return false;
					}
				}
			}
			if (ColorSources.BBText != null)
			{
				foreach (var textColor in GetTextColorsForAnnotation(annotation))
				{
					if (textColor.A != 0 && !ColorSources.BBText!.Contains(textColor))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// These are lazy iterators, so the loops above stop reading colours at the first one that
		/// fails.
		/// </summary>
		private static IEnumerable<Core.Graphics.BBColor> GetFillColorsForAnnotation(Annotation annotation)
		{
			yield return annotation.InteriorColor;
			if (annotation is AnnotationShapeBase annotationShapeBase)
			{
				yield return annotationShapeBase.HatchColor;
			}
		}

		private static IEnumerable<Core.Graphics.BBColor> GetLineColorsForAnnotation(Annotation annotation)
		{
			yield return annotation.Color;
			if (annotation is AnnotationFreeText annotationFreeText)
			{
				yield return annotationFreeText.LineColor;
				yield return annotationFreeText.LineEndColor;
			}
		}

		private static IEnumerable<Core.Graphics.BBColor> GetTextColorsForAnnotation(Annotation annotation)
		{
			if (annotation is AnnotationFreeText annotationFreeText)
			{
				yield return annotationFreeText.TextColor;
			}
		}

		/// <summary>
		/// Copying needs either the copy-any-type feature or a fully entitled annotation.
		/// Annotations not created by the current user also need the sharing feature.
		/// </summary>
		public static bool IsEntitledToCopy(this Annotation annotation)
		{
			if (!_entitlementService.IsFeatureEnabled("Markup.CopyAnyType") && !annotation.IsEntitled())
			{
				return false;
			}
			if (!_entitlementService.IsFeatureEnabled("Collaboration.ShareMarkups") && !annotation.IsCreatedByMe)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both conditions must hold: the annotation must pass IsEntitled and sharing must be
		/// enabled, whoever created it.
		/// </summary>
		public static bool IsEntitledToAddToToolchest(this Annotation annotation)
		{
			if (!annotation.IsEntitled())
			{
				return false;
			}
			if (!_entitlementService.IsFeatureEnabled("Collaboration.ShareMarkups"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The values follow the order in which GetEntitlementFailureReason checks; ItsFine means
		/// both checks passed.
		/// </summary>
		public enum EntitlementFailureReason
		{
			ItsFine = 0,
			MarkupType = 1,
			Colors = 2
		}
	}
}
