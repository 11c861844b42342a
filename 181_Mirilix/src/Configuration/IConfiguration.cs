/*
 * Describes a named tree of settings: each node holds string and integer values by name, plus a
 * default string, and reaches its child nodes by path or by a single path step.
 */
using System.Collections.Generic;

namespace Mirilix.Configuration
{
	public interface IConfiguration
	{
		IConfiguration AddSubConfiguration(string pathStep);
		IConfiguration SubConfiguration(string path);
		List<IConfiguration> SubConfigurations(string path);

		void SetString(string name, string value);
		string GetString(string name);

		void SetInteger(string name, int value);
		int GetInteger(string name);

		string DefaultString { get; set;}
		string Name { get; }
		IEnumerable<IConfiguration> Children { get; }
	}
}
