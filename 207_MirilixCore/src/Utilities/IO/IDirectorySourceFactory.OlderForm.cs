/*
 * Builds an IDirectorySource for a path; IUtilitiesFactory supplies the factory instance.
 */
namespace Mirilix.Core.Utilities.IO
{
	public interface IDirectorySourceFactory
	{
		IDirectorySource Create(string pDirectoryPath);
	}
}
