/*
 * Common base for modifier blocks. It adds the chain index that subclasses fill in their
 * ParseData, and a constructor for building one from a type alone.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockModifier : U3DBlock
	{
		#region Constructors

		public U3DBlockModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
		}

		public U3DBlockModifier(uint pType)
			: base(pType)
		{
		}

		#endregion

		#region Data members

		protected uint m_iChainIndex;

		#endregion
	}
}
