/*
 * Turns a list of zero-based page indexes into a one-based text of comma-separated ranges, merging
 * ascending consecutive runs; for example 0,1,2,4 gives "1-3, 5". Input order is kept, so 3,2
 * gives "4, 3".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Core.Utilities
{
    public static class PageRangeHelper
    {
        public static string ParsePageListToRanges(IList<int> pPages, string pPrefix = null, string pSuffix = null)
        {
            pPages = new List<int>(pPages);

            StringBuilder rangeBuilder = new StringBuilder();

            if (pPrefix != null)
            {
                rangeBuilder.Append(pPrefix);
            }

            // range is the zero-based start of the open run, -1 meaning none is open yet; last
            // counts pages after that start.
            int range = -1;
            int last = 0;
            bool isFirst = true;

            foreach (int pg in pPages)
            {
                if (range == -1)
                {
                    range = pg;
                    last = 0;
                    continue;
                }

                // Trace 0,1,2,4: 1 and 2 extend the run to last 2, then 4 misses the expected 3,
                // so "1-3" is written and 4 opens a new run.
                if (pg == (range + last + 1))
                {
                    last += 1;
                    continue;
                }

                if (!isFirst)
                {
                    rangeBuilder.Append(", ");
                }

                rangeBuilder.Append(range + 1);
                if (last > 0)
                {
                    rangeBuilder.Append("-");
                    rangeBuilder.Append(range + last + 1);
                }

                range = pg;
                last = 0;
                isFirst = false;
            }

            // With an empty list no run was opened, so only prefix and suffix are written.
            if (pPages.Count > 0)
            {
                // Writes the run still open after the loop, giving ", 5" in the trace above; a
                // single page prints without a dash.
                if (!isFirst)
                {
                    rangeBuilder.Append(", ");
                }

                rangeBuilder.Append(range + 1);
                if (last > 0)
                {
                    rangeBuilder.Append("-");
                    rangeBuilder.Append(range + last + 1);
                }
            }

            if (pSuffix != null)
            {
                rangeBuilder.Append(pSuffix);
            }

            return rangeBuilder.ToString();
        }
    }
}
