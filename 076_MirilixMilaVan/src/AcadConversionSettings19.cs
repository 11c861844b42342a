/*
 * Conversion settings variant whose plugin version is read from the VERSION_NUMBER constant of
 * AcadPlugin19.
 */
using System.Xml.Serialization;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{                  
  public class AcadConversionSettings19 : AcadConversionSettings
  {
    internal override int PluginVersion
    {
      get { return MilaVan.AcadPlugin19.VERSION_NUMBER; }
    }
  }
}
