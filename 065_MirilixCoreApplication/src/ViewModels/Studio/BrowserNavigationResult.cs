/*
 * Four outcomes for a browser navigation: ignore, attempt login, close immediately, continue.
 */
namespace Mirilix.Core.Application.ViewModels.Studio
{
	public enum BrowserNavigationResult
	{
        Ignore,
        AttemptLogin,
        CloseImmediately,
        Continue
	}
}
