/*
 * Progress report for a transfer in bytes: the last increment, the running total and the expected
 * size, with fraction and text helpers. It inherits Cancel from CancelEventArgs for handlers to
 * set.
 */
using System.ComponentModel;

namespace Mirilix.Studio.API.Model
{
    public class TransferEventArgs : CancelEventArgs
    {
        private readonly long m_lIncrement; // in bytes
        private readonly long m_lTransferred; // in bytes
        private readonly long m_lExpected; // in bytes

        public TransferEventArgs(long pIncrement, long pTransferred, long pExpected)
        {
            m_lIncrement = pIncrement;
            m_lTransferred = pTransferred;
            m_lExpected = pExpected;
        }

        public long Increment
        {
            get { return m_lIncrement; }
        }

        public long Transferred
        {
            get { return m_lTransferred; }
        }

        public long Expected
        {
            get { return m_lExpected; }
        }

        public double Percent()
        {
            // Returns a fraction, not a percentage: 512 of 2048 gives 0.25. An Expected of 0 or
            // below gives 0 instead of dividing by zero.
            return Expected > 0 
                ? (((double) Transferred)/(Expected)) 
                : 0;
        }

        public string Message()
        {
            // Produces, for example, "1.50 KB of 2.00 KB" for 1536 of 2048.
            IBytePrinter bytePrinter = new BytePrinter();
            string sTransferred = bytePrinter.Print(Transferred);
            string sExpected = bytePrinter.Print(Expected);
            return string.Format("{0} of {1}", sTransferred, sExpected);
        }
    }
}
