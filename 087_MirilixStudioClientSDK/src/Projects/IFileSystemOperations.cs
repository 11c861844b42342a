/*
 * Asynchronous file operations on paths and streams. Copy, CopyToTemp, Create and Delete accept a
 * CancellationToken but Move does not, and CopyToTemp returns a string.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IFileSystemOperations
	{
		Task Copy( string inputFilePath, string outputFilePath, CancellationToken cancelToken );
		Task<string> CopyToTemp( Stream inputStream, CancellationToken cancelToken );
		Task Create( string outputFilePath, Stream inputStream, CancellationToken cancelToken );
		Task Delete( string inputFilePath, CancellationToken cancelToken );
		Task Move( string inputFilePath, string outputFilePath );
	}
}
