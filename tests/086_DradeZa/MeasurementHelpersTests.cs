using System.Collections.Generic;
using DradeZa;
using Mirilix.Core.Graphics;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class MeasurementHelpersTests
    {
        /// <summary>
        /// Clearing the last segment's caption offset of a markup whose offset list is empty
        /// leaves the list as it is.
        /// </summary>
        [Fact]
        public void ClearingTheLastOffsetOfAnEmptyListDoesNothing()
        {
            var offsets = new List<BBPointF>();

            MeasurementHelpers.RemoveSegmentTextOffset(-1, false, ref offsets);

            Assert.Empty(offsets);
        }
    }
}
