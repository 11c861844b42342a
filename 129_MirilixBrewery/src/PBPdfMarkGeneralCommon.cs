using System;


using Microsoft.Win32;

using Mirilix.Core.Utilities;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Values are implicit, so the order of members fixes each stored number.
	/// </summary>
	public enum PdfVersionType
	{ // this enumeration is here for backwards compatibility
		Version_1_4,
		Version_1_5,
		// the names of the following values may looks strange but they were chosen to represent the values which are stored 
		// in a VB6 control: txtVersion10.Text. !DO NOT CHANGE!
		Version_PDFA_1_b,
		/// <summary>
		/// Version_1_6 follows the PDF/A member and so does not sit next to Version_1_5
		/// numerically.
		/// </summary>
		Version_1_6,
		Version_1_7
	}

	/// <summary>
	/// Single bits, combined with bitwise OR.
	/// </summary>
	[Flags]
	public enum PdfAnnotFlag
	{
		Invisible = 1,
		Hidden = 1 << 1,
		Printed = 1 << 2,
		NoZoom = 1 << 3,
		NoRotate = 1 << 4,
		NoView = 1 << 5,
		ReadOnly = 1 << 6,
		Locked = 1 << 7
	}
}
