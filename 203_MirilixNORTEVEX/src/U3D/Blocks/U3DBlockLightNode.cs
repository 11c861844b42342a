/*
 * Parses a light node block: its name, then its parent list through the shared node parser, then
 * the name of the light resource it refers to, which ResourceName exposes.
 */
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockLightNode : U3DBlockNode
	{
		private string m_sLightResourceName;

		public U3DBlockLightNode( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
		}

		protected override void ParseData()
		{
			Name = ReadString();
			ParseParents();

			m_sLightResourceName = ReadString();
		}

		public override string ToString()
		{
			return "Block LightNode";
		}

		public string ResourceName { get { return m_sLightResourceName; } }
	}
}
