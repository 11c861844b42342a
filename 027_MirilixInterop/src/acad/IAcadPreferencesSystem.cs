using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define the collection of preferences related to the system settings that can be modified through the Preferences dialog box.</summary>
	[ComImport, Guid("D9677553-A98F-4D1C-AA34-E07E2507128E"), TypeLibType((short)4160)]
	public interface IAcadPreferencesSystem
	{
		/// <summary>Gets a reference to the Application object that represents the current instance of the AutoCAD application.</summary>
		AcadApplication Application { get; }

		/// <summary>Gets or sets whether or not only one document can be open at a time.</summary>
		bool SingleDocumentMode { get; set; }

		/// <summary>Gets or sets whether or not to display the icon Update for Scale Change on OLE objects that are linked to plot scale.</summary>
		bool DisplayOLEScale { get; set; }

		/// <summary>Gets or sets whether or not to store SQL data in the drawing file.</summary>
		bool StoreSQLIndex { get; set; }

		/// <summary>Gets or sets whether or not the attributes are shown as read-only .</summary>
		bool TablesReadOnly { get; set; }

		/// <summary>Gets or sets whether or not the Startup dialog box is displayed when you start AutoCAD. </summary>
		bool EnableStartupDialog { get; set; }

		/// <summary>Gets or sets whether or not to sound an alert if an error occurs. </summary>
		bool BeepOnError { get; set; }

		/// <summary>Gets or sets whether or not to show you warning messages.</summary>
		bool ShowWarningMessages { get; set; }

		/// <summary>Gets or sets whether or not the acad.lsp file is loaded in all opened documents, rather than just the active document.</summary>
		bool LoadAcadLspInAllDocuments { get; set; }
	}
}
