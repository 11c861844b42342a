using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
using System.IO;
using DradeZa.Util;
using DradeZa.Objects;
using Mirilix.RegisteredApp.Licensing;
using ICSharpCode.SharpZipLib.Zip;
using DradeZa;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Support.SpellCheck
{
    /// <summary>
    /// Manages the spell-check dictionaries, one subfolder of DICTIONARY_FOLDER per culture. The
    /// list loads lazily on first use of any member that needs it.
    /// </summary>
    public class SpellManager : IEnumerable<SpellDictionary>
    {
        public static string DICTIONARY_FOLDER = null;
        private Redline m_oRedline = null;
        private List<SpellDictionary> m_oDictionaryList = null;
        private SpellChecker m_oSpellChecker = null;
        private SpellDictionary m_oDictionary = null;

        static SpellManager()
        {
            // Common application data is shared by all users of the machine.
            string lsBBPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            DICTIONARY_FOLDER = lsBBPath + "\\Mirilix Software" + "\\Redline\\Dictionaries";
        }

        public SpellManager(Redline pRedline)
        {
            m_oRedline = pRedline;
            m_oDictionaryList = null;
            m_oSpellChecker = null;
            m_oDictionary = null;
        }

        /// <summary>
        /// Triggers the lazy load. The result can still be null when neither the preferred language
        /// nor en-us has a dictionary.
        /// </summary>
        public SpellDictionary Dictionary
        {
            get
            {
                if (m_oDictionary == null)
                    LoadDictionaries();
                return m_oDictionary;
            }
        }

        public SpellChecker Checker
        {
            get
            {
                if (m_oSpellChecker == null)
                    LoadDictionaries();
                return m_oSpellChecker;
            }
        }

        /// <summary>
        /// A new checker is built only when a different dictionary instance is passed in.
        /// </summary>
        public void SetDictionary(SpellDictionary pDictionary)
        {
            if (pDictionary != m_oDictionary)
            {
                m_oDictionary = pDictionary;
                m_oSpellChecker = new SpellChecker(m_oDictionary);
            }
        }
        
        /// <summary>
        /// Import a new dictionary from a zip file.
        /// </summary>
        /// <param name="pFileName">File to import.</param>
        /// <returns>If import is successfull, returns the new dictionary.  Otherwise null.</returns>
        public SpellDictionary ImportDictionary(string pFileName)
        {
            // Every failure ends in null. Invalid or duplicate cultures also show an error
            // message, and unexpected exceptions are only logged.
            string lsCreatedPath = null;
            try
            {
                //If we don't have a dictionary list, load it.
                if (m_oDictionaryList == null)
                {
                    try
                    {
                        LoadDictionaries();
                    }
                    catch (Exception leException)
                    {
                        PDFUtil.Report.Err(leException);
                    }
                }

                if (!File.Exists(pFileName))
                    return null;
                
                //Import needs to be a zip file.
                string lsExt = Path.GetExtension(pFileName).ToLower();
                if (lsExt != ".zip")
                    return null;

                //use the files culture tag to get the culture and make sure we don't already have a dictionary of that type.
                string lsCultureTag = Path.GetFileNameWithoutExtension(pFileName);
                // Only the first five characters of the file name are used. For example,
                // "en_GB_extra.zip" gives "en_GB", which is read as the culture "en-GB".
                if (lsCultureTag.Length > 5)
                    lsCultureTag = lsCultureTag.Substring(0, 5);

                //Underscores in the name stand for hyphens in the culture name.
                string lsCultureName = lsCultureTag.Replace('_', '-');
                
                CultureInfo lCI;
                //Make sure the culture name is valid.
                try
                {
                    lCI = CultureInfo.GetCultureInfo(lsCultureName);
                }
                catch (Exception leException)
                {
                    //Exception thrown if invalid culture name
                    PDFUtil.Report.Err(leException);

                    m_oRedline.DoErrorMessage(string.Format(Resources.SpellManager_BadCulture,lsCultureName));
                    return null; 
                }

                //Do we already have a dictionary for this culture name?
                foreach (SpellDictionary lDict in m_oDictionaryList)
                    if (lDict.Culture == lCI)
                    {
                        //Error, already have this dictionary
                        m_oRedline.DoErrorMessage(string.Format(Resources.SpellManager_DictionaryExists, lDict.DisplayName));
                        return null;
                    }


                /* If we make it here, everything looks ok and we can process the dictionary.
                 * Unzip the files inside the zip and then add the new dictionary to our list and return it. */

                //Create path
                string lsDictionaryPath = Path.Combine(DICTIONARY_FOLDER, lsCultureTag);

                //Dictionary folder shouldn't exist, create it
                if (Directory.Exists(lsDictionaryPath))
                {
                    //Error, already have this dictionary
                    m_oRedline.DoErrorMessage(string.Format(Resources.SpellManager_DictionaryExists, lCI.DisplayName));
                    return null;
                }
                // The folder is created before extraction begins; it is removed again if the import
                // fails.
                Directory.CreateDirectory(lsDictionaryPath);
                lsCreatedPath = lsDictionaryPath;

                //Create stream
                using System.IO.FileStream lFileStream = new System.IO.FileStream(pFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                using (ZipInputStream lZipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(lFileStream))
                {
                    //Unzip the various dictionary files
                    ZipEntry lTheEntry;
                    while ((lTheEntry = lZipStream.GetNextEntry()) != null)
                    {
                        // Path.GetFileName flattens the archive, so entries with the same name in
                        // different folders are written to the same file, and the later one
                        // overwrites the earlier.
                        string lsEntryName = Path.GetFileName(lTheEntry.Name);
                        string lsOutId = lsDictionaryPath + "\\" + lsEntryName;
                        // create a file for the zip file. 
                        if (!string.IsNullOrEmpty(lsEntryName))
                        {
                            using System.IO.FileStream lStream = new System.IO.FileStream(lsOutId, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                            int lSize = 4096;
                            byte[] baData = new byte[4096];
                            while (true)
                            {
                                // A Read that returns 0 marks the end of the current entry, not of
                                // the archive.
                                lSize = lZipStream.Read(baData, 0, baData.Length);
                                if (lSize > 0)
                                    lStream.Write(baData, 0, lSize);
                                else
                                    break;
                            }
                            lStream.Flush();
                            lStream.Close();
                        }
                    }
                    lZipStream.Close();

                    //Create and add a new dictionary to the list.
                    SpellDictionary lDict = new SpellDictionary(lCI, lsDictionaryPath);
                    // The new dictionary is added to the list but is not selected; SetDictionary
                    // does that.
                    m_oDictionaryList.Add(lDict);
                    return lDict;
                }
            }
            catch (Exception leException)
            {
                PDFUtil.Report.Err(leException);
                if (lsCreatedPath != null)
                {
                    try
                    {
                        Directory.Delete(lsCreatedPath, true);
                    }
                    catch (Exception leDeleteException)
                    {
                        PDFUtil.Report.Err(leDeleteException);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Only the current dictionary and checker are dropped. The next access to Dictionary or
        /// Checker reloads the whole list from disk.
        /// </summary>
        public void Unload()
        {
            m_oDictionary = null;
            m_oSpellChecker = null;
        }
        
        
        /// <summary>
        /// Rebuilds the list from the folders on disk. A folder whose name is not a valid culture
        /// is logged and skipped. Directory.GetDirectories throws if DICTIONARY_FOLDER does not
        /// exist.
        /// </summary>
        private void LoadDictionaries()
        {   
            m_oDictionaryList = new List<SpellDictionary>();

            //Get all possable language paths.
            string[] lsLangPaths = Directory.GetDirectories(DICTIONARY_FOLDER);
            foreach (string lsDictionaryPath in lsLangPaths)
            {
                //Get culture and make sure culture is valid.
                string lsCultureTag = Path.GetFileName(lsDictionaryPath);
                //Underscores in the folder name stand for hyphens in the culture name.
                lsCultureTag = lsCultureTag.Replace('_', '-');

                try
                {
                    CultureInfo lCI = CultureInfo.GetCultureInfo(lsCultureTag);
                    SpellDictionary lSD = new SpellDictionary(lCI, lsDictionaryPath);
                    m_oDictionaryList.Add(lSD);
                }
                catch (Exception leException)
                {
                    //Exception thrown if invaild culture name
                    PDFUtil.Report.Err(leException, "Could Not Load Dictionary: " + lsCultureTag);
                }
            }

            //Set the dictionary and spellchecker.
            string lsLocalLanguage = PreferenceKeg.SpellingDictionary;
            m_oDictionary = GetDictionaryForLanguage(lsLocalLanguage);
            m_oSpellChecker = new SpellChecker(m_oDictionary);
        }

        /// <summary>
        /// Get the dictionary for the local language (culture).  If none
        /// is found for the local language, returns a default English dictionary.
        /// </summary>
        /// <param name="pLanguage">Local language to get dictionary for.</param>
        /// <returns>Dictionary for local language or the default English dictionary.</returns>
        private SpellDictionary GetDictionaryForLanguage(string pLanguage)
        {
            if (m_oDictionaryList == null)
                LoadDictionaries();

            // The lower-cased preference is compared with each dictionary's Name, and en-us is the
            // fallback.
            string lsCultureTag = pLanguage.ToLower();
            //Is there a dictionary for the local culture?
            foreach (SpellDictionary lDict in m_oDictionaryList)
            {
                if (lDict.Name == lsCultureTag)
                    return lDict;
            }

            //No dictionary for the local culture, get the default English dictionary.
            foreach (SpellDictionary lDict in m_oDictionaryList)
            {
                if (lDict.Name == "en-us")
                    return lDict;
            }

            //No dictionaries at all, return null
            return null;
        }

        /// <summary>
        /// Enumerating the manager triggers the lazy load.
        /// </summary>
        public IEnumerator<SpellDictionary> GetEnumerator()
        {
            if (m_oDictionaryList == null)
                LoadDictionaries();

            //Foreach over each dictionary.
            foreach (SpellDictionary lDict in m_oDictionaryList)
            {
                yield return lDict;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (m_oDictionaryList == null)
                LoadDictionaries();

            //Foreach over each dictionary.
            foreach (SpellDictionary lDict in m_oDictionaryList)
            {
                yield return lDict;
            }
        }

        public int Count
        {
            get
            {
                if (m_oDictionaryList == null)
                    LoadDictionaries();
                return m_oDictionaryList.Count;
            }
        }
    }
}
