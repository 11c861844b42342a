/*
 * Minimal scheduled operation whose Execute only sets a static flag, so a caller can check
 * afterwards that an operation ran.
 */
namespace Mirilix.Studio.JobQueue
{
	public class TestScheduledOperation : IScheduledOperation
	{
		public string Name
		{
			get
			{
				return "TestScheduledOperation";
			}
		}
		/// <summary>
		/// Static, so every instance shares the flag and it stays true until it is reset.
		/// </summary>
		private static bool executed;
		public static bool Executed
		{
			get
			{
				return TestScheduledOperation.executed;
			}
			set
			{
				TestScheduledOperation.executed = value;
			}
		}
		public bool Enabled
		{
			get
			{
				return true;
			}
		}
		public void Execute()
		{
			TestScheduledOperation.Executed = true;
		}
	}
}
