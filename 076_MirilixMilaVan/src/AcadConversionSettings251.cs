/*
 * Reports plugin version 251 to the conversion-settings base class by overriding its PluginVersion
 * property.
 */
using Autodesk.AutoCAD.Interop;
using SelviDex;
using Mirilix.Core.Utilities;
using Mirilix.Core.Logger;
using Mirilix.Plugin.Localization;

namespace Mirilix.MilaVan
{
	public class AcadConversionSettings251 : AcadConversionSettings
	{
        internal override int PluginVersion
        {
            get { return 251; }
        }
	}
}
