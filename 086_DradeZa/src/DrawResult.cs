/*
 * Outcome codes for a draw: Success is the default value 0, and each other member names a failure
 * or cancellation.
 */
namespace DradeZa;

public enum DrawResult
{
	Success,
	GenericFailure,
	FirstDrawInProgressFailure,
	NullContentFailure,
	NullAnnotationsFailure,
	PageNotLoaded,
	CommandListNullFailure,
	Cancelled
}
