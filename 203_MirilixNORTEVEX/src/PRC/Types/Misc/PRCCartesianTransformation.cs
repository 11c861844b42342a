using Mirilix.Core.Primitives;
using System;
using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// A direct isometry with or without reflection.
    /// </summary>
    public class PRCCartesianTransformation : APRCTransformation
    {
        #region Properties (1) 
        
        private PRCTransformation m_Transform;
        
        /// <summary>
        /// the values.
        /// </summary>
        public PRCTransformation Transform
        {
            get { return m_Transform; }
            private set { m_Transform = value; }
        }
        #endregion Properties 

        #region Construction / Destruction (1) 

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        public PRCCartesianTransformation() : base(PRC_TYPE_MISC_CartesianTransformation)
        {
        }
        #endregion Construction / Destruction 

        #region Public Static Methods (1) 

        /// <summary>
        /// Reads a Cartesian transformation from a file.
        /// </summary>
        /// <param name="prcReader">File handle.</param>
        /// <param name="pReadType"></param>
        /// <returns>
        /// <para>null if the type is read and does not match.</para>
        /// </returns>
        public static PRCCartesianTransformation Read(PRCReader prcReader,bool pReadType=true)
        {
            //Type is implicit
            if(pReadType && prcReader.ReadUnsignedInteger(null)!=PRC_TYPE_MISC_CartesianTransformation)
                return null;

            prcReader.Indent("CartesianTransformation");

            PRCCartesianTransformation tRead= new PRCCartesianTransformation();
            // The inner transformation is read without its own type value, since the format makes
            // it implicit here.
            tRead.Transform = PRCTransformation.Read(prcReader, false);

            // The matrix is copied from the inner transformation, so TransformMatrix on the base
            // class reflects the values just read.
            tRead.TransformMatrix=tRead.Transform.TransformMatrix;

            prcReader.Dedent("CartesianTransformation");

            return tRead;
        }

        #endregion Public Static Methods 
    }
}
