/*
 * Conversion settings variant whose plugin version is the literal 20.
 */
using System.Xml.Serialization;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{                  
  public class AcadConversionSettings20 : AcadConversionSettings
  {
    internal override int PluginVersion
    {
      get { return 20; }
    }
  }
}
