using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout of a markup that has a type name and a description instead of a subject (a
    /// hyperlink): its popup shows both and edits the layer.
    /// </summary>
    public class TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        private readonly ICreateNewLayerDialogViewModel _createNewLayerDialogViewModel;

        public TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string tooltipText,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType imageType, string typePath, string descriptionPath, string layerPath,
            LayersDataSource layersDataSource, ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, string layersDataSourcePath,
            bool canAddToToolChest, bool canSetAsDefault, bool canSelectLayer)
            : base(sourceObject, null, canEditPath, tooltipText)
        {
            ImageType = imageType;
            TypePath = typePath;
            DescriptionPath = descriptionPath;
            LayerPath = layerPath;
            LayersDataSource = layersDataSource;
            LayersDataSourcePath = layersDataSourcePath;
            CanAddToToolChest = canAddToToolChest;
            CanSetAsDefault = canSetAsDefault;
            CanSelectLayer = canSelectLayer;
            _createNewLayerDialogViewModel = createNewLayerDialogViewModel;

            CreateNewLayerCommand = new RelayCommand<object>(CreateNewLayerCommandExecute);
        }

        public SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType ImageType { get; }

        public string TypePath { get; }

        public string DescriptionPath { get; }

        public string LayerPath { get; }

        public LayersDataSource LayersDataSource { get; }

        public string LayersDataSourcePath { get; }

        public bool CanAddToToolChest { get; }

        public bool CanSetAsDefault { get; }

        public bool CanSelectLayer { get; }

        public ICommand CreateNewLayerCommand { get; }

        private void CreateNewLayerCommandExecute(object param)
        {
            // Opens the create-layer dialog modally with no owner; the command parameter is not used.
            _createNewLayerDialogViewModel.DialogService.ShowModal(_createNewLayerDialogViewModel, null);
        }
    }
}
