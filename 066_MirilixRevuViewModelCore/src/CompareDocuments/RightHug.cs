using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

using Mirilix.Types.Core.Enums;
using Mirilix.Core.PDF;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Traces the perimeter of a cloud 
    /// </summary>
    public class RightHug
    {
        #region Constructors

        public RightHug() { }    

        #endregion

        #region Methods

        /// <summary>
        /// Returns the list of coordinates that outline the perimeter
        /// </summary>
        /// <param name="pStart">Upper Left most cell</param>
        /// <param name="pHistogram">Grid with info used to find the outline</param>
        /// <param name="pWrapper">Strategy class to manipulate neighbor searching algorithms</param>
        /// <returns>The original pixel coordinates that make up the perimeter of the cloud</returns>
        public List<BBPointF> GetPerimeter(BBPointF pStart, Histogram pHistogram, ARegionWrapper pWrapper)
        {
            // Tracing begins heading right from the top-left corner of the start cell, so the
            // region lies to the right-hand side of the direction of travel.
            PerimeterDirectionEnum direction = PerimeterDirectionEnum.RIGHT;

            // Add the start point
            List<BBPointF> perimeterList = new() { pStart };

            BBPointF current = pWrapper.Next(pStart, direction);

            // A closed outline cannot have more vertices than the grid has cells times a small
            // factor; once the list grows past that bound the trace is abandoned with an empty
            // result, which prevents an endless loop.
            // Each cell contributes at most four unit edges to an outline.
            int gridMostItems = 4 * pHistogram.Data.GetLength(0) * pHistogram.Data.GetLength(1);
            try
            {
                // NOTE: Use counter to not have to project changes into a hashmap over every outer pixel
                // Retrace Perimeter (At this pt, left to right, assuming top-left origin)
                while (current != pStart)
                {
                    // Safeguard against reaching points already visited
                    if (perimeterList.Count > gridMostItems)
                    {
                        return new List<BBPointF>();
                    }
                    BBPointF previous = perimeterList[perimeterList.Count - 1];
                    perimeterList.Add(current);
                    direction = CoordinateUtil.GetDirection(previous, current);
                    current = pWrapper.Next(current, direction);
                }

                // Guaranteed to be hit when the while loop fails 
                perimeterList.Add(current);
                // Give grid access to the perimeter points to ignore them when defining hollows
                pHistogram.Border.UnionWith(perimeterList);

                return perimeterList;
            }
            catch(Exception)
            {

                return new List<BBPointF>();
            }

        }
        #endregion
    }
}
