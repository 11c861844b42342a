/*
 * Carries the inputs for changing a shared item's link: the caller's user token, the item's ID,
 * and its enabled, hidden and flatten states, stored as plain get/set properties with no
 * validation or defaults beyond the type defaults.
 */
using System;

namespace Mirilix.Studio.Data
{
    public class UpdateShareLinkRequest
    {
        private String _userToken;

        private int _sharedItemID;

        private bool _isEnabled;

        private bool _isHidden;

        private int _flattenState;

        public String UserToken
        {
            get { return _userToken; } set { _userToken = value; }
        }

        public int SharedItemID
        {
            get { return _sharedItemID; } set { _sharedItemID = value; }
        }

        public bool Enabled
        {
            get { return _isEnabled; } set { _isEnabled = value; }
        }

        public bool Hidden
        {
            get { return _isHidden; } set { _isHidden = value; }
        }

        public int FlattenState
        {
            get { return _flattenState; }
            set { _flattenState = value; }
        }
    }
}
