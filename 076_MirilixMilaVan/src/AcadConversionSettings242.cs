using System;
using Mirilix.Core.Brand;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Conversion settings and some helpers.
    /// 
    /// Version 24.2
    /// </summary>
    public class AcadConversionSettings242 : AcadConversionSettings
    {
        /// <summary>
        /// 24.2 is encoded as 242, the same way 24.1 gives 241.
        /// </summary>
        internal override Int32 PluginVersion
        {
            get { return 242; }
        }
    }
}
