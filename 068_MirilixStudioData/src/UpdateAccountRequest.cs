/*
 * Carries the input of the email-based account update: the email selects the account, and the name
 * and flag are written to it, with the flag becoming 1 or 0.
 */
namespace Mirilix.Studio.Data
{
    public class UpdateAccountRequest
    {
        /// <summary>
        /// Email only locates the account; the update never changes it.
        /// </summary>
        private string _email;
        private string _defaultName;
        private bool _showEmail;

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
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
