/*
 * Carries a service account's status change for one Qdio job: the token identifies the caller,
 * JobID selects the job, and JobStatus is written to it.
 */
namespace Mirilix.Studio.Data
{
    public class UpdateQdioJobRequest
    {
        private string _userToken;
        private int _jobId;
        private int _itemId;
        private int _status;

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

        public int JobID
        {
            get
            {
                return _jobId;
            }
            set
            {
                _jobId = value;
            }
        }

        public int ItemID
        {
            get
            {
                return _itemId;
            }
            set
            {
                _itemId = value;
            }
        }

        /// <summary>
        /// Backed by the field named _status; the operation stores this integer on the job
        /// unchanged.
        /// </summary>
        public int JobStatus
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
    }
}
