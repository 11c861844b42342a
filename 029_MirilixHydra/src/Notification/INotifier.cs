using Mirilix.Configuration;
using Mirilix.Converters;
using Mirilix.Hydra.Conversion;
using ConversionJobEventHandler = Mirilix.Converters.ConversionJobEventHandler; // 181's delegate

namespace Mirilix.Hydra.Notification
{
	/// <summary>
	/// A notification engine is an entity that has the ability to convert user
	/// data between different application formats -- called conversions.
	/// </summary>
	public interface INotifier : IConfigurable
	{
		/// <summary>
		/// Event emitted when the notification engine completes its conversion of a job, and passes
		/// the consequential output.
		/// </summary>
		ConversionJobEventHandler ConversionEventHandler { get; }

		/// <summary>
		/// The notify function to use for emitting the job to the hives.
		/// </summary>
		void Notify(IJob job);

		/// <summary>
		/// The name to use for this notification engine.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Called when the notifier running this particular chain needs to shut down.
		/// This will likely be at the end of the program in all cases other than test setups.
		/// </summary>
		void Dispose();
	}
}
