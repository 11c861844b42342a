/*
 * Financial formulas take raw doubles, reject some inputs by throwing, and return the result as a
 * string with a fixed number of decimals, formatted with the current culture. The APR path is
 * iterative: FindAnnualPercentageRate seeds an F# Seq.unfold with EstimateInitialRate, SeriesStep
 * yields each state and computes the next, and ConvergedValue walks consecutive pairs of that
 * sequence while ConvergenceTest accepts them. The other methods are closed-form annuity or
 * compounding formulas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.FormCalc
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Caps the series at 50000 terms, pairs each term with its successor, keeps pairs while
        /// ConvergenceTest holds, and returns the second value of the last kept pair; if the very
        /// first pair is rejected the list is empty and ListModule.Head throws.
        /// </summary>
        internal static double ConvergedValue(IEnumerable<double> infiniteSeries)
        {
            return ListModule.Head(ListModule.Reverse(SeqModule.ToList(SeqModule.TakeWhile<Tuple<double, double>>(new ConvergenceTest(), SeqModule.Pairwise(SeqModule.Take(50000, infiniteSeries)))))).Item2;
        }

        /// <summary>
        /// Computes r(1+r)^N/((1+r)^N-1) - P/C, which is zero when r is the periodic rate at which
        /// payment P over N periods repays C; factor equals 1 when r or N is 0, so that case is
        /// rejected before dividing.
        /// </summary>
        internal static double RateResidual(double N, double P, double C, double r)
        {
            double factor = Math.Pow(1d + r, N);
            if (factor == 1d)
                throw new DivideByZeroException();
            if (C == 0d)
                throw new DivideByZeroException();

            return (r * factor) / (factor - 1d) - P / C;
        }

        /// <summary>
        /// Starting guess 2(NP-C)/(NC); for N=12, P=100, C=1000 this is 2*(1200-1000)/12000 ≈
        /// 0.0333.
        /// </summary>
        internal static double EstimateInitialRate(double N, double P, double C)
        {
            if (N == 0d)
                throw new DivideByZeroException();
            if (C == 0d)
                throw new DivideByZeroException();

            return 2 * (N * P - C) / (N * C);
        }
        public static string FindAnnualPercentageRate(double N, double P, double C)
        {
            IEnumerable<double> temp = SeqModule.Unfold<double, double>(new SeriesStep(N, P, C), EstimateInitialRate(N, P, C));

            // The converged periodic rate times 1200 gives an annual percentage, e.g. 0.005
            // becomes "6.0000".
            return $"{(ConvergedValue(temp) * 1200):F4}";
        }
        public static string FindInterestPeriodAnnualPercentageRate(double futureValue, double presentValue, double interestRate)
        {
            // Months needed is ln(FV/PV)/ln(1+r/12), divided by 12 for years; FV=2, PV=1, r=0.12
            // gives ln2/ln1.01 ≈ 69.66 months, returned as "5.80".
            double log1Num = Math.Log((futureValue / presentValue));
            double log1Denum = Math.Log((1 + interestRate / 12));
            double log1 = (log1Num / log1Denum);
            double result = ((log1 / 12));
            return $"{result:F2}";
        }
        public static string FindFutureValuePeriodicConstantPayments(double amountEachEqualPayment, double interestRatePerPeriod, double totalNumberOfPeriods)
        {
            // Future value of an ordinary annuity, A*((1+i)^n-1)/i; A=100, i=0.1, n=2 gives
            // 100*(1.21-1)/0.1 = "210.00".
            double futurePaymentValue1 = ((Math.Pow((1 + interestRatePerPeriod), totalNumberOfPeriods) - 1) / (interestRatePerPeriod));
            double futureValue = amountEachEqualPayment * futurePaymentValue1;
            return $"{futureValue:F2}";
        }
        public static string FindPresentValueOfInvestment(double amountOfEachPayment, double interestRate, double totalNumberOfPeriods)
        {
            if (amountOfEachPayment <= 0)
                throw new ArgumentException();
            if (totalNumberOfPeriods <= 0)
                throw new ArgumentException();
            // With no interest the present value is just the sum of the payments, and the general
            // formula below would divide by zero.
            if (interestRate == 0)
                return $"{(amountOfEachPayment * totalNumberOfPeriods):F2}";

            double payment = Math.Pow((1 + interestRate), totalNumberOfPeriods);
            // A*((1+i)^n-1)/i/(1+i)^n; A=100, i=0.1, n=2 gives 100*0.21/0.1/1.21 ≈ "173.55".
            return $"{(amountOfEachPayment * (payment - 1) / interestRate / (payment)):F2}";
        }
        public static string FindPaymentForLoan(double principalAmountOfLoan, double interestRate, double numberOfPaymentPeriods)
        {
            if (principalAmountOfLoan <= 0)
                throw new ArgumentException();
            if (interestRate <= 0)
                throw new ArgumentException();
            if (numberOfPaymentPeriods <= 0)
                throw new ArgumentException();
            // Amortized payment P*i/(1-(1+i)^-n); P=1000, i=0.01, n=12 gives 10/0.11255 ≈ "88.85".
            return $"{(principalAmountOfLoan * interestRate / (1 - Math.Pow(1 + interestRate, -numberOfPaymentPeriods))):F2}";
        }
        public static string FindNetPresentValue(double discountValue, FSharpList<double> cashFlows)
        {
            if (discountValue <= 0)
                throw new ArgumentException();
            return $"{FindNetPresentValueRec(discountValue, cashFlows, 1):F2}";
        }
        public static string FindRequiredCompoundInterestRatePerPeriod(double futureValue, double presentValue, double totalNumberOfPeriods)
        {
            if (futureValue <= 0)
                throw new ArgumentException();
            if (presentValue <= 0)
                throw new ArgumentException();
            if (totalNumberOfPeriods <= 0)
                throw new ArgumentException();
            // Annual rate with monthly compounding over totalNumberOfPeriods years:
            // 12*((FV/PV)^(1/(12n))-1), e.g. FV=2, PV=1, n=1 gives 12*0.05946 ≈ 0.71; Math.Round
            // uses banker's rounding before the F2 format.
            double result = Math.Round(12 * (Math.Pow(futureValue / presentValue, 1.0 / (12.0 * totalNumberOfPeriods)) - 1), 2);
            return $"{result:F2}";
        }
        public static string FindNumberOfPeriodsNeededForFutureValue(double paymentAmountMadeAtTheEnd, double interestRate, double futureValue)
        {
            if (paymentAmountMadeAtTheEnd <= 0)
                throw new ArgumentException();
            if (interestRate <= 0)
                throw new ArgumentException();
            if (futureValue <= 0)
                throw new ArgumentException();
            double log = ((futureValue * interestRate) / paymentAmountMadeAtTheEnd) + 1;
            // Solves FV = A*((1+i)^n-1)/i for n; A=100, i=0.1, FV=210 gives ln(1.21)/ln(1.1) =
            // "2.00".
            double result = Math.Round(Math.Log(log) / Math.Log(1 + interestRate), 2);
            return $"{result:F2}";
        }
        public static T FindAmountOfPrincipalPaidOnALoan<T>(double principalAmount, double annualInterestRate, double monthlyPayment, double firstMonth, double numberOfMonthOfComputation)
        {
            if (principalAmount <= 0)
                throw new ArgumentException();
            if (annualInterestRate <= 0)
                throw new ArgumentException();
            if (monthlyPayment <= 0)
                throw new ArgumentException();
            if (firstMonth < 0)
                throw new ArgumentException();
            if (numberOfMonthOfComputation < 0)
                throw new ArgumentException();
            if (monthlyPayment < annualInterestRate / 12.0)
                throw new ArgumentException();
            throw new NotImplementedException();
        }
        public static string FindAmountOfInterestPaidOnALoan(double principalAmount, double annualInterestRate, double monthlyPayment, double firstMonthOfComputation, double numberOfMonthOfComputation)
        {
            if (principalAmount <= 0)
                throw new ArgumentException();
            if (annualInterestRate <= 0)
                throw new ArgumentException();
            if (monthlyPayment <= 0)
                throw new ArgumentException();
            if (firstMonthOfComputation < 0)
                throw new ArgumentException();
            if (numberOfMonthOfComputation < 0)
                throw new ArgumentException();
            // Unlike the principal variant, a payment below annualInterestRate/12 returns "0.00"
            // instead of throwing.
            if (monthlyPayment < annualInterestRate / 12.0)
                return "0.00";
            throw new NotImplementedException();
        }

        /// <summary>
        /// Generator for Seq.unfold holding N, P and C; Invoke always returns Some, so the sequence
        /// never ends by itself and is bounded only by the Take(50000) in ConvergedValue.
        /// </summary>
        internal sealed class SeriesStep : FSharpFunc<double, FSharpOption<Tuple<double, double>>>
        {
            public double Periods;
            public double Payment;
            public double Principal;

            internal SeriesStep(double periods, double payment, double principal)
            {
                Periods = periods;
                Payment = payment;
                Principal = principal;
            }

            public override FSharpOption<Tuple<double, double>> Invoke(double state)
            {
                // The tuple's first item is emitted as the sequence element (the current state)
                // and the second becomes the next state.
                return FSharpOption<Tuple<double, double>>.Some(new Tuple<double, double>(state, si(Periods, Payment, Principal, state)));
            }
        }

        internal sealed partial class ConvergenceTest : FSharpFunc<Tuple<double, double>, bool>
        {
            internal ConvergenceTest()
            {
            }
        }
    }
}
