/*
 * Deletes a project file's working copy together with its whole folder, and swallows every
 * exception, so a missing folder, a locked file or any other failure ends silently.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using System.IO;
namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class DiscardChangesFileMarshallingService : IDiscardChangesFileMarshallingService
	{
		private readonly IProjectPathProvider mProjectPathProvider;

		public DiscardChangesFileMarshallingService(IProjectPathProvider pProjectPathProvider)
		{
			mProjectPathProvider = pProjectPathProvider;
		}

		public void DiscardWorkingCopy(ProjectFile pTargetFile)
		{
			try
			{
				string workingFilename = mProjectPathProvider.GetWorkingCopyPathFor(pTargetFile);
				if (File.Exists(workingFilename))
				{
					// The read-only flag is cleared because File.Delete throws on read-only files.
					File.SetAttributes(workingFilename, FileAttributes.Normal);
					File.Delete(workingFilename);
				}
				Directory.Delete(Path.GetDirectoryName(workingFilename), true);
			}
			catch
			{
			}
		}
	}
}
