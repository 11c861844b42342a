/*
 * Parses, checks and formats studio path strings made of a script-engine prefix followed by
 * server, "/@", project ID, "/" and a partial path. FromString and Validate run the same regular
 * expression; FromString splits the match into its three groups, while Validate only reports
 * whether the pattern matches. The constructor stores the parts through private setters, so an
 * instance cannot be changed after it is built. ToString joins the parts with Combine and puts the
 * prefix in front.
 */
using System;
using System.Text.RegularExpressions;

using Mirilix.Script;

namespace Mirilix.Framework.DMS
{
    public class StudioPathString : IStudioPathString
    {

        // ------------------------------------------------------------------------
        // LOCAL DATA
        private string m_sProjectPartialPath;
        private string m_sProjectId;
        private string m_sServer;


        // ------------------------------------------------------------------------
        // OPERATORS
        public static string Combine(string pFolder, string pFile)
        {
            // Null arguments count as empty strings, so Combine(null, "x") gives "/x".
            string sFolder = pFolder ?? string.Empty;
            string sFile = pFile ?? string.Empty;
            string sTempFolder, sTempFile;
            // Every trailing slash on the folder and every leading slash on the file are removed,
            // so the join always has exactly one '/'; for example Combine("a//", "/b") gives
            // "a/b".
            sTempFolder = sFolder.TrimEnd(new char[] { '/' });
            sTempFile = sFile.TrimStart(new char[] { '/' });
            return string.Format("{0}{1}{2}", sTempFolder, '/', sTempFile);
        }

        /// <summary>
        /// Returns null when the text does not match. A null argument is not checked here, and
        /// Regex.Match throws on null input.
        /// </summary>
        public static StudioPathString FromString(string pStudioPathString)
        {

            // See if this is a valid path name.

            Match oMatch = Regex.Match(pStudioPathString, @"^" + ScriptEngine.STUDIO_SERVER_PATH_PREFIX + @"(.+)/@(.+)/(.*)\s*$");
            // Both capture groups are greedy, so group 1 runs to the last "/@" and group 2 runs to
            // the last "/". For example, prefix + "srv/@123/folder/file.pdf" gives server "srv",
            // project "123/folder" and path "file.pdf".
            if (oMatch.Success)
            {
                return new StudioPathString(oMatch.Groups[1].Value, oMatch.Groups[2].Value, oMatch.Groups[3].Value);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same pattern as FromString but returns false for null instead of throwing.
        /// </summary>
        public static bool Validate(string pStudioPathString)
        {
            if (pStudioPathString == null)
                return false;
            // See if this is a valid path name.
            Match oMatch = Regex.Match(pStudioPathString, @"^" + ScriptEngine.STUDIO_SERVER_PATH_PREFIX + @"(.+)/@(.+)/(.*)\s*$");
            return oMatch.Success;
        }


        // ------------------------------------------------------------------------
        // CONSTRUCTOR
        public StudioPathString(string pServer, string pPublicProjectID, string pProjectPath)
        {
            // The arguments are stored exactly as given, with no checks, so a null or empty part
            // is kept as it is.
            Server = pServer;
            ProjectPartialPath = pProjectPath;
            ProjectID = pPublicProjectID;
        }


        // ------------------------------------------------------------------------
        // PROPERTIES
        public string ProjectPartialPath
        {
            get
            {
                return m_sProjectPartialPath;
            }
            private set
            {
                m_sProjectPartialPath = value;
            }
        }

        public string ProjectID
        {
            get
            {
                return m_sProjectId;
            }
            private set
            {
                m_sProjectId = value;
            }
        }

        public string Server
        {
            get
            {
                return m_sServer;
            }
            private set
            {
                m_sServer = value;
            }

        }


        // ------------------------------------------------------------------------
        // STRING OVERRIDE
        public override string ToString()
        {
            // The server and project ID are joined first, and that result is then joined with the
            // partial path, with one slash between each part.
            string sStudioPath;

            sStudioPath = Combine(this.Server, this.ProjectID);
            sStudioPath = Combine(sStudioPath, this.ProjectPartialPath);
            return string.Format(ScriptEngine.STUDIO_SERVER_PATH_PREFIX + "{0}", sStudioPath);
        }
    }


}
