using System.Windows.Forms;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    ///     Task to refresh and update the information about the <see cref="IStudioClient" /> instance's account
    /// </summary>
    public class UpdateAccountInfoModel : AbstractBusyTask
    {
        private IStudioClient mStudioClient;
        private string mDefaultUserName;
        private bool mShowEmail;
        /// <summary>
        /// Stays 0 until Task runs.
        /// </summary>
        private int mErrorCode;

        /// <summary>
        ///     Constructs a new <see cref="UpdateAccountInfoModel" /> instance
        /// </summary>
        /// 
        /// <param name="studioClient">
        ///     The <see cref="IStudioClient" /> instance, who's account should be updated
        /// </param>
        /// 
        /// <param name="defaultUserName">The default username to display upon login</param>
        /// 
        /// <param name="showEmail">True to display the email; otherwise false</param>
        public UpdateAccountInfoModel(IStudioClient studioClient, string defaultUserName, bool showEmail)
        {
            StudioClient = studioClient;
            DefaultUserName = defaultUserName;
            ShowEmail = showEmail;
        }

        /// <summary>
        ///     Message shown while the account is being updated
        /// </summary>
        public override string DefaultMessage
        {
            get { return Resources.StrStudioProgressUpdatingAccount; }
        }

        /// <summary>
        ///     The <see cref="IStudioClient" /> instance, who's account should be updated
        /// </summary>
        protected IStudioClient StudioClient
        {
            get { return mStudioClient; }
            private set { mStudioClient = value; }
        }

        /// <summary>
        ///     The default username to display upon login
        /// </summary>
        protected string DefaultUserName
        {
            get { return mDefaultUserName; }
            private set { mDefaultUserName = value; }
        }

        /// <summary>
        ///     True to display the email; otherwise false
        /// </summary>
        protected bool ShowEmail
        {
            get { return mShowEmail; }
            private set { mShowEmail = value; }
        }

        /// <summary>
        ///     If the login fails this error code is set
        /// </summary>
        /// 
        /// <see cref="StudioConstants" />
        public int ErrorCode
        {
            get { return mErrorCode; }
            private set { mErrorCode = value; }
        }

        /// <summary>
        ///     Updates the <see cref="IStudioClient" /> instance's account information
        /// </summary>
        public override void Task()
        {
            // The failure is returned as a code instead of thrown. Callers must read ErrorCode
            // after the task to tell success from failure.
            ErrorCode = StudioClient.UpdateAccount(DefaultUserName, ShowEmail);
        }
    }
}
