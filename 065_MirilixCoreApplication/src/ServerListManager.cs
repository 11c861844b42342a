/*
 * Keeps the Studio server list in preferences as JSON. The constructor loads the cached list,
 * decoding passwords, falls back to two default servers when none load, and then starts discovery,
 * which merges newly found servers and saves. Each mutating override changes _serverList, forwards
 * to the base method, and reports refusals through the dialog service. Save encodes passwords by
 * the desired storage mode and writes the JSON back. Preferences must be loaded before
 * construction, since LoadServerList throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Newtonsoft.Json;

namespace Mirilix.Core.Application
{
    using PDF = DradeZa;
    public class ServerListManager : AServerListManager
    {
        /// <summary>
        /// Created per instance and used only by DiscoverServers.
        /// </summary>
        private readonly GlobalDiscoveryClient _discoveryClient;

        public ServerListManager(IStudioDialogService pDialogService)
        {
             _dialogService = pDialogService;
            _discoveryClient = new GlobalDiscoveryClient();
            // Loading finishes synchronously, but discovery is started without being awaited, so
            // it may still be running when the constructor returns and its merge and save happen
            // later.
            InitializeServers();
        }

        public override Mirilix.Studio.Client.SDK.ServerManagement.ServerList ServerList => _serverList;

        public override bool PromptChooseServer
        {
            // True only when both preference flags are set; the setter writes only the first flag.
            get => PDF.APreferences.Keg.StudioPromptChooseServer && PDF.APreferences.Keg.StudioHasNoUrl;

            set => PDF.APreferences.Keg.StudioPromptChooseServer = value;
        }

        private async void InitializeServers()
        {
            _serverList = LoadServerList();
            DiscoverServers();
        }

        public static Mirilix.Studio.Client.SDK.ServerManagement.ServerList LoadServerList()
        {
            var serverList = new Mirilix.Studio.Client.SDK.ServerManagement.ServerList();
            if (!APreferences.Keg.Loaded)
            {
                // Fails loudly instead of returning a list built from an unread server cache.
                throw new Exception("Tried to load servers before preferences had loaded");
            }
            var servers = APreferences.Keg.StudioServerCache;
            try
            {
                if (!string.IsNullOrEmpty(servers))
                {
                    var encryptedServerList = JsonConvert.DeserializeObject<Mirilix.Studio.Client.SDK.ServerManagement.ServerList>(servers);
                    ValidateServerIcons(encryptedServerList);
                    // The decoder follows the StorageMode saved with the list: UserBased uses the
                    // preferences' DecryptPassword, any other mode uses DecodePassword. This must
                    // mirror the encoder choice in Save.
                    Func<string, string> decodePasswordFunc = DecodePassword;
                    if (encryptedServerList.StorageMode == (int) APreferences.DMSPasswordStorageMode.UserBased)
                    {
                        decodePasswordFunc = APreferences.Keg.DecryptPassword;
                    }

                    var decodedPasswordList = EncodeOrDecodePasswords(encryptedServerList, decodePasswordFunc);
                    if (decodedPasswordList.Servers != null)
                    {
                        serverList.Servers = decodedPasswordList.Servers;
                        // A cached list with no recorded active server makes its first server
                        // active.
                        if (decodedPasswordList.Active == null && decodedPasswordList.Servers != null)
                        {
                            decodedPasswordList.Active = decodedPasswordList.Servers[0];
                        }
                        serverList.Active = decodedPasswordList.Active;
                    }
                }
            }
            catch (Exception)
            {
                // fall trough
            }

            // Also reached after any exception in the try block, since the catch swallows it, so
            // an empty or unreadable cache yields the two default servers.
            if (!serverList.Servers.Any())
            {
                // default servers
                var savedServer = new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig(APreferences.Keg.StudioURL_Default)
                {
                    ServerEmail = APreferences.Keg.SessionUserEmail,
                    ServerPassword = APreferences.Keg.SessionUserPassword,
                    ServerSecretKey = Guid.NewGuid().ToString()
                };
                var savedServerUk = new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig(APreferences.Keg.StudioUkUrl_Default)
                {
                    ServerEmail = APreferences.Keg.SessionUserEmail,
                    ServerPassword = APreferences.Keg.SessionUserPassword,
                    ServerSecretKey = Guid.NewGuid().ToString()
                };
                serverList.Servers = new List<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig>{savedServer,savedServerUk};
                // Both defaults take the session user's credentials and a fresh random GUID as
                // secret key; the UK server becomes active only when the installed UI culture is
                // exactly en-GB.
                serverList.Active = CultureInfo.InstalledUICulture.Name.Equals("en-GB") ? savedServerUk : savedServer;
            }

            return serverList;
        }

        private async System.Threading.Tasks.Task DiscoverServers()
        {
            var discoveredServers = await _discoveryClient.DiscoverServers();

            // The ignored list is a semicolon-separated preference of server URLs. Unknown
            // discovered servers are added unless their URL is ignored, known ones are edited so
            // the discovered config replaces them, and the merged result is saved.
            var ignoredServers = new List<string>(APreferences.Keg.StudioIgnoredServersList.Split(';'));
            foreach (var discoveredServer in discoveredServers)
            {
                // Matching uses ServerConfig.Equals, whereas EditServer then locates the slot by
                // exact ServerUrl string.
                var existingServer = _serverList.Servers.FirstOrDefault(a => a.Equals(discoveredServer));
                if (existingServer == null)
                {
                    if (!ignoredServers.Contains(discoveredServer.ServerUrl))
                    {
                        AddServer(discoveredServer);
                    }
                }
                else
                {
                    EditServer(discoveredServer, existingServer);
                }
            }
            Save();
        }

        public override bool AddServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pAddServer)
        {
            // Valid servers are appended and then announced to the base; a failed validation shows
            // its message and changes nothing.
            if (ValidateServer(out var validationResult, pAddServer))
            {
                _serverList.Servers.Add(pAddServer);
                base.AddServer(pAddServer);
                return true;
            }
            _dialogService.PresentMessage(validationResult, DialogMessageEnum.Err);
            return false;
        }

        public override bool RemoveServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pRemoveServer)
        {
            // Refuses when only one server remains or when the target's URL matches the active
            // server's URL; both cases show the same message.
            if (_serverList.Servers.Count > 1 && !Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig.ServerUrlEquals(pRemoveServer.ServerUrl, Active.ServerUrl))
            {
                var ret = _serverList.Servers.Remove(pRemoveServer);
                base.RemoveServer(pRemoveServer);
                return ret;
            }
            _dialogService.PresentMessage("cannot remove the last server", DialogMessageEnum.Err);
            return false;
        }

        public override bool EditServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pSource, Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pDest)
        {
            if (ValidateServer(out var message, pSource, pDest))
            {
                // The slot is found by pDest's exact URL; if none matches, nothing changes and
                // false is returned without a message.
                var index = _serverList.Servers.FindIndex(server => server.ServerUrl == pDest.ServerUrl);
                if (index >= 0)
                {
                    if (pSource.PreferencesEmail == null)
                    {
                        // A source without its own preferences email inherits the destination's,
                        // or the destination's server email when that is null too.
                        pSource.PreferencesEmail = pDest.PreferencesEmail ?? pDest.ServerEmail;
                    }
                    _serverList.Servers[index] = pSource;
                    if (_serverList.Active.ServerUrl == pDest.ServerUrl)
                    {
                        // Re-pointing the active server at the replacement's URL keeps the active
                        // entry in step after an edit.
                        SetActive(pSource.ServerUrl);
                    }
                    base.EditServer(pSource, pDest);
                    return true;
                }
            }
            else
            {
                _dialogService.PresentMessage(message, DialogMessageEnum.Err);
            }
            return false;
        }

        public override bool MoveUpServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pMoveUpServer)
        {
            if (_serverList.Servers.Count > 1)
            {
                // When the move helper reports failure, the base is not called and no message is
                // shown.
                if (MoveUpOrDownWithOnePosition(pMoveUpServer, true))
                {
                    base.MoveUpServer(pMoveUpServer);
                    return true;
                }
                return false;
            }
            _dialogService.PresentMessage("cannot move single server", DialogMessageEnum.Err);
            return false;
        }

        public override bool MoveDownServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pMoveDownServer)
        {
            if (_serverList.Servers.Count > 1)
            {
                if (MoveUpOrDownWithOnePosition(pMoveDownServer, false))
                {
                    base.MoveDownServer(pMoveDownServer);
                    return true;
                }
                return false;
            }
            _dialogService.PresentMessage("cannot move single server", DialogMessageEnum.Err);
            return false;
        }

        public override bool OrderByEmailServer()
        {
            if (_serverList.Servers.Count > 1)
            {
                // OrderBy is a stable sort, so servers with equal emails keep their relative
                // order; the result replaces the list with a new one.
                _serverList.Servers = _serverList.Servers.OrderBy(pServer => pServer.ServerEmail).ToList();
                base.OrderByEmailServer();
                return true;
            }
            _dialogService.PresentMessage("cannot order single server", DialogMessageEnum.Err);
            return false;
        }

        public override bool OrderByUrlServer()
        {
            if (_serverList.Servers.Count > 1)
            {
                _serverList.Servers = _serverList.Servers.OrderBy(pServer => pServer.ServerUrl).ToList();
                base.OrderByUrlServer();
                return true;
            }
            _dialogService.PresentMessage("cannot order single server", DialogMessageEnum.Err);
            return false;
        }

        public override void Save()
        {
            Func<string, string> encodePasswordFunc = EncodePassword;
            // Save chooses the encoder from the desired storage mode and records that mode in
            // StorageMode, so LoadServerList picks the matching decoder. Example: UserBased
            // encrypts with EncryptPassword and stores UserBased, so loading decrypts with
            // DecryptPassword.
            if (APreferences.Keg.DMSDesiredStorageModeGet() == APreferences.DMSPasswordStorageMode.UserBased)
            {
                encodePasswordFunc = APreferences.Keg.EncryptPassword;
            }

            var encryptedServerList = EncodeOrDecodePasswords(ServerList, encodePasswordFunc);
            encryptedServerList.StorageMode = (int) APreferences.Keg.DMSDesiredStorageModeGet();
            var json = JsonConvert.SerializeObject(encryptedServerList);
            APreferences.Keg.StudioServerCache = json;
        }
    }
}
