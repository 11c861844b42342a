/*
 * Backs a dialog that asks for a layer name, creates that layer in the document when confirmed and
 * assigns it to the layerable object passed in. Each change to LayerName re-evaluates the OK
 * command, which stays disabled while the name is null, empty or whitespace.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Layers
{
    public class CreateNewLayerDialogViewModel : WindowViewModel, ICreateNewLayerDialogViewModel
    {
        private readonly IDocumentModel _documentModel;
        private readonly ILayerable _layerable;
        private string _layerName;

        public CreateNewLayerDialogViewModel(IDocumentModel pDocumentModel, ILayerable pLayerable)
        {
            _documentModel = pDocumentModel;
            _layerable = pLayerable;
        }

        public override string Title => CoreLoc.Translated.StrAddLayer;

        public string LayerName
        {
            get => _layerName;
            set
            {
                if (_layerName == value) return;
                _layerName = value;

                RaisePropertyChanged(nameof(LayerName));
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        protected override void OnOkExecute(object arg)
        {
            // The layer is created with a null first argument and LayerAddAtEnum.Before, and it is
            // assigned before the base OK handler runs.
            ILayerModel layer = _documentModel.Layers.CreateLayer(null, LayerAddAtEnum.Before, LayerName);
            _layerable.Layer = layer;
            base.OnOkExecute(arg);
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return !String.IsNullOrWhiteSpace(LayerName);
        }

        public override void OnWindowOpened()
        {
            // Opening the window resets the name to empty, so OK starts disabled each time the
            // dialog is shown.
            LayerName = String.Empty;
            base.OnWindowOpened();
        }
    }
}
