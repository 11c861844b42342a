namespace Mirilix.Hydra.Interpretation
{
	/// <summary>
	/// Creates the interpreters that the server's configuration names; the server finds it by this interface
	/// in the module's assembly.
	/// </summary>
	public interface IInterpreterFactory : IFactory
	{
	}
}
