using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DradeZa.Util;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// The results of a bombardment run's steps, in the order they ran, and their totals.
    /// </summary>
    internal class BombardmentTransactionReport
    {
        private readonly List<IBombTransResult> _results = new List<IBombTransResult>();

        public void AddTransaction(IBombTransResult pResult)
        {
            _results.Add(pResult);
        }

        /// <summary>
        /// The totals (steps, failed steps, seconds in all, the longest step) go to the program's
        /// log; with pSaveReport the report, one line a step and then the totals, is also written to
        /// a new file in the log folder, whose path is returned (else null).
        /// </summary>
        public string FinishReport(bool pSaveReport)
        {
            string totals = string.Format(CultureInfo.InvariantCulture, "Annotation bombardment: {0} steps, {1} failed, {2:0.000} s in all, {3:0.000} s the longest",
                _results.Count, _results.Count(result => !result.Success), _results.Sum(result => result.TotalSeconds),
                _results.Count > 0 ? _results.Max(result => result.TotalSeconds) : 0.0);
            PDFUtil.Report.Log(totals);

            if (!pSaveReport) return null;

            string path = BombardmentTransactionLog.NewLogFilePath("Report");
            using (var writer = new StreamWriter(path))
            {
                foreach (var result in _results)
                {
                    writer.WriteLine(result.ToString());
                }

                writer.WriteLine(totals);
            }

            return path;
        }
    }
}
