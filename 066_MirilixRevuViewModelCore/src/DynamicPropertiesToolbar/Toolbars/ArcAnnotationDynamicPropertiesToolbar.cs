/*
 * Builds the fixed set of editing components shown for an arc annotation: a subject and layer
 * flyout, line style, fill style, hatch pattern and highlight. Each is bound to the arc model
 * through property name strings and is given "IsEditable". The line, fill and hatch components
 * record edits through the transaction manager passed in directly.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
	public class ArcAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
	{
		public ArcAnnotationDynamicPropertiesToolbar(
			IAnnotationArcModel arc,
			IDocumentModel activeDocument,
			ITransactionManager transactionManager,
			bool canAddToToolChest,
			bool canSelectLayer)
		{
			// Unlike the angle toolbar, this uses the flyout without a label, ends it with an
			// extra true flag and has no caption or font components. The third-from-last flag is
			// false only for studio session documents.
			Components = new BaseDynamicPropertiesToolbarComponent[]
			{
				new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(arc, "IsEditable",
					CoreLoc.Translated.StrArc,
					new LayersDataSource(activeDocument),
					new CreateNewLayerDialogViewModel(activeDocument, arc),
					SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Arc,
					nameof(IAnnotationArcModel.Subject),
					nameof(IAnnotationArcModel.Layer),
					"Items",
                    canAddToToolChest,
					canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel),
                    true),
				new CompositeLineStyleDynamicPropertiesToolbarComponent(
					arc,
					"IsEditable",
					"LineColor",
					"LineStyle",
					"LineStyleOptions",
					"LineOpacity",
					"LineWeight",
					transactionManager),
				new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    arc,
                    "IsEditable",
                    "FillColor",
                    "FillOpacity",
                    transactionManager),
			    new HatchPatternDynamicPropertiesToolbarComponent(
			        arc,
			        "HatchPattern",
			        "IsEditable",
			        "HatchColor",
			        "HatchScale",
			        transactionManager),
				new HighlightDynamicPropertiesToolbarComponent(arc, "Highlight", "IsEditable")
			};
		}

		/// <summary>
		/// Set once in the constructor and never replaced.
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
