/*
 * Throttles login attempts within one ASP.NET session by keeping a failure count and the time of
 * the last failure in session state. FailedLogin adds one to the count and stamps the current UTC
 * time. LoginAllowed reads both back, using zero attempts and DateTime.MinValue when they are
 * absent, and allows a login once more than 2^n − 1 milliseconds have passed since the last
 * failure. SuccessfulLogin has an empty body, so the stored count stays as it is.
 */
using System;
using System.Web;
using System.Web.SessionState;

using Mirilix.Studio.Data.Authentication;

public class AspNetSessionExponentialBackoffChecker : IExponentialBackoffChecker
{
    #region Constructors
    public AspNetSessionExponentialBackoffChecker(HttpSessionState sessionState)
    {
        this.sessionState = sessionState;
    }
    #endregion

    #region IExponentialBackoffChecker
    public bool LoginAllowed()
    {
        int numberOfAttempts = 0;
        DateTime lastAttempt = DateTime.MinValue;

        if (sessionState[LOGIN_ATTEMPTS] != null)
        {
            numberOfAttempts = (int)sessionState[LOGIN_ATTEMPTS];
        }

        if (sessionState[LAST_ATTEMPT] != null)
        {
            // The stored DateTime goes through its string form and DateTime.Parse, so it is read
            // back with the current culture's formatting.
            lastAttempt = DateTime.Parse(sessionState[LAST_ATTEMPT].ToString());
        }

        return loginAllowed(numberOfAttempts, lastAttempt);
    }

    public void SuccessfulLogin()
    {
    }

    public void FailedLogin()
    {
        if (sessionState[LOGIN_ATTEMPTS] == null)
        {
            // The count is seeded with 0 so that the cast and increment below also work on the
            // first failure.
            sessionState[LOGIN_ATTEMPTS] = 0;
        }

        sessionState[LOGIN_ATTEMPTS] = (int)sessionState[LOGIN_ATTEMPTS] + 1;
        sessionState[LAST_ATTEMPT] = DateTime.UtcNow;
    }
    #endregion


    #region Aux
    private static bool loginAllowed(int numberOfAttempts, DateTime lastAttemptTime)
    {
        return DateTime.UtcNow - lastAttemptTime > CalculateInterval(numberOfAttempts);
    }

    private static TimeSpan CalculateInterval(int numberOfAttempts)
    {
        // For example, 3 failures give 2^3 − 1 = 7 ms, and 0 failures give 0 ms, so any positive
        // elapsed time passes.
        var milisecondsToWait = Math.Pow(2, numberOfAttempts) - 1;
        var ticks = (long)milisecondsToWait * TimeSpan.TicksPerMillisecond;
        return new TimeSpan(ticks);
    }
	#endregion

    #region Private Fields
    private readonly HttpSessionState sessionState;

    private const string LOGIN_ATTEMPTS = "loginAttempts";
    private const string LAST_ATTEMPT = "lastAttempt";


    #endregion
}
