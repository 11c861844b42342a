/*
 * Supplies the conversion settings variant whose PluginVersion is the fixed number 24, replacing
 * the base class value.
 */
using System.Xml.Serialization;

using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Logger;

namespace Mirilix.MilaVan
{
    public class AcadConversionSettings24 : AcadConversionSettings
    {
        internal override int PluginVersion
        {
            get
            {
                return 24;
            }
        }
    }
}
