/*
 * Plain data holder carrying a user email, a public session identifier and a message, all as
 * settable strings that nothing here validates.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using System.Transactions;
using System.Security.Cryptography;
using IsolationLevel = System.Transactions.IsolationLevel;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
    public class ExitSessionRequest
    {
        public string UserEmail
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as a string, and no format is checked here.
        /// </summary>
        public string PublicSessionID
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }
}
