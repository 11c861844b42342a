/*
 * Holds a session's public ID, name and owner email as plain strings; all three stay null until
 * set, and the setters store any value, null included, without checks.
 */
namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects;

public class SessionDTO
{
	private string _publicId;

	private string _name;

	private string _ownerEmail;

	public string PublicID
	{
		get
		{
			return _publicId;
		}
		set
		{
			_publicId = value;
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}

	public string OwnerEmail
	{
		get
		{
			return _ownerEmail;
		}
		set
		{
			_ownerEmail = value;
		}
	}
}
