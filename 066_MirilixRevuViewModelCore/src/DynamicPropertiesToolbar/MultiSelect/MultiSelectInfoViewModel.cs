/*
 * Builds the toolbar summary shown when several annotations are selected: a per-type count list,
 * plus shared Subject, Layer and Label values that are null when the selection disagrees. The
 * constructor collects the labelable items, including group parents, computes the type counts once
 * and then fills the shared values through UpdateDisplayedData. Each setter writes the new value
 * to every editable item inside one batch on the document, ending the batch on success or
 * cancelling it and re-reading the models on failure. GetTypeCounts folds count-measure children
 * into their parent and maps each annotation type to a translated name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Attributes;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// View model for a multi-selection; besides the base multi-select behaviour it exposes a layer
    /// through ILayerable, and its setters push edits out to the selected annotations.
    /// </summary>
    [IconKey("MultiSelectInfo")]
    public class MultiSelectInfoViewModel : BaseMultiSelectViewModel, ILayerable
    {
        /// <summary>
        /// The selected annotations as passed in; the Layer and Subject setters, the type counts
        /// and the displayed values all enumerate this same sequence.
        /// </summary>
        private readonly IEnumerable<IAnnotationModel> _models;
        private string _subject;
        private string _label;
        private ILayerModel _layer;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;        
        /// <summary>
        /// LINQ sequence that is not materialized, so it is rebuilt from _models each time it is
        /// enumerated; it must be assigned before UpdateDisplayedData runs, because that method
        /// reads it.
        /// </summary>
        private IEnumerable<ILabelable> _labelables;

        public MultiSelectInfoViewModel(IEnumerable<IAnnotationModel> models, IEditable editableHelper,
            IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, models, batchManager, document)
        {
            _models = models;
            _batchManager = batchManager; _document = document;
            //if multiple selected items are part of the same group, lead back to group parent
            var alreadyGroupParent = _models.OfType<IAnnotationGroupModel>()
                                        .Where(x => x.GroupParentMarkupRoot is ILabelable)
                                        .Select(y => y.GroupParentMarkupRoot as ILabelable);
            //annotations + any group parent
            _labelables = alreadyGroupParent.Union(_models.OfType<ILabelable>());
            // Computed only here, so later changes to the selection's types are not reflected in
            // TypeCounts.
            TypeCounts = GetTypeCounts();
            UpdateDisplayedData();
        }

        public IEnumerable<MultiSelectTypeCountItem> TypeCounts { get; }

        /// <summary>
        /// True when at least one selected item or group parent can carry a label, even if the
        /// labels differ.
        /// </summary>
        public bool HasLabels => _labelables.Any();

        /// <summary>
        /// Sum over the folded counts, so it can be lower than the number of selected models: for
        /// example, three count points sharing one parent add 1, and cloud-plus-polygon models add
        /// nothing.
        /// </summary>
        public int TotalAnnotations => TypeCounts.Select(x => x.Count).Sum();

        /// <summary>
        /// null means multiple.
        /// </summary>
        [LayerSelector]
        public ILayerModel Layer
        {
            get => _layer;
            set
            {
                // Assigning the value already held does nothing, so no empty batch is opened.
                if (!Equals(_layer, value))
                {
                    // Begin opens one batch on the document, so every per-annotation layer change
                    // in the loop ends in that one batch, which End commits or Cancel discards.
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _layer = value;

                        SuspendNotification();
                        foreach (var annotation in _models)
                        {
                            // Locked annotations are skipped silently, so after a partial write
                            // the selection may still have mixed layers.
                            if (annotation.IsEditable)
                            {
                                annotation.Layer = value;
                            }
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        // After cancelling, the shared values are re-read from the models, because
                        // the field was already set to the new value before the write failed.
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    
                    ResumeNotification();
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// null means multiple
        /// </summary>
        public string Subject
        {
            get => _subject;
            set
            {
                // Null is ignored because it is how the getter reports mixed subjects, so it
                // cannot be written back as a real subject.
                if (!Equals(value, _subject) && value != null)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);                    
                    SuspendNotification();
                    try
                    {
                        _subject = value;

                        //models that aren't markups don't have subject
                        SuspendNotification();
                        foreach (var annotation in _models)
                        {
                            // Only markup models carry a subject, and only editable ones are
                            // written.
                            if (annotation is IAnnotationMarkupModel markup && markup.IsEditable)
                            {
                                (annotation as IAnnotationMarkupModel).Subject = value;
                            }
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    
                    ResumeNotification();
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// null means multiple.
        /// </summary>
        [TranslateTooltip(CoreLoc.TokenNames.StrTooltipLavel)]
        [PropertyOrder(1)]
        [TextBoxProperty(CoreLoc.TokenNames.StrLabel)]
        public string Label
        {
            get => _label;
            set
            {
                // As with Subject, null is the mixed-values marker and is not written.
                if (!Equals(value, _label) && value != null)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _label = value;
                        SuspendNotification();
                        // Iterates the labelables, not _models, so group parents receive the label
                        // and selected items that are not labelable are left untouched.
                        foreach (var annotation in _labelables)
                        {
                            if ((annotation is IAnnotationMarkupModel markup && markup.IsEditable) 
                                //static def content is always editable
                                || !(annotation is IAnnotationMarkupModel))
                            {
                                annotation.Label = value;
                            }
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    
                    ResumeNotification();
                    RaisePropertyChanged();
                }
            }
        }

        protected override void UpdateDisplayedData()
        {
            // Each shared value follows the same rule: exactly one distinct value gives that
            // value, anything else gives null. For example, subjects "A" and "A" give "A", while
            // "A" and "B" give null.
            var markups = _models.OfType<IAnnotationMarkupModel>();

            // An empty selection yields zero distinct values and so null; First is only reached
            // when the count is 1, so it never throws here.
            if (markups.Select(x => x.Subject).Distinct().Count() == 1)
            {
                _subject = markups.First().Subject;
            }
            else
            {
                _subject = null;
            }

            // Layers are compared with the default equality of ILayerModel, so two selected
            // annotations on the same layer give that layer.
            if (_models.Select(x => x.Layer).Distinct().Count() == 1)
            {
                _layer = _models.First().Layer;
            }
            else
            {
                _layer = null;
            }

            if (_labelables.Select(x => x.Label).Distinct().Count() == 1)
            {
                _label = _labelables.First().Label;
            }
            else
            {
                _label = null;
            }

            // Raised once after all three fields are refreshed, because the fields are assigned
            // directly and bypass the setters.
            RaisePropertyChanged();
        }
        private IEnumerable<MultiSelectTypeCountItem> GetTypeCounts()
        {
            var counts = new Dictionary<string, int>();
            // Set of count-measure groups already counted, keyed by the parent or, for a model
            // with no parent, by the model itself.
            var counted_size = new Dictionary<IAnnotationMeasureCountModel, bool>();

            foreach (var annotation in _models)
            {
                if (annotation is IAnnotationMeasureCountModel measureCount)
                {
                    // For example, count points c1, c2 and c3 under parent P: c1 registers P and
                    // is counted, while c2 and c3 find P and are skipped, so that group adds 1.
                    if (counted_size.ContainsKey(measureCount.Parent ?? measureCount))
                    {
                        continue;
                    }
                    else
                    {
                        counted_size.Add(measureCount.Parent ?? measureCount, true);
                    }
                }
                // This check runs after the count-measure check, so a model that matched both
                // would still be registered as a count group before being skipped.
                if (annotation is IAnnotationCloudPlusPolygonModel)
                {
                    continue; //have already counted it
                }
                // Counts are keyed by translated name, so different annotation types that map to
                // the same string are merged into one entry.
                var type = GetTypeName(annotation);
                if (!counts.ContainsKey(type))
                {
                    counts.Add(type, 0);
                }

                counts[type]++;
            }

            var list = new List<MultiSelectTypeCountItem>();

            foreach (var type in counts.Keys)
            {
                list.Add(new MultiSelectTypeCountItem(type, counts[type]));
            }

            return list.OrderBy(x => x.TypeName);
        }
        private string GetTypeName(IAnnotationModel annotation)
        {
            // Maps each annotation type to its localized display name; any type without a case
            // falls through to the unknown label.
            switch (annotation.AnnotationType)
            {
                case AnnotationTypeEnum.Angle:
                    return CoreLoc.Translated.StrAngle;

                case AnnotationTypeEnum.Arc:
                    return CoreLoc.Translated.StrArc;

                case AnnotationTypeEnum.Area:
                    return CoreLoc.Translated.StrArea;

                case AnnotationTypeEnum.Arrow:
                    return CoreLoc.Translated.StrArrow;

                case AnnotationTypeEnum.Attachment:
                    return CoreLoc.Translated.StrAttachment;

                case AnnotationTypeEnum.Callout:
                    return CoreLoc.Translated.StrFeatureCallout;

                case AnnotationTypeEnum.Circle:
                    return CoreLoc.Translated.StrCircle;

                case AnnotationTypeEnum.Cloud:
                    return CoreLoc.Translated.StrCloud;

                case AnnotationTypeEnum.CloudPlusCallout:
                    return CoreLoc.Translated.StrFeatureCloud9;

                case AnnotationTypeEnum.Count:
                    return CoreLoc.Translated.StrCount;

                case AnnotationTypeEnum.Diameter:
                    return CoreLoc.Translated.StrDiameter;

                case AnnotationTypeEnum.Dimension:
                    return CoreLoc.Translated.StrDimension;

                case AnnotationTypeEnum.Hyperlink:
                    return CoreLoc.Translated.StrFeatureHyperlink;

                case AnnotationTypeEnum.Image:
                    return CoreLoc.Translated.StrImage;

                case AnnotationTypeEnum.Ink:
                    // Ink is the only type whose name depends on a model property: highlighter ink
                    // and pen ink are counted as separate entries.
                    if ((annotation as IAnnotationInkModel).Highlight)
                    {
                        return CoreLoc.Translated.StrHighlight;
                    }
                    return CoreLoc.Translated.StrPen;

                case AnnotationTypeEnum.Legend:
                    return CoreLoc.Translated.StrFeatureMarkupLegend;

                case AnnotationTypeEnum.Length:
                    return CoreLoc.Translated.StrLength;

                case AnnotationTypeEnum.Line:
                    return CoreLoc.Translated.StrLine;

                case AnnotationTypeEnum.Note:
                    return CoreLoc.Translated.StrNote;

                case AnnotationTypeEnum.Perimeter:
                    return CoreLoc.Translated.StrFeatureMeasurePerimeter;

                case AnnotationTypeEnum.Polygon:
                    return CoreLoc.Translated.StrPolygon;

                case AnnotationTypeEnum.Polylength:
                    return CoreLoc.Translated.StrFeatureMeasurePolylength;

                case AnnotationTypeEnum.Polyline:
                    return CoreLoc.Translated.StrPolyline;

                case AnnotationTypeEnum.Radius:
                    return CoreLoc.Translated.StrRadius;

                case AnnotationTypeEnum.Rectangle:
                    return CoreLoc.Translated.StrRectangle;

                case AnnotationTypeEnum.SketchToScaleEllipse:
                    return CoreLoc.Translated.StrFeatureEllipseSketchToScale;

                case AnnotationTypeEnum.SketchToScalePolygon:
                    return CoreLoc.Translated.StrFeaturePolygonSketchToScale;

                case AnnotationTypeEnum.SketchToScalePolyline:
                    return CoreLoc.Translated.StrFeaturePolylineSketchToScale;

                case AnnotationTypeEnum.SketchToScaleRectangle:
                    return CoreLoc.Translated.StrFeatureRectangleSketchToScale;

                case AnnotationTypeEnum.Snapshot:
                    return CoreLoc.Translated.StrSnapshot;

                case AnnotationTypeEnum.Stamp:
                    return CoreLoc.Translated.StrFlattenStamp;

                case AnnotationTypeEnum.TextBox:
                    return CoreLoc.Translated.StrTextBox2;

                case AnnotationTypeEnum.TextHighlight:
                    return CoreLoc.Translated.StrTextHighlight;

                case AnnotationTypeEnum.Typewriter:
                    return CoreLoc.Translated.StrTypewriter;

                case AnnotationTypeEnum.Volume:
                    return CoreLoc.Translated.StrVolume;
            }
            return CoreLoc.Translated.StrUnknown;
        }
    }

    /// <summary>
    /// Read-only pair of translated type name and number of items, produced by GetTypeCounts for
    /// display.
    /// </summary>
    public struct MultiSelectTypeCountItem
    {
        public MultiSelectTypeCountItem(string typeName, int count)
        {
            TypeName = typeName;
            Count = count;
        }

        public string TypeName { get; }
        public int Count { get; }
    }
}
