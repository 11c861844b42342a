using System;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Defines an interface for preference deployment items used in the Mirilix preference management system.
	/// </summary>
	public interface IPreferenceDeploymentItem
	{
		/// <summary>
		/// Gets the type of the item.
		/// </summary>
		PreferenceType Type { get; }

		/// <summary>
		/// Gets the source directory of the preference item.
		/// </summary>
		string SourceDirectory { get; }

		/// <summary>
		/// Gets the target directory for the deployment.
		/// </summary>
		string TargetDirectory { get; }

		/// <summary>
		/// Gets the file extension for the preference deployment item.
		/// </summary>
		string FileExtension { get; }

		/// <summary>
		/// Retrieves an array of strings representing the file names and paths of the source files.
		/// </summary>
		/// <returns>An array of strings containing the file names and paths of the source files.</returns>
		string[] GetSourceFiles();

		/// <summary>
		/// Retrieves an array of target file paths for deployment.
		/// </summary>
		/// <returns>An array of target file paths as strings.</returns>
		string[] GetTargetFiles();
	}
}
