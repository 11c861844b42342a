using System;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// Class that track user failed login attempts as well as can test if the user can login based on the amount of time that has passed
    /// since the last failed login attempt.
    /// </summary>
    public class ExponentialBackoffChecker : IExponentialBackoffChecker
    {
        private readonly StudioDbContext _context;
        private readonly string _email;

        public ExponentialBackoffChecker(StudioDbContext dbcontext, string userEmail)
        {
            _context = dbcontext;
            _email = userEmail;
        }

        /// <summary>
        /// Returns if login is allowed.  Will throw a <see cref="StudioException"/> derived exception if the email is not associated
        /// with a user in the user database.
        /// </summary>
        /// <returns>True if the user can attempt a login now, or if no login attempts have been made yet.</returns>
        public bool LoginAllowed()
        {
            // This is a read-only query. AsNoTracking keeps it from attaching entities that later
            // SaveChanges calls on this context would track.
            var query = (from s in _context.Users.AsNoTracking() where s.Email == _email select s);
            var matchingUser = query.FirstOrDefault();

            if(matchingUser == null)
            {
                throw new StudioException(12001);
            }

            // A user with no recorded attempts or no attempt time has no backoff, so login is
            // allowed right away.
            if (matchingUser.LoginAttempts == null || matchingUser.LastLoginAttemptTime == null)
            {
                return true; //don't waste time doing all this computation if you don't have to.
            }
            else
            {
                return DoBackOffCalculation(matchingUser.LoginAttempts.Value, matchingUser.LastLoginAttemptTime.Value);
            }
        }


        /// <summary>
        /// Called when a login succeeds.  Resets the LoginAttempts to 0 and the LastLoginAttemptTime to the UTC now. Throws a
        /// <see cref="StudioException"/> if the email is not associated with a user.
        /// </summary>
        public void SuccessfulLogin()
        {
            var matchingUser = (from s in _context.Users where s.Email == _email select s).FirstOrDefault();

            if(matchingUser == null) throw new StudioException(12002, "The username or password provided is null or empty.");

            // A user in Incorrect status is refused even with valid credentials. A recovery email
            // is sent and the attempt counter is left unchanged.
            if(matchingUser.UserStatus == UserStatus.Closed)
            {
                StudioUtilities.SendRecoverAccountEmail(_context, matchingUser);
                throw new StudioException(12009);
            }
            else
            {
                matchingUser.LoginAttempts = 0;
                matchingUser.LastLoginAttemptTime = DateTime.UtcNow;
                _context.SaveChanges();
            }
        }

        /// <summary>
        /// Called when a login fails.  Increments the login attempts and sets the LastLoginAttemptTime to UTC now.  Throws a
        /// <see cref="StudioException"/> if the email is not associated with a user.
        /// </summary>
        public void FailedLogin()
        {
            var matchingUser = (from s in _context.Users where s.Email == _email select s).FirstOrDefault();
            if (matchingUser == null) throw new StudioException(12002, "The username or password provided is null or empty.");
            // A null counter means no attempts have been recorded yet, so the first failure starts
            // the count at 1.
            if (matchingUser.LoginAttempts == null)
            {
                matchingUser.LoginAttempts = 1;
            }
            else
            {
                matchingUser.LoginAttempts++;
            }
            matchingUser.LastLoginAttemptTime = DateTime.UtcNow;
            _context.SaveChanges();
        }

        private static bool DoBackOffCalculation(int loginAttempts, DateTime lastLoginAttemptTime)
        {
            // Login is allowed only once strictly more than the backoff has passed since the last
            // attempt. Exactly equal is still refused.
            return DateTime.UtcNow - lastLoginAttemptTime > GetExponentialBackOffTimeFromAttempts(loginAttempts);
        }

        private static TimeSpan GetExponentialBackOffTimeFromAttempts(int loginAttempts)
        {
            // One tick is 100 ns, so 10000 ticks are 1 ms and the wait is (2^n - 1) ms. For
            // example, 0 attempts gives 0 ms, 3 gives 7 ms, and 10 gives 1023 ms.
            return new TimeSpan((long)(Math.Pow(2, loginAttempts) - 1) * 10000L);
        }
    }
}
