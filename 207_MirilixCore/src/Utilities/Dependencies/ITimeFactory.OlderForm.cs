/*
 * Creates ISynchronousTimer and IStopwatch instances.
 */
namespace Mirilix.Core.Utilities.Dependencies
{
	public interface ITimeFactory
	{
		ISynchronousTimer CreateSynchronousTimer();
		IStopwatch CreateStopwatch();
	}
}
