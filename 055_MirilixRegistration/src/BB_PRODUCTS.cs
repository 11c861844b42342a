namespace Mirilix.Registration
{
  /// <summary>
  /// Product codes that the programs hand to RegStein to read their licence.
  /// </summary>
  public static class BB_PRODUCTS
  {
    /// <summary>The reader's administrator reads the reader's licence.</summary>
    public const int ADMIN_READER = (int)ProductCodeEnum.Reader;
  }
}
