/*
 * Holds one PermissionSetting for each of eight project permission kinds. Each property carries
 * component-model attributes (Browsable, DefaultValue, TypeConverter), which a property grid reads
 * when it lists and edits the properties. Every setting starts at PermissionSetting.Default.
 * Update then sets a single setting, chosen by a ProjectPermissionType, to Allow or Deny from a
 * boolean.
 */
using Mirilix.Studio.Client.SDK.Data;
using System.ComponentModel;

namespace Mirilix.Studio.Client.DataTransferObjects
{
	public class ProjectPermissionsDTO
	{
		#region Constructors

		/// <summary>
		/// Every setting starts at Default, so a new instance holds no Allow or Deny until Update
		/// or a property setter assigns one.
		/// </summary>
		public ProjectPermissionsDTO()
		{
			CreateSessions = PermissionSetting.Default;
			FullControl = PermissionSetting.Default;
			Invite = PermissionSetting.Default;
			ManageParticipants = PermissionSetting.Default;
			ManagePermissions = PermissionSetting.Default;
			UndoCheckouts = PermissionSetting.Default;
			ShareItems = PermissionSetting.Default;
			ManageDrawings = PermissionSetting.Default;
		}
		#endregion

		#region Properties

		/// <summary>
		/// A property grid compares the current value against DefaultValue to decide whether the
		/// property shows as changed, and its Reset command sets the property back to that value.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(PermissionSetting.Default)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.Invite)]
		[LocalizableDescription(ProjectPermissionType.Invite)]
		public PermissionSetting Invite { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Default)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.ManageParticipants)]
		[LocalizableDescription(ProjectPermissionType.ManageParticipants)]
		public PermissionSetting ManageParticipants { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Default)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.ManagePermissions)]
		[LocalizableDescription(ProjectPermissionType.ManagePermissions)]
		public PermissionSetting ManagePermissions { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Default)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.CreateSessions)]
		[LocalizableDescription(ProjectPermissionType.CreateSessions)]
		public PermissionSetting CreateSessions { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Default)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.UndoCheckouts)]
		[LocalizableDescription(ProjectPermissionType.UndoCheckouts)]
		public PermissionSetting UndoCheckouts { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Deny)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.ShareItems)]
		[LocalizableDescription(ProjectPermissionType.ShareItems)]
		public PermissionSetting ShareItems { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Deny)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.ManageDrawings)]
		[LocalizableDescription(ProjectPermissionType.ManageDrawings)]
		public PermissionSetting ManageDrawings { get; set; }

		[Browsable(true)]
		[DefaultValue(PermissionSetting.Default)]
		[TypeConverter(typeof(EnumDescriptionConverter))]
		[LocalizableDisplayName(ProjectPermissionType.FullControl)]
		[LocalizableDescription(ProjectPermissionType.FullControl)]
		public PermissionSetting FullControl { get; set; }

		#endregion Properties

		/// <summary>
		/// Maps pAllow to Allow when true and Deny when false on the one property that matches
		/// pProjectPermissionType. It never assigns Default, so only a direct property set or a new
		/// instance brings a setting back to Default. For example,
		/// Update(ProjectPermissionType.UndoCheckouts, false) sets UndoCheckouts to Deny and leaves
		/// the other seven settings unchanged.
		/// </summary>
		public void Update(ProjectPermissionType pProjectPermissionType, bool pAllow)
		{
			switch (pProjectPermissionType)
			{
				case ProjectPermissionType.CreateSessions:
					CreateSessions = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.FullControl:
					FullControl = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.Invite:
					Invite = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManageParticipants:
					ManageParticipants = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManagePermissions:
					ManagePermissions = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.UndoCheckouts:
					UndoCheckouts = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ShareItems:
					ShareItems = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManageDrawings:
					ManageDrawings = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				// Any other ProjectPermissionType value changes nothing and raises no error.
				default:
					break;
			}
		}
	}
}
