/*
 * Declares a login gate that is told of each login's success or failure.
 */
using System.Collections.Concurrent;

namespace Mirilix.Studio.Data.Authentication
{
    public interface IExponentialBackoffChecker
    {
        bool LoginAllowed();
        void SuccessfulLogin();
        void FailedLogin();
    }
}
