using System;

namespace Mirilix.Core.Utilities.Extensions
{
	public static class ExceptionExtensions
	{
		/// <summary>
		/// Determines whether the exception or any of its inner exceptions is of type <typeparamref name="T"/>
		/// (or derives from it).
		/// Note it is better to use this way instead of directly comparing
		/// x.GetType() == typeof(Y), which would fail when x is derived from Y.
		/// e.g. DirectoryNotFoundException (which derives from IOException).
		/// </summary>
		public static bool Contains<T>(this Exception exception) where T : Exception
		{
			do
			{
				if (exception is T)
					return true;

				exception = exception.InnerException;
			}
			while (exception != null);

			return false;
		}
		/// <summary>
		/// Searches all InnerExceptions within exception to find one of Type <typeparamref name="T"/>.  Returns that as T.
		/// Returns null if none is found
		/// </summary>
		public static T GetInnerException<T>(this Exception exception) where T : Exception
		{
			while (exception != null)
			{
				if (exception is T)
					return exception as T;

				exception = exception.InnerException;
			}

			return null;
		}
		/// <summary>
		/// Traverses backword along the inner exception stack, to find the very first/innermost exception.
		/// Returns that as exception itself, if it has no inner exception.
		/// Returns itself, if not found (i.e. method would never return null).
		/// Use-case example:
		/// We want to show an alert dialog box of an actionable error (for the user to take next steps) 
		/// to users, and at the same time include detailed information of the error for developers 
		/// to differentiate errors (e.g. via a specific stack trace in usage.log)
		/// </summary>
		public static Exception GetInitialException(this Exception exception)
		{
			while(true)
			{
				if (exception.InnerException == null)
				{
					return exception;
				}
				exception = exception.InnerException;
			}
		}
	}
}
