/*
 * Turns FormCalc source text into a syntax tree, evaluates that tree to one literal, and lists the
 * accessors its expressions depend on. ParseFormCalc feeds Lexer.tokenize to the parser, and its
 * tree is the input for the other two public methods. During evaluation, each value the evaluator
 * reports goes into a dictionary that exists only for that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Mirilix.FormCalc;

namespace Mirilix.FormCalc
{
    public class FormCalcParser
    {
        /// <summary>
        /// The whole string becomes one buffer, and the parser pulls tokens from it by calling
        /// Lexer.tokenize through an F# function wrapper.
        /// </summary>
        public AST.formCalculation ParseFormCalc(String formCalcText)
        {
            return FormCalc.Parser.start(FSharpFunc<FSharp.Text.Lexing.LexBuffer<Char>, Parser.token>.FromConverter(Lexer.tokenize), FSharp.Text.Lexing.LexBuffer<Char>.FromString(formCalcText));
        }

        public AST.literal EvaluateFormCalc(AST.formCalculation syntaxTree, Func<String, SymbolTable.symbolValue> demandCallback)
        {
            Dictionary<String, AST.literal> resultDict = new Dictionary<String, AST.literal>();

            // Values reported for the same name more than once overwrite one another, so the
            // dictionary holds the last value per name.
            Action<Tuple<String, AST.literal>> valueCallback = (delegateArg0) => setSymbolValue(resultDict, delegateArg0.Item1, delegateArg0.Item2);

            AST.literal scriptResult = Evaluator.evalFormCalculation(syntaxTree, demandCallback, valueCallback, null);

            // A Symbol result resolves to that name's recorded value, or to NullLiteral if none
            // was reported; e.g. after ("x", 5) is reported and Symbol "x" is returned, the result
            // is 5.
            if (scriptResult.Tag == AST.literal.Tags.Symbol)
            {
                AST.literal.Symbol sym = (AST.literal.Symbol)scriptResult;
                String symName = sym.item;

                if (resultDict.ContainsKey(symName.ToString()))
                {
                    return resultDict[symName.ToString()];
                }

                return AST.literal.NullLiteral;
            }

            return scriptResult;
        }

        public IEnumerable<String> ExtractDependingAccessors(AST.formCalculation syntaxTree)
        {
            AST.expressionList formCalcExpr = syntaxTree.item;
            // Seq.distinct drops repeated accessors and keeps the first occurrence of each, in
            // order; the sequence is evaluated lazily when enumerated.
            return SeqModule.Distinct(Mirilix.FormCalc.ExtractDependingAccessors.extractDependingAccessorExpressionList(formCalcExpr));
        }

        /// <summary>
        /// Insert-or-overwrite, so a repeated name never throws on Add.
        /// </summary>
        private static void setSymbolValue(Dictionary<String, AST.literal> resultDict, String name, AST.literal value)
        {
            if (resultDict.ContainsKey(name))
            {
                resultDict[name] = value;
            }
            else
            {
                resultDict.Add(name, value);
            }
        }
    }
}
