namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// The comments give the meaning; CloseImmediately ends the dialog without waiting for the
    /// page.
    /// </summary>
    public enum BrowserNavigationResult
    {
        Ignore, //login did not happen yet
        AttemptLogin, //a valid URL happened that could let us login
        CloseImmediately //we considered a bad URL that may be a precipitate of an error - we dont need to wait for browser to finish that requres user to click OK to close
    }
}
