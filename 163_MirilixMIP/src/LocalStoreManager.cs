/*
 * Keeps an encrypted local cache of protected documents on disk for documents whose protection
 * details allow offline access. A decrypted copy is encrypted with Windows data protection for the
 * current user into a file under the global cache path. That file is named by the MD5 hash of the
 * document contents and sits next to an encrypted JSON file holding the protection details, and
 * both get their last write time set to the cache expiry, which the expiry sweep reads back. The
 * decrypted copy itself is saved again with a random password and marked hidden, read-only and
 * temporary. An in-memory dictionary maps each document's extension-free path key to its details
 * file, and lookups, integrity checks and removals read and update it.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using DradeZa.Documents;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;

namespace Mirilix.MIP
{
    /// <summary>
    /// Every operation goes through the ProtectedDocuments object given at construction, which
    /// supplies the cache directory, the current document name, its protection details and the open
    /// document collection.
    /// </summary>
    public class LocalStoreManager
    {
        private ProtectedDocuments m_oProtDocs;
        private ILogger _logger;
        /// <summary>
        /// Keys come from GenerateCacheKeyFromFullDocumentName and values are full paths of
        /// encrypted details files; entries are added only when the key is absent, so the first
        /// path stored for a key stays until it is removed.
        /// </summary>
        private Dictionary<string, string> _fileNameCacheDict;
        /// <summary>
        /// Passed as the optional entropy to every ProtectedData call here; data protected with it
        /// can only be unprotected with the same bytes under the same Windows user.
        /// </summary>
        private readonly Byte[] _entropy = new Byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// Copy buffer of 16 KB, allocated at the start of Protect and Unprotect and set to null in
        /// their finally blocks.
        /// </summary>
        private Byte[] buffer;
        /// <summary>
        /// Holds the result of the latest ProtectedData call, encrypted or decrypted bytes, and
        /// each method that fills it resets it to null in its finally block.
        /// </summary>
        private Byte[] encrBuffer;

        public LocalStoreManager(ProtectedDocuments protDocs)
        {
            m_oProtDocs = protDocs;
            _fileNameCacheDict = new Dictionary<string, string>();
            // Every log call below uses the null-conditional operator, so a null logger only
            // suppresses logging.
            _logger = PDF.Util.PDFUtil.Report;
        }

        /// <summary>
        ///  This method checks if any protected document cached copy exists in the cache directory.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns>The full path name of the correspondig decrypted file name in case it exists, otherwise it returns an empty string</returns>
        public string GetCachedFileNameIfExists(string pFileName, out string exceptionMessage, bool getProtDetails = false)
        { 
            // Stays empty on success; only a failed details load below sets it.
            exceptionMessage = "";

            // A missing cache directory means nothing has been cached, so an empty string is
            // returned without touching the dictionary.
            if (!Directory.Exists(m_oProtDocs.GlobalCachePath))
            {
                return "";
            }

            var oryginalFileNameCacheKey = GenerateCacheKeyFromFullDocumentName(pFileName);

            // Fast path for details lookups only: a dictionary entry whose file still exists is
            // returned directly, which skips hashing the document contents below.
            if (getProtDetails && _fileNameCacheDict.ContainsKey(oryginalFileNameCacheKey) && File.Exists(_fileNameCacheDict[oryginalFileNameCacheKey]))
            {
                return _fileNameCacheDict[oryginalFileNameCacheKey];
            }

            // One hash-based stem serves both cache files; the extension alone picks the encrypted
            // PDF or the encrypted details JSON.
            var filaExtension = getProtDetails ? ".json" : ".pdf";
            // The name comes from hashing the contents of the current document held by the
            // protected documents object, so that file must exist and be readable or File.OpenRead
            // throws out of this method.
            var cacheFileName = GenerateTempDocumentName(m_oProtDocs.CurrDocFullFileName);
            string fileResult = Path.Combine(m_oProtDocs.GlobalCachePath, Path.GetFileNameWithoutExtension(cacheFileName) + filaExtension);

            //checks if the cached file exists;
            if (File.Exists(fileResult))
            {
                // On a hit the details are loaded so the dictionary gains an entry for the current
                // document; the returned details object is not used here, and a failed load shows
                // up only in exceptionMessage while the path is still returned.
                var detailsFileName = GenerateTempDocumentName(m_oProtDocs.CurrDocFullFileName);
                var protDetailsFile = Path.Combine(m_oProtDocs.GlobalCachePath, detailsFileName + ".json");

                LoadFileProtectionDetailsFromCache(protDetailsFile, out exceptionMessage);

                return fileResult;
            }

            return ""; 
        }

            /// <summary>
        /// This method creates a cached copy of the protected decrypted file
        /// </summary>
        /// <param name="decrFileName">The full path name of the decrypted file</param>
        /// <param name="openPassword">Passwird used to unprotect the document</param>
        /// <remarks>Protected file is delivered only for rights/user processing</remarks>
        public void CreateFileCacheIfAllowed(string decrFileName, out string openPassword)
        {
            // Callers get an empty password whenever no cache is created or securing the copy
            // fails.
            openPassword = "";
            try
            {
                DateTime cacheExpireDate;

                // With no expiry date yet, the details for the current document are loaded before
                // the offline checks read them.
                if (m_oProtDocs.ProtectionDetails.expireDate == null)
                {
                    m_oProtDocs.LoadProtDetailsByFileName(m_oProtDocs.CurrDocFullFileName);
                }
                // Expiry choice: offline access with no expiry date gives one day from now, so
                // creating at 10:00 stamps the files with 10:00 the next day. Offline access with
                // a future expiry uses that date. No offline access, or an expiry already past,
                // returns without caching.
                if (m_oProtDocs.ProtectionDetails.offlineAccessAllowed && m_oProtDocs.ProtectionDetails.expireDate == null)
                {
                    cacheExpireDate = DateTime.Now.AddDays(1);
                }
                else if (m_oProtDocs.ProtectionDetails.offlineAccessAllowed && m_oProtDocs.ProtectionDetails.expireDate != null && m_oProtDocs.ProtectionDetails.expireDate > DateTime.Now)
                {
                    cacheExpireDate = m_oProtDocs.ProtectionDetails.expireDate.Value;
                }
                else
                {
                    return;
                }

                string cacheFileName = GenerateTempDocumentName(m_oProtDocs.CurrDocFullFileName);

                if (!Directory.Exists(m_oProtDocs.GlobalCachePath))
                {
                    // Created on demand; GetCachedFileNameIfExists treats a missing directory as
                    // an empty cache.
                    Directory.CreateDirectory(m_oProtDocs.GlobalCachePath);
                }

                string fileResult = Path.Combine(m_oProtDocs.GlobalCachePath, Path.GetFileNameWithoutExtension(cacheFileName) + ".pdf");

                // An existing cached PDF is not rewritten and keeps its earlier time stamp and
                // details file.
                if (!File.Exists(fileResult))
                {
                    // Protect encrypts the decrypted file into the cache and then locks the
                    // decrypted file with a new password. Only when that password is non-empty are
                    // the expiry stamp and the details file written, so a failed locking step
                    // leaves the PDF without them.
                    if (Protect(decrFileName, fileResult, out openPassword))
                    {
                        // The last write time doubles as the expiry marker:
                        // DeleteExpiredContentCachedFiles removes any cache file whose last write
                        // time is earlier than now.
                        File.SetLastWriteTime(fileResult, cacheExpireDate);
                        CreateFileProtectionDetailsCache(fileResult, cacheExpireDate);
                    }
                }
                else
                {
                    //if file exists it was once created. But we need to secure it for further usage.
                    openPassword = SecureDecryptedLocalCopy(decrFileName);
                }
            }
            catch (Exception ex)
            {
                // Failures here, including non-cryptographic ones passed up from Protect, are only
                // logged; openPassword keeps whatever value it had reached.
                _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", "Error on create file cache!", ex);
            }
        }

        /// <summary>
        /// Generates the local cached decrypted file name for the protected document full path location.
        /// </summary>
        /// <param name="fileName">The full path name of the protected file</param>
        /// <returns></returns>
        public string GenerateTempDocumentName(string fileName)
        {
            // The name is the MD5 of the file contents, not of its path, in lowercase hex: the 16
            // hash bytes format as 47 characters such as "AB-CD-…", and removing the dashes leaves
            // 32 characters "abcd…". Identical contents at different paths therefore share one
            // cache name.
            string outputFileName = "";
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                using (var stream = File.OpenRead(fileName))
                {
                    outputFileName = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLower();
                }
            }
            return outputFileName;
        }

        /// <summary>
        /// Removes the file name from cache dictionary;
        /// </summary>
        /// <param name="fileNameKey"></param>
        public void RemoveFromDictionaryByFileName(string fileNameKey)
        {
            // Removing a key that is not present does nothing.
            if (_fileNameCacheDict.ContainsKey(fileNameKey))
            {
                _fileNameCacheDict.Remove(fileNameKey);
            }
        }

        /// <summary>
        /// Creates the encrypted protection details cache file for the cached document.
        /// </summary>
        /// <param name="cacheFileName">The Name of the cached file.</param>
        /// <param name="expireDate">The expire date of the cached file.</param>
        /// <returns></returns>
        private string CreateFileProtectionDetailsCache(string cacheFileName, DateTime expireDate)
        {
            try
            {
                // The details file takes the cached PDF's name without its extension, so both
                // files share the hash stem and differ only by .json and .pdf.
                var detailsFileName = Path.GetFileNameWithoutExtension(cacheFileName);
                var protDetailsFile = Path.Combine(m_oProtDocs.GlobalCachePath, detailsFileName + ".json");

                // Any earlier details file is removed first, with a read-only flag cleared if one
                // is set.
                ForceDeleteFileIfExists(protDetailsFile);

                using (FileStream fileOutputDetails = File.Open(protDetailsFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    using (var jsonInputSource = new MemoryStream())
                    {
                        // UTF-8 without a byte order mark, so the plaintext is exactly the JSON
                        // text; the loader reads it back as UTF-8.
                        using (var writer = new StreamWriter(jsonInputSource, new System.Text.UTF8Encoding(false)))
                        {
                            using (JsonWriter jw = new JsonTextWriter(writer))
                            {
                                JsonSerializer jjsonserializer = new JsonSerializer();
                                jjsonserializer.Serialize(jw, m_oProtDocs.ProtectionDetails);
                                // Closing the JSON writer and then the stream writer flushes both
                                // into the memory stream and closes it; MemoryStream.ToArray still
                                // returns the written bytes after closing.
                                jw.Close();
                            }
                            writer.Close();
                        }

                        jsonInputSource.Close();

                        // Encryption is scoped to the current Windows user, so only the same user
                        // account can decrypt the details file.
                        encrBuffer = ProtectedData.Protect(jsonInputSource.ToArray(), _entropy, DataProtectionScope.CurrentUser);

                        fileOutputDetails.Write(encrBuffer, 0, encrBuffer.Length);
                    }
                    fileOutputDetails.Close();
                    // Stamped with the same expiry as the PDF, so the sweep removes both files
                    // once that time passes.
                    File.SetLastWriteTime(protDetailsFile, expireDate);

                    // we add only if don't exists
                    var fileNameCacheKey = GenerateCacheKeyFromFullDocumentName(m_oProtDocs.CurrDocFullFileName);
                    // The key comes from the current document's name, not from cacheFileName, so
                    // it matches the keys used by lookups and removals.
                    if (!_fileNameCacheDict.ContainsKey(fileNameCacheKey))
                    {
                        _fileNameCacheDict.Add(fileNameCacheKey, protDetailsFile);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", "Error on create file protection details cache", ex);
            }
            finally
            {
                encrBuffer = null;
            }

            // Always an empty string; the outcome shows only in the log and the dictionary.
            return "";
        }

        /// <summary>
        /// Loads the protection details from the encrypted cache file.
        /// </summary>
        /// <param name="protDetailsFile">The file with the prot details json.</param>
        /// <returns>Protection details from cache file</returns>
        public ProtectionActions.ProtectionDetails LoadFileProtectionDetailsFromCache(string protDetailsFile, out string exceptionMessage)
        {
            exceptionMessage = "";
            // On any failure the caller gets this default details object rather than null, with
            // exceptionMessage set.
            var resultDetails = new ProtectionActions.ProtectionDetails();
            byte[] buffer;
            try
            {
                buffer = File.ReadAllBytes(protDetailsFile);

                // Decryption needs the same entropy and user as CreateFileProtectionDetailsCache;
                // a file written by another user or a corrupted file raises
                // CryptographicException, which the catch below handles.
                encrBuffer = ProtectedData.Unprotect(buffer, _entropy, DataProtectionScope.CurrentUser);

                using (var jsonInputSource = new MemoryStream(encrBuffer))
                {
                    using (var reader = new StreamReader(jsonInputSource, System.Text.Encoding.UTF8))
                    {
                        JsonSerializer jsonserializer = new JsonSerializer();
                        resultDetails = (ProtectionActions.ProtectionDetails)jsonserializer.Deserialize(reader, typeof(ProtectionActions.ProtectionDetails));

                        reader.Close();
                    }
                    jsonInputSource.Close();
                }

                // we add only if don't exists
                var oryginalFileNameCacheKey = GenerateCacheKeyFromFullDocumentName(m_oProtDocs.CurrDocFullFileName);
                // Reached only after a successful decrypt and deserialize, because any exception
                // skips this step.
                if (!String.IsNullOrEmpty(protDetailsFile) && !_fileNameCacheDict.ContainsKey(oryginalFileNameCacheKey))
                {
                    _fileNameCacheDict.Add(oryginalFileNameCacheKey, protDetailsFile);
                }
            }
            catch (Exception ex)
            {
                // The localized message goes to both the caller and the logger.
                exceptionMessage = CoreLoc.Translated.ErrStrLoadMipProtDetailsFromCache;
                _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", exceptionMessage, ex);
            }
            finally
            {
                buffer = null;
                encrBuffer = null;
            }

            return resultDetails;
        }

        /// <summary>
        /// Encrypt the file with DPAPI mechanizm
        /// </summary>
        /// <param name="inputFileName">The full path name of normal file</param>
        /// <param name="outputFileName">The full path name of encrypted file</param>
        /// <param name="openPassword">Passwird used to unprotect the document (retrieved from cached file)</param>
        /// <returns></returns>
        public bool Protect(string inputFileName, string outputFileName, out string openPassword)
        {
            // The input is copied in 16 KB chunks, but the whole file still ends up in memory
            // because ProtectedData works on a single byte array.
            buffer = new Byte[16 * 1024];
            openPassword = "";
            try
            {
                ForceDeleteFileIfExists(outputFileName);

                using (FileStream fileInput = new FileStream(inputFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (FileStream fileOutput = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Write))
                    {
                        using (var jsonInputSource = new MemoryStream())
                        {
                            // The reader's ASCII encoding plays no part: bytes come straight from
                            // its base stream, so binary PDF content is copied exactly.
                            using (var reader = new StreamReader(fileInput, System.Text.Encoding.ASCII))
                            {
                                int numBytes;
                                while ((numBytes = reader.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    jsonInputSource.Write(buffer, 0, numBytes);
                                }

                                reader.Close();
                            }
                            jsonInputSource.Close();

                            // The whole file is encrypted in one call for the current user, with
                            // the same entropy that Unprotect must supply.
                            encrBuffer = ProtectedData.Protect(jsonInputSource.ToArray(), _entropy, DataProtectionScope.CurrentUser);

                            fileOutput.Write(encrBuffer, 0, encrBuffer.Length);
                        }
                        fileOutput.Close();
                    }
                    fileInput.Close();
                }
                // After encryption the plain input file is locked with a new password; success
                // requires a non-empty password, and SecureDecryptedLocalCopy returns an empty one
                // on any failure.
                openPassword = SecureDecryptedLocalCopy(inputFileName);
                return !String.IsNullOrEmpty(openPassword);
            }
            catch (CryptographicException ex)
            {
                // Only cryptographic failures become false; IO errors such as a missing input file
                // propagate to the caller.
                _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", "Error on protect file cache", ex);
                return false;
            }
            finally
            {
                encrBuffer = null;
                buffer = null;
            }
        }

        /// <summary>
        /// Decrypt the file previously encrypted with DPAPI mechanizm
        /// </summary>
        /// <param name="inputFileName">The full path name of encrypted file</param>
        /// <param name="outputFileName">The full path name of decrypted file</param>
        /// <returns></returns>
        public bool Unprotect(string inputFileName, string outputFileName)
        {
            buffer = new Byte[16 * 1024];
            try
            {
                // When the collection gives a document for the output path, nothing is written and
                // true is returned, leaving that file as it is.
                if (m_oProtDocs?.Document?.Documents[outputFileName] == null)
                {
                    ForceDeleteFileIfExists(outputFileName);

                    using (FileStream fileInput = new FileStream(inputFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (FileStream fileOutput = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Write))
                        {
                            using (var jsonInputSource = new MemoryStream())
                            {
                                using (var reader = new StreamReader(fileInput, System.Text.Encoding.ASCII))
                                {
                                    int numBytes;
                                    // Reads raw bytes from the base stream in buffer-sized chunks
                                    // until the end, so the encrypted bytes reach the memory
                                    // stream unchanged.
                                    while ((numBytes = reader.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        jsonInputSource.Write(buffer, 0, numBytes);
                                    }

                                    reader.Close();

                                    // Succeeds only for the same Windows user and entropy used in
                                    // Protect; otherwise a CryptographicException makes the method
                                    // return false.
                                    encrBuffer = ProtectedData.Unprotect(jsonInputSource.ToArray(), _entropy, DataProtectionScope.CurrentUser);

                                    fileOutput.Write(encrBuffer, 0, encrBuffer.Length);
                                }
                                jsonInputSource.Close();
                            }
                            fileOutput.Close();
                        }
                        fileInput.Close();
                    }
                }
                return true;
            }
            catch (CryptographicException ex)
            {
                _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", "Error on unprotect file cache", ex);
                return false;
            }
            finally
            {
                encrBuffer = null;
                buffer = null;
            }
        }

        /// <summary>
        /// Secures the local cached decrypted file name for the protected document full path location.
        /// </summary>
        /// <param name="decryptedFilePath"></param>
        /// <returns></returns>
        private string SecureDecryptedLocalCopy(string decryptedFilePath)
        {
            // An empty password is the failure signal that Protect and CreateFileCacheIfAllowed
            // check.
            string DocUnlockPassword = "";

            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                try
                {
                    DocumentOpenResultEnu docOpenResult;
                    var doc = m_oProtDocs.Documents.Open(decryptedFilePath, true, out docOpenResult, null, new CancellationToken(), true, false, true);

                    try
                    {
                        byte[] tokenBuffer = new byte[16];
                        // The 16 random bytes format through BitConverter.ToString as a
                        // 47-character string of dash-separated hex pairs. This text is what gets
                        // returned, and the other password handed to SetSecurityPrivilegeFlags is
                        // the same text plus "-lock".
                        rng.GetBytes(tokenBuffer);
                        DocUnlockPassword = BitConverter.ToString(tokenBuffer);

                        // The security change runs inside a document transaction and is then
                        // written with a full save.
                        doc.TransactionStart("secure the document");

                        doc.SetSecurityPrivilegeFlags(PDF.Security.EncryptionLevelEnum.Secure256Bit, DocUnlockPassword + "-lock", DocUnlockPassword, unchecked((PDF.Security.PrivilegesFlags)0xfffff140));

                        doc.TransactionEnd();

                        doc.Save(PDF.Document.SaveTypeEnum.FullSave);
                    }
                    finally
                    {
                        // Runs whether or not securing succeeded, so an opened document is closed
                        // either way.
                        doc.SetDMSDocument(m_oProtDocs.Document.DMSDocument);//to avoid removal of references to original DMS doc;

                        //close the document ;for active one we avoid the remove from recently opend maner
                        doc.Documents.Close(doc, false, false);
                    }
                    doc = null;
                }
                catch (Exception ex)
                {
                    // Any failure, including opening the document, clears the password so callers
                    // report failure.
                    DocUnlockPassword = "";
                    _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", "Error on secure uprotected document", ex);
                }
                rng.Dispose();
            }

            // Attributes are applied even when securing failed; setting ReadOnly is why
            // ForceDeleteFileIfExists clears that flag before deleting. Errors here are not caught
            // in this method.
            var attributes = File.GetAttributes(decryptedFilePath);
            attributes = attributes | FileAttributes.Hidden;
            attributes = attributes | FileAttributes.ReadOnly;
            attributes = attributes | FileAttributes.Temporary;

            File.SetAttributes(decryptedFilePath, attributes);

            return DocUnlockPassword;
        }

        /// <summary>
        /// Delete all cached file from cache directory that have expired
        /// </summary>
        public void DeleteExpiredContentCachedFiles()
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(m_oProtDocs.GlobalCachePath);
                if (Directory.Exists(m_oProtDocs.GlobalCachePath))
                {
                    //run through cached files
                    foreach (FileInfo f in dir.GetFiles())
                    {
                        // Every file in the directory is judged only by its last write time, which
                        // cache creation set to the expiry, so a file stamped with tomorrow's time
                        // survives today's sweep. Any other file in the directory with a past time
                        // is removed too.
                        if (f.LastWriteTime < DateTime.Now)
                        {
                            ForceDeleteFileIfExists(f.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on one file stops the sweep for the remaining files and is only
                // logged.
                _logger?.Err($"{nameof(ProtectedDocuments)}.{GetCallerName()}", "Error on delete files with expired content", ex);
            }

        }

        /// <summary>
        /// It's checking if the cached file and the cached prot details file exists, if prot detail exists but cached pdf file not, the dictionary is getting cleared, and pdf doument will be closed and deleted
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        public bool CheckCachedDataIntegration(string pFileName)
        {
            // Hashes the contents of pFileName, so that document must exist or File.OpenRead
            // throws out of this method.
            var cacheFileName = GenerateTempDocumentName(pFileName);
            var cacheKey = GenerateCacheKeyFromFullDocumentName(pFileName);
            var cachedPdfFileName = Path.Combine(m_oProtDocs.GlobalCachePath, Path.GetFileNameWithoutExtension(cacheFileName) + ".pdf");
            var cachedDetailsFile = Path.Combine(m_oProtDocs.GlobalCachePath, Path.GetFileNameWithoutExtension(cacheFileName) + ".json");

            // Only the details file decides the result. Without it, the dictionary entry, the open
            // document and the cached PDF are all removed, and false is returned.
            if (File.Exists(cachedDetailsFile) == false)
            {
                //remove details reference
                if (_fileNameCacheDict.ContainsKey(cacheKey))
                {
                    _fileNameCacheDict.Remove(cacheKey);
                }
                //closing file
                var doc = m_oProtDocs?.Document?.Documents[pFileName];
                if (doc != null)
                {
                    // The collection's lookup by pFileName decides which open document is
                    // released.
                    doc.ReleaseDocument();
                }

                //removing .pdf file
                ForceDeleteFileIfExists(cachedPdfFileName);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Forces the delete file if exists.
        /// </summary>
        /// <param name="fileToDelete">The file to delete.</param>
        public void ForceDeleteFileIfExists(string fileToDelete)
        {
            // File.Delete refuses read-only files, and SecureDecryptedLocalCopy marks files
            // read-only, so that flag is cleared first while other attributes stay.
            if (File.Exists(fileToDelete))
            {
                FileAttributes attributes = File.GetAttributes(fileToDelete);
                //remove read-only attribute
                attributes = attributes & ~FileAttributes.ReadOnly;
                File.SetAttributes(fileToDelete, attributes);
                File.Delete(fileToDelete);
            }
        }

        /// <summary>
        /// Generates the cache key from full document path.
        /// </summary>
        /// <param name="fullDocumentName">Name of the full document.</param>
        /// <returns></returns>
        public string GenerateCacheKeyFromFullDocumentName(string fullDocumentName)
        {
            // The key is the full path without its extension, so C:\docs\report.pdf becomes
            // C:\docs\report before being passed through RemoveProtFileAppend on the protected
            // documents object.
            var fileRealName = Path.Combine(Path.GetDirectoryName(fullDocumentName), Path.GetFileNameWithoutExtension(fullDocumentName));
            return m_oProtDocs.RemoveProtFileAppend(fileRealName);
        }

        public bool IsDocumentExistsInStore(string fullDocumentName)
        {
            // Only the dictionary entry is checked; the cache files on disk are not.
            var fileRealName = GenerateCacheKeyFromFullDocumentName(fullDocumentName);
            return _fileNameCacheDict.ContainsKey(fileRealName);
        }

        /// <summary>
        /// The CallerMemberName attribute fills caller with the name of the calling method, so log
        /// sources read like ProtectedDocuments.Protect.
        /// </summary>
        private static string GetCallerName([CallerMemberName] string caller = null)
        {
            return caller;
        }

    }
}
