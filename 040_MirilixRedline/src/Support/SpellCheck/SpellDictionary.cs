/*
 * Describes one spell-check dictionary folder: a culture plus the paths of the single .aff and
 * single .dic file found there. The constructor searches the folder once and throws unless it
 * finds exactly one file of each kind, so every instance has both paths set. Name is the
 * lowercased culture name and serves as the key for stored custom words. ToString returns the
 * display name, so list controls show it directly.
 */
using System;
using System.Globalization;
using System.IO;

namespace Mirilix.Redline.Support.SpellCheck
{
    /// <summary>
    /// this class represents a dictionary we can use for spell checking
    /// </summary>
    public class SpellDictionary
    {
        /* Fields */
        private CultureInfo m_Culture;
        private String m_sPath;
        private String m_sAffPath;
        private String m_sDicPath;

        /* Constructors */
        internal SpellDictionary(CultureInfo pCulture, String pPath)
        {
            m_Culture = pCulture;
            m_sPath = pPath;

            // With a three-letter extension pattern, Directory.GetFiles also matches longer
            // extensions that start with it. It throws if the folder does not exist.
            var affFiles = Directory.GetFiles(pPath, "*.aff");
            // No .aff file or several of them both throw, before the .dic search is made.
            if (affFiles != null && affFiles.Length == 1)
            {
                m_sAffPath = affFiles[0];
            }
            else
                throw new Exception("There must be one .aff file");

            var dicFiles = Directory.GetFiles(pPath, "*.dic");
            if (dicFiles != null && dicFiles.Length == 1)
            {
                m_sDicPath = dicFiles[0];
            }
            else
                throw new Exception("There must be one .dic file");
        }

        /* Properties */
        public CultureInfo Culture
        {
            get { return m_Culture;}
        }

        public String Name
        {
            // Lowercased, so "en-US" becomes "en-us". SpellChecker reads and adds custom words
            // under this key.
            get { return m_Culture.Name.ToLower(); }
        }

        public String DisplayName
        {
            get { return m_Culture.DisplayName; }
        }

        public String AffPath
        {
            get { return m_sAffPath; }
        }

        public String DictPath
        {
            get { return m_sDicPath; }
        }

        #region ToString
        /// <summary>
        /// ToString implementated to allow for easy display of dictionaries in Winforms controls
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return DisplayName;
        }
        #endregion ToString
    }
}
