/*
 * Which license authorization methods the UI shows, and the registration screens, numbered 1 to 5.
 */
namespace Mirilix.Registration
{
  [global::System.Flags]
  internal enum DataLicenseDisplayAuthFlags
  {
    NONE = 0,

    ONLINE = 1,

    MANUAL = 2,

    EMAIL = 4,

    PHONE = 8,

    MAIL = 16,

    ALL = 31
  }

  internal enum DataLicenseScreens
  {
    REGISTRATION = 1,
    AUTHORIZATION,
    MANUAL_AUTH,
    WEB_AUTH,
    FINISH_REG
  }
}
