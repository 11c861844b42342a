/*
 * Carries the input of the token-based account update: the token identifies the user, whose
 * default name and email-visibility flag are overwritten with these values.
 */
namespace Mirilix.Studio.Data
{
    public class UpdateAccountWebRequest
    {
        private string _userToken;
        private string _defaultName;
        private bool _showEmail;

        public string UserToken
        {
            get
            {
                return _userToken;
            }
            set
            {
                _userToken = value;
            }
        }

        public string DefaultName
        {
            get
            {
                return _defaultName;
            }
            set
            {
                _defaultName = value;
            }
        }

        /// <summary>
        /// False makes the stored flag 0, true makes it 1.
        /// </summary>
        public bool ShowEmail
        {
            get
            {
                return _showEmail;
            }
            set
            {
                _showEmail = value;
            }
        }
    }
}
