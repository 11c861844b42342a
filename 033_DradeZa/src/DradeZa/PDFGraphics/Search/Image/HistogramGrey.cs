/*
 * Holds a 256-bin count of grey levels, built either from an existing count array or by scanning
 * every pixel of a grey image. Mean, variance, standard deviation and per-level probabilities are
 * computed together on first access to any of them and then cached behind a flag that is never
 * cleared. Changes made afterwards through the array returned by HistogramValues are therefore not
 * reflected in those values. Whole-histogram statistics skip the top bin by default, while the
 * protected range helpers work over any index range a subclass passes.
 */
using System;

namespace DradeZa.PDFGraphics.Search.Image
{
    public unsafe class HistogramGrey
    {
        protected double m_dMean;
        protected double m_dVariance;
        protected double m_dStandardDeviation;
        /// <summary>
        /// Holds raw counts with one bin per grey level; HistogramValues hands out this array
        /// itself, not a copy.
        /// </summary>
        protected int[] m_oHistogramValues;
        protected double[] m_oGreyLevelProbabilities;
        protected bool m_bStatisticsComputed;
        /// <summary>
        /// Set to the number of pixels scanned, or to the sum of the copied counts; used only as
        /// the divisor for the probabilities.
        /// </summary>
        private long m_lPixelCount;

        public double Mean
        {
            get
            {
                if (!m_bStatisticsComputed)
                {
                    ComputeStatistics();
                }
                return m_dMean;
            }
        }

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

		public int[] HistogramValues
		{
			get
			{
				return m_oHistogramValues;
			}
		}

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

        public long PixelCount
        {
            get
            {
                return m_lPixelCount;
            }
            protected set
            {
                m_lPixelCount = value;
            }
        }

        /// <summary>
        /// When true, the whole-histogram mean and variance use bins 0 to 254 only. Only the image
        /// constructor can set it, so the array constructor keeps true.
        /// </summary>
        protected bool m_bIgnoreMaxIndex = true;

        public HistogramGrey()
        {
            Init();
        }

        public HistogramGrey(int[] inputArray)
        {
            Init();
            this.PixelCount = 0;
            var count = inputArray.Length;
            // Copies at most GREY_LEVELS entries; extra input entries are ignored, and a shorter
            // array leaves the remaining bins at zero.
            for (int i = 0; i < count && i < GREY_LEVELS; i++)
            {
                this.HistogramValues[i] = inputArray[i];
                this.PixelCount += inputArray[i];
            }
        }

        public HistogramGrey(ImageGrey inputImage, bool ignoreMaxIndex = true)
        {
            Init();

            int width = inputImage.Width;
            int height = inputImage.Height;
            PixelCount = width * height;

            fixed (byte* fixedPtr = inputImage.Data)
            {
                for (int row = 0; row < height; row++)
                {
                    // Each row starts at its own offset from RowsIndexes, so padding between rows
                    // is never counted; each byte value 0 to 255 is used directly as a bin index.
                    byte* ptr = fixedPtr + inputImage.RowsIndexes[row];
                    for (int col = 0; col < width; col++)
                    {
                        this.HistogramValues[*ptr++]++;
                    }
                }
            }

            // The flag is set after the scan because it affects only the statistics, which are
            // computed later on first access.
            m_bIgnoreMaxIndex = ignoreMaxIndex;
        }

        public int GetMaxIndex(int intervalLeft = 0, int intervalRight = -1)
        {
            int maxIndex = 0;
            int maxValue = 0;

            if (this.HistogramValues == null)
            {
                return 0;
            }

            if (intervalRight == -1)
            {
                intervalRight = this.HistogramValues.Length - 1;
            }

            intervalRight = Math.Min(intervalRight, this.HistogramValues.Length - 1);
            intervalLeft = Math.Max(0, intervalLeft);

            // The right bound is exclusive, so the defaults scan bins 0 to 254. The strict
            // comparison keeps the lowest index on ties, and an all-zero or empty range returns 0.
            for (int i = intervalLeft; i < intervalRight; i++)
            {
                if (maxValue < this.HistogramValues[i])
                {
                    maxValue = this.HistogramValues[i];
                    maxIndex = i;
                }
            }

            return maxIndex;
        }

        protected void Init()
        {
            // GREY_LEVELS sizes both arrays; it must stay at least 256 for the image scan to index
            // them with raw byte values.
            m_oHistogramValues = new int[GREY_LEVELS];
            m_oGreyLevelProbabilities = new double[GREY_LEVELS];

            this.PixelCount = 0;
        }

        protected void ComputeStatistics()
        {
            // Both steps run on one call and the flag is set only after both have finished.
            ComputeMeanVarianceStandardDeviation();
            ComputeGreyLevelProbability();

            m_bStatisticsComputed = true;
        }

        protected double ComputeMean(int minIndex, int maxIndex)
        {
            int swapTmp = 0;

            double dPixelCount = 0;
            double dNominator = 0;
            double dMean = 0f;

            // The bounds may come in either order, and negative bounds are clamped to bin 0.
            if (minIndex > maxIndex)
            {
                swapTmp = minIndex;
                minIndex = maxIndex;
                maxIndex = swapTmp;
            }
            minIndex = minIndex < 0 ? 0 : minIndex;
            maxIndex = maxIndex < 0 ? 0 : maxIndex;

            for (int i = minIndex; i <= maxIndex; ++i)
            {
                // Levels are weighted as i + 1 and one is taken off the result, which gives the
                // plain mean of the levels: one pixel at 0 and one at 2 give (1 + 3) / 2 - 1 = 1.
                dNominator += HistogramValues[i] * (double)(i + 1);
                dPixelCount += HistogramValues[i];
            }

            if (dPixelCount > EPSILON)
            {
                dMean = (double)dNominator / (double)dPixelCount;
                dMean--;
            }

            // An empty range keeps the mean at 0.
            dMean = dMean < 0 ? 0 : dMean;

            return dMean;
        }

        protected double ComputeVariance(int minIndex, int maxIndex)
        {
            double dVariance = 0;
            int swapTmp = 0;
            double dPixelCount = 0;
            double dSum = 0;
            double dSumOfSquares = 0;

            if (minIndex > maxIndex)
            {
                swapTmp = minIndex;
                minIndex = maxIndex;
                maxIndex = swapTmp;
            }

            minIndex = minIndex < 0 ? 0 : minIndex;
            maxIndex = maxIndex < 0 ? 0 : maxIndex;

            for (int i = minIndex; i <= maxIndex; i++)
            {
                dPixelCount += HistogramValues[i];
                dSum += (double)HistogramValues[i] * (double)(i + 1);
                dSumOfSquares += (double)HistogramValues[i] * (double)(i + 1) * (i + 1);
            }

            if(dPixelCount > 1d)
            {
                // Sample variance (n - 1) of the values i + 1. Shifting every level by one leaves
                // the variance unchanged. For levels 0 and 2 this gives 2.
                dVariance = (double)(1 / (dPixelCount - 1)) * (double)(dSumOfSquares - (1 / dPixelCount) * dSum * dSum);
            }
            else
            {
                dVariance = 0;
            }

            dVariance = dVariance < 0 ? 0 : dVariance;

            return dVariance;
        }

        protected double ComputeStandardDeviation(int minIndex, int maxIndex)
        {
            double dStandardDeviation = 0;

            dStandardDeviation = ComputeVariance(minIndex, maxIndex);

            // Shares ComputeVariance's range handling, so an empty or single-pixel range gives 0.
            return Math.Sqrt(dStandardDeviation);
        }

        protected void ComputeGreyLevelProbability()
        {
            long i = 0;
            
            // With no pixels every probability is 0, which avoids dividing by zero.
            if (this.PixelCount <= 0)
            {
                for (i = 0; i < GREY_LEVELS; i++)
                {
                    this.m_oGreyLevelProbabilities[i] = 0;
                }
            }
            else
            {
                for (i = 0; i < GREY_LEVELS; i++)
                {
                    // The divisor counts every pixel, including the top bin that the mean may
                    // skip, so probabilities sum to 1 over all 256 bins.
                    this.m_oGreyLevelProbabilities[i] = (double)this.HistogramValues[i] / (double)this.PixelCount;
                }
            }
        }

        protected void ComputeMeanVarianceStandardDeviation()
        {
            double c_dVariance = 0;
            double c_dMean = 0;
            double c_dPixelCount = 0;
            double c_sum = 0;
            double c_sumOfSquares = 0;

            int start = 0;
            int end = GREY_LEVELS - 1;

            if (m_bIgnoreMaxIndex)
            {
                end -= 1;
                // The end is kept at or above start so the loop still runs if GREY_LEVELS were set
                // very small.
                end = end > start ? end : start;
            }

            for (int i = start; i <= end; i++)
            {
                c_dPixelCount += HistogramValues[i];
                c_sum += (double)HistogramValues[i] * (double)(i + 1);
                c_sumOfSquares += (double)HistogramValues[i] * (double)(i + 1) * (i + 1);
            }

            // The same formula as ComputeVariance. A single pixel gives variance 0.
            if (c_dPixelCount > 1d)
            {
                c_dVariance = 1d / (c_dPixelCount - 1d) * (c_sumOfSquares - (1d / c_dPixelCount) * c_sum * c_sum);
                c_dVariance = c_dVariance < 0 ? 0 : c_dVariance;
            }

            // One pixel at level 10 and one at 20 give sum 32 and squares 562, so the mean is 32 /
            // 2 - 1 = 15, the variance is 562 - 32 * 32 / 2 = 50, and the deviation is about 7.07.
            if (c_dPixelCount > EPSILON)
            {
                c_dMean = c_sum / c_dPixelCount;

                // Each weighted value is at least 1, so their mean is at least 1; the guard only
                // keeps the result from going below 0.
                c_dMean = (c_dMean > 1) ? (c_dMean - 1) : 0;
            }

            m_dMean = c_dMean;
            m_dVariance = c_dVariance;
            m_dStandardDeviation = Math.Sqrt(c_dVariance);
        }

        /// <summary>
        /// Public and writable; ComputeMean and this method treat counts at or below it as empty.
        /// </summary>
        public static double EPSILON = 0.000001d;

        public static int GREY_LEVELS = 256;
    }
}
