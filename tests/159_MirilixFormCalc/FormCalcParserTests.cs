using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text.Lexing;
using Mirilix.FormCalc;
using Xunit;

namespace Mirilix.Tests.FormCalc
{
    /// <summary>The FormCalc parser as FormCalcParser.ParseFormCalc drives it (lexer function over a char buffer), and
    /// the dependency extraction XFA forms run on a parsed script to learn which fields a calculation reads.</summary>
    public class FormCalcParserTests
    {
        private static AST.formCalculation Parse(string script)
        {
            return Parser.start(
                FuncConvert.ToFSharpFunc(new Converter<LexBuffer<char>, Parser.token>(Lexer.tokenize)),
                LexBuffer<char>.FromChars(script.ToCharArray()));
        }

        /// <summary>The one expression of a one-line script, down to its additive level.</summary>
        private static AST.additiveExpression Additive(string script)
        {
            var expression = (AST.expression.ExpressionSimpleExpression)((AST.expressionList.Expression)Parse(script).Item).Item;
            var or = (AST.logicalOrExpression.LogicalOrExpression)expression.Item.Item;
            var and = (AST.logicalAndExpression.LogicalAndExpression)or.Item;
            var eq = (AST.equalityExpression.EqualityExpression)and.Item;
            return ((AST.relationalExpression.RelationalExpression)eq.Item).Item;
        }

        [Fact]
        public void ExtractsTheFieldsAScriptDependsOn()
        {
            var paths = ExtractDependingAccessors.extractDependingAccessorFormCalculation(
                Parse("; total of the order\nTotal = Price * Qty + Price\nif (Rebate.Rate > 0) then Total = Total - Rebate.Rate endif")).ToList();
            Assert.Equal(new[] { "Total", "Price", "Qty", "Rebate.Rate" }, paths);
        }

        [Fact]
        public void MultiplicationBindsTighterThanAdditionAndParenthesesRegroup()
        {
            var sum = Assert.IsType<AST.additiveExpression.ADDAdditiveExpression>(Additive("1 + 2 * 3"));
            Assert.IsType<AST.multiplicativeExpression.MULMultiplicativeExpression>(sum.Item2);

            var product = Assert.IsType<AST.additiveExpression.AdditiveExpression>(Additive("(1 + 2) * 3"));
            Assert.IsType<AST.multiplicativeExpression.MULMultiplicativeExpression>(product.Item);

            // Subtraction nests to the left: (10 - 4) - 3.
            var difference = Assert.IsType<AST.additiveExpression.SUBAdditiveExpression>(Additive("10 - 4 - 3"));
            Assert.IsType<AST.additiveExpression.SUBAdditiveExpression>(difference.Item1);
        }

        [Fact]
        public void SyntaxErrorsAreRefused()
        {
            Assert.Throws<FormatException>(() => Parse("1 +"));
            Assert.Throws<FormatException>(() => Parse("if (1) then 2"));
            Assert.Throws<FormatException>(() => Parse("3 = 4"));
            Assert.Throws<FormatException>(() => Parse("\"open string"));
        }
    }
}
