// The factories create it instead of FontCache when the preference "Fonts.FontCacheExtension" is on
// (the default): the font cache extended to the fonts a user installed for himself only (Windows
// keeps those in %LOCALAPPDATA%\Microsoft\Windows\Fonts, outside the system font folder FontCache
// scans).
using System;
using System.Collections.Generic;
using System.IO;

namespace DradeZa.Fonts.Cache
{
    public class FontCacheExtension : FontCache
    {
        private static FontCacheExtension _instance;

        protected FontCacheExtension(bool pRebuild)
            : base(pRebuild)
        {
        }

        /// <summary>
        /// The one extended cache of the process, loaded (or, with pRebuild, rebuilt) on first use.
        /// </summary>
        public static new FontCacheExtension Create(bool pRebuild = false)
        {
            if (_instance == null)
            {
                _instance = new FontCacheExtension(pRebuild);
            }
            return _instance;
        }

        /// <summary>
        /// The per-user font folder.
        /// </summary>
        public static string UserFontFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows", "Fonts"); }
        }

        /// <summary>
        /// The system fonts, then the TrueType fonts and collections of the per-user font folder.
        /// </summary>
        protected override string[] GetSystemFontFiles()
        {
            List<string> list = new List<string>(base.GetSystemFontFiles());
            string folder = UserFontFolder;
            if (Directory.Exists(folder))
            {
                list.AddRange(Directory.GetFiles(folder, "*.ttf"));
                list.AddRange(Directory.GetFiles(folder, "*.ttc"));
            }
            return list.ToArray();
        }
    }
}
