/*
 * Describes a toolbar component that summarizes a multi-object selection. The constructor stores
 * property paths for the subject, label, label flag, layer, layer data source and the per-type and
 * total counts, along with a layer data source. It passes null as the binding path to the base, so
 * no single bound value exists and each value has its own path. It also builds a command that
 * opens the create-new-layer dialog.
 */
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;


namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

public class MultiSelectInfoDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
{
    private readonly ICreateNewLayerDialogViewModel _createNewLayerDialogViewModel;
    
    public MultiSelectInfoDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string tooltipText, 
        string subjectPath, string labelPath, string hasLabelPath, string layerPath, LayersDataSource layersDataSource,
        ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, string layersDataSourcePath, 
        string typeCountPath, string totalCountPath, bool canAddNewLayer)
        : base(sourceObject, null, canEditPath, tooltipText)
    {
        SubjectPath = subjectPath;
        LabelPath = labelPath;
        HasLabelPath = hasLabelPath;
        LayerPath = layerPath;
        LayersDataSource = layersDataSource;
        LayersDataSourcePath = layersDataSourcePath;
        TypeCountPath = typeCountPath;
        TotalCountPath = totalCountPath;
        _createNewLayerDialogViewModel = createNewLayerDialogViewModel;

        // The command's CanExecute ignores its argument and returns the canAddNewLayer value
        // captured here, so the command's enabled state is fixed for this instance's lifetime.
        CreateLayerCommand = new RelayCommand<object>(CreateNewLayerCommandExecute, x => canAddNewLayer);
    }

    public string SubjectPath { get; }
    
    public string LabelPath { get; }

    public string HasLabelPath { get; }

    public string LayerPath { get; }

    public LayersDataSource LayersDataSource { get; }

    public string LayersDataSourcePath { get; }

    public string TypeCountPath { get; }
    
    public string TotalCountPath { get; }

    public ICommand CreateLayerCommand { get; }

    private void CreateNewLayerCommandExecute(object param)
    {
        // The command parameter is unused; the dialog view model supplies its own dialog service
        // and is shown modally with null as the second argument.
        _createNewLayerDialogViewModel.DialogService.ShowModal(_createNewLayerDialogViewModel, null);
    }
}
