using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Support.Preferences
{
    /// <summary>
    /// Registers the settings object pUserSettings under pKey elsewhere (the remote store); returns
    /// whether it was taken.
    /// </summary>
    public delegate bool HandlerStringUserSettingsRetBool(string pKey, IUserSettings pUserSettings);
}
