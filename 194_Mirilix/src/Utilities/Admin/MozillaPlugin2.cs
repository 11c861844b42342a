using Mirilix.Core.Utilities;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;

namespace Mirilix.Utilities.Admin
{
	/// <summary>
	/// Controls the Firefox browser plugin.
	/// </summary>
	public static class MozillaPlugin2
	{
		/// <summary>
		/// Enables or disables the vPDFMozillaPlugin plugin for Firefox. Currently does nothing.
		/// </summary>
		/// <param name="enable">Enable (true) or Disable (false) the plugin.</param>
		/// <returns>Always true.</returns>
		public static bool EnableShim(bool enable)
		{
			return true;
		}
	}
}
