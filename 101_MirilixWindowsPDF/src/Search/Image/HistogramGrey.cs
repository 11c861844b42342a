using System;

namespace Mirilix.Windows.PDF.Search.Image
{
  /// <summary>
  /// Encapsulates a simple histogram.
  /// </summary>
  public class HistogramGrey
  {
    #region Protected Fields

    protected double m_dMean;
    protected double m_dVariance;
    protected double m_dStandardDeviation;

    protected int[] m_oHistogramValues;
    protected double[] m_oGreyLevelProbabilities;

    protected bool m_bStatisticsComputed;

    protected bool m_bIgnoreMaxIndex = true;
    #endregion

    #region Public Fields

    public static double EPSILON = 0.000001;
    /// <summary>
    /// The arrays are sized from this value in Init, so changing it affects every instance created
    /// afterwards.
    /// </summary>
    public static int GREY_LEVELS = 256;

    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the computed mean value.
    /// </summary>
    public double Mean
    {
      get
      {
        // Statistics are computed once and cached. Later edits to HistogramValues through the
        // returned array are not reflected.
        if (!m_bStatisticsComputed)
        {
          ComputeStatistics();
        }

        return m_dMean;
      }
    }

    /// <summary>
    /// Returns the computed variance of the histogram.
    /// </summary>
    public double Variance
    {
      get
      {
        if (!m_bStatisticsComputed)
        {
          ComputeStatistics();
        }

        return m_dVariance;
      }
    }

    /// <summary>
    /// Returns the computed standard deviation.
    /// </summary>
    public double StandardDeviation
    {
      get
      {
        if (!m_bStatisticsComputed)
        {
          ComputeStatistics();
        }

        return m_dStandardDeviation;
      }
    }

    /// <summary>
    /// Returns the array of computed histogram.
    /// </summary>
    public int[] HistogramValues
    {
      get { return m_oHistogramValues; }
    }

    /// <summary>
    /// Returns the array of probabilities for each of the 256 grey levels.
    /// </summary>
    public double[] GreyLevelProbabilities
    {
      get
      {
        if (!m_bStatisticsComputed)
        {
          ComputeStatistics();
        }

        return m_oGreyLevelProbabilities;
      }
    }

    /// <summary>
    /// Returns the number of pixel in the image.
    /// </summary>
    public long PixelCount { get; protected set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public HistogramGrey()
    {
      Init();
    }

    /// <summary>
    /// Creates an histogram from the input array of counts for each grey value.
    /// </summary>
    /// <param name="inputArray">Input array where each array item is the pixel count for the grey value with a value equals to the array index.</param>
    public HistogramGrey(int[] inputArray)
    {
      Init();
      PixelCount = 0;

      var len = inputArray.Length;
      // Entries beyond 256 are ignored. PixelCount adds only the counts that are copied.
      for (int index = 0; (index < len) && (index < GREY_LEVELS); index++)
      {
        HistogramValues[index] = inputArray[index];
        PixelCount += inputArray[index];
      }
    }

    /// <summary>
    /// Creates histogram from image.
    /// </summary>
    /// <param name="inputImage">Image used to compute the histrogram of grey levels.</param>
    public unsafe HistogramGrey(ImageGrey inputImage, bool ignoreMaxIndex = true)
    {
      Init();
      var width = inputImage.Width;
      var height = inputImage.Height;
      // The width * height product is computed in int before it is stored in the long.
      PixelCount = width * height;
      fixed (byte* pTemp = inputImage.Data)
      {
        for (int i = 0; i < height; i++)
        {
          // RowsIndexes gives the start offset of each row, so any padding beyond width is never
          // read.
          var p = pTemp + inputImage.RowsIndexes[i];
          for (int j = 0; j < width; j++)
          {
            // Each byte is used as the level index, so a byte can never fall outside the 256 bins.
            HistogramValues[*p++]++;
          }
        }
      }

      // This is set after the counting loop. Statistics are computed lazily later, so they see
      // this value.
      m_bIgnoreMaxIndex = ignoreMaxIndex;
    }

    #endregion

    /// <summary>
    /// Gets the index with the max value.
    /// </summary>
    /// <returns> Returns the index with the max value from the intervalLeft to the intervalRight (by default it includes the full range). </returns>
    public int GetMaxIndex( int intervalLeft = 0, int intervalRight = -1)
    {
      int MaxIndex = 0;
      int Max = 0;
      // Init always allocates the array, so this only matters if a subclass clears it.
      if (HistogramValues == null)
        return 0;

      if (intervalRight == -1)
        intervalRight = HistogramValues.Length - 1;

      intervalRight = Math.Min(intervalRight, HistogramValues.Length - 1);
      intervalLeft = Math.Max(0, intervalLeft);
      // The upper bound is inclusive, so intervalRight itself is checked, and by default
      // that includes level 255. Ties keep the lowest index. An all-zero range returns 0.
      for (int i = intervalLeft; i <= intervalRight; ++i)
      {
        if (Max < HistogramValues[i])
        {
          Max = HistogramValues[i];
          MaxIndex = i;
        }
      }
      return MaxIndex;
    }

    #region Protected methods

    /// <summary>
    /// Common initialization for the class.
    /// </summary>
    protected void Init()
    {
      m_oHistogramValues = new int[GREY_LEVELS];
      m_oGreyLevelProbabilities = new double[GREY_LEVELS];
      PixelCount = 0;
    }

    /// <summary>
    /// Computes all available statistics for the histogram.
    /// </summary>
    protected void ComputeStatistics()
    {
      ComputeMeanVarianceStandardDeviation();
      ComputeGreyLevelProbability();

      // The flag is set only after both computations finish. If either throws, the next read tries
      // again.
      m_bStatisticsComputed = true;
    }

    /// <summary>
    /// Computes the histogram based indicator Mean on the range from minIndex to maxIndex.
    /// </summary>
    /// <param name="minIndex">The index of where the computation should start.</param>
    /// <param name="maxIndex">The index of where the computation should end.</param>
    /// <returns>Returns the computed value.</returns>
    /// <remarks>Depending on the value of minIndex and maxIndex the result may vary a lot. If the value errors happen it probably going to return 0.</remarks>
    protected double ComputeMean(int minIndex, int maxIndex)
    {
      int aux = 0;
      double den = 0.0;
      double nom = 0.0;
      double sod = 0.0;

      if (minIndex > maxIndex)
      {
        aux = minIndex;
        minIndex = maxIndex;
        maxIndex = aux;
      }

      minIndex = minIndex < 0 ? 0 : minIndex;
      // Only negative bounds are clamped. A maxIndex of GREY_LEVELS or more indexes past the
      // 256-entry array and throws.
      maxIndex = maxIndex < 0 ? 0 : maxIndex;

      for (int i = minIndex; i <= maxIndex; i++)
      {
        // Levels are weighted as i + 1 and one is taken off after the division. Example: one pixel
        // at level 2 and one at level 4 give 3*1 + 5*1 = 8 over 2 = 4, then minus 1 = 3.
        nom += (long)HistogramValues[i] * (i + 1);
        den += HistogramValues[i];
      }

      if (den > EPSILON)
      {
        sod = nom / den;
        sod--;
      }

      sod = sod < 0.0 ? 0.0 : sod;

      return sod;
    }

    /// <summary>
    /// Computes the variance for the histogram objects.
    /// </summary>
    /// <param name="minIndex">The index of where the computation should start.</param>
    /// <param name="maxIndex">The index of where the computation should end.</param>
    /// <returns>Returns the computed value.</returns>
    /// <remarks>Depending on the value of minIndex and maxIndex the result may vary a lot. If the value errors happen it probably going to return 0.</remarks>
    protected double ComputeVariance(int minIndex, int maxIndex)
    {
      double var = 0.0;
      int aux = 0;
      double acHistIndex = 0.0;
      double acHistValue = 0.0;
      double acHistValue2 = 0.0;

      if (minIndex > maxIndex)
      {
        aux = minIndex;
        minIndex = maxIndex;
        maxIndex = aux;
      }

      minIndex = minIndex < 0 ? 0 : minIndex;
      maxIndex = maxIndex < 0 ? 0 : maxIndex;

      for (int i = minIndex; i <= maxIndex; i++)
      {
        acHistIndex += HistogramValues[i];
        acHistValue += (long)HistogramValues[i] * (i + 1);
        acHistValue2 += (long)HistogramValues[i] * (i + 1) * (i + 1);
      }

      if (acHistIndex > 1.0)
      {
        // Same shifted sample-variance formula as ComputeMeanVarianceStandardDeviation, but over
        // the caller's range. Example: counts {0:1, 1:1} give sums n=2, Σx=3, Σx²=5, so the
        // variance is 1*(5-4.5) = 0.5.
        var = 1.0 / (acHistIndex - 1.0) * (acHistValue2 - 1.0 / acHistIndex * acHistValue * acHistValue);
      }
      else
      {
        var = 0.0;
      }

      var = var < 0.0 ? 0.0 : var;
      return var;
    }

    /// <summary>
    /// Computes the standard deviation for the histogram objects.
    /// </summary>
    /// <param name="minIndex">The index of where the computation should start.</param>
    /// <param name="maxIndex">The index of where the computation should end.</param>
    /// <returns>Returns the computed value.</returns>
    /// <remarks>Depending on the value of minIndex and maxIndex the result may vary a lot. If the value errors happen it probably going to return 0.</remarks>
    protected double ComputeStandardDeviation(int minIndex, int maxIndex)
    {
      double var = ComputeVariance(minIndex, maxIndex);
      return Math.Sqrt(var);
    }

    /// <summary>
    /// Computes the probability of each grey level on the grey levels set.
    /// </summary>
    protected void ComputeGreyLevelProbability()
    {
      long m = 0;

      // A zero or negative PixelCount gives all-zero probabilities instead of dividing by zero.
      if (PixelCount <= 0)
      {
        for (m = 0; m < GREY_LEVELS; m++)
        {
          m_oGreyLevelProbabilities[m] = 0.0;
        }

        return;
      }

      for (m = 0; m < GREY_LEVELS; m++)
      {
        m_oGreyLevelProbabilities[m] = HistogramValues[m] / (double)PixelCount;
      }
    }

    /// <summary>
    /// Computes the common statistics for the given histogram.
    /// </summary>
    protected void ComputeMeanVarianceStandardDeviation()
    {
      double var = 0.0, sod = 0.0, acHistIndex = 0.0, acHistValue = 0.0, acHistValue2 = 0.0;
      int minIndex = 0, maxIndex = GREY_LEVELS - 1;

      // By default level 255 is left out of mean and variance, but it still counts in PixelCount
      // and the probabilities.
      if (m_bIgnoreMaxIndex)      
      {
        var temp = maxIndex - 1;
        maxIndex = temp;
        maxIndex = temp > minIndex ? maxIndex : minIndex;
      }

      for (int i = minIndex; i <= maxIndex; i++)
      {
        acHistIndex += HistogramValues[i];
        // The (long) cast keeps count * (i + 1) from overflowing int for large counts. In the
        // squared term the cast also widens the second multiply.
        acHistValue += (long)HistogramValues[i] * (i + 1);
        acHistValue2 += (long)HistogramValues[i] * (i + 1) * (i + 1);
      }

      if (acHistIndex > 1)
      {
        // Sample variance over levels shifted by one (i + 1), using sum(x^2) - sum(x)^2/n over n -
        // 1. The level shift does not change the variance, and the result is clamped at zero.
        var = 1.0 / (acHistIndex - 1.0) * (acHistValue2 - 1.0 / acHistIndex * acHistValue * acHistValue);
        var = var < 0.0 ? 0.0 : var;
      }

      if (acHistIndex > EPSILON)
      {
        sod = acHistValue / acHistIndex;
        // Undoes the +1 level shift. A mean of 1.0 or less maps to 0, so all pixels at level 0
        // give a mean of 0.
        sod = sod > 1.0 ? sod - 1.0 : 0.0;
      }

      m_dMean = sod;
      m_dVariance = var;
      m_dStandardDeviation = Math.Sqrt(var);
    }
    #endregion
  }
}
