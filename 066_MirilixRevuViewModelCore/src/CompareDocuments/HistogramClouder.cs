using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    public class HistogramClouder
    {
        RightHug _rightHug;

        IslandChecker _islandChecker;

        /// <summary>
        /// Constructor to force dependency injections
        /// </summary>
        /// <param name="pRightHug"></param>
        /// <param name="pIslandChecker"></param>
        public HistogramClouder(RightHug pRightHug, IslandChecker pIslandChecker)
        {
            _rightHug = pRightHug;
            _islandChecker = pIslandChecker;
        }

        /// <summary>
        /// Takes the histogram data and separates it into ICloudInfo objects with coordinate data
        /// </summary>
        /// <param name="pHistogram">Collection of the surface properties of the histogram</param>
        /// <param name="pSettings">User comparison settings for the output sensitivity</param>
        /// <returns></returns>
        public List<ICloudInfo> Run(Histogram pHistogram, IComparisonSettingsModel pSettings, Action<double> pProgressAction)
        {
            // Cells are scanned row by row, top-left first, so the first cell of each unvisited
            // island found is its upper-left-most cell, which is where perimeter tracing starts.
            int[,] histo = pHistogram.Data;
            // Dictionary - Hash table -> List of BBPoint Locations
            Dictionary<BBPoint, int> visited = pHistogram.Visited;
            List<ICloudInfo> clouds = new();
            // Master ID tracker for the outer clouds (Ignores holes)
            int id = 0;

            int gridsY = histo.GetLength(0);
            int gridsX = histo.GetLength(1);

            double progressPerRow = 1.0 / gridsY;

            for (int row = 0; row < gridsY; row++)
            {
                for (int col = 0; col < gridsX; col++)
                {
                    // Setup
                    BBPoint currentPoint = new(col,row);

                    // Check if it's part of an island we haven't seen yet
                    if (histo[row, col] >=(int)pSettings.DensityThreshold && !visited.ContainsKey(currentPoint))
                    {
                        // CreateCloud marks the whole island in Visited with this id, so later
                        // dense cells of the same island are skipped.
                        CloudInfo info = CreateCloud(currentPoint, pHistogram, id, pSettings.DensityThreshold);
                        clouds.Add(info);
                        // Increment ID tracker for unique clouds
                        id++;
                    }
                    // There was no difference detected. Check if it's a hollow
                    else if (histo[row, col] < pSettings.DensityThreshold)
                    {
                        // A cell below the density threshold that has a dense cell to its left may
                        // be the top-left corner of a hole. Corners already on a traced border are
                        // skipped so each hole is traced only once.
                        BBPointF pixelDiffPoint = pHistogram.Converter.GridToPixel(col, row, CornerX.Left, CornerY.Top);
                        // If left is in bounds
                        if (col > 0)
                        {
                            // If left point was above density threshold
                            if (histo[row, col - 1] >= (int)pSettings.DensityThreshold && !pHistogram.Border.Contains(pixelDiffPoint))
                            {
                                BBPoint neighborPoint = new(col - 1, row);
                                // Find the cloud with the matching Visited id and add this region as a hole
                                ICloudInfo cloudswitch = clouds.Find((ICloudInfo c) => { return c.ID == visited[neighborPoint]; });
                                AddHollow(pixelDiffPoint, pHistogram, cloudswitch, pSettings.DensityThreshold);
                            }
                        }
                    }
                }
                // Unlike the Histogram constructor, this progress callback is invoked without a
                // null check.
                pProgressAction.Invoke(progressPerRow);
            }

            return clouds;
        }

        /// <summary>
        /// Finds the perimeter of a hole in a cloud
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pHistogram"></param>
        /// <param name="pCloud"></param>
        /// <param name="pDensity"></param>
        private void AddHollow(BBPointF pStart, Histogram pHistogram, ICloudInfo pCloud, int pDensity)
        {
            // Holes are traced with the similar-region wrapper, which follows the edge of the
            // sparse region instead of the dense one.
            List<BBPointF> holePoints = _rightHug.GetPerimeter(pStart, pHistogram, new SimilarRegionWrapper(pHistogram, pDensity));
            pCloud.AddHollow(holePoints);
        }

        /// <summary>
        /// Creates a single cloud, starting with the perimeter
        /// </summary>
        /// <param name="pStartIsland"></param>
        /// <param name="pHistogram"></param>
        /// <param name="pId"></param>
        /// <param name="pDensity"></param>
        /// <returns></returns>
        private CloudInfo CreateCloud(BBPoint pStartIsland, Histogram pHistogram, int pId, int pDensity)
        {
            // Convert to outer pixel coords
            BBPointF perimeterPixelStart = pHistogram.Converter.GridToPixel(pStartIsland.X, pStartIsland.Y, CornerX.Left, CornerY.Top);
            // Find Perimeter
            List<BBPointF> clouter = _rightHug.GetPerimeter(perimeterPixelStart, pHistogram, new DiffRegionWrapper(pHistogram, pDensity));
            CloudInfo info = new(pId, clouter);
            // Record Islands 
            List<BBPointF> islander = _islandChecker.FillLocalNeighbors(pStartIsland, pHistogram, pId, pDensity);
            return info;
        }
    }
}
