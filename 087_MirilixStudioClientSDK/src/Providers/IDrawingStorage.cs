/*
 * Declares where sheet version files are stored locally; the thumbnail flag chooses between the
 * thumbnail file and the sheet file.
 */
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Providers
{
	public interface IDrawingStorage
	{
		bool IsCached(IDrawingSheetVersionId id, bool thumbnail);

		IFileSource GetFileLocation(IDrawingSheetVersionId id, bool thumbnail);

		IDirectorySource GetDrawingsBasePath();
	}
}
