using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define the collection of AutoCAD profiles, which are stored in the Preferences dialog box and are available only when using the AutoCAD window.</summary>
	[ComImport, Guid("55276CBD-A0CB-4E81-BB8D-66435D793708"), TypeLibType((short)4160)]
	public interface IAcadPreferencesProfiles
	{
		/// <summary>Gets a reference to the Application object that represents the current instance of the AutoCAD application.</summary>
		AcadApplication Application { get; }

		/// <summary>Gets or sets the currently active profile.</summary>
		string ActiveProfile { get; set; }

		/// <summary>Imports a profile into the registry.</summary>
		[DispId(1610743811)]
		void ImportProfile(string ProfileName, string RegFile, bool IncludePathInfo);

		/// <summary>Exports a profile from the registry.</summary>
		[DispId(1610743812)]
		void ExportProfile(string ProfileName, string RegFile);

		/// <summary>Deletes a profile from the registry.</summary>
		[DispId(1610743813)]
		void DeleteProfile(string ProfileName);

		/// <summary>Resets the profile to the default registry settings.</summary>
		[DispId(1610743814)]
		void ResetProfile(string Profile);

		/// <summary>Changes the name of the specified profile to a new name.</summary>
		[DispId(1610743815)]
		void RenameProfile(string origProfileName, string newProfileName);

		/// <summary>Copies the source profile to the target profile.</summary>
		[DispId(1610743816)]
		void CopyProfile(string oldProfileName, string newProfileName);

		/// <summary>Gets all profile names defined in the registry.</summary>
		[DispId(1610743817)]
		void GetAllProfileNames(out object pNames);
	}
}
