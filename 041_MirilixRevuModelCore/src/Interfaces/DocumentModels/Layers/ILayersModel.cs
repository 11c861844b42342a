/*
 * Declares a change-notifying layers model with a read-only collection of layer configurations and
 * an active one, plus finding a layer by key and creating one.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers
{
	/// <summary>
	/// Placement value passed to CreateLayer as pLayerAddLocation.
	/// </summary>
	public enum LayerAddAtEnum
	{
		Before,
		After,
		AsChild
	}

	public interface ILayersModel : IBaseModel, INotifyPropertyChanged
	{
		IReadOnlyCollection<ILayersConfigModel> LayersConfigs { get; }
		ILayersConfigModel ActiveConfig { get; }
		ILayerModel FindLayer(string pKey);
		ILayerModel CreateLayer(ILayerTreeNode pLayerTreeNode, LayerAddAtEnum pLayerAddLocation, string pLayerName);
	}
}
