/*
 * Wraps one optional content group as a layer model that exposes the group's key, name, on state
 * and lock state. Every property reads through to whichever group is current, and ResyncModel
 * swaps in a new group object and raises a change notification. Setting On calls SetOnState only
 * when the value actually differs, then notifies for On.
 */
using DradeZa.OptionalContent;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers
{
    public class PDFLayerModel : BasePDFModel, ILayerModel
    {
        private PDFLayersModel _layersModel;
        private OCGroup _ocGroup;

        public PDFLayerModel(OCGroup pOCGroup, PDFLayersModel pLayersModel)
        {
            _layersModel = pLayersModel;
            _ocGroup = pOCGroup;
        }

        internal void ResyncModel(OCGroup pOCGroup)
        {
            _ocGroup = pOCGroup;
            NotifyPropertyChanged();
        }

        public string Key => _ocGroup.Key;

        public string Name => _ocGroup.Name;

        public bool On
        {
            get => _ocGroup.On;
            set
            {
                if (On != value)
                {
                    _ocGroup.SetOnState(value);
                    NotifyPropertyChanged(nameof(On));
                }
            }
        }

        public bool Locked => _ocGroup.Locked;

        public OCGroup OCGroup => _ocGroup;

        internal PDFDocumentModel DocumentModel => _layersModel.DocumentModel;
    }
}
