using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The markup's flyout button: its image tells the markup type, and its popup shows the subject
    /// and edits the layer, with commands to create a layer, add to the tool chest and set as
    /// default.
    /// </summary>
    public class SubjectLayerFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The markup type whose image the flyout button shows.
        /// </summary>
        public enum FlyoutImageType
        {
            Text,
            TextBox,
            Callout,
            TypeWriter,
            Note,
            Pen,
            Ink,
            Line,
            Arrow,
            Arc,
            Polyline,
            PolyLine = Polyline,
            Dimension,
            Rectangle,
            Ellipse,
            Polygon,
            Cloud,
            CloudPlus,
            Image,
            Snapshot,
            Length,
            Polylength,
            Perimeter,
            Diameter,
            Radius,
            Angle,
            Count,
            MeasureLength,
            MeasurePolylength,
            MeasurePerimeter,
            MeasureArea,
            MeasureVolume,
            MeasureDiameter,
            MeasureAngle,
            MeasureRadius,
            MeasureCount,
            Legend,
            PolylineSketchToScale,
            PolyLineSketchToScale = PolylineSketchToScale,
            PolygonSketchToScale,
            RectangleSketchToScale,
            EllipseSketchToScale,
            Hyperlink,
            Attachment,
            Stamp,
            SearchResult,
            TextHighlight,
            Group,
            Flag,
        }

        private readonly ICreateNewLayerDialogViewModel _createNewLayerDialogViewModel;

        public SubjectLayerFlyoutDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string tooltipText,
            LayersDataSource layersDataSourceObject, ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, FlyoutImageType imageType,
            string subjectProperty, string layerProperty, string collectionProperty, bool canAddToToolChest, bool canSelectLayer,
            bool canSelectSubject, bool canSetAsDefault = true)
            : base(sourceObject, null, canEditPath, tooltipText)
        {
            LayersDataSourceObject = layersDataSourceObject;
            _createNewLayerDialogViewModel = createNewLayerDialogViewModel;
            ImageType = imageType;
            SubjectPath = subjectProperty;
            LayerPath = layerProperty;
            LayersDataSourcePath = collectionProperty;
            CanAddToToolChest = canAddToToolChest;
            CanSelectLayer = canSelectLayer;
            CanAddNewLayer = canSelectSubject;
            CanSetAsDefault = canSetAsDefault;

            // The flag is read once here: the command stays enabled or disabled for the life of
            // the component.
            CreateNewLayerCommand = new RelayCommand<object>(CreateNewLayerCommandExecute, x => CanAddNewLayer);
        }

        public FlyoutImageType ImageType { get; }

        public string SubjectPath { get; }

        public string LayerPath { get; }

        /// <summary>
        /// Path of the layer list on LayersDataSourceObject.
        /// </summary>
        public string LayersDataSourcePath { get; }

        public LayersDataSource LayersDataSourceObject { get; }

        /// <summary>
        /// The layers the popup offers.
        /// </summary>
        public List<LayerItem> Items => LayersDataSourceObject?.Items;

        public bool CanAddToToolChest { get; }

        public bool CanSelectLayer { get; }

        /// <summary>
        /// Whether the popup may create a new layer (not in a Studio session document).
        /// </summary>
        public bool CanAddNewLayer { get; }

        public bool CanSetAsDefault { get; }

        public ICommand CreateNewLayerCommand { get; }

        private void CreateNewLayerCommandExecute(object param)
        {
            // Opens the create-layer dialog modally with no owner; the command parameter is not used.
            _createNewLayerDialogViewModel.DialogService.ShowModal(_createNewLayerDialogViewModel, null);
        }
    }
}
