/*
 * Persists a UserTokenCache to a per-user file as JSON encrypted with ProtectedData in CurrentUser
 * scope, and reads it back. The constructor fixes the file path from a sanitized name under a
 * local application data folder. UpdateTokenName can later re-point the path to a host-based name,
 * but only when no explicit name was given. Save, Load, Delete and CheckTokenExists each hold the
 * mutex around their file access. Load deletes a file that fails to decrypt, parse or pass
 * CheckTokenIntegrity. DisableCaching makes Save, Load and Delete do nothing, with Save and Load
 * returning false.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Authenticators
{
    using Path = System.IO.Path; // the core's namespace Mirilix.Core.Utilities.Path would hide it
    public class UserTokenCacheFileManager
    {
        private const string TOKEN_EXTENSION = ".dat";
        private const string DEFAULT_TOKEN_FILE_NAME = "Token.dat";

        /// <summary>
        /// Full path of the token file; UpdateTokenName may replace it after construction.
        /// </summary>
        private string _cachePathFull;
        /// <summary>
        /// Protect and Unprotect must pass identical bytes here, or earlier files can no longer be
        /// decrypted.
        /// </summary>
        private readonly byte[] _entropy = Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER");
        private IStudioLogger _logger;

        /// <summary>
        /// Set when the caller supplied a file name, which makes UpdateTokenName leave the path
        /// alone.
        /// </summary>
        bool _lockFileName;
        /// <summary>
        /// Guards every read, write and delete of the token file so those operations don't overlap.
        /// </summary>
        private BBMutex _mutex;
        private bool _disableCache;

        public UserTokenCacheFileManager(IStudioLogger logger, string pFileName = null)
        {
            _mutex = new BBMutex(BBMutex.NamedUserMutexKey, true);

            if(string.IsNullOrEmpty(pFileName))
            {
                pFileName = DEFAULT_TOKEN_FILE_NAME;
                _lockFileName = false;
            }
            else
            {
                _lockFileName = true;
            }


            char[] invalidChars = Path.GetInvalidFileNameChars();
            // Invalid characters become underscores, dots become underscores, then ".dat" is
            // appended; "user.name" gives "user_name.dat", and the default "Token.dat" gives
            // "Token_dat.dat".
            pFileName = string.Join("_", pFileName.Split(invalidChars)).Replace('.', '_') + TOKEN_EXTENSION;

            if (Path.IsPathRooted(pFileName))
            {
                _cachePathFull = pFileName;
            }
            else
            {
                _cachePathFull = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion), pFileName);
            }
            _logger = logger;
            _disableCache = false;
        }

        /// <summary>
        /// Once set there is no way to turn caching back on for this instance.
        /// </summary>
        internal void DisableCaching()
        {
            _disableCache = true;
        }

        public void UpdateTokenName(string hostName)
        {
            // An empty host name or a caller-fixed file name keeps the current path.
            if(string.IsNullOrEmpty(hostName) || _lockFileName)
            {
                return;
            }

            char[] invalidChars = Path.GetInvalidFileNameChars();
            // Same sanitizing as the constructor, so "my.host" becomes "my_host.dat".
            string pFileName = string.Join("_", hostName.Split(invalidChars)).Replace('.', '_') + TOKEN_EXTENSION;
            _cachePathFull = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion), pFileName);
        }

        /// <summary>
        /// Returns true only when the encrypted file was written; a null cache or disabled caching
        /// gives false without touching the file.
        /// </summary>
        public bool Save(UserTokenCache tokenCache)
        {
            if(tokenCache != null && !_disableCache)
            {
                try
                {
                    _mutex.WaitOne();
                    var json = JsonConvert.SerializeObject(tokenCache);
                    // If Protect fails it returns null, WriteAllBytes then throws, the catch below
                    // logs it and Save returns false.
                    var encryptedBytes = Protect(Encoding.UTF8.GetBytes(json));
                    File.WriteAllBytes(_cachePathFull, encryptedBytes);
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.ErrorException("Error encrypting token cache.", e);
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only with a cache that passes CheckTokenIntegrity; a missing file, disabled
        /// caching or any failure gives false with tokenCache null.
        /// </summary>
        public bool Load(out UserTokenCache tokenCache)
        {
            tokenCache = null;

            if(_disableCache)
            {
                return false;
            }

            try
            {
                _mutex.WaitOne();
                if (File.Exists(_cachePathFull))
                {
                    var encryptedBytes = File.ReadAllBytes(_cachePathFull);
                    // A failed Unprotect returns null, so GetString throws and the outer catch
                    // deletes the file.
                    var json = Encoding.UTF8.GetString(Unprotect(encryptedBytes));
                    tokenCache = JsonConvert.DeserializeObject<UserTokenCache>(json);
                    if (tokenCache?.CheckTokenIntegrity()??false)
                    {
                        return true;
                    }
                    else
                    {
                        tokenCache = null;
                        // A file that decrypts but fails the integrity check is removed so it
                        // isn't loaded again.
                        File.Delete(_cachePathFull);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // Cleanup is wrapped so a failing delete or logger cannot escape Load.
                try
                {
                    _logger?.ErrorException("Error encrypting token cache.", e);
                    tokenCache = null;
                    File.Delete(_cachePathFull);
                }
                catch
                { }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        /// <summary>
        /// Any error while deleting is logged and swallowed.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (_disableCache)
                {
                    return;
                }
                _mutex.WaitOne();
                File.Delete(_cachePathFull);
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Error encrypting token cache.", e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns null instead of throwing on a CryptographicException; callers rely on the later
        /// null use to fail.
        /// </summary>
        private byte[] Protect(byte[] data)
        {
            try
            {
                // Encrypt the data using DataProtectionScope.CurrentUser. The result can be decrypted
                //  only by the same current user.
                return ProtectedData.Protect(data, _entropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                _logger?.ErrorException("Error encrypting token cache.", e);
                return null;
            }
        }

        /// <summary>
        /// Reverses Protect with the same entropy and scope, and only the same Windows user can
        /// decrypt; returns null on failure.
        /// </summary>
        private byte[] Unprotect(byte[] data)
        {
            try
            {
                return ProtectedData.Unprotect(data, _entropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                _logger?.ErrorException("Error decrypting token cache.", e);
                return null;
            }
        }

        /// <summary>
        /// Reports only whether the file exists, not whether it decrypts or passes the integrity
        /// check; errors give false.
        /// </summary>
        public bool CheckTokenExists()
        {
            try
            {
                _mutex.WaitOne();
                return File.Exists(_cachePathFull);
            }
            catch
            {
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }
    }
}
