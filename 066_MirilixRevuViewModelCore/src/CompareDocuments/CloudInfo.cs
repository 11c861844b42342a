using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// One region of differences found on a page: its outline, in pixels, and the outlines of the
    /// holes inside it.
    /// </summary>
    public class CloudInfo : ICloudInfo
    {
        private readonly List<List<BBPointF>> _hollows = new List<List<BBPointF>>();

        public CloudInfo(int pId, List<BBPointF> pPerimeter)
        {
            ID = pId;
            Perimeter = pPerimeter;
        }

        public int ID { get; }

        public List<BBPointF> Perimeter { get; }

        public void AddHollow(List<BBPointF> pHollow)
        {
            if (pHollow != null && pHollow.Count > 0)
            {
                _hollows.Add(pHollow);
            }
        }

        /// <summary>
        /// The points of one polygon: the outline, then each hole entered from the outline's first
        /// point and closed back to it, so the holes stay open in the filled shape.
        /// </summary>
        public List<BBPointF> GetCloud()
        {
            var points = new List<BBPointF>(Perimeter);
            if (Perimeter.Count == 0)
            {
                return points;
            }

            foreach (List<BBPointF> hollow in _hollows)
            {
                points.Add(Perimeter[0]);
                points.AddRange(hollow);
                points.Add(hollow[0]);
            }
            if (_hollows.Count > 0)
            {
                points.Add(Perimeter[0]);
            }
            return points;
        }
    }
}
