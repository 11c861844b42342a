/*
 * Reads a Cartesian transformation by delegating to PRCTransformation and copying its matrix into
 * the TransformMatrix inherited from APRCTransformation, so callers can use the base matrix
 * without reaching into Transform.
 */
namespace Mirilix.PRC.Types.Misc
{
    public class PRCCartesianTransformation : APRCTransformation
    {
        #region Variables
        /// <summary>
        /// Ignored, functionality covered by base class APRCTransformation
        /// </summary>
        private PRCTransformation m_oTransformation;
        #endregion

        #region Properties
        /// <summary>
        /// Ignored, functionality covered by base class APRCTransformation
        /// </summary>
        public PRCTransformation Transform
        {
            get { return m_oTransformation; }
            private set { m_oTransformation = value; }
        }
        #endregion

        #region Constructors
        public PRCCartesianTransformation() : base(PRCTypes.PRC_TYPE_MISC_CartesianTransformation) { }
        #endregion

        #region Read
        public static PRCCartesianTransformation Read(Content.PRCReader prcReader, bool pReadType = true)
        {
            // With pReadType true, the type code is consumed here and a mismatch returns null
            // without restoring the reader position. Callers that have already consumed the code
            // pass false.
            if (pReadType && prcReader.ReadUnsignedInteger(null) != PRCTypes.PRC_TYPE_MISC_CartesianTransformation) return null;

            prcReader.Indent("CartesianTransformation");
            PRCCartesianTransformation theCarTrans = new PRCCartesianTransformation();
            // False tells the nested read not to expect its own type code, since this entity's
            // code has already been handled.
            theCarTrans.Transform = PRCTransformation.Read(prcReader, false);
            // The matrix is copied after the nested read, so TransformMatrix reflects what was
            // just read.
            theCarTrans.TransformMatrix = theCarTrans.Transform.TransformMatrix;

            prcReader.Dedent("CartesianTransformation");

            return theCarTrans;
        }
        #endregion
    }
}
