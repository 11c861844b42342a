/*
 * Three license states, with implicit values 0, 1 and 2 in declaration order.
 */
namespace Mirilix.Registration
{
  public enum EnumLicenseStatus
  {
    ELS_NO_LICENSE,

    ELS_LICENSE_EXISTS,

    ELS_LICENSE_REGISTERED
  }
}
