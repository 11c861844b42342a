/*
 * Presents a selection of count markups as one IAnnotationMeasureCountModel for the dynamic
 * properties toolbar. The constructor picks a primary count (the only one, or else the first group
 * parent), and every getter reads from that primary. Each editable setter writes the new value to
 * every selected count inside one batch on the document, and cancels the batch if anything throws.
 * Change notifications from the primary are relayed under the same property name, and each setter
 * also raises its own notification after the batch. Text style edits go through a separate text
 * style model built from the same counts, batch manager and document, while the unit and size
 * setters and the scale recalculation method throw NotSupportedException.
 */
#region Using Directives

using System;
using System.Linq;
using System.Collections.Generic;

using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Types.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Graphics;


#endregion Using Directives

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Group of count markups being combined to show in one dynamic properties toolbar
    /// </summary>
    public class CountAnnotationDynamicPropertieToolbarViewModel : WeakPropertyChangedNotifier, IAnnotationMeasureCountModel
    {

        #region Private Fields

        /// <summary>
        /// All annotations being shown on this view
        /// </summary>
        private readonly IEnumerable<IAnnotationMeasureCountModel> _counts;

        /// <summary>
        /// The main annotation being represented by this one
        /// </summary>
        private readonly IAnnotationMeasureCountModel _primaryCount;

        /// <summary>
        /// Batch manager to do batched edits
        /// </summary>
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// The document for this
        /// </summary>
        private readonly IDocumentModel _document;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Constructor of multiple count selection propeties
        /// </summary>
        /// <param name="counts">The selected counts</param>
        /// <param name="batchManager">The batch manager</param>
        /// <param name="document">The document</param>
        public CountAnnotationDynamicPropertieToolbarViewModel(IEnumerable<IAnnotationMeasureCountModel> counts, IBatchDataManager batchManager, IDocumentModel document)
        {
            // The sequence is kept as given and is enumerated again here by Count() and First()
            // and later by every setter's foreach, so it has to yield the same items each time it
            // is walked.
            _counts = counts;
            _batchManager = batchManager;
            _document = document;
            // Count() walks the whole sequence; the case is chosen only by the number of items,
            // not by what they are.
            if (counts.Count() == 1)
            {
                // A single selected count becomes the primary whether or not it is a group parent.
                _primaryCount = counts.First();
            }
            else
            {
                // With zero or several counts, First with a predicate needs at least one group
                // parent; if there is none (including an empty sequence) it throws
                // InvalidOperationException and the toolbar model is not built. For example, a
                // parent and two children give the parent as primary.
                _primaryCount = counts.First(x => x.IsGroupParent);
            }

            // The text style model gets the same primary, counts, batch manager and document, so
            // its edits follow the same batched path instead of going through the properties
            // below.
            TextStyle = new CountAnnotationDynamicPropertieToolbarTextStyleModel(_primaryCount, _counts, _batchManager, _document);
            // After this subscription every PropertyChanged from the primary is re-raised by this
            // object with the same property name, so bindings to the group also see changes made
            // to the primary elsewhere; the handler is wrapped in a WeakEventListener rather than
            // attached directly.
            if (_primaryCount != null)
                _primaryCount.PropertyChanged += new WeakEventListener<System.ComponentModel.PropertyChangedEventArgs>(_primaryCount_PropertyChanged).HandleEvent;
        }

        /// <summary>
        /// The cast yields null when the primary does not implement IMeasurable, so Precision is
        /// then null rather than an exception.
        /// </summary>
        public APrecision Precision => (_primaryCount as IMeasurable)?.Precision;
        /// <summary>
        /// Same cast as Precision: null when the primary is not IMeasurable.
        /// </summary>
        public IViewportModel Viewport => (_primaryCount as IMeasurable)?.Viewport;
        private void _primaryCount_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the name is forwarded; the notification comes from this object, not from the
            // primary that raised it.
            RaisePropertyChanged(e.PropertyName);
        }

        public void RecalcuateScaleBasedOffPosition()
        {
            // Calling this always throws NotSupportedException, so callers must recalculate on the
            // individual counts instead.
            throw new NotSupportedException("This function should not be called from here");
        }

        /// <summary>
        /// Like the other read-only values, this shows only the primary's figure; the other
        /// selected counts are never consulted when reading.
        /// </summary>
        public float WallArea => _primaryCount.WallArea;

        /// <summary>
        /// Parent is the primary itself, so code walking up from this wrapper reaches the chosen
        /// count or group parent.
        /// </summary>
        public IAnnotationMeasureCountModel Parent => _primaryCount;

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Key to find this annotation
        /// </summary>
        public string Key => _primaryCount.Key;

        /// <summary>
        /// The layer this is on
        /// </summary>
        public ILayerModel Layer
        {
            get => _primaryCount.Layer;
            set
            {
                // The change check looks only at the primary, so when the primary already has this
                // layer, no count is written and no notification is raised, even if other selected
                // counts differ.
                if (value != _primaryCount.Layer)
                {
                    // One batch covers all counts so they change together; its title is the
                    // localized edit string formatted with the count subject as its single
                    // argument.
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        // Each selected count is written in turn, in the sequence's order.
                        foreach (var count in _counts)
                        {
                            count.Layer = value;
                        }
                        // End sits inside the try, so it runs only after every count took the
                        // value; a throw from any count or from End itself goes to Cancel.
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        // The exception is not rethrown, so the caller gets no error and the
                        // notification below still fires after a cancelled batch.
                        _batchManager.Cancel(_document);
                    }
                    // Raised whether the batch ended or was cancelled; if the primary also reports
                    // the change, the forwarding handler relays that too.
                    RaisePropertyChanged(nameof(Layer));
                }
            }
        }

        /// <summary>
        /// Whether this is editable
        /// </summary>
        public bool IsEditable => _primaryCount.IsEditable;

        /// <summary>
        /// If was created by me
        /// </summary>

        public bool IsCreatedByMe => _primaryCount.IsCreatedByMe;

        /// <summary>
        /// The label for this
        /// </summary>
        public string Label
        {
            get => _primaryCount.Label;
            set
            {
                // The static Equals handles a null label on either side without throwing. Example:
                // primary label "B", new value "A" with three counts selected gives one batch,
                // three writes and one notification.
                if (!Equals(value, _primaryCount.Label))
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.Label = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(Label));
                }
            }
        }

        /// <summary>
        /// The subjet on the markup
        /// </summary>
        public string Subject
        {
            get => _primaryCount.Subject;
            set
            {
                // Same primary-only check as the other setters: an equal subject on the primary
                // skips the whole batch.
                if (!Equals(_primaryCount.Subject, value))
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.Subject = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(Subject));
                }
            }
        }

        /// <summary>
        /// The color of thie
        /// </summary>
        public BBColor Color
        {
            get => _primaryCount.Color;
            set
            {
                // Compared through object.Equals, so the colour type's own Equals decides whether
                // anything is written.
                if (!Equals(_primaryCount.Color, value))
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.Color = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(Color));
                }
            }
        }

        /// <summary>
        /// The opacity
        /// </summary>
        public float Opacity
        {
            get => _primaryCount.Opacity;
            set
            {
                // object.Equals boxes both floats and uses float.Equals, which treats NaN as equal
                // to NaN, so setting NaN over NaN writes nothing here, unlike the != checks used
                // for Depth and IconScale.
                if (!Equals(_primaryCount.Opacity, value))
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.Opacity = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(Opacity));
                }
            }
        }

        /// <summary>
        /// The text style of this model
        /// </summary>
        public ITextStyleModel TextStyle { get; }

        /// <summary>
        /// If should show a caption
        /// </summary>
        public bool ShowCaption
        {
            get => _primaryCount.ShowCaption;
            set
            {
                // Compares against the ShowCaption getter, which is the primary's value, so only
                // the primary decides whether the batch runs.
                if (value != ShowCaption)
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.ShowCaption = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(ShowCaption));
                }
            }
        }

        /// <summary>
        /// The types of caption
        /// </summary>
        public MeasurementTypesEnu CaptionTypes
        {
            get => _primaryCount.CaptionTypes;
            set
            {
                // The enum values are compared as a whole, so any change in the combination of
                // caption types starts a batch.
                if (CaptionTypes != value)
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.CaptionTypes = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(CaptionTypes));
                }
            }
        }

        /// <summary>
        /// The supported types of caption
        /// </summary>
        public MeasurementTypesEnu SupportedCaptionTypes => _primaryCount.SupportedCaptionTypes;

        /// <summary>
        /// The depth of this
        /// </summary>
        public float Depth
        {
            get => _primaryCount.Depth;
            set
            {
                // With !=, a NaN value never compares equal, so setting NaN always opens a batch
                // and writes every count. Example: primary depth 2.0, new 3.5 gives every count
                // 3.5 in one batch.
                if (value != Depth)
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.Depth = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(Depth));
                }
            }
        }

        /// <summary>
        /// The unit for depth
        /// </summary>
        public MeasureUnit DepthUnit
        {
            get => _primaryCount.DepthUnit;
            set
            {
                // Equality of MeasureUnit is left to its Equals through the static object.Equals,
                // which also tolerates null.
                if (!Equals(value, DepthUnit))
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.DepthUnit = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(DepthUnit));
                }
            }
        }
        /// <summary>
        /// Icon scale is read from the primary and written to every count, like the other batched
        /// properties.
        /// </summary>
        public float IconScale
        {
            get => _primaryCount.IconScale;
            set
            {
                // Example: primary scale 1.0 and new value 1.5 give one batch setting 1.5 on each
                // selected count, then one IconScale notification.
                if (value != IconScale)
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.IconScale = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    RaisePropertyChanged(nameof(IconScale));
                }
            }
        }

        /// <summary>
        /// The count style is read from the primary and written to every count in one batch.
        /// </summary>
        public MeasureCountStyleEnum Style
        {
            get => _primaryCount.Style;
            set
            {
                // Enum comparison against the primary's style; an unchanged style raises no
                // notification.
                if (value != Style)
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.Style = value;
                        }
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    // Notifies after the batch under the name Style, the same name the forwarding
                    // handler uses if the primary reports its own change.
                    RaisePropertyChanged(nameof(Style));
                }
            }
        }

        /// <summary>
        /// The type of annotation
        /// </summary>
        public AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Count;

        /// <summary>
        /// Whether i am a group parent
        /// </summary>
        public bool IsGroupParent => _primaryCount.IsGroupParent;

        /// <summary>
        /// Whether i am a group child
        /// </summary>
        public bool IsGroupChild => _primaryCount.IsGroupChild;

        /// <summary>
        /// The parent of the group
        /// </summary>
        public IAnnotationGroupModel GroupParent => _primaryCount.GroupParent;

        /// <summary>
        /// The count of this
        /// </summary>
        public int Count => _primaryCount.Count;

        /// <summary>
        /// The volume of this
        /// </summary>
        public float Volume => _primaryCount.Volume;

        /// <summary>
        /// The area of this item
        /// </summary>
        public float Area => _primaryCount.Area;

        /// <summary>
        /// The width and height of this annotation.
        /// </summary>
        public float Width
        {
            get => _primaryCount.Width;
            // Writing Width always throws NotSupportedException; the message sends size and unit
            // edits to MeasureUnitsViewModel.
            set => throw new NotSupportedException("Use MeasureUnitsViewModel");
        }
        /// <summary>
        /// Height mirrors Width: read from the primary, and no write is allowed.
        /// </summary>
        public float Height
        {

            get => _primaryCount.Height;
            // Always throws, so a two-way binding to Height fails on any write.
            set => throw new NotSupportedException("Use MeasureUnitsViewModel");
        }

        /// <summary>
        /// The length of this annotation
        /// </summary>
        public float Length => _primaryCount.Length;

        /// <summary>
        /// Volume unit
        /// </summary>
        public MeasureUnit VolumeUnit
        {
            get => _primaryCount.VolumeUnit;
            // Volume unit can be read but any assignment throws NotSupportedException.
            set => throw new NotSupportedException("Use MeasureUnitsViewModel");
        }

        /// <summary>
        /// Area unit
        /// </summary>
        public MeasureUnit AreaUnit
        {
            get => _primaryCount.AreaUnit;
            // Area unit assignment always throws, the same as the other unit setters.
            set => throw new NotSupportedException("Use MeasureUnitsViewModel");
        }

        /// <summary>
        /// Length
        /// </summary>
        public MeasureUnit LengthUnit
        {
            get => _primaryCount.LengthUnit;
            // Length unit assignment always throws; only the getter above is usable.
            set => throw new NotSupportedException("Use MeasureUnitsViewModel");
        }

        /// <summary>
        /// if is a count parent
        /// </summary>
        public bool IsCountParent => _primaryCount.IsGroupParent;
        #endregion Public Properties
    }
}
