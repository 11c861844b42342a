/*
 * Contract for a tree of named configuration nodes, each with string and integer settings and a
 * default string, and with child nodes that are added one step at a time and looked up by path
 * strings.
 */
using System.Collections;

namespace Mirilix.Hydra.Configuration
{
	public interface IConfiguration
	{
		IConfiguration AddSubConfiguration(string pathStep);
		IConfiguration SubConfiguration(string path);
		IList SubConfigurations(string path);

		void SetString(string name, string value);
		string GetString(string name);

		void SetInteger(string name, int value);
		int GetInteger(string name);

		string DefaultString{ get; set;}
		string Name{ get;}

		System.Collections.IEnumerable Children{get;}
	}
}
