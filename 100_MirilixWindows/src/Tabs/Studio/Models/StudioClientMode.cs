/*
 * Four client modes: logged off, logging in, online and offline.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
	public enum StudioClientMode
	{
		LoggedOffMode,
		LoggingInMode,
		OnlineMode,
		OfflineMode
	}
}
