/*
 * Contract for a manager that registers IUserSettings under string keys, loads and saves them, and
 * raises OnLoaded with a version number.
 */
using System.Xml.Linq;

namespace Mirilix.Types.Core.Interfaces
{
    public delegate void PreferenceManagerLoadedHandler(double pVersion);

    public interface IPreferenceManagerBase
    {
        void SetSaveAfterLoad();
        /// <summary>
        /// The pLocal flag on Register is fixed here by the method itself, so only the key and
        /// settings are passed.
        /// </summary>
        bool RegisterLocalLast(string pKey, IUserSettings pUserSettings);
        bool Register(string pKey, IUserSettings pUserSettings, bool pLocal);
        bool TryProcessMigration(string pKey, out XElement pNode);

        void Load();
        void Save();

        event PreferenceManagerLoadedHandler OnLoaded;
    }
}
