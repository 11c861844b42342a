using DradeZa;
using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file previously opened for viewing is being closed.
	/// </summary>
	public class ProjectFileClosingEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFolder"></param>
		/// <param name="pProjectFile"></param>
		/// <param name="pDocument"></param>
		public ProjectFileClosingEventArgs(IStudioProjectFolder pProjectFolder, IStudioProjectFile pProjectFile, Document pDocument)
		{
			// All three references are kept as passed; the document is still open while handlers
			// run.
			_ProjectFolder = pProjectFolder;
			_ProjectFile = pProjectFile;
			_Document = pDocument;
		}
		#region Properties
		private readonly IStudioProjectFolder _ProjectFolder;
		/// <summary>
		/// The project folder in which the selected file is located.
		/// </summary>
		public IStudioProjectFolder ProjectFolder
		{
			get { return _ProjectFolder; }
		}
		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The file that is being closed.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		/// <summary>
		/// Valid only during the closing notice; do not hold it after handlers return.
		/// </summary>
		private readonly Document _Document;
		/// <summary>
		/// The open document.
		/// </summary>
		public Document Document
		{
			get { return _Document; }
		}
        #endregion
    }
}
