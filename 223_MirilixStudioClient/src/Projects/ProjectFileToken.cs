using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using System;
using System.IO;
using System.Linq;

namespace Mirilix.Studio.Client.Projects
{
	/// <summary>
	/// Class that represents a File that has been checked-out from a Mirilix Studio Project
	/// </summary>
	public class ProjectFileToken : IProjectFileToken, IDisposable
	{
		#region Fields

		/// <summary>
		/// The <see cref="ProjectFile"/> that was checked-out
		/// </summary>
		private readonly IProjectFileNode m_oProjectFile;

		/// <summary>
		/// The local file path that the checked-out <see cref="ProjectFile"/> was downloaded to
		/// </summary>
		private readonly Lazy<string> m_oTempPath;

		/// <summary>
		/// A temporary file that may be updated by external means, this will be cleaned up once the ProjectFileToken is disposed.
		/// </summary>
		private readonly string _altTempFilePath;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new ProjectFile Token
		/// </summary>
		/// <param name="pProjectFile">ProjectFile that should be checked out</param>
		public ProjectFileToken(IProjectFileNode pProjectFile)
		{
			m_oProjectFile = pProjectFile;
			// The temp file is created only on first access to TempFilePath or this Lazy, so a
			// token that is never read creates no file.
			m_oTempPath = new Lazy<string>(() => Path.GetTempFileName());
		}

		/// <summary>
		/// Constructs a new ProjectFile Token
		/// </summary>
		/// <param name="pProjectFile">ProjectFile that should be checked out</param>
		public ProjectFileToken(IProjectFileNode pProjectFile, string altTempFile)
		{
			m_oProjectFile = pProjectFile;

			// A null or empty alternate path falls back to a lazily created temp file; otherwise
			// m_oTempPath stays null and only the alternate path is used.
			if (string.IsNullOrEmpty(altTempFile))
			{
				m_oTempPath = new Lazy<string>(() => Path.GetTempFileName());
				return;
			}

			
			_altTempFilePath = altTempFile;
		}

		/// <summary>
		/// Constructs a new ProjectFile Token
		/// </summary>
		/// <param name="pProjectFile">ProjectFile that should be checked out</param>
		public ProjectFileToken(IProjectFileNode pProjectFile, string pAltTempFilePath, bool pWasRogueEdit)
			: this(pProjectFile, pAltTempFilePath)
		{
			// Runs after the two-argument constructor has chosen between the temp file and the
			// alternate path.
			WasRogueEdit = pWasRogueEdit;
		}

		#endregion

		#region Dispose
		/// <summary>
		/// Executes logic when the <see cref="ProjectFileToken"/> is Disposed.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Implementation of <see cref="ProjectFileToken"/>.Dispose() which will
		/// explicitly dispose managed and unmanaged resources.
		/// </summary>
		/// <param name="disposing">A boolean value which determines if managed resources should be released</param>
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				DisposeManagedResources();
			}

			DisposeUnmanagedResources();
		}

		/// <summary>
		/// Implementation of <see cref="ProjectFileToken"/>.Dispose() that should dispose all managed resources
		/// </summary>
		protected virtual void DisposeManagedResources()
		{
			// TempFilePath forces the Lazy, so a token whose temp path was never read creates an
			// empty temp file here just to delete it.
			if (m_oTempPath != null && File.Exists(this.TempFilePath))
			{
				// This will remove the temporary file copied when we checkout the file
				try
				{
					File.Delete(this.TempFilePath);
				}
				catch
				{
					// ignored
				}
			}
			else if (!string.IsNullOrEmpty(AltTempFilePath) && File.Exists(this.AltTempFilePath))
			{
				try
				{
					File.Delete(this.AltTempFilePath);
				}
				catch
				{
					// ignored
				}
			}
		}

		/// <summary>
		/// The ProjectFileToken.Dispose() that should dispose all unmanaged resources
		/// </summary>
		protected virtual void DisposeUnmanagedResources()
		{

		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets if this <see cref="ProjectFileToken"/> represents the result of a rogue edit
		/// </summary>
		public bool WasRogueEdit { get; }

		/// <summary>
		/// Gets if this <see cref="ProjectFileToken"/> needs to be refreshed from the <see cref="ProjectFile"/>
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				// For a file in conflict, only a token with an alternate path needs refreshing,
				// and only while no pending change shares the file's project-relative path.
				if (this.ProjectFile.IsInConflict)
				{
					return _altTempFilePath != null && ProjectFile.ViewModel.PendingChanges.Where(x => x.ProjectRelativePath == ProjectFile.ProjectRelativePath).Count() == 0;
				}


				// A project file of size zero or less always counts as needing a refresh.
				if (ProjectFile.ProjectFile.Info.Size < 1)
				{
					return true;
				}

				// Reading m_oTempPath.Value creates the temp file if it did not exist yet; a
				// freshly created temp file has length 0, so it reports no update.
				if (m_oTempPath != null && !string.IsNullOrEmpty(m_oTempPath.Value) && File.Exists(this.TempFilePath))
				{
					return new FileInfo(this.TempFilePath).Length > 0;
				}

				return _altTempFilePath != null && File.Exists(this.AltTempFilePath) && new FileInfo(this.AltTempFilePath).Length > 0;
			}
		}

		/// <summary>
		/// Gets the path to the temporary file that is the result of this checkout
		/// </summary>
		public String TempFilePath
		{
			get
			{
				// Yields an empty string only when the token was built around an alternate path;
				// otherwise it forces the temp file into being.
				if (m_oTempPath == null || m_oTempPath.Value == null)
					return String.Empty;

				return m_oTempPath.Value;
			}
		}

		/// <summary>
		/// The location of the temporary file that may have been updated by an external process
		/// </summary>
		public string AltTempFilePath => _altTempFilePath;

		/// <summary>
		/// Gets the checked-out <see cref="ProjectFile"/>
		/// </summary>
		public IProjectFileNode ProjectFile
		{
			get
			{
				return m_oProjectFile;
			}
		}
		#endregion
	}
}
