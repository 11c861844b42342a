using Mirilix.IO;
using SlimDX;

namespace Mirilix.PRC.Types.Misc
{
    /// <summary>
    /// PRCTransformation (homogeneous transformation matrix) is an abstract class used to
    /// define the full list of available transformations within the PRC standard.
    /// </summary>
    public abstract class APRCTransformation
        : PRCDataType
    {
        #region Properties

        /// <summary>
        /// Transformation matrix.
        /// </summary>
        public Matrix TransformMatrix
        {
            get;
            protected set;
        }

        #endregion

        #region Consructors

        public APRCTransformation(uint pType)
            : base(pType, false)
        {
        }

        #endregion

        #region Public Methods
        
        internal static APRCTransformation Read(PRCReader prcReader)
        {
            uint pType = prcReader.ReadUnsignedInteger("TransformType");

            switch(pType)
            {
                case PRC_TYPE_MISC_CartesianTransformation:
                    return PRCCartesianTransformation.Read(prcReader, false);
                case PRC_TYPE_MISC_GeneralTransformation:
                    return PRCGeneralTransformation.Read(prcReader, false);
                default:
                    prcReader.WriteString("bad transform type");
                    return null;
            }
        }
        #endregion
    }
}
