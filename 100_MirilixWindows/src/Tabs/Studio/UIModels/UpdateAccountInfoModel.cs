/*
 * Updates the user's account through the studio client as a busy task. Task passes the stored
 * default user name and the show-email flag to UpdateAccount and keeps the integer it returns in
 * ErrorCode for the caller to read after the task finishes.
 */
#region Imports

using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task is actually a member, this violation is false positive")]
    public class UpdateAccountInfoModel : AbstractBusyTask
    {
        private IStudioClient _studioClient;
        private string _defaultUserName;
        private bool _showEmail;
        private int _errorCode;

        public UpdateAccountInfoModel(IStudioClient studioClient, string defaultUserName, bool showEmail)
        {
            StudioClient = studioClient;
            DefaultUserName = defaultUserName;
            ShowEmail = showEmail;
        }

        public override string DefaultMessage
        {
            get { return Resources.StrStudioProgressUpdatingAccount; }
        }

        protected IStudioClient StudioClient
        {
            get { return _studioClient; }
            private set { _studioClient = value; }
        }

        protected string DefaultUserName
        {
            get { return _defaultUserName; }
            private set { _defaultUserName = value; }
        }

        protected bool ShowEmail
        {
            get { return _showEmail; }
            private set { _showEmail = value; }
        }

        /// <summary>
        /// Holds the value that UpdateAccount returned. It stays 0 until Task has run.
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
            private set { _errorCode = value; }
        }

        /// <summary>
        /// This task takes no cancellation token, so once the call starts it runs until
        /// UpdateAccount returns or throws.
        /// </summary>
        public override void Task()
        {
            ErrorCode = StudioClient.UpdateAccount(DefaultUserName, ShowEmail);
        }
    }
}
