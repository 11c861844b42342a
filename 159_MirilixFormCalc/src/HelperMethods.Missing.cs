// The Invoke of HelperMethods.Financial.cs's closure ConvergenceTest (the TakeWhile test of ConvergedValue). Its rule is
// the one HelperMethods.cs states for the same search (ExceedsTolerance): a pair of successive estimates is kept
// while they still differ by more than 1e-05.
using System;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class HelperMethods
    {
        internal sealed partial class ConvergenceTest
        {
            public override bool Invoke(Tuple<double, double> pair)
            {
                return ExceedsTolerance(pair);
            }
        }
    }
}

namespace Mirilix.FormCalc
{
    // Both HelperMethods files call these: the Newton step of the annual-rate search (HelperMethods.cs
    // names it ApplyNewtonsMethodIteration, HelperMethods.Financial.cs si) on the residual RateResidual states,
    // and the net-present-value sum.
    public static partial class HelperMethods
    {
        /// <summary>r - f(r)/f'(r) for f(r) = r(1+r)^N/((1+r)^N-1) - P/C.</summary>
        internal static double ApplyNewtonsMethodIteration(double N, double P, double C, double r)
        {
            double g = Math.Pow(1d + r, N);
            double dg = N * Math.Pow(1d + r, N - 1d);
            double derivative = (g * (g - 1d) - r * dg) / ((g - 1d) * (g - 1d));
            return r - RateResidual(N, P, C, r) / derivative;
        }

        internal static double si(double N, double P, double C, double r)
        {
            return ApplyNewtonsMethodIteration(N, P, C, r);
        }

        /// <summary>Sum of cashFlows[k] / (1 + rate)^(period + k).</summary>
        internal static double FindNetPresentValueRec(double rate, Microsoft.FSharp.Collections.FSharpList<double> cashFlows, int period)
        {
            if (cashFlows.IsEmpty)
                return 0d;
            return cashFlows.Head / Math.Pow(1d + rate, period) + FindNetPresentValueRec(rate, cashFlows.Tail, period + 1);
        }
    }
}
