using System;
using System.IO;
using System.Globalization;

namespace Mirilix.Framework.Support.SpellCheck {
    /// <summary>
    /// Represents a single, local dictionary of the SpellManager.
    /// </summary>
    public class SpellDictionary {
        CultureInfo mo_Culture;
        string ms_Path;
        string aff_path, dict_path;

        /// <summary>
        /// Never construct this object outside of the SpellManager object.
        /// </summary>
        internal SpellDictionary(CultureInfo pCulture, string pPath) {
            this.mo_Culture = pCulture;
            this.ms_Path = pPath;

            // A dictionary folder must hold exactly one .aff and one .dic file; zero or several
            // throw, and SpellManager catches this and skips the folder.
            string[] files = Directory.GetFiles(pPath, "*.aff");
            if (files != null && files.Length == 1)
                this.aff_path = files[0];
            else
                throw new Exception("There must be one .aff file");

            files = Directory.GetFiles(pPath, "*.dic");

            if (files != null && files.Length == 1)
                this.dict_path = files[0];
            else
                throw new Exception("There must be one .dic file");
        }

        /// <summary>
        /// The CultureInfo object associated with this dictionary.
        /// </summary>
        public CultureInfo Culture {
            get { return this.mo_Culture; }
        }

        /// <summary>
        /// The culture name, in lowercase.
        /// </summary>
        public string Name {
            // Lowercased so that comparisons with preference names and "en-us" do not depend on
            // case.
            get { return this.mo_Culture.Name.ToLower(); }
        }

        /// <summary>
        /// The display name of the culture.
        /// </summary>
        public string DisplayName {
            get { return this.mo_Culture.DisplayName; }
        }

        public string AffPath {
            get { return this.aff_path; }
        }

        public string DictPath {
            get { return this.dict_path; }
        }

        /// <summary>
        /// Make sure everyone can treat us as a string.
        /// </summary>
        public override string ToString() {
            return this.DisplayName;
        }
    }
}
