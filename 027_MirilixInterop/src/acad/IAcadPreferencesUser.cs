using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define the collection of preferences related to user settings that can be modified through the Preferences dialog box.</summary>
	[ComImport, Guid("F3816DB4-2048-4D5B-B0BA-A4FAAAD6F996"), TypeLibType((short)4160)]
	public interface IAcadPreferencesUser
	{
		/// <summary>Gets a reference to the Application object that represents the current instance of the AutoCAD application.</summary>
		AcadApplication Application { get; }

		/// <summary>Gets or sets the method used for toggling modes in AutoCAD.</summary>
		AcKeyboardAccelerator KeyboardAccelerator { get; set; }

		/// <summary>Gets or sets whether or not keyboard keys have a higher priority than toggling modes in AutoCAD.</summary>
		AcKeyboardPriority KeyboardPriority { get; set; }

		/// <summary>Gets or sets whether or not hyperlinks use a cursor to distinguish a hyperlink position from a nonhyperlink position.</summary>
		bool HyperlinkDisplayCursor { get; set; }

		/// <summary>Gets or sets the default insertion units for ADCenter to use when the source object units are set to unitless.</summary>
		AcInsertUnits ADCInsertUnitsDefaultSource { get; set; }

		/// <summary>Gets or sets the default insertion units for ADCenter to use when the current document units are set to unitless.</summary>
		AcInsertUnits ADCInsertUnitsDefaultTarget { get; set; }

		/// <summary>Gets or sets whether or not to display the shortcut menu in the drawing area.</summary>
		bool ShortCutMenuDisplay { get; set; }

		/// <summary>Gets or sets whether or not the shortcut menu displays in the drawing area when there are no objects selected.</summary>
		AcDrawingAreaSCMDefault SCMDefaultMode { get; set; }

		/// <summary>Gets or sets whether or not the shortcut menu displays in the drawing area when there are objects selected for editing.</summary>
		AcDrawingAreaSCMEdit SCMEditMode { get; set; }

		/// <summary>Gets or sets whether or not the shortcut menu displays in the command window if a command is in progress.</summary>
		AcDrawingAreaSCMCommand SCMCommandMode { get; set; }

		/// <summary>Gets or sets whether or not the shortcut menu displays after right-clicking and holding down the mouse button for the amount of time that you specify.</summary>
		bool SCMTimeMode { get; set; }

		/// <summary>Gets or sets the amount of time in milliseconds the mouse button must be held down before the shortcut menu displays.</summary>
		int SCMTimeValue { get; set; }
	}
}
