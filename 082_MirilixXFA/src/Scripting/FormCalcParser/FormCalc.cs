/*
 * Evaluates a parsed FormCalc calculation in the context of a form element. The evaluator is given
 * three callbacks: one resolves demanded names to raw values through SOM expressions, one writes
 * assigned values back to form elements, and one invokes scripting methods on elements, instance
 * managers or the source set. Literal turns the evaluator's result literals into CLR values, and
 * SymbolValue turns CLR values into FormCalc symbol values. Run stores a non-symbol result as the
 * element's raw value, while RunReturnVal returns the literal. Both skip scripts marked to run at
 * the server.
 */
using Mirilix.FormCalc;
using Mirilix.FormCalc.AST;
using Mirilix.FormCalc.SymbolTable;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMXMLSpecification;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.Interfaces;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;



namespace Mirilix.XFA.Scripting.FormCalcParser
{
    internal class Literal
    {
        /// <summary>
        /// Booleans, numbers, integers and strings return their wrapped item; null literals,
        /// symbols and any other case return null.
        /// </summary>
        public static object GetObjectValue(literal literal)
        {
            if (literal == null) return null;
            if (literal.IsBoolean) return (literal as literal.Boolean).Item;
            if (literal.IsNumberLiteral) return (literal as literal.NumberLiteral).Item;
            if (literal.IsInteger) return (literal as literal.Integer).Item;
            if (literal.IsNullLiteral) return null;
            if (literal.IsStringLiteral) return (literal as literal.StringLiteral).Item;
            return null;
        }

        /// <summary>
        /// Only symbol literals yield a string; every other case, including string literals,
        /// returns null.
        /// </summary>
        internal static string GetStringValue(literal literal)
        {
            if (literal == null) return  null;
            if (literal.IsSymbol) return (literal as literal.Symbol).Item;
            return null;
        }
    }

    internal class ProcessFormCalcScript
    {
        // This method is mean to run a form calc expression an arbitrary form element;
        public literal RunReturnVal(formCalculation cst, FormDOMElement sourceFormDOMElement, Runat runat)
        {
            // Checked before the arguments are validated, so a server script returns NullLiteral
            // even when the arguments are null.
            if (runat == Runat.server) return literal.NullLiteral;
            if (cst == null) throw new ArgumentNullException("formCalcCST");
            if (sourceFormDOMElement == null) throw new ArgumentNullException("sourceFormDOMElement");
            // A new parser is created per call, so no evaluator state carries over between
            // scripts.
            Mirilix.FormCalc.FormCalcParser formCalc = new Mirilix.FormCalc.FormCalcParser();
            literal retVal = ExecFormCalcExpression(cst, sourceFormDOMElement, formCalc);
            return retVal;
        }

        private literal ExecFormCalcExpression(formCalculation cst, FormDOMElement sourceFormDOMElement, Mirilix.FormCalc.FormCalcParser formCalc)
        {
            literal retVal = formCalc.EvaluateFormCalc(cst, 
                demand =>
                {
                    // ProcessDemandValue returns strings, so every demanded value reaches the
                    // evaluator as a string symbol, or as a list of them when several elements
                    // match. Zero matches end in ArgumentException naming the demand.
                    IEnumerable<string> demandedValues = ProcessDemandValue(demand, sourceFormDOMElement);
                    if (demandedValues == null || !demandedValues.Any()) throw new ArgumentException(string.Format("FormCalc parser is demanding a value that is not provided by the caller {0}", demand));
                    if (demandedValues.Count() > 1) // demanding a list of symbols; that includes repeating objects, 
                    {
                        FSharpList<symbolValue> symbolValues = FSharpList<symbolValue>.Empty;
                        foreach (string value in demandedValues.Reverse())
                        {
                            // Prepending in reverse keeps the list in the matches'
                            // first-to-last order.
                            symbolValues = new FSharpList<symbolValue>(new SymbolValue(value).Value, symbolValues);
                        }
                        return symbolValue.NewSymbolList(symbolValues);
                    }
                    else
                    {
                        return new SymbolValue(demandedValues.First()).Value;
                    }
                }, 
                supplyTuple =>
                {
                    if (supplyTuple.Item1 != null)
                    {
                        string demandedStringSOM = supplyTuple.Item1;
                        // Strips a trailing ".rawValue" so the rest resolves to the element
                        // itself. For example, "total.rawValue" becomes "total".
                        if (demandedStringSOM.EndsWith(".rawValue")) demandedStringSOM = demandedStringSOM.Substring(0, supplyTuple.Item1.Length - ".rawValue".Length);
                        IEnumerable<DOMRoots.DOMElement> supplyElements = sourceFormDOMElement[new SOMExpression(demandedStringSOM)];
                        if (supplyElements != null && supplyElements.Any())
                        {
                            FormDOMElement supplyElement = supplyElements.FirstOrDefault() as FormDOMElement;
                            // Only the first matching element receives the assigned value. A path
                            // that matches nothing is ignored without error.
                            if (supplyElement != null) supplyElement.SetRawValue(supplyTuple.Item2.ToString(), true);
                        }
                    }
                },
                callbackInvocationTuple =>
                {
                    if (callbackInvocationTuple.Item1 != null)
                    {
                        string demandedStringSOM = callbackInvocationTuple.Item1;
                        if (demandedStringSOM.EndsWith(".rawValue")) demandedStringSOM = demandedStringSOM.Substring(0, callbackInvocationTuple.Item1.Length - ".rawValue".Length);
                        SOMExpression SOM = new SOMExpression(demandedStringSOM);
                        IEnumerable<DOMRoots.DOMElement> scriptInvocationElements = sourceFormDOMElement[SOM];
                        if (scriptInvocationElements != null && scriptInvocationElements.Any())
                        {
                            FormDOMElement scriptInvocationElement = scriptInvocationElements.FirstOrDefault() as FormDOMElement;
                            if (scriptInvocationElement != null)
                            {
                                // Item2 is the method name, and Item3 holds the arguments, each
                                // converted to a string.
                                IEnumerable<string> args = callbackInvocationTuple.Item3.Select(item => item.ToString());
                                scriptInvocationElement.InvokeFieldScriptingMethod(callbackInvocationTuple.Item2, args);
                            }
                        }
                        else
                        {
                            // When the path matches no element and ends in an instance-manager
                            // part, the method is invoked on the first element matched by the
                            // parent expression. The trimmed expression is appended as an extra
                            // argument. The parent expression is taken before the trim.
                            if (SOM.LastPart.IsInstanceManagerPart)
                            {
                                SOMExpression parentExpression = SOM.GetParentExpression();
                                SOM = SOMExpression.TrimLastPartAsInstanceManager(SOM);
                                scriptInvocationElements = sourceFormDOMElement[parentExpression];
                                if (scriptInvocationElements != null && (scriptInvocationElements.Any()) && parentExpression != null)
                                {
                                    FormDOMElement scriptInvocationElement = scriptInvocationElements.FirstOrDefault() as FormDOMElement;
                                    if (scriptInvocationElement != null)
                                    {
                                        IEnumerable<string> args = callbackInvocationTuple.Item3.Select(item => item.ToString());
                                        List<string> newArgs = new List<string>();
                                        foreach (string arg in args) { newArgs.Add(arg); }
                                        newArgs.Add(SOM.ToString());
                                        scriptInvocationElement.InvokeFieldScriptingMethod(callbackInvocationTuple.Item2, newArgs);
                                    }
                                }
                            }
                            else if (SOM.RootNode == SOMRootNode.SourceSet)
                            {
                                IEnumerable<string> args = callbackInvocationTuple.Item3.Select(item => item.ToString());
                                sourceFormDOMElement.FormDOM.SourceSetDOM.InvokeScriptingMethod(callbackInvocationTuple.Item2, args);
                            }
                        }
                    }
                });
            return retVal;
        }

        /// <summary>
        /// Unlike RunReturnVal, this writes the result into the element. A symbol result is
        /// ignored, and a literal whose value is null leaves the raw value unchanged.
        /// </summary>
        public void Run(formCalculation cst, FormDOMElement formDOMElement, Runat runat)
        {
            if (runat == Runat.server) return;
            if (cst == null) throw new ArgumentNullException("formCalcCST");
            if (formDOMElement == null) throw new ArgumentNullException("formDOMElement");
            string argResult = null;
            Mirilix.FormCalc.FormCalcParser formCalc = new Mirilix.FormCalc.FormCalcParser();
            literal retLit = ExecFormCalcExpression(cst, formDOMElement, formCalc);
            if (!retLit.IsSymbol)
            {
                object value = Literal.GetObjectValue(retLit);
                if (value != null)
                {
                    argResult = value.ToString();
                    // Passes false, where the supply callback passes true, to SetRawValue.
                    formDOMElement.SetRawValue(argResult.ToString(), false);
                }        
            }
        }

        /// <summary>
        /// "this.parent.index" is answered from the parent's Index. Any other demand has
        /// ".rawValue" stripped and is resolved as a SOM expression; each match's RawValue is read
        /// as a string. Matches are assumed to be FormDOMElement instances.
        /// </summary>
        private IEnumerable<string> ProcessDemandValue(string demandValue, FormDOMElement formDOMElement)
        {
            List<string> retVal = new List<string>();
            if (demandValue == "this.parent.index")
            {
                retVal.Add(formDOMElement.Parent.Index.ToString());
            }
            else
            {
                string expression = demandValue;
                if (expression.EndsWith(".rawValue")) expression = expression.Substring(0, demandValue.Length - ".rawValue".Length);

                IEnumerable<DOMRoots.DOMElement> elements = formDOMElement[new SOMExpression(expression)];
                foreach (DOMRoots.DOMElement element in elements)
                {
                    retVal.Add((element as FormDOMElement).RawValue.ToString());
                }
            }
            return retVal;
        }
    }
    /// <summary>
    /// The runtime type must match exactly, so values such as long, float or decimal end in
    /// ArgumentException. A null becomes SymbolNull.
    /// </summary>
    internal class SymbolValue
    {
        /// <summary>
        /// The field shares its name with its type, so C# resolves symbolValue.SymbolNull and the
        /// New... calls as static members of the type.
        /// </summary>
        private symbolValue symbolValue;
        public SymbolValue(object data)
        {
            if (data == null)
            {
                symbolValue = symbolValue.SymbolNull;
            }
            else if (data.GetType() == typeof(int))
            {
                symbolValue = symbolValue.NewSymbolInt((int)data);
            }
            else if (data.GetType() == typeof(bool))
            {
                symbolValue = symbolValue.NewSymbolBoolean((bool)data);
            }
            else if (data.GetType() == typeof(double))
            {
                symbolValue = symbolValue.NewSymbolDouble((double)data);
            }
            else if (data.GetType() == typeof(string))
            {
                symbolValue = symbolValue.NewSymbolString((string)data);
            }
            else if (data.GetType() == typeof(FSharpList<symbolValue>))
            {
                symbolValue = symbolValue.NewSymbolList((FSharpList<symbolValue>)data);
            }
            else
            {
                throw new ArgumentException(string.Format("Unable to determine the type of the data {0} while translating it to a FormCalc Symbol Value.", data.GetType()));
            }
        }

        public symbolValue Value { get { return symbolValue; } }
    }

}
