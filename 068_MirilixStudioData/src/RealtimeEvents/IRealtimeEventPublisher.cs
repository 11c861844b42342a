/*
 * Declares publishing typed realtime event data under a string key.
 */
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data.RealtimeEvents
{
	public interface IRealtimeEventPublisher
	{
		void Publish<T>(string key, T data) where T : IRealtimeEventData;
	}
}
