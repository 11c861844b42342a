using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// Base for every editable annotation model; it holds the engine annotation, routes property
	/// edits through one undo batch, and maps the annotation's optional content group to a layer.
	/// </summary>
	public abstract class PDFAnnotationModel : BasePDFModel, IAnnotationModel
	{
		// annotation instance -- values mapped to properties or methods to the annotation instance
		protected Annotation _annotation;

		public abstract AnnotationTypeEnum AnnotationType { get; }

		/// <summary>
		/// Keyed by the exact runtime type, so a subclass of a listed type is not matched by its
		/// base entry and falls through to the plain Annotation entry.
		/// </summary>
		private static readonly Dictionary<Type, Func<Annotation, PDFAnnotationModel>> AnnotationModelFactoryDict =
			new Dictionary<Type, Func<Annotation, PDFAnnotationModel>>
			{
				{typeof(Annotation3D), x => new PDFAnnotationUnknownModel(x)},
				{typeof(AnnotationArc), x => new PDFAnnotationArcModel(x as AnnotationArc)},
				{typeof(AnnotationBBImage), x => new PDFAnnotationBBImageModel(x as AnnotationBBImage)},
				{typeof(AnnotationCaret), x => new PDFAnnotationCaretModel(x as AnnotationCaret)},
				{typeof(AnnotationCircle), x => new PDFAnnotationCircleModel(x as AnnotationCircle)},
				{typeof(AnnotationFileAttachment), x => new PDFAnnotationFileAttachmentModel(x as AnnotationFileAttachment)},
				{
					typeof(AnnotationFreeText),
					x =>
					{
						// Free text splits by flag first, then by its free text type; a flag is
						// checked before type, so a flagged typewriter still becomes a flag model.
						var freetext = x as AnnotationFreeText;

						if (freetext.IsFlag) return new PDFAnnotationFlagModel(freetext);

						if (freetext.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter)
							return new PDFAnnotationTypeWriterModel(freetext);

						if (freetext.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
							return new PDFAnnotationCloudPlusCalloutModel(freetext);

						return new PDFAnnotationFreeTextModel(x as AnnotationFreeText);
					}
				},
				{typeof(AnnotationHighlight), x => new PDFAnnotationHighlightModel(x as AnnotationHighlight)},
				{typeof(AnnotationHyperlink), x => new PDFAnnotationHyperlinkModel(x as AnnotationHyperlink)},
				{typeof(AnnotationInk), x => new PDFAnnotationInkModel(x as AnnotationInk)},
				{
					typeof(AnnotationLine),
					x =>
					{
						var line = x as AnnotationLine;
						// A measured line becomes a length measurement whatever its line type.
						if (line.IsMeasure) return new PDFAnnotationMeasureLengthModel(line);

						switch (line.LineType)
						{
							case AnnotationLine.LineTypeEnum.LineArrow:
								return new PDFAnnotationArrowModel(line);

							case AnnotationLine.LineTypeEnum.LineDimension:
								return new PDFAnnotationDimensionModel(line);

							default:
								return new PDFAnnotationLineModel(line);
						}
					}
				},
				{typeof(AnnotationMeasureAngle), x => new PDFAnnotationMeasureAngleModel(x as AnnotationMeasureAngle)},
				{
					typeof(AnnotationMeasureArea), x =>
					{
						// Area measurements share one engine type; the measure intent picks the
						// sketch shape, and any other intent stays a plain area measurement.
						switch ((x as AnnotationMeasureArea).MeasureIntent)
						{
							case PolygonMeasureIntentEnum.MeasureVolume:
								return new PDFAnnotationMeasureVolumeModel(x as AnnotationMeasureArea);

							case PolygonMeasureIntentEnum.SketchToScaleEllipse:
								return new PDFAnnotationSketchEllipseModel(x as AnnotationMeasureArea);

							case PolygonMeasureIntentEnum.SketchToScalePolygon:
								return new PDFAnnotationSketchPolygonModel(x as AnnotationMeasureArea);

							case PolygonMeasureIntentEnum.SketchToScaleRectangle:
								return new PDFAnnotationSketchRectangleModel(x as AnnotationMeasureArea);

							default:
								return new PDFAnnotationMeasureAreaModel(x as AnnotationMeasureArea);
						}
					}
				},
				{typeof(AnnotationMeasureCount), x => new PDFAnnotationMeasureCountModel(x as AnnotationMeasureCount)},
				{typeof(AnnotationMeasureDiameter), x => new PDFAnnotationMeasureDiameterModel(x as AnnotationMeasureDiameter)},
				{
					typeof(AnnotationMeasurePerimeter), x =>
					{
						// Only a freehand polyline intent becomes a sketch; every other intent is
						// a perimeter measurement.
						if ((x as AnnotationMeasurePerimeter).MeasureIntent == PolylineMeasureIntentEnum.PolylineSketchToScale)
							return new PDFAnnotationSketchPolylineModel(x as AnnotationMeasurePerimeter);

						return new PDFAnnotationMeasurePerimeterModel(x as AnnotationMeasurePerimeter);
					}
				},
				{typeof(AnnotationMeasurePolylength), x => new PDFAnnotationMeasurePolylengthModel(x as AnnotationMeasurePolylength)},
				{typeof(AnnotationMeasureRadius), x => new PDFAnnotationMeasureRadiusModel(x as AnnotationMeasureRadius)},
				{
					typeof(AnnotationPolygon),
					x =>
					{
						var polygon = x as AnnotationPolygon;

						// Two cloud styles map to different models; any other polygon type is a
						// plain polygon.
						if (polygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
							return new PDFAnnotationCloudModel(polygon);

						if (polygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
							return new PDFAnnotationCloudPlusPolygonModel(polygon);

						return new PDFAnnotationPolygonModel(polygon);
					}
				},

				{typeof(AnnotationPolyline), x => new PDFAnnotationPolylineModel(x as AnnotationPolyline)},
				{typeof(AnnotationPopup), x => new PDFAnnotationPopupModel(x as AnnotationPopup)},
				{typeof(AnnotationRedact), x => new PDFAnnotationRedactionModel(x as AnnotationRedact)},
				{typeof(AnnotationSquare), x => new PDFAnnotationSquareModel(x as AnnotationSquare)},
				{
					typeof(AnnotationBRXStamp), x =>
					{
						var stamp = x as AnnotationBRXStamp;

						// Legend is tested before snapshot, so a stamp marked as both becomes a
						// legend model.
						if (stamp.IsMarkupLegend) return new PDFAnnotationLegendModel(stamp);

						if (stamp.Snapshot) return new PDFAnnotationSnapshotModel(stamp);

						return new PDFAnnotationStampModel(stamp);
					}
				},

				{typeof(AnnotationStrikeOut), x => new PDFAnnotationStrikeOutModel(x as AnnotationStrikeOut)},
				{typeof(AnnotationText), x => new PDFAnnotationNoteModel(x as AnnotationText)},
				{typeof(AnnotationUnderline), x => new PDFAnnotationUnderlineModel(x as AnnotationUnderline)},
				{typeof(AnnotationWidget), x => new PDFAnnotationWidgetModel(x as AnnotationWidget)},
				{typeof(AnnotationMovie), x => new PDFAnnotationMovieModel(x as AnnotationMovie)},
				{typeof(AnnotationSound), x => new PDFAnnotationSoundModel(x as AnnotationSound)},
				{typeof(Annotation), x => new PDFAnnotationUnknownModel(x)},
			};

		/// <summary>
		/// Builds the model for an annotation and binds it to its page; pAnnotation must not be
		/// null, since its type is read first.
		/// </summary>
		public static PDFAnnotationModel Create(PDFPageModel pPage, Annotation pAnnotation)
		{
			// Unlisted types use the plain Annotation entry, which always exists, so a factory is
			// always found.
			var model = (AnnotationModelFactoryDict.TryGetValue(pAnnotation.GetType(), out var factory) ? factory : null) ?? AnnotationModelFactoryDict[typeof(Annotation)];
			var annotationModel = model?.Invoke(pAnnotation);
			// Page has to be set here because the edit batching and refresh paths read it through
			// Page.DocumentModel.
			annotationModel.Page = pPage;
			return annotationModel;
		}

		/// <summary>
		/// Returns true when the model still wraps this exact instance; otherwise the mismatch is
		/// reported with the annotation's page and list position.
		/// </summary>
		internal bool ModelSyncCheck(Annotation pAnnotation)
		{
			return ReferenceEquals(_annotation, pAnnotation)
				? true
				: PDFDocumentModel.ModelCheckErr(_annotation.Document.Documents, $"Page[{_annotation.Page.Index}].Annotation[{_annotation.Page.Annotations.IndexOf(_annotation)}]");
		}

		/// <summary>
		///   Constructor
		/// </summary>
		/// <param name="pAnnotation">the annotation instance associated with this model object</param>
		protected PDFAnnotationModel(Annotation pAnnotation)
		{
			_annotation = pAnnotation;
		}

		internal PDFPageModel Page { get; private set; }

		protected IBatchDataManager BatchDataManager => Page.DocumentModel.DocumentsCollection.DocumentModelServices.BatchDataManager;

		#region Model Synchronization/Editing

		/// <summary>
		/// Rebinds the model when the engine replaced the annotation instance; listeners are told
		/// only when the instance actually changed.
		/// </summary>
		internal virtual void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
		{
			if (!ReferenceEquals(_annotation, pAnnotation))
			{
				// rebind to new annotation instance
				_annotation = pAnnotation;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Opens an undo batch and puts the annotation in edit mode; every call has to be paired
		/// with EndEdit, which closes the batch.
		/// </summary>
		internal virtual void StartEdit([CallerMemberName] string pPropertyName = null)
		{
			// general properties
			BatchDataManager.Begin(Page.DocumentModel, CoreLoc.Translated.StrEditMarkups);

			// CJO-2116 - Mirilix's (Revu) undo scheme and the Annotation's undo scheme delegate to each other.
			// In addition, there can be calls to change some values on an annotation, which don't really touch
			// the annotation itself, but, rather, the document's state. The problem is that we want to handle
			// these changes separate from actual annotation changes (because a bulk of the annotation data is
			// not known to the Document) while providing some kind of explicit batching mechanism so that
			// related transactions can be 'rolled back' with one undo and 'rolled ahead' with one redo.
			// Unfortunately, this explicit batching scheme has no notification mechanism.  So, we turn
			// notification off and rely on the assumption that the other batching scheme delegates to this
			// one.  If your changes are not part of an annotation edit, do not go through this mechanism
			// (instead, you would call NotifyPropertyChanged();)
			if (SuspendPropertyChanged(null)) _annotation.Edit();
		}

		/// <summary>
		/// Only the call that resumes notification rebuilds the annotation, notifies listeners and
		/// refreshes the view, so nested edits refresh once at the outermost end.
		/// </summary>
		internal virtual void EndEdit([CallerMemberName] string pPropertyName = null)
		{
			// general properties
			if (ResumePropertyChangedCheck(null))
			{
				_annotation.Rebuild();
				ResumeAndNotifyPropertyChanged(null);

				// Let the Document's anno manager know that the document is dirty
				Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel,
					RefreshTypeEnum.DataAndAppearance);
			}

			// The batch is closed even when nested, matching the Begin in StartEdit.
			BatchDataManager.End(Page.DocumentModel);
		}

		public string Key => _annotation.Key;

		/// <summary>
		/// Editing needs the annotation to be neither read only nor locked and the document
		/// security to allow comments.
		/// </summary>
		public bool IsEditable => !_annotation.ReadOnly && !_annotation.Locked && _annotation.Document.DocSecurityFlags.CanComment;

		public bool IsCreatedByMe => (_annotation as AnnotationMarkup)?.RemoteMarkup?.CreatedByMe ?? true;

		public ILayerModel Layer
		{
			get
			{
				// An annotation with no group, or a group that is not an OCGroup, has no layer.
				var oc = _annotation.GetOptionalContentGroup() as OCGroup;
				if (oc == null) return null;
				return Page?.DocumentModel.Layers.FindLayer(oc?.Key);
			}
			set
			{
				// Assigning the layer on a grouped markup sets it on the group parent instead, so
				// the whole group keeps one layer.
				var markupModel = this as PDFAnnotationMarkupModel;
				//markups inside a group must proxy the layer call through its root element
				if (markupModel?.GroupParent != null)
				{
					markupModel.GroupParent.Layer = value;
					return;
				}

				SetAnnotationLayer(value);
			}
		}

		internal void SetAnnotationLayer(ILayerModel value)
		{
			// The layer is changed only when the key differs, or when a layer is being cleared;
			// setting the same layer does nothing and makes no undo step.
			var layer = Layer;
			//HACK for CJO-9044: Mirilix has a bug at the engine layer that won't properly update the layer properties dialog
			if ((value == null && layer != null) ||
			    (value != null && layer?.Key != value.Key))
			{
				var layerModel = value as PDFLayerModel;

				// This case would only pop up on layers ported to new devices where the Media Box has been adjusted so the layer is not visible
				// Check to ensure that the new layer to be used exists within the document the annotation exists in
				if (value == null || ReferenceEquals(_annotation.Document, layerModel.OCGroup.OCProperties.Document))
				{
					StartEdit(nameof(Layer));
					_annotation.SetOptionalContentGroup(layerModel?.OCGroup);
					EndEdit(nameof(Layer));
				}
			}
		}

		#endregion Model Synchronization/Editing

		public void OnSourcePropertyChanged(string propertyName)
		{
			NotifyPropertyChanged(propertyName);
		}

		internal virtual void UpdateCloudOptions()
		{

		}
	}
}
