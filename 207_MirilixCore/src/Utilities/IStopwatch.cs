/*
 * Measures elapsed milliseconds through Start, Stop, Reset and Restart.
 */
namespace Mirilix.Core.Utilities
{
	public interface IStopwatch
	{
        #region Properties

        long ElapsedMilliseconds { get; }

        #endregion

        #region Methods

        void Start();
		void Stop();
		void Reset();
		void Restart();
        #endregion
    }
}
