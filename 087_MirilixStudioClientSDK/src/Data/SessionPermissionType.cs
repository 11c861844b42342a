namespace Mirilix.Studio.Client.SDK.Data
{
	/// <summary>
	/// Any new permission has to be added after MarkupAlert (9) so existing values stay the same.
	/// </summary>
	public enum SessionPermissionType
	{//The order/number assignment of these items is used when serializing/deserializing from the server. DO NOT change the order of these the items in this enum
		SaveCopy = 0,
		PrintCopy = 1,
		Markup = 2,
		AddDocuments = 3,
		ManagePermissions = 4,
		ReplaceDocumentContent = 5,
		Invite = 6,
		ManageAttendees = 7,
		FullControl = 8,
		MarkupAlert = 9,
		Main = 10,
		ChangePermissions = 11,
		ChangeAttendees = 12,
		ChangeHost = 13,
		ChangeDocumentChecked = 14,
	}
}
