/*
 * Moves a downloaded file from a token's temp path to the project copy path, but only when the
 * token reports that an update is required. The moved file is then marked read-only.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using System.IO;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class SyncFileMarshallingService : ISyncFileMarshallingService
	{
		private readonly IProjectPathProvider m_oPathProvider;

		public SyncFileMarshallingService( IProjectPathProvider pProjectPathProvider )
		{
			this.m_oPathProvider = pProjectPathProvider;
		}

		public void UpdateProjectCopyFileReference( IProjectFileToken targetFileToken )
		{
			if( targetFileToken.UpdateRequired )
			{
				var destinationPath = this.m_oPathProvider.GetProjectCopyPathFor( targetFileToken.ProjectFile );
				if( File.Exists( destinationPath ) )
				{
					// The read-only flag from an earlier move is cleared first because File.Delete
					// fails on read-only files. The destination must be gone because File.Move
					// does not overwrite an existing file.
					File.SetAttributes( destinationPath, FileAttributes.Normal );
					File.Delete( destinationPath );
				}

				File.Move( targetFileToken.TempFilePath, destinationPath );

				File.SetAttributes( destinationPath, FileAttributes.ReadOnly );
			}
		}
	}
}
