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
        public static string MsgToAuthorize { get { return Properties.Resources.To_authorize_the_software_or_to_get_the_offline_license_r; } }
        /// <summary>
        /// Gets MsgAuthSuccessful
        /// </summary>
        public static string MsgAuthSuccessful { get { return Properties.Resources.Authorization_was_Successful; } }
        /// <summary>
        /// Gets Thank_you
        /// </summary>
        public static string MsgThankYou { get { return Properties.Resources.Thank_you; } }
        /// <summary>
        /// Gets Product version.
        /// </summary>
        public static string MsgVersion { get { return Properties.Resources.Version; } }

        /// <summary>
        /// Gets the registration dialog title format.
        /// </summary>
        public static string StrRegDialogTitleFormat { get { return Properties.Resources.StrRegDialogTitleFormat; } }

        /// <summary>
        /// Gets Message about disabled Registration UI
        /// </summary>
        public static string MsgRegistration { get { return Properties.Resources.MsgReg; } }
        /// <summary>
        /// Gets String which indicates that an user does not have administrator privileges.
        /// </summary>
        public static string RegErrorPrivileges { get { return Properties.Resources.RegErrorPrivileges; } }
        /// <summary>
        /// Gets String which indicates that our license doesn't support the Offline License
        /// </summary>
        public static string RegErrorLicVersion { get { return Properties.Resources.RegErrorLicVersion; } }
	}
}
