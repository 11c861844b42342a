/*
 * Finds where an iterative numeric sequence settles: NewtonIterations lazily produces successive
 * Newton steps, and FindConvergedValue walks a sequence comparing neighbours through
 * ExceedsTolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Mirilix.FormCalc
{
    public static partial class HelperMethods
    {
        // FindAnnualPercentageRate ... FindNumberOfPeriodsNeededForFutureValue: built once, from HelperMethods.Financial.cs (same members).
        private const int MaximumIterations = 50000;

        private const double ConvergenceTolerance = 1e-05;

        /// <summary>
        /// Returns the last value that still differed from its predecessor by more than the
        /// tolerance, stopping at the first pair within it; for 1, 0.5, 0.500001 it returns 0.5.
        /// Throws when no step exceeded the tolerance, including empty or one-element input.
        /// </summary>
        internal static double FindConvergedValue(IEnumerable<double> infiniteSeries)
        {
            bool hasPrevious = false;
            double previous = 0d;
            double? lastConverging = null;

            // Take caps the walk at 50000 items, which also bounds an endless series such as
            // NewtonIterations.
            foreach (double current in infiniteSeries.Take(MaximumIterations))
            {
                if (hasPrevious)
                {
                    if (!ExceedsTolerance(Tuple.Create(previous, current)))
                        break;

                    lastConverging = current;
                }

                previous = current;
                hasPrevious = true;
            }

            if (!lastConverging.HasValue)
                throw new ArgumentException("The input list was empty.", nameof(infiniteSeries));

            return lastConverging.Value;
        }

        private static IEnumerable<double> NewtonIterations(double N, double P, double C, double state)
        {
            while (true)
            {
                // Yields the start value first, then each next state, with no end of its own.
                yield return state;
                state = ApplyNewtonsMethodIteration(N, P, C, state);
            }
        }

        private static bool ExceedsTolerance(Tuple<double, double> elem)
        {
            // Strictly greater, so a difference of exactly 1e-05 counts as converged.
            return Math.Abs(elem.Item2 - elem.Item1) > ConvergenceTolerance;
        }

    }
}
