using SelviDex;

namespace Mirilix.AltaTia
{
    public partial class SwPluginBase
    {
        public override pbPluginType PluginType
        {
            get { return pbPluginType.SolidWorks; }
        }
    }
}
