/*
 * Turns a list of zero-based page indices into a one-based range label such as "1-3, 5", wrapped
 * in an optional prefix and suffix. Runs form only from consecutive ascending indices in the given
 * order; the input is neither sorted nor deduplicated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Revu.Model.Core
{
    public static class PageRangeHelper
    {
        public static string ParsePageListToRanges(IList<int> pPages, string pPrefix, string pSuffix)
        {
            // Works on a copy; a null list throws ArgumentNullException from the List constructor.
            pPages = new List<int>(pPages);

            StringBuilder builder = new StringBuilder();
            if (pPrefix != null)
                builder.Append(pPrefix);

            int rangeStart = -1;
            int rangeLength = 0;
            bool isFirstRangeProcessed = true;

            foreach (int page in pPages)
            {
                if (rangeStart == -1)
                {
                    rangeStart = page;
                    rangeLength = 0;
                }
                else if (page == rangeStart + rangeLength + 1)
                {
                    rangeLength++;
                }
                else
                {
                    if (!isFirstRangeProcessed)
                        builder.Append(", ");

                    builder.Append(rangeStart + 1);
                    if (rangeLength > 0)
                    {
                        builder.Append('-');
                        builder.Append(rangeStart + rangeLength + 1);
                    }

                    rangeStart = page;
                    rangeLength = 0;
                    isFirstRangeProcessed = false;
                }
            }

            // Flushes the last open run. With an empty list nothing was opened, so nothing is
            // appended.
            if (pPages.Count > 0)
            {
                if (!isFirstRangeProcessed)
                    builder.Append(", ");

                builder.Append(rangeStart + 1);
                if (rangeLength > 0)
                {
                    builder.Append('-');
                    builder.Append(rangeStart + rangeLength + 1);
                }
            }

            if (pSuffix != null)
                builder.Append(pSuffix);

            return builder.ToString();
        }
    }
}
