/*
 * Block type for bone weight modifiers. Its ParseData reads nothing, so the base class consumes
 * the payload bytes without interpreting them.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockBoneWeightModifier : U3DBlockModifier
	{
		#region Constructors

		public U3DBlockBoneWeightModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
		}

		#endregion

		#region Protected methods

		protected override void ParseData()
		{
		}

		public override string ToString()
		{
			return "Block BoneWeightModifier: Not Used";
		}

		#endregion
	}
}
