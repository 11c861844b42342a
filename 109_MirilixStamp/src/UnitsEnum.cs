using System.Windows;
using System.Windows.Controls;
using System.Windows.Annotations.Storage;
using System.Windows.Annotations;
using System.Windows.Ink;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography;

namespace Mirilix.Stamp
{
	/// <summary>
	/// Represents the unit usage for various properties
	/// </summary>
	public enum UnitsEnum
	{
		/// <summary> Represents pixels at 96 dpi </summary>
		pixels = 100,
		/// <summary> Represents inches </summary>
		inches = 101,
		/// <summary> Represents centimeters </summary>
		cm = 102
	}
}
