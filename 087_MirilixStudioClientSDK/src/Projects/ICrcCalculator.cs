/*
 * Computes a StudioCRC from a file path or a stream, each in a Task-returning form and a
 * synchronous form.
 */
using System.IO;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface ICrcCalculator
	{
		Task<StudioCRC> Calculate( string localPath );
		Task<StudioCRC> Calculate( Stream stream );
		StudioCRC CalculateNonAsync( Stream stream );
		StudioCRC CalculateNonAsync( string localPath );
	}
}
