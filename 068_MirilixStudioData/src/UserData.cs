using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Plain holder for a user row. Integer flags default to 0, string fields default to empty
    /// rather than null, and Created defaults to DateTime.MinValue.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// This is the ID of the user in question
        /// </summary>
        protected int userID;
        /// <summary>
        /// Has the email been validated?
        /// </summary>
        protected int emailValidated = 0;
        /// <summary>
        /// When the user was created
        /// </summary>
        protected DateTime created;
        /// <summary>
        /// Status of the user
        /// </summary>
        protected int userStatus;
        /// <summary>
        /// Will this user allow his email to be shown in the Markup or in Chat
        /// </summary>
        protected int showEmail = 0;
        /// <summary>
        /// Access from the main entry page
        /// </summary>
        protected int serverAccess = 0;
        /// <summary>
        /// Access from the new session dialog
        /// </summary>
        protected int createSession = 0;
        /// <summary>
        /// Access from the new project dialog
        /// </summary>
        protected int createProject = 0;

        /// <summary>
        /// Getter/setter for the user ID
        /// </summary>
        public int UserID
        {
            get { return (userID); }
            set { userID = value; }
        }

        /// <summary>
        /// Getter/setter for the User email
        /// </summary>
        public string Email
        {
            get { return (email); }
            set { email = value; }
        }
        /// <summary>
        /// Getter setter for the email validated flag.
        /// </summary>
        public int EmailValidated
        {
            get { return (emailValidated); }
            set { emailValidated = value; }
        }
        /// <summary>
        /// Getter/setter for the Password
        /// </summary>
        public string PasswordHash
        {
            get { return (passwordHash); }
            set { passwordHash = value; }
        }
        /// <summary>
        /// Getter/setter for the Default User name.
        /// </summary>
        public string DefaultName {
            get { return (defaultName); }
            set { defaultName = value; }
        }
        /// <summary>
        /// Getter/setter for creation date.
        /// </summary>
        public DateTime Created
        {
            get { return (created); }
            set { created = value; }
        }
        /// <summary>
        /// Getter/setter for the User status.
        /// </summary>
        public int UserStatus
        {
            get { return (userStatus); }
            set { userStatus = value; }
        }
        /// <summary>
        /// Getter/setter for the User's show email flag.
        /// </summary>
        public int ShowEmail
        {
            get { return (showEmail); }
            set { showEmail = value; }
        }
        /// <summary>
        /// Getter/setter for the Users token.
        /// </summary>
        public string Token
        {
            get { return (token); }
            set { token = value; }
        }
        /// <summary>
        /// Getter/setter for the Users language
        /// </summary>
        public string Language
        {
            get { return (language); }
            set { language = value; }
        }
        /// <summary>
        /// Getter/setter for the server access
        /// </summary>
        public int ServerAccess
        {
            get { return (serverAccess); }
            set { serverAccess = value; }
        }
        /// <summary>
        /// Getter/setter for the create sessions
        /// </summary>
        public int CreateSession
        {
            get { return (createSession); }
            set { createSession = value; }
        }
        /// <summary>
        /// Getter/setter for the create projects
        /// </summary>
        public int CreateProject
        {
            get { return (createProject); }
            set { createProject = value; }
        }

        /// <summary>
        /// These are the fields contained within the user structure
        /// </summary>
        protected string email = String.Empty;
        /// <summary>
        /// Like email, these start empty, so callers reading them never receive null unless null is
        /// assigned.
        /// </summary>
        protected string passwordHash = String.Empty;
        protected string defaultName = String.Empty;
        protected string token = String.Empty;
        protected string language = String.Empty;
    }
}
