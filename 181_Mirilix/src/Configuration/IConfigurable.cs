/*
 * Contract for components that take their settings from an IConfiguration and expose a LastError
 * string.
 */
namespace Mirilix.Configuration
{
	public interface IConfigurable
	{
		bool Configure(IConfiguration config);
		string LastError { get; }
	}
}
