using System.Xml;

namespace Mirilix.Framework
{
	/// <summary>
	/// Loading and saving of user settings, as the framework's tabs and managers implement it.
	/// LoadUserSettings must read back exactly the structure SaveUserSettings writes.
	/// </summary>
	public interface IUserSettings
	{
		void LoadUserSettings(XmlNode pXmlNode);
		void SaveUserSettings(XmlTextWriter pXmlTextWriter);
	}
}
