/*
 * Reads the texture transformation record that a texture definition may carry: three flags
 * followed by a PRCTransformation, whose matrix GetMatrix exposes. Read checks the 713 type code
 * and returns null on a mismatch; otherwise it reads the flags and then the transformation, in
 * that fixed order.
 */
#region Includes

using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

#endregion

namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    public class PRCTextureTransformation : PRCDataType
    {
        #region Internal-Methods
        #region Constructors

        public PRCTextureTransformation() : base(713u, false)
        {
            SInverted = false;
            TInverted = false;
            TwoDimensionalTerms = false;
        }
        #endregion

        internal static PRCTextureTransformation Read(PRCReader prcReader)
        {
            //Read in type
            if ((prcReader.ReadUnsignedInteger("TextureTransformationType") != 713u))
            {
                return null;
            }

            //Read in the contents
            prcReader.Indent("TextureTransformation");
            var rObject = new PRCTextureTransformation();
            rObject.SInverted = prcReader.ReadBoolean("SInverted");
            rObject.TInverted = prcReader.ReadBoolean("TInverted");
            rObject.TwoDimensionalTerms = prcReader.ReadBoolean("TwoDimensionalTerms");

            rObject.Transformation = PRCTransformation.Read(prcReader, true);
            prcReader.Dedent("TextureTransformation");
            return rObject;
        }

        /// <summary>
        /// Transformation is assigned only by Read, so on an instance built by the constructor
        /// alone it is null and this call throws a NullReferenceException.
        /// </summary>
        public BBMatrix44 GetMatrix()
        {
            return Transformation.TransformMatrix;
        }

        #endregion

        #region Public Properties

        public bool SInverted { get; private set; }
        public bool TInverted { get; private set; }
        public bool TwoDimensionalTerms { get; private set; }
        public PRCTransformation Transformation { get; private set; }
        #endregion
    }
}
