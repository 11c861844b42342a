/*
 * Declares a modifier block that is recognised when a file is read but whose payload is ignored:
 * ParseData does nothing with it, and ToString reports it as not used.
 */
namespace Mirilix.U3D.Blocks
{
    public class U3DBlockBoneWeightModifier
        : U3DBlockModifier
    {
        #region Constructors
        public U3DBlockBoneWeightModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        #endregion Constructors

        #region PublicMethods

        protected override void ParseData()
        {
            // Not Used
        }

        public override string ToString()
        {
            return "Block BoneWeightModifier: Not Used";
        }
        #endregion
    }
}
