namespace Mirilix.Hydra.Acquisition
{
	/// <summary>
	/// Creates the acquirers that the server's configuration names; the server finds it by this interface
	/// in the module's assembly.
	/// </summary>
	public interface IAcquirerFactory : IFactory
	{
	}
}
