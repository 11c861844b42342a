using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Analytics;

namespace Mirilix.Core.Utilities.Interfaces
{
	/// <summary>
	/// Every event takes an Enum category, so each caller passes its own category enumeration.
	/// </summary>
	public interface IAnalytics
	{
		/// <summary>
		/// Start an analytics agent for the current session.
		/// </summary>
		/// <param name="sessionFields">Collection of fields to include with every event for this session.</param>
		void Start(IEnumerable<KeyValuePair<string, string>> sessionFields = null);

		/// <summary>
		/// Stop the current analytics agent for the session.
		/// </summary>
		void Stop();

		/// <summary>
		/// Track whether user has granted permission to capture analytics.
		/// </summary>
		/// <param name="analyticsEnabled">True if the user allows capturing analytics data, false otherwise.</param>
		void TrackPreference(bool analyticsEnabled);

		/// <summary>
		/// Record an event with just the catgory and event name.
		/// Will result in a Track(Category, Action) event call.
		/// </summary>
		/// <param name="category">Category of event, analytics provider may have some registered categories.</param>
		/// <param name="eventName">Name of the event.</param>
		void EventTrack(Enum category, string eventName);

		/// <summary>
		/// Record an event with just the catgory, event name, and the value for it.
		/// Will result in a Track(Category, Action, Label, Value) event call.
		/// </summary>
		/// <typeparam name="T">Type of value (used to validate type support).</typeparam>
		/// <param name="category">Category of event, analytics provider may have some registered categories.</param>
		/// <param name="eventName">Event name.</param>
		/// <param name="eventValue">A value associated with the event, must be primitive type.</param>
		void EventTrack<T>(Enum category, string eventName, T eventValue);

		/// <summary>
		/// Record an event with the analytics provider using the provided name/value pair fields.
		/// Will result in a Track(Category, A, B, C, D, E) event call.
		/// </summary>
		/// <param name="category">Category of event, analytics provider may have some registered categories.</param>
		/// <param name="fields">The list of name/value pairs as "dimensions" to the event.</param>
		void EventTrack(Enum category, IReadOnlyList<KeyValuePair<string, string>> fields);

		/// <summary>
		/// Request analytics to capture an event that may be expensive to build.
		/// This will avoid the cost of factory if we calling into analytics when not enabled.
		/// </summary>
		/// <param name="category">Category of event, analytics provider may have some registered categories.</param>
		/// <param name="factory">This factory will only be invoked if analyitcs is enabled.</param>
		void EventTrack(Enum category, Func<IReadOnlyList<KeyValuePair<string, string>>> factory);

		/// <summary>
		/// Record an unexpected condition happening in the core or production code outside of a broken try/catch, as in the consequence to a false return statement.
		/// </summary>
		/// <param name="message">A message to include with the event.</param>
		void UnexpectedCondition(string message);

		/// <summary>
		/// Record an exception that occurred outside of a try/catch.
		/// </summary>
		/// <param name="exception">The raised exception.</param>
		/// <param name="addText">Additional text to include with the event, typically some information about how the exception was generated or which method a re-throw happened at.</param>
		void HandledException(Exception exception, string addText = null);

		/// <summary>
		/// Record an exception that occurred that was not handled in a try/catch.
		/// </summary>
		/// <param name="exception"></param>
		/// <param name="eventSource"></param>
		void UnhandledException(Exception exception, string eventSource);

		/// <summary>
		/// Record an exception that occurred that resulted in a termination of the process by Revu backend.
		/// </summary>
		/// <param name="exception"></param>
		/// <param name="eventSource"></param>
		void FatalException(Exception exception, string eventSource);

		/// <summary>
		/// Hashes values before they are sent, so raw strings are not recorded.
		/// </summary>
		IAnalyticsHasher Hasher { get; }
	}
	/// <summary>
	/// Turns an original value into its hashed form for analytics events.
	/// </summary>
	public interface IAnalyticsHasher
	{
		string GetHashedValue(string pOriginalValue);
	}	
}
