/*
 * Plugin entry class passing the fixed value 2019 to its base constructor.
 */
using System.Collections.Generic;

namespace Mirilix.AltaTia
{
    public class SwPlugin : SwPluginBase
    {
        public SwPlugin()
            : base(2019)
        {
        }
    }

}
