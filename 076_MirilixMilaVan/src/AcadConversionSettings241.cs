using System;
using Mirilix.Core.Brand;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Conversion settings and some helpers.
    /// 
    /// Version 24.1
    /// </summary>
    public class AcadConversionSettings241 : AcadConversionSettings
    {
        /// <summary>
        /// The number is the release with the dot dropped, so 24.1 reads as 241; the 24.2 settings
        /// return 242 the same way.
        /// </summary>
        internal override Int32 PluginVersion
        {
            get { return 241; }
        }
    }
}
