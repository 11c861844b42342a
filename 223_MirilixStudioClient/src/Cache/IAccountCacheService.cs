/*
 * Declares per-account cache storage in which each member takes the account's e-mail as its first
 * argument, so every save and load is scoped to one user. It pairs Save and Load calls for project
 * IDs, account info, configurations, session nodes and alerts, with separate calls for the user ID
 * and the default name. VerifyCredentials and JoinProject answer with a Boolean, and
 * ClearCredentials is the one member named as a removal.
 */
using System.Collections.Generic;

using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client.Cache
{
    public interface IAccountCacheService
    {

        void SaveCredentials(string userEmail, string userPassword);

        void ClearCredentials(string userEmail);

        void SaveProjectIDs(string userEmail, IEnumerable<string> publicProjectIDs);

        void SaveAccountInfo(string userEmail, AccountInfo accountInfo);

        void SaveConfigurations(string userEmail,
                                IEnumerable<Configuration> configurations);

        /// <summary>
        /// AddSessionNode and AddJoinedProject take a single entry, beside the Save methods that
        /// take whole collections.
        /// </summary>
        void AddSessionNode(string userEmail,
                            SessionNode newNode);

        void SaveSessionNodes(string userEmail,
                              IEnumerable<SessionNode> sessionNodes);

        void AddJoinedProject(string userEmail, string publicProjectID);

        bool VerifyCredentials(string userEmail, string userPassword);

        AccountInfo LoadAccountInfo(string userEmail);

        IEnumerable<string> LoadProjectIDs(string userEmail);

        bool JoinProject(string userEmail, string publicProjectID);

        IEnumerable<Configuration> LoadConfigurations(string userEmail);

        IEnumerable<SessionNode> LoadSessionNodes(string userEmail);

        void SaveUserID(string userEmail, int userID);

        void SaveDefaultName(string userEmail, string defaultName);

        int GetUserID(string userEmail);

        string GetUserName(string userEmail);

        void SaveAlerts(string email, AlertResponse[] alerts);

        AlertResponse[] LoadAlerts(string email);
    }
}
