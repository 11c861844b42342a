using Mirilix.Core.Localization;
using System;

namespace Mirilix.Core.Utilities.Studio.Errors
{
	public static class StudioErrors
	{
		/// <summary>
		/// This is equivalent to the error behavior seen when attempting to post a file larger then the max file size in a project
		/// </summary>
		public static bool StudioIsUnreachable(Exception e)
		{
			bool studioIsUnreachableException = false;
			if (e.HResult == -2146233088 || e.HResult == -2146233079)
			{
				// With no second-level inner exception, a matching first inner exception is
				// already enough.
				if (e.InnerException != null && e.InnerException.HResult == -2146233079)
				{
					studioIsUnreachableException = true;
					// A deeper inner exception narrows the match: it must carry one of two further
					// HResults.
					if (e.InnerException.InnerException != null)
					{
						studioIsUnreachableException &= 
							e.InnerException.InnerException.HResult == -2147467259 || 
							e.InnerException.InnerException.HResult == -2146232800;
					}
				}
			}

			return studioIsUnreachableException;
		}
	}

	/// <summary>
	///  HResult when Studio closes = -2146233088
	/// </summary>
	public class StudioUnreachableException : Exception
	{
		public StudioUnreachableException()
			: base(CoreLoc.Translated.ErrStrYourConnectionToMirilixStudioHasBeenLost)
		{
		}

		public StudioUnreachableException(Exception innerException)
			: base(CoreLoc.Translated.ErrStrYourConnectionToMirilixStudioHasBeenLost, innerException)
		{
		}
	}
}
