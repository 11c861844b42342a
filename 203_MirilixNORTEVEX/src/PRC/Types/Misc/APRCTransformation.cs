/*
 * Holds the 4x4 matrix shared by the two transformation kinds and provides a factory that reads a
 * type code, then hands off to the matching subclass reader. The subclass reader gets pReadType
 * false because the code is already consumed. An unrecognised code writes a message through the
 * reader and yields null.
 */
using Mirilix.Core.Primitives;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    
/// <summary>A common base class for <see cref="PRCCartesianTransformation"/> and <see cref="PRCGeneralTransformation"/>.</summary>
/// <reference section="5.7/5.7" />
/// <reference section="5.26/5.26" subservient="true" />
public abstract class APRCTransformation : PRCDataType
{

  #region Properties (1) 
    /// <summary>
    /// Set by subclasses; PRCCartesianTransformation, for example, copies it from its Transform
    /// after reading.
    /// </summary>
    private BBMatrix44 m_TransformMatrix;
    
    /// <summary>Gets The transformation matrix.</summary>
    public BBMatrix44 TransformMatrix
    {
      get { return this.m_TransformMatrix; }
      protected set { this.m_TransformMatrix = value; }
    }
  #endregion Properties 

  #region Construction / Destruction (1) 
  public APRCTransformation(uint pType)
      : base(pType, false)
  {
  }
  #endregion Construction / Destruction 

  #region Public Methods - Static (1) 

  internal static APRCTransformation Read(PRCReader prcReader)
  {
    //UnsignedInteger      : transformType
    uint tTransformType = prcReader.ReadUnsignedInteger("TransformType");
    switch (tTransformType)
    {
        case (uint) PRC_TYPE_MISC_CartesianTransformation:
      return PRCCartesianTransformation.Read(prcReader, false);
        case (uint) PRC_TYPE_MISC_GeneralTransformation:
            return PRCGeneralTransformation.Read(prcReader, false);
    }
    // Reached only when neither case matched, and callers then receive null and must handle it.
    prcReader.WriteString("bad transform type");
    return null;//Not exist
  }
  #endregion Public Methods - Static 

}
}
