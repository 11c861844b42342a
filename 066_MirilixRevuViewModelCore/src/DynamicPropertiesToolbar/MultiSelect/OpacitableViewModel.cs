/*
 * Shows one opacity for a selection that mixes objects with a plain opacity, a line opacity or a
 * fill opacity. The constructor subscribes to change events from the line and fill objects, and
 * Dispose removes the same subscriptions. Reading merges all three kinds of value into one set.
 * Writing assigns the same value to every editable object of each kind inside a single undo batch
 * on the document, and cancels the batch if any assignment throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// View model for handling properties dealing with opacity
    /// </summary>
    public class OpacitableViewModel : BaseMultiSelectViewModel
    {
        /// <summary>
        /// Each of the three lists is read and written through its own kind of opacity property.
        /// </summary>
        private readonly IEnumerable<IOpacitable> _opacitables;
        private readonly IEnumerable<ILineOpacitable> _lineOpacitables;
        private readonly IEnumerable<IFillOpacitable> _fillOpacitables;
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;

        #region properties

        private float? _opacity;

        #endregion properties

        #region constructor/destructor

        public OpacitableViewModel(IEnumerable<IOpacitable> opacitables,
                                   IEnumerable<ILineOpacitable> lineOpacitables,
                                   IEnumerable<IFillOpacitable> fillOpacitables,
                                   IEditable editableHelper,
                                   IBatchDataManager batchManager,
                                   IDocumentModel document)
            : base(editableHelper, opacitables, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _opacitables = opacitables;
            _lineOpacitables = lineOpacitables;
            _fillOpacitables = fillOpacitables;

            // Null entries are skipped when subscribing, matching the null filters in
            // UpdateDisplayedData and Dispose.
            foreach (var lineOpacitable in _lineOpacitables)
            {
                if (lineOpacitable != null)
                {
                    // Attaches the inherited _propertyChangedHandler so that line and fill objects
                    // report their changes through it.
                    lineOpacitable.PropertyChanged += _propertyChangedHandler.HandleEvent;
                }
            }

            foreach (var fillOpacitable in _fillOpacitables)
            {
                if (fillOpacitable != null)
                {
                    fillOpacitable.PropertyChanged += _propertyChangedHandler.HandleEvent;
                }
            }

            UpdateDisplayedData();
        }

        #endregion constructor/destructor

        #region Opacitable properties

        public float? Opacity
        {
            get => _opacity;
            set
            {
                // Null stands for mixed values and is never written back to the objects.
                if (!Equals(value, _opacity) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();

                    try
                    {
                        _opacity = value;

                        foreach (var opacitable in _opacitables)
                        {
                            // The ?? true fallback treats objects that do not implement IEditable
                            // as editable.
                            if ((opacitable as IEditable)?.IsEditable ?? true)
                            {
                                opacitable.Opacity = value.Value;
                            }
                        }

                        foreach (var lineOpacitable in _lineOpacitables)
                        {
                            if ((lineOpacitable as IEditable)?.IsEditable ?? true)
                            {
                                lineOpacitable.LineOpacity = value.Value;
                            }
                        }

                        foreach (var fillOpacitable in _fillOpacitables)
                        {
                            if ((fillOpacitable as IEditable)?.IsEditable ?? true)
                            {
                                fillOpacitable.FillOpacity = value.Value;
                            }
                        }

                        // On success _opacity keeps the assigned value; only the cancel path
                        // re-reads the objects.
                        _batchManager.End(_document);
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

        protected override void UpdateDisplayedData()
        {
            var opacities = _opacitables.Select(x => x.Opacity)
                                        .Union(_lineOpacitables.Where(x => x != null).Select(x => x.LineOpacity))
                                        .Union(_fillOpacitables.Where(x => x != null).Select(x => x.FillOpacity));

            if (opacities.Distinct().Count() == 1)
            {
                // One distinct value proves the set is not empty, so First cannot throw here. An
                // empty selection falls to the else branch and gives null.
                _opacity = opacities.First();
            }
            else
            {
                _opacity = null;
            }

            RaisePropertyChanged(null);
        }

        /// <summary>
        /// Runs the base cleanup first, then detaches the handlers the constructor attached, so
        /// line and fill objects stop calling into this view model.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var lineOpacitable in _lineOpacitables)
            {
                if (lineOpacitable != null)
                {
                    lineOpacitable.PropertyChanged -= _propertyChangedHandler.HandleEvent;
                }
            }

            foreach (var fillOpacitable in _fillOpacitables)
            {
                if (fillOpacitable != null)
                {
                    fillOpacitable.PropertyChanged -= _propertyChangedHandler.HandleEvent;
                }
            }
        }

        #endregion
    }
}
