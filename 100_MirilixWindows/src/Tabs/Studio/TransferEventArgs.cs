/*
 * Reports the progress of a transfer as an increment, a running total and an expected size. It
 * inherits Cancel from CancelEventArgs, so a handler can ask the sender to stop.
 */
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Properties;
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio
{
	public class TransferEventArgs : CancelEventArgs
	{
		private readonly long mIncrement;
		private readonly long mTransferred;
		private readonly long mExpected;

		public TransferEventArgs(long pIncrement, long pTransferred, long pExpected)
		{
			mIncrement = pIncrement;
			mTransferred = pTransferred;
			mExpected = pExpected;
		}

		public long Increment
		{
			get { return mIncrement; }
		}

		public long Transferred
		{
			get { return mTransferred; }
		}

		public long Expected
		{
			get { return mExpected; }
		}

		/// <summary>
		/// Returns a fraction, not a percentage: 512 of 2048 gives 0.25, and an Expected of zero or
		/// below gives 0.0 instead of dividing by zero.
		/// </summary>
		public double Percent()
		{
			return Expected > 0 ? Transferred / (double)Expected : 0.0;
		}

		/// <summary>
		/// Formats both counts with BytePrinter into the localized StrXOfY text.
		/// </summary>
		public string Message()
		{
			IBytePrinter printer = new BytePrinter();
			string receivedString = printer.Print(Transferred);
			string totalString = printer.Print(Expected);
			return string.Format(Resources.StrXOfY, receivedString, totalString);
		}
	}
}
