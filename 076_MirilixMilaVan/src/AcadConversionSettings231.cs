/*
 * Adds no settings of its own; it only reports plugin version 231.
 */
using Mirilix.Core.Utilities.Plugin;

namespace Mirilix.MilaVan
{
	public class AcadConversionSettings231 : AcadConversionSettings
	{
		internal override int PluginVersion { get { return 231; } }
	}
}
