using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Dialogs.Pages;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Moves the project files that the earlier local cache kept (one folder per hashed user
    /// e-mail, one per file GUID) into the current cache (StudioPathUtil), and writes the log that
    /// tells the sign-in not to offer the migration again.
    /// </summary>
    public static class Migrator
    {
        private const int RootFolderID = 0;

        /// <summary>
        /// The root folder of the earlier cache.
        /// </summary>
        public static string GetBaseCachePathRevu10()
        {
            return new Revu10PathFactory(null).GetRootFolder();
        }

        /// <summary>
        /// The data service address of a server host, as the studio client reaches it.
        /// </summary>
        public static string BuildStudioWebServiceURL(string pHostName)
        {
            return "https://" + pHostName + "/RevuDataConnector/RevuDataConnector.DataService.svc";
        }

        public static IDataService GetStudioWebServiceClient(string pServiceURL)
        {
            var binding = new WSHttpBinding(SecurityMode.Transport);
            binding.MaxBufferPoolSize = 104857600;
            binding.MaxReceivedMessageSize = 104857600;
            binding.MessageEncoding = WSMessageEncoding.Mtom;
            binding.ReaderQuotas.MaxBytesPerRead = 104857600;
            binding.ReaderQuotas.MaxStringContentLength = 104857600;
            binding.ReaderQuotas.MaxArrayLength = 104857600;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

            return new DataServiceClient(binding, new EndpointAddress(pServiceURL));
        }

        /// <summary>
        /// The projects the user owns or has joined on the server, each with those of its files
        /// that the earlier cache still holds. Projects with no such file are left out.
        /// </summary>
        public static Dictionary<Project, List<ProjectFile>> GetProjectFilesToMigrate(IDataService pClient, string pHostName,
                                                                                     string pUserEmail, string pUserToken)
        {
            var result = new Dictionary<Project, List<ProjectFile>>();
            var seen = new HashSet<string>();
            int error;

            var projects = new List<Project>();
            projects.AddRange(ReadResponse(pClient.GetProjectsOwned(out error, pUserToken), error).Projects);
            projects.AddRange(ReadResponse(pClient.GetProjectsJoined(out error, pUserToken), error).Projects);

            foreach (var project in projects)
            {
                if (!seen.Add(project.PublicID))
                {
                    continue;
                }

                var contents = ReadResponse(pClient.ListProjectFolderContents(out error, pUserToken, project.PublicID, RootFolderID, true), error);

                var files = new List<ProjectFile>();
                foreach (var projectFile in contents.ProjectFiles)
                {
                    if (File.Exists(GetRevu10Path(pUserEmail, projectFile)))
                    {
                        files.Add(projectFile);
                    }
                }

                if (files.Count > 0)
                {
                    result.Add(project, files);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies a file of the earlier cache to the working and project copies of the current
        /// cache. Returns null when the earlier cache does not hold the file.
        /// </summary>
        public static MigratedProjectFile MigrateFile(string pProjectID, ProjectFile pProjectFile, string pHostName,
                                                      string pUserEmail, IUserCodeProvider pUserCodeProvider)
        {
            string source = GetRevu10Path(pUserEmail, pProjectFile);
            if (!File.Exists(source))
            {
                return null;
            }

            try
            {
                int userCode = pUserCodeProvider.GetUserCodeFor(pHostName, pUserEmail);

                File.Copy(source, StudioPathUtil.ProjectCopyPath(userCode, pProjectFile.ID, pProjectFile.Name), true);
                File.Copy(source, StudioPathUtil.WorkingCopyPath(userCode, pProjectFile.ID, pProjectFile.Name), true);

                return new MigratedProjectFile { Success = true };
            }
            catch (IOException)
            {
                return new MigratedProjectFile { Success = false };
            }
            catch (UnauthorizedAccessException)
            {
                return new MigratedProjectFile { Success = false };
            }
        }

        /// <summary>
        /// Writes the migration log of the user code; its presence marks the migration as done.
        /// </summary>
        public static void LogMigration(Migration pMigration, int pUserCode)
        {
            var serializer = new XmlSerializer(typeof(Migration));
            using (var stream = File.Create(StudioPathUtil.MigrationLogPath(pUserCode)))
            {
                serializer.Serialize(stream, pMigration);
            }
        }

        private static string GetRevu10Path(string pUserEmail, ProjectFile pProjectFile)
        {
            var projectFile = new Mirilix.Studio.Client.SDK.Data.ProjectFile { Guid = pProjectFile.Guid, Name = pProjectFile.Name };
            return new Revu10PathFactory(pUserEmail).GetWorkingCopyPathFor(0, null, projectFile);
        }

        private static MirilixCollaborationResponse ReadResponse(string pXml, int pError)
        {
            if (pError != CErrorCodes.Success)
            {
                throw new StudioException(pError);
            }

            return string.IsNullOrEmpty(pXml)
                ? new MirilixCollaborationResponse()
                : Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(pXml);
        }
    }
}
