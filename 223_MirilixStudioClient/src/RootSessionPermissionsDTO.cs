#region Usings
using System;
using System.ComponentModel;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client.DataTransferObjects;
using SessionPermissionType = Mirilix.Studio.Client.SDK.Data.SessionPermissionType;

#endregion

namespace Mirilix.Studio.Client {
	/// <summary> Class that serves as a bridge between the studio root permissions stored on the database and
	/// the local studio root permissions stored by the application. </summary>
	public class RootSessionPermissionsDTO {
		#region Properties

		/// <summary> Checks to see whether the user can save a copy the document. </summary>
		[LocalizableDescription(SessionPermissionType.SaveCopy),
		 LocalizableDisplayName(SessionPermissionType.SaveCopy),
		 Browsable(true), DefaultValue(RootPermissionSetting.Deny), TypeConverter(typeof (EnumDescriptionConverter))]
		public RootPermissionSetting SaveCopy { get; set; }

		/// <summary> Checks to see whether the user can print a copy of the document. </summary>
		[Browsable(true), TypeConverter(typeof (EnumDescriptionConverter)),
		 LocalizableDescription(SessionPermissionType.PrintCopy),
		 LocalizableDisplayName(SessionPermissionType.PrintCopy),
		 DefaultValue(RootPermissionSetting.Deny)]
		public RootPermissionSetting PrintCopy { get; set; }

		/// <summary> Checks to see whether the user can create, modify, or delete markup on the document. </summary>
		[TypeConverter(typeof (EnumDescriptionConverter)),
		 LocalizableDisplayName(SessionPermissionType.Markup),
		 LocalizableDescription(SessionPermissionType.Markup),
		 DefaultValue(RootPermissionSetting.Deny), Browsable(true)]
		public RootPermissionSetting Markup { get; set; }

		/// <summary> Checks to see whether the user has the markup alert permission. </summary>
		[TypeConverter(typeof (EnumDescriptionConverter)),
		 LocalizableDescription(SessionPermissionType.MarkupAlert),
		 DefaultValue(RootPermissionSetting.Deny), Browsable(true),
		 LocalizableDisplayName(SessionPermissionType.MarkupAlert)]
		public RootPermissionSetting MarkupAlert { get; set; }

		/// <summary> Checks to see whether the user can add more documents. </summary>
		[LocalizableDescription(SessionPermissionType.AddDocuments),
		 LocalizableDisplayName(SessionPermissionType.AddDocuments),
		 Browsable(true), DefaultValue(RootPermissionSetting.Deny), TypeConverter(typeof (EnumDescriptionConverter))]
		public RootPermissionSetting AddDocuments { get; set; }

		/// <summary> Checks to see whether the user has the permission to manage access and invite users. </summary>
		[TypeConverter(typeof (EnumDescriptionConverter)), Browsable(true), DefaultValue(RootPermissionSetting.Deny),
		 LocalizableDisplayName(SessionPermissionType.FullControl),
		 LocalizableDescription(SessionPermissionType.FullControl)]
		public RootPermissionSetting FullControl { get; set; }

		/// <summary> Updates permission string object with a new string value bases on the permission type described by pType, and the boolean value
		/// described in pAllow. </summary>
		/// <param name="pSessionPermissionType">  Type of the session permission. </param>
		/// <param name="pAllow"> Boolean value of whether the string should display "Deny" or "Allow" </param>
		public void Update(SessionPermissionType pSessionPermissionType, bool pAllow) {
			// Each permission case maps true to Allow and false to Deny. Any type not listed here
			// falls through the switch and leaves every property unchanged, so a newly added
			// SessionPermissionType must also get its own case.
			switch(pSessionPermissionType) {
				case SessionPermissionType.Markup:
					// Update only ever writes Allow or Deny. Any other RootPermissionSetting value
					// can reach these properties only through their setters or through the
					// property grid.
					Markup = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case SessionPermissionType.MarkupAlert:
					MarkupAlert = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case SessionPermissionType.PrintCopy:
					PrintCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case SessionPermissionType.SaveCopy:
					SaveCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case SessionPermissionType.AddDocuments:
					AddDocuments = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				// FullControl is set on its own, like the others. Granting it does not change
				// SaveCopy, Print, Markup or the rest, so callers that treat it as implying them
				// must set those separately.
				case SessionPermissionType.FullControl:
					FullControl = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
			}
		}

		#endregion
	}
}
