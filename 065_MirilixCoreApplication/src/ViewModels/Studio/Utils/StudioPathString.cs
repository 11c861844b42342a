using System.Text.RegularExpressions;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio.Utils
{
    public class StudioPathString : IStudioPathString
    {
        /// <summary>
        /// Group 1 is the server (no '/'), group 2 the ID such as 123-456-789, and group 3 the
        /// remainder including its leading '/', or empty when there is none.
        /// </summary>
        private const string WithoutProjectsRegularExpression = @"^studio://([^/]+)/([0-9]{3}\-[0-9]{3}\-[0-9]{3})(/.*)?$";
        private const string RegularExpression = @"^studio://([^/]+)/projects/([0-9]{3}\-[0-9]{3}\-[0-9]{3})(/.*)?$";

        /// <summary>
        /// Treats null as empty and leaves exactly one '/' at the join by trimming trailing slashes
        /// from the folder and leading ones from the file; for example ("a//", "/b") gives "a/b",
        /// and (null, null) gives "/".
        /// </summary>
        public static string Combine(string pFolder, string pFile)
        {
            var studioFolder = pFolder;
            if (pFolder == null)
            {
                studioFolder = string.Empty;
            }
            var studioFile = pFile ?? string.Empty;

            var studioFolderTrimmed = studioFolder.TrimEnd('/');
            var studioFileTrimmed = studioFile.TrimStart('/');

            return $"{studioFolderTrimmed}/{studioFileTrimmed}";
        }

        /// <summary>
        /// Returns null when neither pattern matches. Unlike Validate there is no null check, and
        /// Regex.Match throws ArgumentNullException on a null input.
        /// </summary>
        public static StudioPathString FromString(string pStudioPathString)
        {
            var match = Regex.Match(pStudioPathString, RegularExpression);

            if (match.Success)
            {
                return new StudioPathString(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value);
            }

            match = Regex.Match(pStudioPathString, WithoutProjectsRegularExpression);
            if (match.Success)
            {
                return new StudioPathString(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value);
            }

            return null;
        }

        public static bool Validate(string pStudioPathString)
        {
            return (pStudioPathString != null) && (Regex.Match(pStudioPathString, RegularExpression).Success ||
                                                            Regex.Match(pStudioPathString, WithoutProjectsRegularExpression).Success);
        }

        /// <summary>
        /// Arguments come in the order server, project ID, partial path, matching the regex group
        /// order FromString passes in.
        /// </summary>
        public StudioPathString(string pServer, string pPublicProjectID, string pProjectPath)
        {
            Server = pServer;
            ProjectPartialPath = pProjectPath;
            ProjectID = pPublicProjectID;
        }

        public string ProjectPartialPath { get; private set; }

        public string ProjectID { get; private set; }

        public string Server { get; private set; }

        /// <summary>
        /// The output always uses the form without "projects/", so parsing then formatting can
        /// change the text. An empty partial path adds no trailing "/", so it parses back as
        /// empty.
        /// </summary>
        public override string ToString()
        {
            var serverProjectId = Combine(Server, ProjectID);
            return "studio://" + (string.IsNullOrEmpty(ProjectPartialPath) ? serverProjectId : Combine(serverProjectId, ProjectPartialPath));
        }
    }
}
