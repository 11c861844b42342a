using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define the collection of preferences related to selecting and grips that can be modified through the Preferences dialog box.</summary>
	[ComImport, TypeLibType((short)4160), Guid("4D4FD045-8B92-4A18-91D3-5E5C88C40C77")]
	public interface IAcadPreferencesSelection
	{
		/// <summary>Gets a reference to the Application object that represents the current instance of the AutoCAD application.</summary>
		AcadApplication Application { get; }

		/// <summary>Gets or sets whether or not use of the PICKFIRST system variable is enabled.</summary>
		bool PickFirst { get; set; }

		/// <summary>Gets or sets how objects are selected when selecting multiple objects.</summary>
		bool PickAdd { get; set; }

		/// <summary>Gets or sets which mode is used for window selection.</summary>
		bool PickDrag { get; set; }

		/// <summary>Gets or sets whether automatic window selection is on or off. </summary>
		bool PickAuto { get; set; }

		/// <summary>Gets or sets the height, in pixels, of the pickbox cursor.</summary>
		int PickBoxSize { get; set; }

		/// <summary>Gets or sets whether grips are displayed on selected objects. </summary>
		bool DisplayGrips { get; set; }

		/// <summary>Gets or sets whether grips are displayed on the subobjects of a selected block.</summary>
		bool DisplayGripsWithinBlocks { get; set; }

		/// <summary>Gets or sets the color of grips when they are selected.</summary>
		AcColor GripColorSelected { get; set; }

		/// <summary>Gets or sets the color of the grips when they are not selected.</summary>
		AcColor GripColorUnselected { get; set; }

		/// <summary>Gets or sets the size, in pixels, of grips.</summary>
		int GripSize { get; set; }

		/// <summary>Gets or sets how groups are selected when a member of a group is selected.</summary>
		bool PickGroup { get; set; }
	}
}
