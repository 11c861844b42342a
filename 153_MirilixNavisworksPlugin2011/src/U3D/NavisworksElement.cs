/*
 * Public-field holder that links a Navisworks ModelItem to a parent name, which defaults to empty.
 */
using Mirilix.Core.NORTEVEX.U3D;

namespace Mirilix.NavisworksPlugin2011.U3D
{
    public class NavisworksElement
    {
        public Autodesk.Navisworks.Api.ModelItem Item;
		public string                            ParentName = string.Empty;
    }
}
