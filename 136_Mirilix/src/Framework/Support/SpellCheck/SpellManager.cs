/*
 * Keeps the list of installed dictionaries and the SpellChecker for the one in use; each
 * dictionary is a subfolder of DICTIONARY_FOLDER named for a culture. Both are built lazily: the
 * first read of Dictionary or Checker scans the folder, picks the dictionary named in preferences
 * (falling back to en-us) and creates its checker. Enumerating does the same scan when the list
 * does not exist yet. SetDictionary swaps the checker for another dictionary, and Unload drops
 * both so the next read rescans. ImportDictionary unpacks a zip archive into a new culture folder
 * and adds it to the list without making it current.
 */
namespace Mirilix.Framework.Support.SpellCheck {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using DradeZa;
    using DradeZa.Util;
    using System.Globalization;

    /// <summary>
    /// Manages all the dictionaries
    /// </summary>
    public class SpellManager : IEnumerable<SpellDictionary> {
        /// <summary>
        /// Each subfolder name is a culture name, with '_' allowed in place of '-'.
        /// </summary>
        public static string DICTIONARY_FOLDER = Mirilix.Utilities.Redline.PreferenceCan.PROGRAMDATA_FILES_LOCATION + "\\Dictionaries";

        List<SpellDictionary> mo_LocalDictionaries;
        SpellChecker mo_SpellChecker;
        SpellDictionary mo_Dictionary;

        public SpellManager() {
            this.mo_LocalDictionaries = null;
            this.mo_SpellChecker = null;
            this.mo_Dictionary = null;
        }

        public SpellDictionary Dictionary {
            get {
                // A null dictionary triggers a full rescan, which also rebuilds the checker.
                if (this.mo_Dictionary == null)
                    loadLocalDictionaries();
                return this.mo_Dictionary;
            }
        }

        public SpellChecker Checker {
            get {
                if (this.mo_SpellChecker == null)
                    loadLocalDictionaries();
                return this.mo_SpellChecker;
            }
        }

        public void SetDictionary(SpellDictionary pDictionary) {
            // Choosing the current dictionary again keeps its checker; otherwise a new native
            // instance is built.
            if (pDictionary != this.mo_Dictionary) {
                this.mo_Dictionary = pDictionary;
                this.mo_SpellChecker = new SpellChecker(this.mo_Dictionary);
            }
        }

        /// <summary>
        /// Reads in a (Packaged) Dictionary
        /// </summary>
        public SpellDictionary ImportDictionary(string pFileName) {
            string createdDirectory = null;
            try {
                // Loading errors are only reported. The list is created before the folder is read,
                // so it exists for the checks below even when reading fails.
                if (this.mo_LocalDictionaries == null) {
                    try {
                        loadLocalDictionaries();
                    } catch (Exception ex) {
                        PDFUtil.Report.Err(ex);
                    }
                }

                if (!File.Exists(pFileName))
                    return null;

                string extension = Path.GetExtension(pFileName).ToLower();

                // Are we importing a compressed dictionary file
                if (extension != ".zip")
                    return null;

                // Get the culture information
                string dictName = Path.GetFileNameWithoutExtension(pFileName);
                // Only the first five characters name the culture. For example, "en_GB_large.zip"
                // gives "en_GB" and then the culture "en-GB"; the folder keeps the underscore
                // form.
                if (dictName.Length > 5)
                    dictName = dictName.Substring(0, 5);

                string cultureName = dictName.Replace('_', '-');
                CultureInfo culture;
                try {
                    culture = CultureInfo.GetCultureInfo(cultureName);
                } catch (Exception ex) {
                    PDFUtil.Report.Err(ex);
                    Redline.Core.DoErrorMessage( String.Format(Mirilix.Properties.Resources.ErrStrSpellingCouldNotFindMatchingCulture, cultureName) );
                    return null;
                }

                // If we already have a dictionary of this Culture, we don't do anything.
                foreach (SpellDictionary dict in this.mo_LocalDictionaries) {
                    if (dict.Culture == culture) {
                        Redline.Core.DoErrorMessage( String.Format(Mirilix.Properties.Resources.ErrStrSpellingDictionaryAlreadyExists, dict.DisplayName ) );
                        return null;
                    }
                }

                string directory = Path.Combine(DICTIONARY_FOLDER, dictName);

                // If there's already a folder, it's a name conflict error
                if (Directory.Exists(directory)) {
                    Redline.Core.DoErrorMessage( String.Format(Mirilix.Properties.Resources.ErrStrSpellingDictionaryAlreadyExists, culture.DisplayName ) );
                    return null;
                }

                // Create the new directory
                Directory.CreateDirectory(directory);
                // Recorded so the catch below can remove a half-filled folder.
                createdDirectory = directory;

                // Setup Input Stream
                using FileStream instream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                using ICSharpCode.SharpZipLib.Zip.ZipInputStream zipinstream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(instream);

                // For each file in the zip archive
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                while ((theEntry = zipinstream.GetNextEntry()) != null) {
                    // Path.GetFileName flattens the archive, so entries land directly in the
                    // folder; directory entries have an empty file name and are skipped.
                    string fileName = Path.GetFileName(theEntry.Name);
                    string destPath = directory + "\\" + fileName;
                    if (!String.IsNullOrEmpty(fileName)) {
                        using FileStream outstream = new FileStream(destPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                        int size = 4096;
                        byte[] data = new byte[4096];

                        // Copies in 4096-byte chunks until Read returns 0.
                        while (true) {
                            size = zipinstream.Read(data, 0, data.Length);
                            if (size > 0) {
                                outstream.Write(data, 0, size);
                            } else {
                                break;
                            }
                        }

                        outstream.Flush();
                        outstream.Close();
                    }
                }

                zipinstream.Close();
                // The constructor throws unless the archive supplied exactly one .aff and one
                // .dic; the outer catch then removes the folder and returns null.
                SpellDictionary dictionary = new SpellDictionary(culture, directory);
                this.mo_LocalDictionaries.Add(dictionary);

                return dictionary;
            } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
                if (createdDirectory != null) {
                    try {
                        Directory.Delete(createdDirectory, true);
                    } catch (Exception deleteEx) {
                        PDFUtil.Report.Err(deleteEx);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Drops the checker and dictionary but keeps the list; the next Dictionary or Checker read
        /// rescans the folder and rebuilds all three.
        /// </summary>
        public void Unload() {
            this.mo_Dictionary = null;
            this.mo_SpellChecker = null;
        }

        #region Private Methods

        void loadLocalDictionaries() {
            // The list is rebuilt from scratch each time; imported dictionaries come back because
            // their folders remain.
            this.mo_LocalDictionaries = new List<SpellDictionary>();

            string[] directories = Directory.GetDirectories(DICTIONARY_FOLDER);

            foreach(string directory in directories) {
                string tmp = Path.GetFileName(directory);
                tmp = tmp.Replace('_', '-');

                // A folder whose name is not a culture, or that lacks exactly one .aff and one
                // .dic, is reported and skipped.
                try {
                    CultureInfo culture = CultureInfo.GetCultureInfo(tmp);
                    SpellDictionary dictionary = new SpellDictionary(culture, directory);
                    this.mo_LocalDictionaries.Add(dictionary);
                } catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Could Not Load Dictionary: " + tmp);
                }
            }

            this.mo_Dictionary = getDictionary(DradeZa.APreferences.Keg.SpellingDictionary);
            this.mo_SpellChecker = new SpellChecker(this.mo_Dictionary);
        }

        /// <summary>
        /// Names are compared in lowercase, matching SpellDictionary.Name. With no match the en-us
        /// dictionary is used, and null is returned when that is missing too.
        /// </summary>
        SpellDictionary getDictionary(string pName) {
            // Inside loadLocalDictionaries the list is already set, so this does not call back
            // into it there.
            if (this.mo_LocalDictionaries == null)
                loadLocalDictionaries();

            string tmp = pName.ToLower();

            foreach (SpellDictionary dict in this.mo_LocalDictionaries) {
                if (dict.Name == tmp)
                    return dict;
            }

            foreach (SpellDictionary dict in this.mo_LocalDictionaries) {
                if (dict.Name == "en-us")
                    return dict;
            }

            return null;
        }

        #endregion

        #region IEnumerable<SpellDictionary> Members

        /// <summary>
        /// Unlike the enumerators, this reads the list without loading it first.
        /// </summary>
        public int Count {
            get {
                return this.mo_LocalDictionaries.Count;
            }
        }

        /// <summary>
        /// Because an iterator body runs lazily, the list is loaded at the first MoveNext rather
        /// than when this is called.
        /// </summary>
        public IEnumerator<SpellDictionary> GetEnumerator() {
            if (this.mo_LocalDictionaries == null)
                loadLocalDictionaries();

            foreach (SpellDictionary dict in this.mo_LocalDictionaries) {
                yield return dict;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            if (this.mo_LocalDictionaries == null)
                loadLocalDictionaries();

            foreach (SpellDictionary dict in this.mo_LocalDictionaries) {
                yield return dict;
            }
        }

        #endregion
    }
}
