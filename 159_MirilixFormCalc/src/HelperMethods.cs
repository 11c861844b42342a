using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Mirilix.FormCalc
{
    public static partial class HelperMethods
    {
        private const int MaximumIterations = 50000;

        private const double ConvergenceTolerance = 1e-05;

        /// <summary>
        /// Returns the last value that still moved by more than the tolerance, not the value where
        /// movement stopped.
        /// </summary>
        internal static double FindConvergedValue(IEnumerable<double> infiniteSeries)
        {
            bool hasPrevious = false;
            double previous = 0d;
            double? lastConverging = null;

            // Take bounds the otherwise endless series, so a non-converging sequence stops after
            // 50000 values.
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

            // Throws whenever no step exceeded the tolerance, including empty, single-value or
            // immediately settled series.
            if (!lastConverging.HasValue)
                throw new ArgumentException("The input list was empty.", nameof(infiniteSeries));

            return lastConverging.Value;
        }

        /// <summary>
        /// Endless and lazy; the initial guess is yielded first, so callers must bound it.
        /// </summary>
        private static IEnumerable<double> NewtonIterations(double N, double P, double C, double state)
        {
            while (true)
            {
                yield return state;
                state = ApplyNewtonsMethodIteration(N, P, C, state);
            }
        }

        private static bool ExceedsTolerance(Tuple<double, double> elem)
        {
            return Math.Abs(elem.Item2 - elem.Item1) > ConvergenceTolerance;
        }

        public static string FindAnnualPercentageRate(double N, double P, double C)
        {
            IEnumerable<double> b = NewtonIterations(N, P, C, PreliminaryInterestRateGuess(N, P, C));
            // Converts a monthly rate to an annual percentage: 0.005 * 1200 gives "6.0000".
            return string.Format("{0:F4}", FindConvergedValue(b) * 1200d);
        }

        public static string FindInterestPeriodAnnualPercentageRate(double futureValue, double presentValue, double interestRate)
        {
            double n = Math.Log(futureValue / presentValue);
            double d = Math.Log(1d + (interestRate / 12d));
            // Dividing the logs gives monthly periods, then /12 gives years: 200, 100, 0.12 gives
            // 69.66 months, "5.80".
            double r = n / d / 12d;
            return string.Format("{0:F2}", r);
        }

        public static string FindFutureValuePeriodicConstantPayments(double amountEachEqualPayment, double interestRatePerPeriod, double totalNumberOfPeriods)
        {
            // Example: 100 at 0.1 for 2 periods gives 100 * 0.21 / 0.1 = "210.00".
            double futureValue = amountEachEqualPayment * ((Math.Pow(1d + interestRatePerPeriod, totalNumberOfPeriods) - 1d) / interestRatePerPeriod);
            return string.Format("{0:F2}", futureValue);
        }

        public static string FindPresentValueOfInvestment(double amountOfEachPayment, double interestRate, double totalNumberOfPeriods)
        {
            if (amountOfEachPayment <= 0d || totalNumberOfPeriods <= 0d)
                throw new ArgumentException();

            // The general formula divides by the rate, so zero rate uses its limit, payment times
            // periods.
            if (interestRate == 0d)
            {
                return string.Format("{0:F2}", amountOfEachPayment * totalNumberOfPeriods);
            }
            else
            {
                double pow = Math.Pow(1d + interestRate, totalNumberOfPeriods);

                double presentValue =
                    amountOfEachPayment
                    * ((pow - 1d) / interestRate)
                    / pow;

                return string.Format("{0:F2}", presentValue);
            }
        }

        public static string FindPaymentForLoan(double principalAmountOfLoan, double interestRate, double numberOfPaymentPeriods)
        {
            if (principalAmountOfLoan <= 0d || interestRate <= 0d || numberOfPaymentPeriods <= 0d)
            {
                throw new ArgumentException();
            }
            else
            {
                // Example: 1000 at 0.1 over 2 periods gives 100 / 0.173554 = "576.19".
                double payment = principalAmountOfLoan * interestRate / (1d - Math.Pow(1d + interestRate, -numberOfPaymentPeriods));
                return string.Format("{0:F2}", payment);
            }
        }

        public static string FindNetPresentValue(double discountValue, FSharpList<double> cashFlows)
        {
            if (discountValue <= 0d)
                throw new ArgumentException();

            return string.Format("{0:F2}", FindNetPresentValueRec(discountValue, cashFlows, 1));
        }

        public static string FindRequiredCompoundInterestRatePerPeriod(double futureValue, double presentValue, double totalNumberOfPeriods)
        {
            if (futureValue <= 0d || presentValue <= 0d || totalNumberOfPeriods <= 0d)
                throw new ArgumentException();

            // Rounded to two places before formatting; 2, 1, 1 gives 12 * (2^(1/12) - 1) = 0.7135,
            // "0.71".
            double requiredCompoundingRatePerPeriod = Math.Round(12d * (Math.Pow(futureValue / presentValue, 1d / (12d * totalNumberOfPeriods)) - 1d), 2);
            return string.Format("{0:F2}", requiredCompoundingRatePerPeriod);
        }

        public static string FindNumberOfPeriodsNeededForFutureValue(double paymentAmountMadeAtTheEnd, double interestRate, double futureValue)
        {
            if (paymentAmountMadeAtTheEnd <= 0d || interestRate <= 0d || futureValue <= 0d)
                throw new ArgumentException();

            double logArgument = futureValue * interestRate / paymentAmountMadeAtTheEnd + 1d;

            // Example: payment 100, rate 0.1, value 210 gives ln(1.21) / ln(1.1) = "2.00".
            double numberOfPeriodsForFutureValue = Math.Round(Math.Log(logArgument) / Math.Log(1d + interestRate), 2);
            return string.Format("{0:F2}", numberOfPeriodsForFutureValue);
        }
    }
}
