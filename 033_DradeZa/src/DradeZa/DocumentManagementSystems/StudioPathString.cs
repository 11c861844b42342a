namespace DradeZa.DocumentManagementSystems
{
    using System;
    using System.Text.RegularExpressions;

    public class StudioPathString
    {
        private string m_sProjectPath;
        private string m_sPublicID;
        private string m_sServer;

        public static string Combine(string pFolder, string pFile)
        {
            // Null parts count as empty, and all slashes at the join are trimmed so exactly one
            // separates the parts: ("a/", "/b") gives "a/b" and (null, "b") gives "/b".
            return string.Format("{0}/{1}", (pFolder ?? string.Empty).TrimEnd(new char[] { '/' }), (pFile ?? string.Empty).TrimStart(new char[] { '/' }));
        }

        public static StudioPathString FromString(string pStudioPathString)
        {
            Match match = Regex.Match(pStudioPathString, @"^studio://([^/]+)/([0-9]{3}\-[0-9]{3}\-[0-9]{3})(/.*)?$");
            if (match.Success)
            {
                return new StudioPathString(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value);
            }
            return null;
        }

        public StudioPathString(string pServer, string pPublicProjectID, string pProjectPath)
        {
            this.Server = pServer;
            this.ProjectPath = pProjectPath;
            this.ProjectID = pPublicProjectID;
        }

        public override string ToString()
        {
            // Rebuilding the example gives "srv/123-456-789", then "srv/123-456-789/f/a.pdf" once
            // Combine strips the path's leading slash, so parsed strings round-trip; the
            // constructor itself does not validate its arguments.
            string pFile = Combine(this.Server, this.ProjectID);
            if (!string.IsNullOrEmpty(this.ProjectPath))
            {
                pFile = Combine(pFile, this.ProjectPath);
            }
            return string.Format("studio://{0}", pFile);
        }

        public static bool Validate(string pStudioPathString)
        {
            return ((pStudioPathString != null) && Regex.Match(pStudioPathString, @"^studio://([^/]+)/([0-9]{3}\-[0-9]{3}\-[0-9]{3})(/.*)?$").Success);
        }

        public string ProjectPath
        {
            get
            {
                return this.m_sProjectPath;
            }
            private set
            {
                this.m_sProjectPath = value;
            }
        }

        public string ProjectID
        {
            get
            {
                return this.m_sPublicID;
            }
            private set
            {
                this.m_sPublicID = value;
            }
        }

        public string Server
        {
            get
            {
                return this.m_sServer;
            }
            private set
            {
                this.m_sServer = value;
            }
        }
    }
}
