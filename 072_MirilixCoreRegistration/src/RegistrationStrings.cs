/*
 * Defines the edition and license-status enums used by registration and exposes localized
 * registration messages read from the project's resources.
 */
using Mirilix.Core.Registration.Properties;

namespace Mirilix.Core.Registration
{
	/// <summary>
	/// Standard through Vu get the values 0 to 4, the codes listed for GetEdition, so its out value
	/// can be cast straight to this enum; inserting a member before Unknown would shift them.
	/// </summary>
	public enum EditionEnum
	{
		Standard,
		CAD,
		Extreme,
		Q,
    Vu,
    Unknown,
    // Editions of the earlier product line, used by the application's open filters, export and
    // about screens. GetEdition and FindEdition never return them.
    Reader,
    Editor,
    CapForm,
    ProForm,
    QEDITION,
    Mirilix_Universe,
    EDGE,
    RLXTREME,
    Professional
	}

	public enum EnumLicenseStatus
	{
		ELS_NO_LICENSE = 0,
		ELS_LICENSE_EXISTS = 1,
		ELS_LICENSE_REGISTERED = 2
	}

  public enum EnumFloatingLicenseStatus
  {
    Unknown = 0,
    Connected = 1,
    Verified = 2,
    NotVerified = 3,
    Offline = 4,
    Revoked = 5,
  }

  /// <summary>
  /// Shares names with EnumFloatingLicenseStatus but not values: Connected is 1 there and 3 here,
  /// so convert between them by name, not by casting the number.
  /// </summary>
  public enum EnumFltLicenseStatus
  {
    Unknown = 0,
    Registered = 1,
    Unregistered = 2,
    Connected = 3,
    Verified = 4,
    NotVerified = 5,
    Offline = 6,
    Revoke = 7,
  }

  public class RegistrationStrings
	{
		#region Constructor
		public RegistrationStrings() 
		{
		}
		#endregion

		#region Public API
		/// <summary>
		/// Each getter reads the resource when called, so it follows the resource culture in effect
		/// at that moment.
		/// </summary>
		public static string MsgToAuthorize
		{
			get { return Resources.MsgToAuthorize; }
		}
		public static string MsgAuthSuccessful
		{
			get { return Resources.MsgAuthSuccessful; }
		}
		public static string MsgThankYou
		{
			get { return Resources.StrMsgThankYou; }
		}
		public static string MsgVersion
		{
			get { return Resources.MsgVersion; }
		}
		public static string StrRegDialogTitleFormat
		{
			get { return Resources.StrRegDialogTitleFormat; }
		}
    public static string MsgRegistration
    {
      get { return Resources.MsgRegistration; }
    }
    public static string RegErrorPrivileges
    {
      get { return Resources.ERR_USER_PRIVILEGES; }
    }
    public static string RegErrorLicVersion
    {
      get { return Resources.ERR_INVALID_VERSION; }
    }

    /// <summary>
    /// A fixed mask of five and seven asterisks around a dash, not a resource, so it is the same in
    /// every language.
    /// </summary>
    public static string ProductKeyMask
    {
      get { return "*****-*******"; }
    }

		#endregion
	}
}
