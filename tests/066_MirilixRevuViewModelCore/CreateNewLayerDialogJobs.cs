using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.ViewModel.Core.Layers;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbar's "new layer" dialog: OK creates the named layer at the top of the document's layers and
    // puts the markup on it; a blank name cannot be confirmed, and Cancel leaves the document as it was.
    public class CreateNewLayerDialogJobs
    {
        [Fact]
        public void Ok_creates_the_named_layer_and_puts_the_markup_on_it()
        {
            var doc = new Doc();
            var markup = new Markup();
            var dialog = new CreateNewLayerDialogViewModel(doc, markup);
            dialog.OnWindowOpened();

            dialog.LayerName = "   ";
            Assert.False(dialog.OkCommand.CanExecute(null));

            dialog.LayerName = "Walls";
            dialog.OkCommand.Execute(null);

            Assert.Equal(BBDialogResult.OK, dialog.Result);
            Assert.Equal(new[] { "Walls" }, doc.Layers.Created);
            Assert.Same(doc.Layers.Last, markup.Layer);
        }

        [Fact]
        public void Cancel_creates_no_layer()
        {
            var doc = new Doc();
            var markup = new Markup();
            var dialog = new CreateNewLayerDialogViewModel(doc, markup) { LayerName = "Walls" };

            dialog.CancelCommand.Execute(null);

            Assert.Empty(doc.Layers.Created);
            Assert.Null(markup.Layer);
        }

        private class Markup : ILayerable
        {
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public ILayerModel Layer { get; set; }
        }

        private class Layer : ILayerModel
        {
            public Layer(string name) { Name = name; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public string Key => Name;
            public string Name { get; }
            public bool On { get; set; } = true;
            public bool Locked => false;
            public void Dispose() { }
        }

        private class Layers : ILayersModel
        {
            public readonly List<string> Created = new List<string>();
            public Layer Last;
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IReadOnlyCollection<ILayersConfigModel> LayersConfigs => new ILayersConfigModel[0];
            public ILayersConfigModel ActiveConfig => null;
            public ILayerModel FindLayer(string pKey) => Last?.Key == pKey ? Last : null;

            public ILayerModel CreateLayer(ILayerTreeNode pLayerTreeNode, LayerAddAtEnum pLayerAddLocation, string pLayerName)
            {
                Assert.Null(pLayerTreeNode);           // at the root of the layer tree
                Created.Add(pLayerName);
                return Last = new Layer(pLayerName);
            }
        }

        private class Doc : IDocumentModel
        {
            public Layers Layers { get; } = new Layers();
            ILayersModel IDocumentModel.Layers => Layers;
            public string Key => "doc";
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public bool IsEditable => true;
            public string Name => Key;
            public string FileName => Key + ".pdf";
            public bool IsDirty => false;
            public bool IsBusy => false;
            public bool CanImportCustomColumns => false;
            public ITransactionManager TransactionManager => null;
            public IDocumentInfoModel DocumentInfo => null;
            public IDocumentSecurityModel DocumentSecurity => null;
            public IReadonlyAnnotationsCollection DocumentAnnotations => null;
            public ICustomColumnsCollection CustomColumns => null;
            public IPagesCollection Pages => null;
            public void SetScale(float pScale) { }
        }
    }
}
