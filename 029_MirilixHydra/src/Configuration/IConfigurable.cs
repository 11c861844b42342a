/*
 * Contract for objects set up from an IConfiguration, reporting success as a bool and failure text
 * through LastError.
 */
namespace Mirilix.Hydra.Configuration
{
	public interface IConfigurable
	{
		bool Configure(IConfiguration config);
		string LastError{ get;}
	}
}
