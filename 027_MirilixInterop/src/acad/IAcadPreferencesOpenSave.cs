using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define the collection of preferences stored in the Open and Save tab of the Preferences dialog box.</summary>
	[ComImport, TypeLibType((short)4160), Guid("D2E64B8C-E8C7-4453-8EC8-6B03E275309C")]
	public interface IAcadPreferencesOpenSave
	{
		/// <summary>Gets a reference to the Application object that represents the current instance of the AutoCAD application.</summary>
		AcadApplication Application { get; }

		/// <summary>Gets or sets whether or not a preview image is created when a new drawing is saved.</summary>
		bool SavePreviewThumbnail { get; set; }

		/// <summary>Gets or sets the percentage of wasted space allowed in the save portion of the file.</summary>
		int IncrementalSavePercent { get; set; }

		/// <summary>Gets or sets the number of minutes between automatic saves of your work.</summary>
		int AutoSaveInterval { get; set; }

		/// <summary>Gets or sets whether or not a backup (.bak) file is created every time you save a new drawing (as a .dwg file).</summary>
		bool CreateBackup { get; set; }

		/// <summary>Gets or sets whether or not to perform a cyclic redundancy check (CRC) before saving a file. </summary>
		bool FullCRCValidation { get; set; }

		/// <summary>Gets or sets whether or not a log file records errors that occur during an AutoSave session.</summary>
		bool LogFileOn { get; set; }

		/// <summary>Gets or sets a three-letter string that replaces the default extension .ac$ for temporary files.</summary>
		string TempFileExtension { get; set; }

		/// <summary>Gets or sets whether or not to open copies of any drawing that is part of an external reference.</summary>
		AcXRefDemandLoad XrefDemandLoad { get; set; }

		/// <summary>Gets or sets whether or not custom objects can be loaded from an arbitrary object enabler.</summary>
		AcARXDemandLoad DemandLoadARXApp { get; set; }

		/// <summary>Gets or sets how images are displayed when an object created by a custom object enabler is loaded.</summary>
		AcProxyImage ProxyImage { get; set; }

		/// <summary>Gets or sets whether or not the Proxy Information dialog box is shown. </summary>
		bool ShowProxyDialogBox { get; set; }

		/// <summary>Gets or sets whether or not to run the Audit tool after opening a drawing.</summary>
		bool AutoAudit { get; set; }

		/// <summary>Gets or sets which file type is used when saving files from AutoCAD for the first time.</summary>
		AcSaveAsType SaveAsType { get; set; }

		/// <summary>Gets how many recently used files are displayed in the file menu.</summary>
		int MRUNumber { get; }
	}
}
