/*
 * Plays chat, join and leave sounds whose wave file paths are kept under the current user's
 * registry. The static constructor seeds the registry tree only when the base key is absent, then
 * turns the base path into a format string that Play fills with a scheme name. Play resolves each
 * sound once and caches its player per enum value. Registry and playback errors are swallowed.
 */
using Mirilix.Utilities.Redline;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Media;

namespace Mirilix.Utilities.Collaboration
{
    public class CSounds
    {
        public enum SoundEnum
        {
            Chat,
            Join,
            Leave
        };
        private static string _sRegBase;
        private static Dictionary<SoundEnum, SoundPlayer> _players;

        static CSounds()
        {
            _sRegBase = @"Software\Mirilix Software\Sounds";

            // Any registry failure is swallowed so the type still initializes. Play then finds no
            // key and stays silent.
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(_sRegBase);
                // An existing base key means setup is skipped, so existing values are left
                // untouched.
                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(_sRegBase);
                    key.SetValue(string.Empty, Brand.BrandMirilix.ᐟ());
                    RegistryKey schemesKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Sounds\Schemes");

                    CreateScheme(key, schemesKey, "Chat");
                    CreateScheme(key, schemesKey, "Online");
                    CreateScheme(key, schemesKey, "Offline");

                    schemesKey.Close();
                }
                key.Close();
            }
            catch {}

            // Appended only after setup, so setup works from the bare base; Join then formats to
            // Software\Mirilix Software\Sounds\Schemes\Online.
            _sRegBase += @"\Schemes\{0}";
            _players = new Dictionary<SoundEnum,SoundPlayer>();
        }

        /// <summary>
        /// The file path is the program-data Sounds folder plus the name. For example, Online gives
        /// ...Sounds\Online.wav. That path is stored as the default value of both Chat and
        /// SystemExit under Sounds\Schemes\Online, and the Chat entry is the one Play reads.
        /// </summary>
        static void CreateScheme(RegistryKey parentKey, RegistryKey parentSchemesKey, string sName)
        {
            RegistryKey key = parentSchemesKey.CreateSubKey(@"Schemes\" + sName);
            key.SetValue(string.Empty, sName);
            key.Close();

            string sFileLocation = PreferenceCan.PROGRAMDATA_FILES_LOCATION + @"Sounds\" + sName + ".wav";
            RegistryKey tempKey = parentKey.CreateSubKey(@"Schemes\" + sName);
            key = tempKey.CreateSubKey(@"Chat");
            key.SetValue(string.Empty, sFileLocation);
            key.Close();
            key = tempKey.CreateSubKey(@"SystemExit");
            key.SetValue(string.Empty, sFileLocation);
            key.Close();
            tempKey.Close();
        }

        public static void Play(SoundEnum pSound)
        {
            SoundPlayer player = null;

            // Only a built player is cached. When the key is missing, the registry is queried
            // again on every call.
            if (!_players.TryGetValue(pSound, out player))
            {
                string sKey;
                switch (pSound)
                {
                    case SoundEnum.Chat:
                        sKey = "Chat";
                        break;
                    case SoundEnum.Join:
                        sKey = "Online";
                        break;
                    case SoundEnum.Leave:
                        sKey = "Offline";
                        break;
                    default:
                        sKey = "Chat";
                        break;
                }

                // For Leave this yields Software\Mirilix Software\Sounds\Schemes\Offline\Chat.
                string sRegKey = string.Format(_sRegBase, sKey) + @"\Chat";

                try
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(sRegKey);
                    if (key != null)
                    {
                        string sFile = key.GetValue(string.Empty) as string;
                        player = new SoundPlayer(sFile);
                        _players[pSound] = player;
                        key.Close();
                    }
                }
                catch {}
            }

            try
            {
                if (player != null)
                {
                    // Play does not wait for the sound to finish. Any exception, such as for a
                    // missing file, is ignored so the caller continues.
                    player.Play();
                }
            }
            catch {}
        }
    }
}
