using System;

namespace Mirilix.Core.Registration
{
	/// <summary>
	/// Strings/messages for UI.
	/// </summary>
	public class Strings
	{
		/// <summary>
		/// Product Key Mask.
		/// </summary>
		public static string ProductKeyMask { get { return "*****-*******"; } }
        /// <summary>
        /// Gets MsgToAuthorize
        /// </summary>
        public static string MsgToAuthorize { get { return Properties.Resources.MsgToAuthorize; } }
        /// <summary>
        /// Gets MsgAuthSuccessful
        /// </summary>
        public static string MsgAuthSuccessful { get { return Properties.Resources.MsgAuthSuccessful; } }
        /// <summary>
        /// Gets Thank_you
        /// </summary>
        public static string MsgThankYou { get { return Properties.Resources.StrMsgThankYou; } }
        /// <summary>
        /// Gets Product version.
        /// </summary>
        public static string MsgVersion { get { return Properties.Resources.MsgVersion; } }

        /// <summary>
        /// Gets the registration dialog title format.
        /// </summary>
        public static string StrRegDialogTitleFormat { get { return Properties.Resources.StrRegDialogTitleFormat; } }

        /// <summary>
        /// Gets Message about disabled Registration UI
        /// </summary>
        public static string MsgRegistration { get { return Properties.Resources.MsgRegistration; } }
        /// <summary>
        /// Gets String which indicates that an user does not have administrator privileges.
        /// </summary>
        public static string RegErrorPrivileges { get { return Properties.Resources.ERR_USER_PRIVILEGES; } }
        /// <summary>
        /// Gets String which indicates that our license doesn't support the Offline License
        /// </summary>
        public static string RegErrorLicVersion { get { return Properties.Resources.ERR_INVALID_VERSION; } }
	}
}
