/*
 * Contract for settings objects that read themselves from an XElement and write themselves through
 * an XmlWriter.
 */
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// These delegates are not used by IUserSettings: two take a bool and one takes nothing.
    /// </summary>
    public delegate void ReusePropertiesHandler(bool pValue);
    public delegate void SnapToContentHandler(bool pValue);
    public delegate void UserSettingsLoadedHandler();

    public interface IUserSettings
    {
        void LoadUserSettings(XElement pXel);
        void SaveUserSettings(XmlWriter pXmlTextWriter);
    }
}
