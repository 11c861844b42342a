using System.Collections.Generic;
using DradeZa.Util;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The formula columns' evaluator: a formula is parsed once, then evaluated with the field values.
    public class ExpressionEvaluatorTests
    {
        // A minus in front of a function negates the function's result: -sqrt(4) is -2.
        [Fact]
        public void AMinusBeforeAFunctionNegatesItsResult()
        {
            var evaluator = new ExpressionEvaluator();
            evaluator.Parse("-sqrt([a])", false);

            Assert.Equal(-2m, evaluator.Evaluate(new Dictionary<string, decimal> { { "a", 4m } }));
        }
    }
}
