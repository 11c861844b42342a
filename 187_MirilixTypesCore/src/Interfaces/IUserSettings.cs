using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Notification when user settings load
	/// </summary>
	public delegate void UserSettingsLoadedHandler();

	/// <summary>
	/// Defines an interface for loading and saving user settings.
	/// </summary>
	public interface IUserSettings
	{
		/// <summary>
		/// Loads user settings from an XML element and assigns the values to the underlying settings object.
		/// </summary>
		/// <param name="pXel">The XML element containing the user settings to be loaded into the user settings object.</param>
		void LoadUserSettings(XElement pXel);

		/// <summary>
		/// Save all user settings to the provided XML writer
		/// </summary>
		/// <param name="pXmlTextWriter">Xml file pXmlTextWriter.</param>
		void SaveUserSettings(XmlWriter pXmlTextWriter);
	}
}
