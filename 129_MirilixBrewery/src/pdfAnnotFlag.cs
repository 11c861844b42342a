using System;

namespace Mirilix.Brewery {

#region Annotation & Form-field Types
	/// <summary>
	/// A series of flags that may be set for an annotation or form/field using 
	/// <see cref="IAnnotation.Flag"/>
	/// </summary>
	[Flags]
	public enum pdfAnnotFlag
	{
		/// <summary>
		/// Each member is a distinct power of two so values combine with bitwise OR, e.g. Printed |
		/// ReadOnly = 68.
		/// </summary>
		Invisible = 1,		// APPEARANCE FLAG -- hides annotation if not matching the user solution
		Hidden = 2,			// Doesn't show a visible representation when rendered or printed
		Printed = 4,		// Annotation is to be printed
		NoZoom = 8,			// Indicates no zoom should be applied
		NoRotate = 16,		// Indicates no rotation should be applied
		NoView = 32,		// Not shown on screen
		ReadOnly = 64,		// If the annotation cannot be moved in user interaction 
		Locked = 128		// If annotaiton can't be deleted or moved at all
	}
	#endregion


}
