using Mirilix.FormCalc.Internals;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.FormCalc
{
    /// <summary>
    /// The parser holds no state, so one instance can be shared and each call stands alone.
    /// </summary>
    [Serializable]
    public class FormCalcParser
    {
        /// <summary>
        /// Parses a FormCalc string
        /// </summary>
        /// <param name="formCalcText">String that contains a formCalc expression list</param>
        public AST.formCalculation ParseFormCalc(string formCalcText)
        {
            // The whole text is lexed and parsed in one pass; a null string fails at ToCharArray
            // before the lexer runs.
            AST.formCalculation syntaxTree =
                Parser.start(
                    FuncConvert.ToFSharpFunc(new Converter<Microsoft.FSharp.Text.Lexing.LexBuffer<char>, Parser.token>(Lexer.tokenize)),
                    Microsoft.FSharp.Text.Lexing.LexBuffer<char>.FromChars(formCalcText.ToCharArray())
                );

            return syntaxTree;
        }

        /// <summary>
        /// Evaluates a formCalc script
        /// </summary>
        /// <param name="syntaxTree">the syntax tree that shall be evaluated</param>
        /// <returns>The literal that is returned by the formCalc script is the result of the last expression of the expression list</returns>
        public AST.literal EvaluateFormCalc(AST.formCalculation syntaxTree)
        {
            // Assignments live only for this call; the dictionary is dropped when the method
            // returns, so nothing carries over between evaluations.
            var resultDict = new Dictionary<string, AST.literal>();

            // Every lookup yields SymbolNull here, so a script can only see values it assigns
            // itself.
            AST.literal result = Evaluator.evalFormCalculation(syntaxTree,
                delegate (string delegateArg0)
                {
                    // symbol is null if no demand callback exists and the symbol is not in the document

                    return SymbolTable.symbolValue.SymbolNull;
                },
                // symbol shall be changed or set, from XFA script with an expression "<name> = <value>".
                new Action<Tuple<string, AST.literal>>(
                delegate (Tuple<string, AST.literal> delegateArg0)
                {
                    DictionaryHelpers.SetOrAdd(resultDict, delegateArg0.Item1, delegateArg0.Item2);
                }), null);

            // A symbol result is resolved only against assignments made during this run. If x was
            // never assigned, NullLiteral comes back even if a document holds a value for x.
            if (result.IsSymbol)
            {
                // Now it is interessting, because the symbol should be mirrored in the result. The assignment is done inside of the FormCalc script. Assignment changes can be returned with EvaluateFormCalc(<>, <>)
                var symbol = (AST.literal.Symbol)result;
                var symbolItem = symbol.item;
                // The lookup uses the symbol's ToString text, so it must match the name string
                // passed to the assignment callback exactly, case included.
                if (resultDict.ContainsKey(symbolItem.ToString()))
                {
                    return resultDict[symbolItem.ToString()];
                }
                else
                {
                    return AST.literal.NullLiteral;
                }
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Evaluates a formCalc script
        /// </summary>
        /// <param name="syntaxTree">the syntax tree that shall be evaluated</param>
        /// <param name="demandCallback">callback function that supplies symbol values on demand</param>
        /// <returns>The literal that is returned by the formCalc script is the result of the last expression of the expression list</returns>
        public AST.literal EvaluateFormCalc(AST.formCalculation syntaxTree, Func<string, SymbolTable.symbolValue> demandCallback)
        {
            // Reads go to demandCallback, but writes are still kept only in the local dictionary,
            // not passed back to the caller.
            return EvaluateFormCalc(syntaxTree, demandCallback, null, null);
        }

        /// <summary>
        /// Evaluates a formCalc script against a document: values are read through demandCallback, assignments
        /// ("name = value") are handed to supplyCallback and method calls on named nodes to invokeLVScriptingCallback.
        /// </summary>
        /// <remarks>
        /// 110's ProcessFormCalcScript calls this four-argument form. It is the two-argument form (which calls it
        /// with no supply or method-call callback) with the Evaluator's other two callbacks passed through;
        /// assignments are also kept for this call, so a symbol result is mirrored.
        /// </remarks>
        public AST.literal EvaluateFormCalc(AST.formCalculation syntaxTree, Func<string, SymbolTable.symbolValue> demandCallback,
            Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback)
        {
            var resultDict = new Dictionary<string, AST.literal>();

            AST.literal result = Evaluator.evalFormCalculation(syntaxTree,
                demandCallback,
                new Action<Tuple<string, AST.literal>>(
                delegate (Tuple<string, AST.literal> delegateArg0)
                {
                    DictionaryHelpers.UpsertEntry(resultDict, delegateArg0.Item1, delegateArg0.Item2);
                    supplyCallback?.Invoke(delegateArg0);
                }), invokeLVScriptingCallback);

            if (result.IsSymbol)
            {
                var symbolItem = ((AST.literal.Symbol)result).item;
                // A symbol is mirrored only when the script assigned it; a value supplied by
                // demandCallback alone is not returned and gives NullLiteral.
                if (resultDict.ContainsKey(symbolItem.ToString()))
                {
                    return resultDict[symbolItem.ToString()];
                }
                else
                {
                    return AST.literal.NullLiteral;
                }
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Extracts all depedening accessors from an FormCalc Expressiolist
        /// Can be used to extract SOM paths a FormCalc expression depends on during evaluation
        /// </summary>
        /// <returns>An enumeration of all depending SOM-paths</returns>
        public IEnumerable<string> ExtractDependingAccessors(AST.formCalculation syntaxTree)
        {
            AST.expressionList expressionList = syntaxTree.item;
            // Distinct keeps the first occurrence of each path in encounter order, so a field read
            // three times appears once. The sequence is lazy and is walked again on each
            // enumeration.
            IEnumerable<string> result = ((IEnumerable<string>)Mirilix.FormCalc.ExtractDependingAccessors.extractDependingAccessorExpressionList(expressionList)).Distinct();
            return result;
        }
    }
}
