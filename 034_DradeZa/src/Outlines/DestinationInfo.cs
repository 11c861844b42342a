/*
 * Plain data holder that pairs an outline item with a target page index, a destination type and an
 * array of float parameters.
 */
using System;

namespace DradeZa.Outlines
{
    public class DestinationInfo

    {
        public DestinationInfo()
        {
        }

        public OutlineItem OutlineItem { get; set; }
        public int PageIndex { get; set; }
        public DradeZa.Actions.Destination.DestinationTypeEnu DestinationType { get; set; }
        public Single[] Params { get; set; }
  
    }
}
