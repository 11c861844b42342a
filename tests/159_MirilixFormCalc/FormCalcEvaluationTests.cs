using Mirilix.FormCalc;
using Xunit;

namespace Mirilix.Tests.FormCalc
{
    /// <summary>The FormCalc library as XFA forms use it: parse a script, then evaluate it (the evaluator keeps its
    /// symbol table in static state, so these tests stay in one class and run one after another).</summary>
    public class FormCalcTests
    {
        private static AST.literal Run(string script)
        {
            var parser = new FormCalcParser();
            return parser.EvaluateFormCalc(parser.ParseFormCalc(script));
        }

        [Fact]
        public void ParsesAndEvaluatesAScript()
        {
            Assert.Equal(AST.literal.NewInteger(7), Run("1 + 2 * 3"));
        }

        [Fact]
        public void OperatorPrecedenceAndGrouping()
        {
            Assert.Equal(AST.literal.NewInteger(9), Run("(1 + 2) * 3"));
            Assert.Equal(AST.literal.NewInteger(3), Run("10 - 4 - 3"));
            Assert.Equal(AST.literal.NewNumberLiteral(3.5), Run("7 / 2"));
            Assert.Equal(AST.literal.NewInteger(-1), Run("-3 + 2"));
            Assert.Equal(AST.literal.NewBoolean(true), Run("1 + 1 == 2 & 3 > 2 * 1"));
            Assert.Equal(AST.literal.NewBoolean(false), Run("1 < 2 and 2 ge 3"));
        }

        [Fact]
        public void IfElseIfElseTakesTheFirstTrueBranch()
        {
            const string script = "var x = {0}\nif (x > 10) then \"big\" elseif (x > 5) then \"middle\" else \"small\" endif";
            Assert.Equal(AST.literal.NewStringLiteral("big"), Run(string.Format(script, 11)));
            Assert.Equal(AST.literal.NewStringLiteral("middle"), Run(string.Format(script, 6)));
            Assert.Equal(AST.literal.NewStringLiteral("small"), Run(string.Format(script, 5)));
        }

        [Fact]
        public void ATakenElseIfBranchThatYieldsNullDoesNotRunTheElse()
        {
            Assert.Equal(AST.literal.NewInteger(0), Run("var n = 0\nif (1 == 2) then n = 1 elseif (1 == 1) then null else n = 2 endif\nn"));
        }

        [Fact]
        public void AnIndexedAssignmentIsReadBack()
        {
            Assert.Equal(AST.literal.NewInteger(5), Run("a[1] = 5\na[1]"));
        }

        [Fact]
        public void AStringLiteralKeepsAnEscapedQuoteAtItsEnd()
        {
            Assert.Equal(AST.literal.NewStringLiteral("a\"\""), Run("\"a\"\"\""));
        }

        [Fact]
        public void LoopsAndUserFunctions()
        {
            Assert.Equal(AST.literal.NewInteger(15), Run("var i = 0\nvar s = 0\nwhile (i < 5) do i = i + 1\ns = s + i endwhile\ns"));
            Assert.Equal(AST.literal.NewInteger(9), Run("var s = 0\nfor i = 1 upto 5 step 2 do s = s + i endfor\ns"));
            Assert.Equal(AST.literal.NewInteger(6), Run("var s = 0\nforeach v in (1, 2, 3) do s = s + v endfor\ns"));
            Assert.Equal(AST.literal.NewInteger(12), Run("func twice(n) do n * 2 endfunc\ntwice(6)"));
        }

        [Fact]
        public void CallsABuiltinFunction()
        {
            Assert.Equal(AST.literal.NewNumberLiteral(6), Run("Sum(1, 2, 3)"));
            Assert.Equal(AST.literal.NewNumberLiteral(4), Run("Max(1, 4, 2)"));
            // dates go through 112's picture clauses: day 2 is 1900-01-01
            Assert.Equal(AST.literal.NewInteger(2), Run("Date2Num(\"1900-01-01\", \"YYYY-MM-DD\")"));
            Assert.Equal(AST.literal.NewStringLiteral("03/01/1900"), Run("Num2Date(4, \"DD/MM/YYYY\")"));
        }
    }
}
