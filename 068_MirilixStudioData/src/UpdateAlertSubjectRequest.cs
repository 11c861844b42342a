/*
 * Carries a service account's batch of render-path updates for one alert: the token identifies the
 * caller, AlertID selects the alert, and each Subjects entry targets one markup subject.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    public class UpdateAlertSubjectRequest
    {
        private string _userToken;
        private int _alertId;
        private List<AlertSubjectUpdateData> _subjects;

        public UpdateAlertSubjectRequest()
        {
            // Starting with an empty list means a request with no entries loops zero times;
            // assigning null later would make that loop throw.
            Subjects = new List<AlertSubjectUpdateData>();
        }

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

        public int AlertID
        {
            get
            {
                return _alertId;
            }
            set
            {
                _alertId = value;
            }
        }

        public List<AlertSubjectUpdateData> Subjects
        {
            get
            {
                return _subjects;
            }
            set
            {
                _subjects = value;
            }
        }
    }
}
