/*
 * Describes one workflow read from a manifest, with defaults for a missing start page, language
 * and version. The version string is split into integer major and minor parts, which
 * IsNewerVersionThan compares. The page, icon and profile paths are resolved against DirectoryPath
 * unless they are already web addresses. The BBCLOUD key is special-cased to the cloud address.
 */
namespace Mirilix.Windows.Dialogs.Workflows
{
    using Redline = Mirilix.Framework.Redline;

    using System;
    using System.IO;

    public class Workflow
    {
        // defaults if not set
        private static readonly string ENGLISH_LANG_CODE = "en";
        private static readonly string VERSION_ONE = "1.0";
        private static readonly string DEFAULT_START_PAGE = "index.html";

        public Workflow(string key, string path, string name, string descr, string icon, string image, string startPage, string profile, string profileFile, string language, string version, int orderBy, string welcomePage, string dataSource, bool hasNewMajorVersion)
        {
            Key = key;
            Name = name;
            Description = descr;
            Icon = icon;
            Image = image;
            // Only null gets the default; an empty start page stays empty and later resolves to
            // null.
            StartPage = startPage ?? DEFAULT_START_PAGE;
            Profile = profile;
            ProfileFile = profileFile;
            DirectoryPath = path;

            LanguageCode = language ?? ENGLISH_LANG_CODE;
            SetMajorAndMinorVersions(version ?? VERSION_ONE);

            OrderBy = orderBy;
            WelcomePage = welcomePage;

            DataSource = dataSource;
            HasNewMajorVersion = hasNewMajorVersion;

            if (string.IsNullOrEmpty(Name))
            {
                Name = profile;
            }
        }

       
        /// <summary>
        /// Examples: "2.3" gives 2 and 3, "2" gives 2 and 0, and "2.3.7" ignores the 7. "2.x" or
        /// "v2" throws InvalidDataException, so a malformed manifest version fails the constructor.
        /// </summary>
        private void SetMajorAndMinorVersions(string version)
        {
            var parts = version.Split('.');
            if (parts.Length < 1)
            {
                throw new InvalidDataException("Bad workflow manifest: malformed version string");
            }

            if (!int.TryParse(parts[0], out int major))
            {
                throw new InvalidDataException("Bad workflow manifest: malformed version string");
            }

            var minor = 0;
            if (parts.Length >= 2 && !int.TryParse(parts[1], out minor))
            {
                throw new InvalidDataException("Bad workflow manifest: malformed version string");
            }

            MajorVersion = major;
            MinorVersion = minor;
        }

        public string Key { get; }

        public string LanguageCode { get; }

        public int MajorVersion { get; private set; }

        public int MinorVersion { get; private set; }

        public string Name { get; }

        public string Description { get; }

        public string Icon { get; }

        public string Image { get; }

        public string StartPage { get; }

        public string Profile { get; }

        public string ProfileFile { get; }

        public string DirectoryPath { get; }

        public int OrderBy { get; }

        public string WelcomePage { get; }

        public string DataSource { get; }

        public bool HasNewMajorVersion { get; set; }

        /// <summary>
        /// Null unless both the directory and the icon name are present; otherwise it is the icon
        /// file path under the workflow directory.
        /// </summary>
        public string IconSource
        {
            get
            {
                if (string.IsNullOrEmpty(DirectoryPath) || string.IsNullOrEmpty(Icon))
                {
                    return null;
                }

                return Path.Combine(DirectoryPath, Icon);
            }
        }

        private static readonly string HTTPS_PREFIX = "https:";

        public string StartPageUrl
        {
            get
            {
                // The BBCLOUD key opens the cloud address from the core framework, or a built-in
                // fallback when that is null, and StartPage is ignored.
                if (Key == "BBCLOUD")
                {
                    return Redline.Core.MirilixCloudUrl ?? "https://app.cloud.example/";
                }

                // Only absolute http or https URIs are used as given. A relative name such as
                // index.html is resolved against DirectoryPath, which can give null.
                if (!IsUrl(StartPage))
                {
                    return AbsoluteStartPagePath;
                }

                return StartPage;
            }
        }

        public string WelcomePageUrl
        {
            get
            {
                if (WelcomePage == null)
                {
                    return null;
                }

                return GetAbsolutePath(WelcomePage);
            }
        }

        /// <summary>
        /// Values starting with "https:" are returned unchanged and other values are joined to
        /// DirectoryPath. An empty input or a missing directory gives null.
        /// </summary>
        private string GetAbsolutePath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return null;
            }

            if (relativePath.StartsWith(HTTPS_PREFIX))
            {
                return relativePath;
            }
            else if (!string.IsNullOrEmpty(DirectoryPath))
            {
                return Path.Combine(DirectoryPath, relativePath);
            }

            return null;
        }

        public string AbsoluteStartPagePath
        {
            get { return GetAbsolutePath(StartPage); }
        }

        public string AbsoluteProfilePath
        {
            get { return GetAbsolutePath(ProfileFile); }
        }

        /// <summary>
        /// Compares the major versions first and the minor versions only when the majors match. So
        /// 2.0 is newer than 1.9, while 1.2 is not newer than 1.2. wf must not be null.
        /// </summary>
        public bool IsNewerVersionThan(Workflow wf)
        {
            if (MajorVersion > wf.MajorVersion)
            {
                return true;
            }
            else if (MajorVersion < wf.MajorVersion)
            {
                return false;
            }

            return MinorVersion > wf.MinorVersion;
        }

        private static bool IsUrl(string str)
        {
            // Uri.TryCreate with UriKind.Absolute rejects relative paths, and the scheme check
            // rejects absolute URIs that are not web addresses, such as file paths.
            bool result = Uri.TryCreate(str, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            return result;
        }
    }
}
