/*
 * Builds the fixed set of editing components shown for an angle measurement annotation: a subject,
 * label and layer flyout, line style, line endings, highlight, a caption flyout, and two font
 * style groups. Each component is bound to the angle model through property name strings and is
 * given "IsEditable". The line, line ending and composite font components record edits through
 * batchSource's transaction manager.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;
using static Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components.SubjectLayerFlyoutDynamicPropertiesToolbarComponent;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
	public class AngleMeasurementAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
	{
		public AngleMeasurementAnnotationDynamicPropertiesToolbar(
			IAnnotationMeasureAngleModel angle,
			IDocumentModel activeDocument,
			IBatchDataManager batchManager,
			IDocumentModel batchSource,
			bool canAddToToolChest,
			bool canSelectLayer)
		{
			// Array order is the order in which Components are enumerated. The flyout's last flag
			// is false only when the active document is a studio session document. The caption
			// data source casts angle to ICaptionable, and this throws InvalidCastException if the
			// model does not implement it. Both font components also get the "ShowCaption"
			// property name.
			Components = new BaseDynamicPropertiesToolbarComponent[]
			{
				new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(angle, "IsEditable",
					CoreLoc.Translated.StrAngle,
					new LayersDataSource(activeDocument),
					new CreateNewLayerDialogViewModel(activeDocument, angle),
					FlyoutImageType.Angle,
					nameof(IAnnotationMarkupModel.Subject),
					nameof(ILayerable.Layer),
					"Items",
					"Label",
                    canAddToToolChest,
					canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel)),
				new CompositeLineStyleDynamicPropertiesToolbarComponent(
					angle,
					"IsEditable",
					"LineColor",
					"LineStyle",
					"LineStyleOptions",
					"LineOpacity",
					"LineWeight", batchSource.TransactionManager),
				new LineEndingsDynamicPropertiesToolbarComponent(
					angle,
					"IsEditable",
					"LineStartStyle",
					"LineStartScale",
					"LineEndStyle",
					"LineEndScale",
					"FillColor", true, batchSource.TransactionManager),
				new HighlightDynamicPropertiesToolbarComponent(angle, "Highlight", "IsEditable"),
				new CaptionFlyoutDynamicPropertiesToolbarComponent(
					angle,
					"IsEditable",
					CoreLoc.Translated.StrShowCaption,
					"ShowCaption",
					new CaptionOptionsDataSource((ICaptionable)angle, batchManager, batchSource),
					"CaptionOptions"),
				new CompositeFontStyleDynamicPropertiesToolbarComponent(
					angle,
					"IsEditable",
					"TextStyle.FontItem",
					"TextStyle.Size",
					"TextStyle.Color", angle, batchSource.TransactionManager, false, true, new[] { "ShowCaption" }),
				new SimpleFontStyleDynamicPropertiesToolbarComponent(
					angle,
					"IsEditable",
					"TextStyle.IsBold",
					"TextStyle.IsItalic",
					"TextStyle.IsUnderline",
					"TextStyle.IsStrikeThrough",
					angle,
					"ShowCaption")
			};
		}

		/// <summary>
		/// Built once in the constructor and fixed for the toolbar's lifetime.
		/// </summary>
		public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components
		{
			get;
		}

		/// <summary>
		/// Not assigned in the constructor, so it reads as null.
		/// </summary>
		public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns
		{
			get;
		}
	}
}
