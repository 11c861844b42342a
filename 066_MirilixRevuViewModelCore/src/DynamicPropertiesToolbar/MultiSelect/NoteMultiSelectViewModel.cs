/*
 * Presents one set of editable values for a group of selected note annotations and writes edits
 * back to them. Each display field holds the value that all notes share, or null when they differ
 * or there are no notes, and UpdateDisplayedData rebuilds all of these fields from the notes. Each
 * setter opens an undo batch on the document and suspends change notifications. It then writes the
 * value to every editable note and ends the batch, or cancels it if any write throws. In both
 * cases it re-reads the notes, resumes notifications and announces that all properties changed.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// View model for handling properties dealing with notes
    /// </summary>
    public class NoteMultiSelectViewModel : BaseMultiSelectViewModel,
                                            Model.Core.Interfaces.DocumentModels.Annotations.Definitions.ILayerable
    {
        /// <summary>
        /// The selection this view model reads and writes; every setter and every comparison in
        /// UpdateDisplayedData enumerates it again.
        /// </summary>
        private readonly IEnumerable<IAnnotationNoteModel> _notes;
        /// <summary>
        /// Groups each edit into one batch on _document, so the writes to all notes are ended or
        /// cancelled together.
        /// </summary>
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;

        #region properties

        /// <summary>
        /// Display fields: each is null when the notes hold differing values or the selection is
        /// empty, otherwise the shared value.
        /// </summary>
        private string _subject;
        private NoteIconEnum? _icon;
        private ILayerModel _layer;
        private BBColor? _color;
        private float? _opacity;

        #endregion properties

        #region constructor/destructor

        public NoteMultiSelectViewModel(IEnumerable<IAnnotationNoteModel> notes,
                                        Model.Core.Interfaces.DocumentModels.Annotations.Definitions.IEditable editableHelper,
                                        IBatchDataManager batchManager,
                                        IDocumentModel document)
            : base(editableHelper, notes, batchManager, document)
        {
            _notes = notes;
            _batchManager = batchManager;
            _document = document;

            // Fills the display fields from the notes before anything reads the properties.
            UpdateDisplayedData();
        }

        #endregion constructor/destructor

        #region Subject properties

        public string Subject
        {
            get => _subject;
            set
            {
                // Unlike Color, Opacity and Icon, Subject has no HasValue guard, so a null subject
                // passes through and is written to the editable notes.
                if (!Equals(value, _subject))
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    // Notifications stay suspended while each note changes, so listeners get one
                    // refresh at the end instead of one per note.
                    SuspendNotification();

                    try
                    {
                        _subject = value;

                        foreach (var model in _notes)
                        {
                            // Locked notes are skipped. For example, three notes have subject "A"
                            // and one of them is not editable. Setting "B" leaves B, B, A, so
                            // UpdateDisplayedData finds two distinct values and Subject reads back
                            // as null.
                            if (model.IsEditable)
                            {
                                model.Subject = value;
                            }
                        }

                        _batchManager.End(_document);
                        // Re-reading after End makes the display show what the notes actually
                        // hold, not just the value that was assigned.
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        // Any exception from a note cancels the whole batch, and the re-read
                        // restores the fields from the notes' current values.
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    // Runs after either the success path or the cancel path and pairs with the
                    // SuspendNotification call above.
                    ResumeNotification();
                    // A null property name tells listeners that every property may have changed,
                    // since the re-read can alter any field.
                    RaisePropertyChanged(null);
                }
            }
        }

        #endregion Subject properties

        #region ILayerable properties

        public ILayerModel Layer
        {
            get => _layer;
            set
            {
                // Same batch pattern as Subject; a null layer is also accepted and written to the
                // editable notes.
                if (!Equals(value, _layer))
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();

                    try
                    {
                        _layer = value;

                        foreach (var model in _notes)
                        {
                            if (model.IsEditable)
                            {
                                model.Layer = value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        #endregion ILayerable properties

        public BBColor? Color
        {
            get => _color;
            set
            {
                // Null is how the mixed state is shown, so a null value is ignored rather than
                // applied.
                if (!Equals(value, _color) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();

                    try
                    {
                        _color = value;

                        foreach (var note in _notes)
                        {
                            if (note.IsEditable)
                            {
                                note.Color = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        public float? Opacity
        {
            get => _opacity;
            set
            {
                // Same guard as Color: null means mixed values and is never written to the notes.
                if (!Equals(value, _opacity) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();

                    try
                    {
                        _opacity = value;

                        foreach (var note in _notes)
                        {
                            if (note.IsEditable)
                            {
                                note.Opacity = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        public NoteIconEnum? Icon
        {
            get => _icon;
            set
            {
                // A null icon is ignored for the same reason as a null color or opacity.
                if (!Equals(value, _icon) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();

                    try
                    {
                        _icon = value;

                        foreach (var note in _notes)
                        {
                            if (note.IsEditable)
                            {
                                note.Icon = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();
                    RaisePropertyChanged(null);
                }
            }
        }

        #region private methods

        /// <summary>
        /// Each value is compared across all notes with Distinct. Exactly one distinct value means
        /// the notes agree, and the first note's value is shown. An empty selection gives a count
        /// of zero, so every field becomes null.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            if (_notes.Select(x => x.Subject).Distinct().Count() == 1)
            {
                _subject = _notes.FirstOrDefault()?.Subject;
            }
            else
            {
                _subject = null;
            }

            // Layers count as the same only when their Equals says so, because Distinct uses
            // default equality.
            if (_notes.Select(x => x.Layer).Distinct().Count() == 1)
            {
                _layer = _notes.FirstOrDefault()?.Layer;
            }
            else
            {
                _layer = null;
            }

            if (_notes.Select(x => x.Icon).Distinct().Count() == 1)
            {
                _icon = _notes.FirstOrDefault()?.Icon;
            }
            else
            {
                _icon = null;
            }

            // Two notes with equal colors give one distinct value, so the shared color is shown.
            if (_notes.Select(x => x.Color).Distinct().Count() == 1)
            {
                _color = _notes.FirstOrDefault()?.Color;
            }
            else
            {
                _color = null;
            }

            if (_notes.Select(x => x.Opacity).Distinct().Count() == 1)
            {
                _opacity = _notes.FirstOrDefault()?.Opacity;
            }
            else
            {
                _opacity = null;
            }

            // Announces every property at once, because any of the five fields may have changed.
            RaisePropertyChanged(null);
        }

        #endregion
    }
}
