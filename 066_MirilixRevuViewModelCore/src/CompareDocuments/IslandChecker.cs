using Mirilix.Core.Graphics;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Uses a BFS to find neighboring regions within the cloud.
    /// Also builds a hashtable to reference visited points.
    /// </summary>
    public class IslandChecker
    {
        // References to the Histogram properties
        Dictionary<BBPoint, int> _visited;

        int[,] _grid;

        int _id;

        int _density;

        public IslandChecker() { }

        private enum NeighborXDirection {LEFT = -1, RIGHT = 1, NONE = 0}
        private enum NeighborYDirection { UP = 1, DOWN = -1, NONE = 0 }

        /// <summary>
        /// Uses BFS to check local island neighbors based on a density threshold
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pHistogram"></param>
        /// <param name="pId"></param>
        /// <param name="pDensity"></param>
        /// <returns></returns>
        public List<BBPointF> FillLocalNeighbors(BBPoint pPoint, Histogram pHistogram, int pId, int pDensity)
        {
            // State is taken from the histogram on every call, so one instance can serve several
            // islands; the Visited dictionary is shared and filled across calls.
            _visited = pHistogram.Visited;
            _grid = pHistogram.Data;
            _id = pId;
            _density = pDensity;

            // Grid points found in the island
            List<BBPointF> buildList = new();
            Queue<BBPoint> bfsQueue = new();
            bfsQueue.Enqueue(pPoint);
            // Points are marked visited when enqueued, not when dequeued, so no cell is queued
            // twice; Add would throw on a duplicate key.
            _visited.Add(pPoint, _id);

            // Parse neighbors, return the newly added neighbor list

            while (bfsQueue.Count > 0)
            {
                BBPoint pt = bfsQueue.Dequeue();
                buildList.Add(new((float)pt.X, (float)pt.Y));

                // Eight neighbours are checked, so cells touching only diagonally join the same
                // island.
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.NONE, NeighborYDirection.UP);
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.NONE, NeighborYDirection.DOWN);
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.LEFT, NeighborYDirection.NONE);
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.RIGHT, NeighborYDirection.NONE);

                CheckNeighbor(pt, bfsQueue, NeighborXDirection.LEFT, NeighborYDirection.UP);
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.LEFT, NeighborYDirection.DOWN);
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.RIGHT, NeighborYDirection.UP);
                CheckNeighbor(pt, bfsQueue, NeighborXDirection.RIGHT, NeighborYDirection.DOWN);
            }
            return buildList;
        }

        private void CheckNeighbor(BBPoint pt, Queue<BBPoint> bfsQueue, NeighborXDirection pXdir, NeighborYDirection pYdir)
        {
            int neighborX = pt.X + (int)pXdir;
            int neighborY = pt.Y + (int)pYdir;
            BBPoint newPoint = new BBPoint(neighborX, neighborY);
            // Already visited - Skip
            if (_visited.ContainsKey(newPoint))
            {
                return;
            }
            // Unvisited
            else
            {
                // In range of the grid and matches the Density Threshold
                if (IsInRange(neighborX, neighborY) && _grid[neighborY, neighborX] >= _density)
                {
                    // Add cloud neighbor & map it
                    bfsQueue.Enqueue(newPoint);
                    _visited.Add(newPoint, _id);
                }
            }
        }
        private bool IsInRange(int x, int y)
        {
            // Columns
            int width = this._grid.GetLength(1);
            // Rows
            int height = this._grid.GetLength(0);
            return (0 <= x && x < width && 0 <= y && y < height);
        }
    }
}
