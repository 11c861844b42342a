using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Events;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Measurements
{
    /// <summary>
    /// The scale in force for the active page of the application: the selected viewport's scale
    /// when a viewport is selected, else the active page's own scale. Changes of the active
    /// document, page or viewport are raised as a change of every property (null name).
    /// </summary>
    public class ActiveScaleModel : PropertyChangedNotifier, IScaleSource
    {
        private readonly IRevuContextModel _revuContextModel;
        private IDocumentContextModel _documentContextModel;
        private IPageModel _pageModel;
        private IViewportModel _selectedViewport;

        public ActiveScaleModel(IRevuContextModel pRevuContextModel)
        {
            _revuContextModel = pRevuContextModel;
            _revuContextModel.PropertyChanged += OnRevuContextModelPropertyChanged;
        }

        /// <summary>
        /// Gets or sets the viewport whose scale is in force; null when the page's scale is.
        /// </summary>
        public IViewportModel SelectedViewport
        {
            get { return _selectedViewport; }
            set
            {
                if (_selectedViewport == value)
                    return;
                if (_selectedViewport != null)
                    _selectedViewport.PropertyChanged -= OnScaleSourcePropertyChanged;
                _selectedViewport = value;
                if (_selectedViewport != null)
                    _selectedViewport.PropertyChanged += OnScaleSourcePropertyChanged;
                NotifyPropertyChanged(null);
            }
        }

        /// <summary>Gets the source whose scale is in force, or null with no active page.</summary>
        private IScaleSource Source
        {
            get { return (IScaleSource)_selectedViewport ?? _revuContextModel.ActiveDocumentContextModel?.ActivePageModel; }
        }

        public Scale XScale
        {
            get { return Source?.XScale; }
            set
            {
                var source = Source;
                if (source != null)
                    source.XScale = value;
            }
        }

        public Scale YScale
        {
            get { return Source?.YScale; }
            set
            {
                var source = Source;
                if (source != null)
                    source.YScale = value;
            }
        }

        public APrecision Precision
        {
            get { return Source?.Precision; }
            set
            {
                var source = Source;
                if (source != null)
                    source.Precision = value;
            }
        }

        /// <summary>
        /// Scales held for pages apart from the scales written in them; the engine asks for them
        /// through 189's TempScaleHelper when it measures on such a page.
        /// </summary>
        public Dictionary<IPageModel, PageScaleSnapshot> TempPageScales { get; } = new Dictionary<IPageModel, PageScaleSnapshot>();

        /// <summary>
        /// Scales held for viewports apart from the scales written in them.
        /// </summary>
        public Dictionary<IViewportModel, PageScaleSnapshot> TempViewportScales { get; } = new Dictionary<IViewportModel, PageScaleSnapshot>();

        /// <summary>
        /// Returns the viewport's scales and precision as one snapshot.
        /// </summary>
        public PageScaleSnapshot GetViewportScale(IViewportModel pViewportModel)
        {
            return new PageScaleSnapshot(pViewportModel.XScale, pViewportModel.YScale, pViewportModel.Precision);
        }

        public void SetViewportName(IViewportModel pViewportModel, string pName)
        {
            pViewportModel.Name = pName;
        }

        /// <summary>
        /// True when the viewport is the selected one and the active X scale differs from the
        /// scale the viewport holds.
        /// </summary>
        public bool ViewportHasTempScale(IViewportModel pViewportModel)
        {
            return pViewportModel != null && pViewportModel == _selectedViewport && !Equals(XScale, pViewportModel.XScale);
        }

        /// <summary>
        /// Writes the snapshot's scales and precision to the viewport.
        /// </summary>
        public void SetViewportScale(IViewportModel pViewportModel, PageScaleSnapshot pScale)
        {
            pViewportModel.XScale = pScale.XScale;
            pViewportModel.YScale = pScale.YScale;
            pViewportModel.Precision = pScale.Precision;
        }

        /// <summary>
        /// True when the scale in force on the page is not the page's own: the page is the active
        /// one, no viewport is selected, and the active X scale differs from the scale the page holds.
        /// </summary>
        public bool PageHasTempScale(IPageModel pPageModel)
        {
            return pPageModel != null && _selectedViewport == null &&
                pPageModel == _revuContextModel.ActiveDocumentContextModel?.ActivePageModel &&
                !Equals(XScale, pPageModel.XScale);
        }

        /// <summary>
        /// Returns the scale in force at a point of a page (a viewport's scale inside the viewport),
        /// or null with no page.
        /// </summary>
        public PageScaleSnapshot FindScaleAt(IPageModel pPageModel, BBPointF pPoint)
        {
            return pPageModel?.FindScaleAt(pPoint);
        }

        /// <summary>
        /// The X scale a page holds (not the selected viewport's), or null with no page.
        /// </summary>
        public Scale GetPageXScale(IPageModel pPageModel)
        {
            return pPageModel?.XScale;
        }

        /// <summary>
        /// The Y scale a page holds, or null with no page.
        /// </summary>
        public Scale GetPageYScale(IPageModel pPageModel)
        {
            return pPageModel?.YScale;
        }

        private void OnRevuContextModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != null && e.PropertyName != nameof(IRevuContextModel.ActiveDocumentContextModel))
                return;
            var documentContextModel = _revuContextModel.ActiveDocumentContextModel;
            if (_documentContextModel == documentContextModel)
                return;
            if (_documentContextModel != null)
                _documentContextModel.PropertyChanged -= OnDocumentContextModelPropertyChanged;
            _documentContextModel = documentContextModel;
            if (_documentContextModel != null)
                _documentContextModel.PropertyChanged += OnDocumentContextModelPropertyChanged;
            OnActivePageChanged();
        }

        private void OnDocumentContextModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null || e.PropertyName == nameof(IDocumentContextModel.ActivePageModel))
                OnActivePageChanged();
        }

        private void OnActivePageChanged()
        {
            var pageModel = _documentContextModel?.ActivePageModel;
            if (_pageModel == pageModel)
                return;
            if (_pageModel != null)
                _pageModel.PropertyChanged -= OnScaleSourcePropertyChanged;
            _pageModel = pageModel;
            if (_pageModel != null)
                _pageModel.PropertyChanged += OnScaleSourcePropertyChanged;
            // A viewport belongs to one page, so the selection ends with the page.
            SelectedViewport = null;
            NotifyPropertyChanged(null);
        }

        private void OnScaleSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null || e.PropertyName == nameof(XScale) || e.PropertyName == nameof(YScale) || e.PropertyName == nameof(Precision))
                NotifyPropertyChanged(e.PropertyName);
        }
    }
}
