namespace Mirilix.Hydra.Notification
{
	/// <summary>
	/// Creates the notifiers that the server's configuration names; the server finds it by this interface
	/// in the module's assembly.
	/// </summary>
	public interface INotifierFactory : IFactory
	{
	}
}
