namespace Mirilix.Hydra.Jobs
{
	/// <summary>
	/// Creates the job listeners that the server's configuration names; the server finds it by this interface
	/// in the module's assembly.
	/// </summary>
	public interface IJobListenerFactory : IFactory
	{
	}
}
