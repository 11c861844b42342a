/*
 * Builds a grey-level histogram with GREY_LEVELS bins, either from an array of counts or by
 * tallying every byte of an ImageGrey, and derives its mean, sample variance, standard deviation
 * and per-level probabilities. The statistics are computed lazily: the first read of Mean,
 * Variance, StandardDeviation or GreyLevelProbabilities runs ComputeStatistics once, and the
 * cached values are then returned. Nothing clears the cached flag, so changes made through the
 * HistogramValues array after that first read are not reflected in the statistics. Bins are
 * weighted by index plus one in the sums, and the mean then subtracts one again.
 */
using System;

namespace Mirilix.Core.Application.Rendering.VisualSearch.Image
{
    public class HistogramGrey
    {
        /// <summary>
        /// Threshold a count total must exceed before a mean is divided out; it is public and
        /// static, so changing it affects every instance.
        /// </summary>
        public static double EPSILON = 0.000001d;
        /// <summary>
        /// Number of bins allocated by Init and walked by the statistics and probability loops.
        /// </summary>
        public static int GREY_LEVELS = 256;

        protected double m_dMean;
        protected double m_dVariance;
        protected double m_dStandardDeviation;

        protected int[] m_oHistogramValues;
        protected double[] m_oGreyLevelProbabilities;

        /// <summary>
        /// Set only by ComputeStatistics and never reset, so the statistics are computed at most
        /// once per instance.
        /// </summary>
        protected bool m_bStatisticsComputed;
        /// <summary>
        /// When true, the top bin (GREY_LEVELS - 1) is left out of the mean and variance but still
        /// counted in PixelCount and the probabilities; the array constructor always keeps the
        /// default of true.
        /// </summary>
        protected bool m_bIgnoreMaxIndex = true;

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

        /// <summary>
        /// Returns the internal array itself without triggering statistics, so callers can read or
        /// change the counts directly.
        /// </summary>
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

        public long PixelCount { get; protected set; }

        public HistogramGrey()
        {
            Init();
        }

        /// <summary>
        /// Copies counts from inputArray: entries past GREY_LEVELS are dropped, and a shorter array
        /// leaves the remaining bins at zero. PixelCount is the sum of the copied counts, so the
        /// probabilities sum to 1 when every count is non-negative and PixelCount is positive.
        /// </summary>
        public HistogramGrey(int[] inputArray)
        {
            Init();

            PixelCount = 0; 

            int clampedSourceArrayLength = Math.Min(inputArray.Length, GREY_LEVELS);

            for (int pos = 0; pos < clampedSourceArrayLength; ++pos)
            {
                HistogramValues[pos] = inputArray[pos];
                PixelCount += inputArray[pos];
            }
        }

        /// <summary>
        /// Tallies one count per pixel, using each byte value directly as the bin index. PixelCount
        /// is width * height, computed in int before it is stored in the long property.
        /// </summary>
        public unsafe HistogramGrey(ImageGrey inputImage, bool ignoreMaxIndex = true)
        {
            Init();

            int width = inputImage.Width;
            int height = inputImage.Height;
            PixelCount = (width * height);

            fixed (byte* sourceDataPtr = inputImage.Data)
            {
                for (int i = 0; i < height; ++i)
                {
                    // The row start comes from RowsIndexes rather than i * width, so each row is
                    // read from its own offset into Data and exactly width bytes are taken from
                    // it.
                    byte* imagePixelPtr = sourceDataPtr + inputImage.RowsIndexes[i];

                    for (int j = 0; j < width; ++j, ++imagePixelPtr)
                    {
                        ++(HistogramValues[*imagePixelPtr]);
                    }
                }
            }

            // Assigned after the tally because it affects only the later statistics, not the
            // counts.
            m_bIgnoreMaxIndex = ignoreMaxIndex;
        }

        /// <summary>
        /// Returns the bin with the highest count within [intervalLeft, intervalRight]; the default
        /// of -1 selects the last bin, and both bounds are clamped into the array. For example,
        /// with bin 3 = 5 and bin 7 = 5, the result is 3.
        /// </summary>
        public int GetMaxIndex(int intervalLeft = 0, int intervalRight = -1)
        {
            int returnIndex = 0;
            int maxFrequency = 0;

            if (HistogramValues == null)
            {
                return 0;
            }

            if (intervalRight == -1)
            {
                intervalRight = HistogramValues.Length - 1;
            }

            intervalRight = Math.Min(intervalRight, HistogramValues.Length - 1);
            intervalLeft = Math.Max(0, intervalLeft);

            // The right bound is inclusive, and ties keep the lowest index; an all-zero range
            // returns 0.
            for (int i = intervalLeft; i <= intervalRight; ++i)
            {
                if (maxFrequency < HistogramValues[i])
                {
                    maxFrequency = HistogramValues[i];
                    returnIndex = i;
                }
            }

            return returnIndex;
        }

        /// <summary>
        /// Each constructor calls this first, so every instance starts with zeroed arrays of
        /// GREY_LEVELS entries and a PixelCount of zero.
        /// </summary>
        protected void Init()
        {
            m_oHistogramValues = new int[GREY_LEVELS];
            m_oGreyLevelProbabilities = new double[GREY_LEVELS];

            PixelCount = 0;
        }

        /// <summary>
        /// Fills the mean, variance and deviation first, then the probabilities, and marks the
        /// cache as valid only after both steps have run.
        /// </summary>
        protected void ComputeStatistics()
        {
            ComputeMeanVarianceStandardDeviation();
            ComputeGreyLevelProbability();

            m_bStatisticsComputed = true;
        }

        /// <summary>
        /// Computes the count-weighted mean bin over an inclusive range. Reversed bounds are
        /// swapped and negative bounds become 0, but the upper bound is not limited to the array
        /// length. An empty range gives 0. For example, with bin 2 = 1 and bin 4 = 1: (3 + 5) / 2 =
        /// 4, minus 1 gives 3.
        /// </summary>
        protected double ComputeMean(int minIndex, int maxIndex)
        {
            double mean = 0.0d;

            double denumm = 0.0d;
            double weightedSum = 0.0d;

            if (minIndex > maxIndex)
            {
                int ef = minIndex;
                minIndex = maxIndex;
                maxIndex = ef;
            }

            minIndex = minIndex < 0 ? 0 : minIndex;
            maxIndex = maxIndex < 0 ? 0 : maxIndex;

            for (int i = minIndex; i <= maxIndex; ++i)
            {
                weightedSum += ((double)HistogramValues[i] * (i + 1));
                denumm += HistogramValues[i];
            }

            if (denumm > EPSILON)
            {
                mean = weightedSum / denumm;
                // Removes the +1 offset that was applied to each index in the weighted sum.
                mean -= 1.0d;
            }

            mean = mean >= 0 ? mean : 0;

            return mean;
        }

        /// <summary>
        /// Applies the same bound handling as ComputeMean. The +1 index offset shifts every value
        /// equally, so it does not change the variance.
        /// </summary>
        protected double ComputeVariance(int minIndex, int maxIndex)
        {
            double variance = 0.0;

            double denumm = 0.0;
            double tmpSum1 = 0.0;
            double tmpSum2 = 0.0;

            if (minIndex > maxIndex)
            {
                int ef = minIndex;
                minIndex = maxIndex;
                maxIndex = ef;
            }

            minIndex = minIndex < 0 ? 0 : minIndex;
            maxIndex = maxIndex < 0 ? 0 : maxIndex;

            for (int i = minIndex; i <= maxIndex; ++i)
            {
                denumm += HistogramValues[i];
                tmpSum1 += (double)HistogramValues[i] * (i + 1);
                tmpSum2 += (double)HistogramValues[i] * (i + 1) * (i + 1);
            }

            // With a total count of one or less, the n - 1 divisor would be zero or negative, so
            // the variance is set to 0 instead.
            if (denumm > 1.0d)
            {
                // This is the sample variance with n - 1 in the divisor, clamped at 0.
                // For counts {0:1, 2:1}: (1 + 9 - 16 / 2) / 1 = 2.
                variance = 1.0d / (denumm - 1.0d) * (tmpSum2 - 1.0d / denumm * tmpSum1 * tmpSum1);
            }
            else
            {
                variance = 0;
            }

            // Rounding in the difference of the sums can yield a small negative value; it is
            // clamped to 0 here.
            variance = variance < 0 ? 0 : variance;

            return variance;
        }

        /// <summary>
        /// Uses the same bounds as ComputeVariance, including the swap and the clamp of negative
        /// bounds.
        /// </summary>
        protected double ComputeStandardDeviation(int minIndex, int maxIndex)
        {
            return Math.Sqrt(ComputeVariance(minIndex, maxIndex));
        }

        /// <summary>
        /// Divides each bin by PixelCount, which covers every bin, including the top one when
        /// ignoreMaxIndex is set. A PixelCount of zero or less yields all zeros instead of
        /// dividing.
        /// </summary>
        protected void ComputeGreyLevelProbability()
        {
            if (PixelCount <= 0)
            {
                for (long i = 0; i < GREY_LEVELS; i++)
                {
                    m_oGreyLevelProbabilities[i] = 0.0d;
                }
            }
            else
            {
                for (long i = 0; i < GREY_LEVELS; i++)
                {
                    m_oGreyLevelProbabilities[i] = (double)HistogramValues[i] / (double)PixelCount;
                }
            }
        }

        /// <summary>
        /// Computes mean and variance in one pass over bins 0 to GREY_LEVELS - 1, or up to
        /// GREY_LEVELS - 2 when ignoreMaxIndex is set. It uses the same sums as ComputeMean and
        /// ComputeVariance.
        /// </summary>
        protected void ComputeMeanVarianceStandardDeviation()
        {
            double variance = 0.0;

            double mean = 0.0;
            double denumm = 0.0;
            double tmpSum1 = 0.0;
            double tmpSum2 = 0.0;

            int startIndex = 0;
            int endIndex = GREY_LEVELS - 1;

            if (m_bIgnoreMaxIndex)
            {
                endIndex--;
                // Keeps the range at least one bin wide if GREY_LEVELS were 1.
                endIndex = endIndex > startIndex ? endIndex : startIndex;
            }

            for (int i = startIndex; i <= endIndex; ++i)
            {
                denumm += HistogramValues[i];
                tmpSum1 += (double)HistogramValues[i] * (i + 1);
                tmpSum2 += (double)HistogramValues[i] * (i + 1) * (i + 1);
            }

            if (denumm > 1.0d)
            {
                variance = 1.0d / (denumm - 1.0d) * (tmpSum2 - 1.0d / denumm * tmpSum1 * tmpSum1);
                variance = variance < 0 ? 0 : variance;
            }

            if (denumm > EPSILON)
            {
                mean = tmpSum1 / denumm;

                // Unlike ComputeMean, a shifted mean of 1 or less maps straight to 0. For example,
                // when all pixels are in bin 0, 1 / 1 = 1 gives a mean of 0.
                mean = mean > 1 ? mean - 1 : 0;
            }

            m_dMean = mean;
            m_dVariance = variance;
            m_dStandardDeviation = Math.Sqrt(variance);
        }
    }
}
