using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  /// <summary>
  /// Optional transform for a surface, with its inverse cached at read time.
  /// </summary>
  public class PRCSurfaceTransformation
  {
    private bool m_bHasTransformation = false;
    private PRCTransformation m_pPRCTransformation = null;
    private PRCTransformation m_pPRCInverseTransformation = null;
    private bool m_bIs2D = false;

    #region Properties

    public bool HasTransformation
    {
      get
      {
        return this.m_bHasTransformation;
      }
      private set
      {
        this.m_bHasTransformation = value;
      }
    }

    public PRCTransformation Transformation
    {
      get
      {
        return this.m_pPRCTransformation;
      }
      private set
      {
        this.m_pPRCTransformation = value;
      }
    }

    public PRCTransformation InverseTransformation
    {
      get
      {
        return this.m_pPRCInverseTransformation;
      }
      private set
      {
        this.m_pPRCInverseTransformation = value;
      }
    }

    public bool Is2D
    {
      get
      {
        return this.m_bIs2D;
      }
      private set
      {
        this.m_bIs2D = value;
      }
    }

    #endregion

    public PRCSurfaceTransformation() { }

    #region Methods - Read/Write

    /// <summary>
    /// Read method.
    /// </summary>
    /// <param name="pPRCReader">Reader class.</param>
    /// <param name="pIs2DAsBool">Determines if tranformation is 2D (true), or 3d (false).</param>
    /// <returns>Returns the readed PRCSurfaceTransformation.</returns>
    internal static PRCSurfaceTransformation Read(PRCReader pPRCReader, bool pIs2DAsBool)
    {
      pPRCReader.Indent("SurfaceTransformation");

      PRCSurfaceTransformation result = new PRCSurfaceTransformation();
      result.Is2D = pIs2DAsBool;

      result.HasTransformation = pPRCReader.ReadBoolean("HasTransform");
      if (result.HasTransformation)
      {
        result.Transformation = PRCTransformation.Read(pPRCReader, pIs2DAsBool);
        // The inverse is computed once here so InverseTransformVector need not invert on every
        // call.
        result.InverseTransformation = result.Transformation.Invert();
      }

      pPRCReader.Dedent("SurfaceTransformation");

      return result;
    }

    internal void Write(PRCWriter pPRCWriter)
    {
      // Writes the flag first and the matrix only when present, matching Read.
      pPRCWriter.WriteBoolean(HasTransformation);

      if (HasTransformation)
      {
        Transformation.Write(pPRCWriter);
      }
    }

    /// <summary>
    /// Read method with associated mode.
    /// </summary>
    /// <param name="pPRCReader">Reader class.</param>
    /// <param name="pIs2DAsBool">Determines if tranformation is 2D (true), or 3d (false).</param>
    /// <returns>Returns the readed PRCSurfaceTransformation.</returns>
    internal static PRCSurfaceTransformation ReadAlwaysTransformed(PRCReader pPRCReader, bool pIs2DAsBool)
    {
      pPRCReader.Indent("SurfaceTransformation");

      PRCSurfaceTransformation result = new PRCSurfaceTransformation();
      result.Is2D = pIs2DAsBool;

      // Used where the stream has no flag; the flag is forced on so every transform call applies
      // the matrix.
      result.HasTransformation = true;
      result.Transformation = PRCTransformation.Read(pPRCReader, pIs2DAsBool);
      result.InverseTransformation = result.Transformation.Invert();

      pPRCReader.Dedent("SurfaceTransformation");

      return result;
    }

    /// <summary>
    /// Writes no flag, matching ReadAlwaysTransformed.
    /// </summary>
    internal void WriteAlwaysTransformed(PRCWriter pPRCWriter)
    {
      Transformation.Write(pPRCWriter);
    }
    #endregion

    /// <summary>
    /// Gets the tranformation matrix
    /// </summary>
    /// <returns>Returns tranformation matrix.</returns>
    public BBMatrix44 GetMatrix()
    {
      if (this.HasTransformation)
      {
        return this.Transformation.TransformMatrix;
      }

      return BBMatrix44.Identity;
    }

    /// <summary>
    /// Transforms the vector.
    /// </summary>
    /// <param name="pVec">Vector to transform.</param>
    /// <returns>Returns the transformed vector.</returns>
    public BBVector3 TransformVector(BBVector3 pVec)
    {
      if (this.HasTransformation)
      {
        return this.Transformation.TransformVector(pVec);
      }
      return pVec;
    }

    /// <summary>
    /// Applies the rotation part only, for directions such as axes and normals.
    /// </summary>
    public BBVector3 RotateVector(BBVector3 pVec)
    {
      if (this.HasTransformation)
      {
        return this.Transformation.RotateVector(pVec);
      }
      return pVec;
    }

    /// <summary>
    /// Transforms the vector with inverse tranformation.
    /// </summary>
    /// <param name="pVec">Vector to transform.</param>
    /// <returns>Returns the transformed vector.</returns>
    public BBVector3 InverseTransformVector(BBVector3 pVec)
    {
      // Without a transform, the vector passes through unchanged in both directions.
      if (this.HasTransformation)
      {
        return this.InverseTransformation.TransformVector(pVec);
      }
      return pVec;
    }
  }
}
