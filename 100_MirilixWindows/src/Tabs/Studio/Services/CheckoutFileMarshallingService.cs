/*
 * Handles the disk work of checkout. It holds a temp file for a downloaded copy, moves that file
 * into place as the read-only project copy when UpdateRequired is set, and builds a writable
 * working copy from the project copy. Callers download into TempFilePath and set UpdateRequired
 * before calling UpdateProjectCopyFileReference, and then call PrepareWorkingCopy, which reads the
 * project copy.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class CheckoutFileMarshallingService : ICheckoutFileMarshallingService
	{
		#region Field members

		private readonly IProjectPathProvider _projectPathProvider;

		/// <summary>
		/// Path.GetTempFileName runs on the first read of TempFilePath and creates an empty temp
		/// file; later reads return the same path.
		/// </summary>
		private readonly Lazy<string> _tempFile;

		private bool _updateRequired;

		#endregion
	
		#region Constructors/Destructors
	
		public CheckoutFileMarshallingService(IProjectPathProvider pProjectPathProvider)
		{
			_projectPathProvider = pProjectPathProvider;
			_tempFile = new Lazy<string>(() => Path.GetTempFileName());
		}
	
		#endregion

		#region ICheckoutFileMarshallingService Members

		public string TempFilePath
		{
			get
			{
				return _tempFile.Value;
			}
		}

		public bool UpdateRequired
		{
			get
			{
				return _updateRequired;
			}
			set
			{
				_updateRequired = value;
			}
		}

		public void UpdateProjectCopyFileReference(ProjectFile targetFile)
		{
			// Without the flag nothing happens, and the existing project copy stays.
			if(UpdateRequired)
			{
				string projectCopyPath = _projectPathProvider.GetProjectCopyPathFor(targetFile);
				if (File.Exists(projectCopyPath))
				{
					// Read-only is cleared first, because File.Delete throws on a read-only file.
					File.SetAttributes(projectCopyPath, FileAttributes.Normal);
					File.Delete(projectCopyPath);
				}
				// The temp file is moved, not copied, so afterwards it no longer exists at
				// TempFilePath.
				File.Move(TempFilePath, projectCopyPath);
				File.SetAttributes(projectCopyPath, FileAttributes.ReadOnly);
			}
		}

		public void PrepareWorkingCopy(ProjectFile targetFile)
		{
			string workingCopyPath = _projectPathProvider.GetWorkingCopyPathFor(targetFile);
			if (File.Exists(workingCopyPath))
			{
				File.SetAttributes(workingCopyPath, FileAttributes.Normal);
				File.Delete(workingCopyPath);
			}
			string projectCopyPath = _projectPathProvider.GetProjectCopyPathFor(targetFile);
			File.Copy(projectCopyPath, workingCopyPath);
			// File.Copy carries the project copy's read-only attribute over, so it is reset to
			// Normal to leave the working copy editable.
			File.SetAttributes(workingCopyPath, FileAttributes.Normal);
		}

		#endregion
	}
}
