/*
 * Generic controller exposing its typed model, constrained to the UI model abstraction.
 */
namespace Mirilix.Windows.Tabs.Studio.Controllers.Abstractions
{
	public interface IController<TModel> : IController where TModel : UIModels.Abstractions.IModel
	{
		TModel Model { get; }
	}
}
