/*
 * Derives a file's availability state from a server file record by checking the session flag
 * first, then the lock flag and the lock owner's email against the current user's email.
 */
using System;

namespace Mirilix.Studio.Client.Projects
{
    public class ProjectFileStateCalculator : IProjectFileStateCalculator
    {
        #region Properties
        private readonly String m_oCurrentUserEmail;
        #endregion

        #region Constructors
        public ProjectFileStateCalculator(String pCurrentUserEmail)
        {
            m_oCurrentUserEmail = pCurrentUserEmail;
        }
        #endregion

        #region Methods
        public ProjectFileState Calculate(SDK.Data.ProjectFile pFileResponseObject)
        {
            ProjectFileState lState = ProjectFileState.Available;

            Boolean lIsInSession = pFileResponseObject.InSession;

            // Session status takes precedence: a file that is in a session is reported as
            // InSession even when it is also locked.
            if (lIsInSession)
            {
                lState = ProjectFileState.InSession;
            }
            else
            {
                Boolean lIsLocked = pFileResponseObject.IsLocked;

                String lLockOwnerEmail = pFileResponseObject.LockOwnerEmail;

                Boolean lLockedByCurrentUser = false;

                // A null owner email counts as another user. A locked file with no owner email
                // therefore yields CheckedOut.
                if (lLockOwnerEmail != null)
                {
                    lLockedByCurrentUser = String.Equals(m_oCurrentUserEmail, lLockOwnerEmail, StringComparison.CurrentCultureIgnoreCase);
                }

                if (lIsLocked)
                {
                    // A lock held by another user is CheckedOut; the current user's own lock is CheckedOutByMe.
                    lState = lLockedByCurrentUser ? ProjectFileState.CheckedOutByMe : ProjectFileState.CheckedOut;
                }
                else
                {
                    lState = ProjectFileState.Available;
                }
            }

            return lState;
        }
        #endregion
    }
}
