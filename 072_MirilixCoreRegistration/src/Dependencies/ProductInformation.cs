/*
 * Holds product identity strings as process-wide static values that SetupProductInfo fills in one
 * call; every property stays null until that call, and a later call replaces all six values.
 */
namespace Mirilix.Core.Registration.Dependencies
{
  public static class ProductInformation
  {

    public static void SetupProductInfo(string productName, string productVersion, string productDisplayVersion, string productVersionForUpdate, string emailForRegistration, string revuYear)
    {
      EmailForRegistration = emailForRegistration;
      ProductName = productName;
      ProductVersion = productVersion;
      ProductDisplayVersion = productDisplayVersion;
      ProductVersionForUpdate = productVersionForUpdate;
      RevuYear = revuYear;
    }

    /// <summary>
    /// The setters are private, so SetupProductInfo is the only way to change these values.
    /// </summary>
    public static string EmailForRegistration { get; private set; }

    public static string ProductName { get; private set; }

    public static string ProductVersion { get; private set; }

    public static string ProductDisplayVersion { get; private set; }

    public static string ProductVersionForUpdate { get; private set; }

    public static string RevuYear { get; private set; }
  }
}
