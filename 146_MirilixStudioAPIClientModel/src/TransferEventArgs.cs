namespace Mirilix.Studio.API.Client.Model
{
    using System.ComponentModel;

    /// <summary>
    /// Progress report for a transfer. Because it is a CancelEventArgs, a handler can set Cancel on
    /// it.
    /// </summary>
    public class TransferEventArgs
        : CancelEventArgs
    {
        /// <summary>
        /// The amount to increment reporting progress.
        /// </summary>
        private readonly long m_lIncrement;

        /// <summary>
        /// The amount transferred so far.
        /// </summary>
        private readonly long m_lTransferred;

        /// <summary>
        /// The total amount that is expected to be transferred.
        /// </summary>
        private readonly long m_lExpected;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pIncrement">The amount to increment reporting progress.</param>
        /// <param name="pTransferred">The transfer progress so far.</param>
        /// <param name="pExpected">The total transfer amount expected.</param>
        public TransferEventArgs(long pIncrement, long pTransferred, long pExpected)
        {
            m_lIncrement = pIncrement;
            m_lTransferred = pTransferred;
            m_lExpected = pExpected;
        }

        public long Increment { get { return m_lIncrement; } }

        public long Transferred { get { return m_lTransferred; } }

        public long Expected { get { return m_lExpected; } }

        /// <summary>
        /// Returns a fraction, not a percentage: 512 of 2048 gives 0.25. An Expected of zero or
        /// less returns 0 instead of dividing.
        /// </summary>
        public double Percent()
        {
            if (Expected > 0)
            {
                return ((double)Transferred) / Expected;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Both amounts go through BytePrinter, giving text such as "1.50 KB of 2.00 MB".
        /// </summary>
        public string Message()
        {
            BytePrinter bp = new BytePrinter();
            string transferred = bp.Print(Transferred);
            string expected = bp.Print(Expected);
            return string.Format("{0} of {1}", transferred, expected);
        }
    }
}
