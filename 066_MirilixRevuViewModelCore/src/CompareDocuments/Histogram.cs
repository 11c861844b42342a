using System;
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Holds and initializes the data for a histogram that will display a heatmap
    /// of the difference between two images
    /// 
    /// Uses the util class CoordinateConverter to navigate between the pixels in the image and the grid boxes in the output
    /// 
    /// </summary>
    public class Histogram 
    {

        #region Members

        // The actual grid that holds the data
        private int[,] _data;

        private IComparisonSettingsModel _settings;

        private IAppUnitConverter _unitConverter;

        private int _highestDifferenceGrid = 0;

        // Visited Algorithm
        private Dictionary<BBPoint, int> _visited = null;

        private CoordinateConverter _converter = null;

        // The border that separates the inside vs outside of the cloud regions
        private HashSet<BBPointF> _border = null;
        #endregion


        #region Constructors

        public Histogram(InputImageContainer pImageA, InputImageContainer pImageB, IComparisonSettingsModel pSettings, IAppUnitConverter pUnitConverter, Action<double> pProgressAction = null)
        : this(pImageA, pImageB, pSettings, pUnitConverter, CancellationToken.None, pProgressAction)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pImageA">The base image</param>
        /// <param name="pImageB">The comparison image</param>
        /// <param name="pSettings">The user inserted specifications</param>
        /// <param name="pUnitConverter">Converts points to un-scaled pixels</param>
        /// <param name="pToken">Cancellation token</param>
        /// <param name="pProgressAction">Reports the progress increment of the initialization once per processed row</param>
        public Histogram(InputImageContainer pImageA, InputImageContainer pImageB, IComparisonSettingsModel pSettings, IAppUnitConverter pUnitConverter, CancellationToken pToken, Action<double> pProgressAction = null)
        {
            // Settings and the unit converter are set before Initialize, which reads DPI, grid
            // size, margin, sensitivity and proximity from them.
            _settings = pSettings;
            _unitConverter = pUnitConverter;
            // Converter must be built before Initialize runs, because CalculateDiff reads the
            // _converter field directly rather than through the Converter property; Initialize
            // touches Converter first, which creates it.
            _data = Initialize(pImageA, pImageB, pProgressAction, pToken);
        }

        #endregion



        #region Properties

        public int[,] Data 
        { 
            get { return _data; }
        }

        /// <summary>
        /// Only instantiates when called
        /// </summary>
        public Dictionary<BBPoint, int> Visited
        {
            get
            {
                // Access the dictionary no matter what to force instantiation
                if (_visited == null)
                {
                    _visited = new();
                }
                return _visited;
            }
        }

        /// <summary>
        /// Instantiates when used
        /// </summary>
        public CoordinateConverter Converter
        {
            get
            {
                // Instantiate on first access
                if (_converter == null)
                {
                    // Grid cell size in pixels is DPI times grid size, truncated; for example 150
                    // DPI and a grid size of 0.1 give 15 pixels per cell.
                    int spacing = (int)(_settings.Dpi * _settings.GridSize);
                    _converter = new(spacing);
                }
                return _converter;
            }
        }

        /// <summary>
        /// Only instantiates when called
        /// </summary>
        public HashSet<BBPointF> Border
        {
            get
            {
                // Instantiate on first access
                if (_border == null)
                {
                    _border = new();
                }
                return _border;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method for determining if the histogram meets the criteria for difference
        /// </summary>
        /// <param name="pDensitySetting"></param>
        /// <returns></returns>
        public bool HasADifference(int pDensitySetting)
        {
            return (_highestDifferenceGrid >= pDensitySetting);
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Builds the difference grid from the two images
        /// </summary>
        /// <param name="pImageA">Base image</param>
        /// <param name="pImageB">Comparison Image</param>
        /// <param name="pProgressAction">Function to report initialization progress back to</param>
        /// <param name="pToken">Cancellation token</param>
        /// <returns></returns>
        private int[,] Initialize(InputImageContainer pImageA, InputImageContainer pImageB, Action<double> pProgressAction, CancellationToken pToken)
        {
            // Grid values will be initialized to 0 automatically
            int highestWidth = Math.Max(pImageA.Width, pImageB.Width);
            int highestHeight = Math.Max(pImageA.Height, pImageB.Height);

            int lowestWidth = Math.Min(pImageA.Width, pImageB.Width);
            int lowestHeight = Math.Min(pImageA.Height, pImageB.Height);

            // The grid covers the larger image so every cell index is valid, but only the
            // overlapping area of both images is scanned, leaving the extra cells at zero.
            int gridWidth = Converter.CalculateGridBounds(highestWidth);
            int gridHeight = Converter.CalculateGridBounds(highestHeight);
            int[,] grid = new int[gridHeight,gridWidth];

            byte[] byteArray = new byte[lowestWidth * lowestHeight * 4];

            OutputImageContainer outputImage = new OutputImageContainer(byteArray, lowestWidth, lowestHeight,Types.Core.Enums.PixelFormat.Format32);

            // The margin setting is in points and is converted to inches and then multiplied by
            // DPI to get pixels; for example 36 points is 0.5 inch, which is 75 pixels at 150 DPI.
            int ignoreMarginPixels = (int)(_unitConverter.ConvertPointsToUnits(UnitsEnu.Inches, _settings.MarginIgnore) * _settings.Dpi);

            // Progress is reported as a fraction per row, so the increments add up to 1.0 when
            // every row completes.
            double progressPerRow = 1.0 / lowestHeight;

            // Loop through each row in the images
            for (int y = 0; y < lowestHeight; y++)
            {
                // Loop through each pixel in the row
                for (int x = 0; x < lowestWidth; x++)
                {
                    // Pixels within the margin band on any side are skipped and counted as no
                    // difference; a margin of zero skips nothing.
                    if (x < ignoreMarginPixels || y < ignoreMarginPixels || x >= lowestWidth - ignoreMarginPixels || y >= lowestHeight - ignoreMarginPixels)
                    {
                        continue;
                    }

                    AImageContainer.RGB colorFromImageA = pImageA.GetColorAt(x, y);
                    int diff = pImageB.CompareAt(colorFromImageA, x, y);
                    CalculateDiff(grid, pImageA, pImageB, diff, x, y, outputImage);
                }

                // Cancellation is checked once per row and returns a null grid, so callers must
                // handle a Data value of null.
                if (pToken.IsCancellationRequested)
                {
                    return null;
                }

                pProgressAction?.Invoke(progressPerRow);
            }

            return grid;
        }

        /// <summary>
        /// Records the difference at a pixel in the grid and the output image
        /// </summary>
        /// <param name="pHisto">Grid that counts the differences</param>
        /// <param name="pImageA">Base image</param>
        /// <param name="pImageB">Comparison image</param>
        /// <param name="diff">Color difference at the pixel</param>
        /// <param name="x">Pixel column</param>
        /// <param name="y">Pixel row</param>
        /// <param name="pOutImg">Output image</param>
        /// <returns>True if the pixel counts as a difference</returns>
        private bool CalculateDiff(int[,] pHisto, InputImageContainer pImageA, InputImageContainer pImageB, int diff, int x, int y, OutputImageContainer pOutImg)
        {
            AImageContainer.RGB colorResult;
            // If proximity detection is on we need to check if the pixel has a diff and check the surrounding pixels
            bool containsDiff = false;
            // A pixel counts only when its colour difference is strictly above the sensitivity
            // and, when proximity detection is on, no nearby pixel explains it.
            if (diff > _settings.Sensitivity)
            {
                if (CheckProximityPixels(pImageA, pImageB, x, y))
                {
                    // Flag to return internally, externally
                    containsDiff = true;

                    int gridX = _converter.PixelToGrid(x);
                    int gridY = _converter.PixelToGrid(y);
                    // Grid rows come first, so the array is indexed [y, x].
                    pHisto[gridY, gridX]++;
                    // The running maximum cell count is what HasADifference compares against the
                    // density setting.
                    if (pHisto[gridY, gridX] > _highestDifferenceGrid)
                    {
                        _highestDifferenceGrid = pHisto[gridY, gridX];
                    }

                    // Differences below 255 are shaded by strength, and a difference of 255 or
                    // more is drawn in a single colour.
                    if (diff < 255)
                    {
                        colorResult = new AImageContainer.RGB(diff, 255 - diff, diff / 2);
                    }
                    else
                    {
                        colorResult = AImageContainer.RGB.YELLOW;
                    }
                }
                else
                {
                    colorResult = AImageContainer.RGB.WHITE;
                }
            }
            else
            {
                colorResult = AImageContainer.RGB.WHITE;
            }
            pOutImg.SetColorAt(colorResult,x,y);

            return containsDiff;
        }


        /// <summary>
        /// Returns false when the change looks like a small shift: some neighbour of A matches B
        /// here and some neighbour of B matches A here. With a proximity of zero or less every
        /// candidate pixel counts.
        /// </summary>
        private bool CheckProximityPixels(InputImageContainer pImageA, InputImageContainer pImageB, int x, int y)
        {
            bool starts = false;
            bool ends = false;

            int proximity = _settings.ProxDetect;

            if (proximity > 0)
            {
                // Shouldn't be any negative diffs if the images are the same size
                int height = Math.Min(pImageA.Height, pImageB.Height);
                int width = Math.Min(pImageA.Width, pImageB.Width);
                // The window is clamped to the shared image area so neighbour reads stay in bounds
                // near the edges.
                int topEdge = y - proximity > 0 ? y - proximity : 0;
                int bottomEdge = y + proximity < height ? y + proximity : height - 1;
                int leftEdge = x - proximity > 0 ? x - proximity : 0;
                int rightEdge = x + proximity < width ? x + proximity : width - 1;
                // Rows (y)
                for (int j = topEdge; j <= bottomEdge; j++)
                {
                    // Columns (x)
                    for (int i = leftEdge; i <= rightEdge; i++)
                    {
                        // The centre pixel itself is excluded, since it is already known to
                        // differ.
                        if (i != x || j != y)
                        {
                            starts = starts || ProximityMatched(pImageA, pImageB, i, j, x, y);
                            ends = ends || ProximityMatched(pImageB, pImageA, i, j, x, y);
                            // Both directions must match, possibly at different neighbours, before
                            // the pixel is rejected; one-sided matches still count as a
                            // difference.
                            if (starts & ends)
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// True when the colour at (i, j) in pProx is within the sensitivity of the colour at (x,
        /// y) in pImage.
        /// </summary>
        private bool ProximityMatched(InputImageContainer pProx, InputImageContainer pImage, int i, int j, int x, int y)
        {
            AImageContainer.RGB proxC = pProx.GetColorAt(i, j);
            if (pImage.CompareAt(proxC, x, y) <= _settings.Sensitivity)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
