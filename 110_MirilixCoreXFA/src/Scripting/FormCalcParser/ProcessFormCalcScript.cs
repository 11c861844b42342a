/*
 * Evaluates a parsed FormCalc calculation against the form DOM and writes results back to fields.
 * Run and RunReturnVal both skip server-side scripts, check their arguments and pass the tree to a
 * new FormCalcParser through ExecFormCalcExpression. That method supplies three callbacks: one
 * reads values named by SOM expressions, one assigns a value to a field, and one invokes a method
 * on a node. Reads go through ProcessDemandValue, which passes each matched node to
 * CalculateRegister before taking its raw value. Run also stores a non-symbol result as the
 * element's raw value when the element is a Field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.SOM;
using Microsoft.FSharp.Collections;
using BM_FormCalc_AST = Mirilix.FormCalc.AST;
using BM_FormCalc_SymbolTable = Mirilix.FormCalc.SymbolTable;

namespace Mirilix.Core.XFA.Scripting.FormCalcParser
{
    internal class ProcessFormCalcScript
    {
        /// <summary>
        /// Returns the evaluated literal itself. For server-run scripts it returns NullLiteral
        /// before any argument check, so null arguments throw only for other runat values.
        /// </summary>
        public BM_FormCalc_AST.literal RunReturnVal(BM_FormCalc_AST.formCalculation cst, XFANode sourceFormDOMElement, Runat runat)
        {
            if (runat == Runat.server)
                return BM_FormCalc_AST.literal.NullLiteral;

            if (cst == null)
                throw new ArgumentNullException("formCalcCST");

            if (sourceFormDOMElement == null)
                throw new ArgumentNullException(nameof(sourceFormDOMElement));

            Mirilix.FormCalc.FormCalcParser formCalc = new Mirilix.FormCalc.FormCalcParser();

            return ExecFormCalcExpression(cst, sourceFormDOMElement, formCalc);
        }

        private BM_FormCalc_AST.literal ExecFormCalcExpression(BM_FormCalc_AST.formCalculation cst, XFANode sourceFormDOMElement, Mirilix.FormCalc.FormCalcParser formCalc)
        {
            // All three lambdas capture sourceFormDOMElement, so every SOM expression the script
            // names is resolved relative to that element.
            return formCalc.EvaluateFormCalc(cst,
                                                                    (demand) =>
                                                                    {
                                                                        // Demand callback: no values become SymbolNull, one
                                                                        // value becomes a SymbolString, and several become a
                                                                        // SymbolList of SymbolStrings. Every item is a
                                                                        // string because ProcessDemandValue returns only
                                                                        // strings.
                                                                        IEnumerable<string> notSingleSymbolResult = ProcessDemandValue(demand, sourceFormDOMElement);
                                                                        if (notSingleSymbolResult == null || !notSingleSymbolResult.Any())
                                                                            return new SymbolValue(null).Value;

                                                                        // Several matches become a SymbolList. Prepending
                                                                        // from the last match keeps the matches' order.
                                                                        if (notSingleSymbolResult.Count() > 1)
                                                                        {
                                                                            FSharpList<BM_FormCalc_SymbolTable.symbolValue> symbolValueList = FSharpList<BM_FormCalc_SymbolTable.symbolValue>.Empty;
                                                                            foreach (string item in notSingleSymbolResult.Reverse())
                                                                            {
                                                                                symbolValueList = new FSharpList<BM_FormCalc_SymbolTable.symbolValue>(new SymbolValue(item).Value, symbolValueList);
                                                                            }
                                                                            return BM_FormCalc_SymbolTable.symbolValue.NewSymbolList(symbolValueList);
                                                                        }
                                                                        else
                                                                            return new SymbolValue(notSingleSymbolResult.First()).Value;
                                                                    },
                                                                    (supplyTuple) =>
                                                                    {
                                                                        // Supply callback: Item1 is the target SOM path and
                                                                        // Item2 the value. A trailing ".rawValue" is
                                                                        // dropped, so "Total.rawValue" resolves the node
                                                                        // Total. Only the first match is used, and it is
                                                                        // written only if it is a Field; otherwise the
                                                                        // assignment has no effect.
                                                                        if (supplyTuple.Item1 != null)
                                                                        {
                                                                            string somPartsRawValue = supplyTuple.Item1;
                                                                            if (somPartsRawValue.EndsWith(".rawValue"))
                                                                                somPartsRawValue = somPartsRawValue.Substring(0, supplyTuple.Item1.Length - ".rawValue".Length);

                                                                            IEnumerable<XFATreeNode> registerNodLst = sourceFormDOMElement[new SOMExpression(somPartsRawValue)];

                                                                            if (registerNodLst != null && registerNodLst.Any())
                                                                            {
                                                                                Field fldEle = registerNodLst.FirstOrDefault() as Field;
                                                                                if (fldEle != null)
                                                                                {
                                                                                    // The value is stored as its ToString() text, so a
                                                                                    // double 3.5 is written using the current culture's
                                                                                    // number formatting.
                                                                                    fldEle.SetRawValue(supplyTuple.Item2.ToString(), true);
                                                                                }
                                                                            }
                                                                        }
                                                                    },
                                                                    (callbackInvocationTuple) =>
                                                                    {

                                                                        // Callback invocation: Item1 names the target node,
                                                                        // Item2 the method and Item3 the argument literals.
                                                                        // The first matched node runs the method through
                                                                        // ExecMethod, and the path gets the same ".rawValue"
                                                                        // trimming as the supply callback.
                                                                        if (callbackInvocationTuple.Item1 != null)
                                                                        {
                                                                            string somPartsRawValue = callbackInvocationTuple.Item1;
                                                                            if (somPartsRawValue.EndsWith(".rawValue"))
                                                                                somPartsRawValue = somPartsRawValue.Substring(0, callbackInvocationTuple.Item1.Length - ".rawValue".Length);

                                                                            SOMExpression somExpression = new SOMExpression(somPartsRawValue);
                                                                            IEnumerable<XFATreeNode> registerNodLst = sourceFormDOMElement[somExpression];

                                                                            if (registerNodLst != null && registerNodLst.Any())
                                                                            {
                                                                                XFANode fldEle = registerNodLst.FirstOrDefault() as XFANode;
                                                                                if (fldEle != null)
                                                                                {
                                                                                    // NullLiteral arguments are passed as null, so each
                                                                                    // argument keeps its position.
                                                                                    IEnumerable<object> execMethodArg = callbackInvocationTuple.Item3.Select(item => Literal.GetObjectValue(item));
                                                                                    fldEle.ExecMethod(callbackInvocationTuple.Item2, execMethodArg.ToList());
                                                                                }
                                                                            }
                                                                            else if ((somExpression.LastPart as SOMExpressionPart).IsInstanceManagerPart)
                                                                            {
                                                                                SOMExpression parentExpression = somExpression.GetParentExpression();
                                                                                somExpression = SOMExpression.TrimLastPartAsInstanceManager(somExpression);
                                                                                registerNodLst = sourceFormDOMElement[parentExpression];
                                                                                if (registerNodLst != null && registerNodLst.Any() && parentExpression != null)
                                                                                {
                                                                                    XFANode fldEle = registerNodLst.FirstOrDefault() as XFANode;
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                SOMRootNode root = somExpression.RootNode;
                                                                            }
                                                                        }
                                                                    }
                                                              );
        }

        /// <summary>
        /// Reports success, with the result text, only when the result is a non-null, non-symbol
        /// literal and formDOMElement is a Field. Every other outcome, including server-run
        /// scripts, returns the initial unsuccessful value with a null value.
        /// </summary>
        public XFAScriptRetVal Run(BM_FormCalc_AST.formCalculation cst, XFANode formDOMElement, Runat runat)
        {
            XFAScriptRetVal returnData = new XFAScriptRetVal(pSuccess: false, pValue: null);
            if (runat == Runat.server)
                return returnData;

            if (cst == null)
                throw new ArgumentNullException("formCalcCST");

            if (formDOMElement == null)
                throw new ArgumentNullException(nameof(formDOMElement));

            string retVal = null;
            Mirilix.FormCalc.FormCalcParser formCalc = new Mirilix.FormCalc.FormCalcParser();
            BM_FormCalc_AST.literal res = ExecFormCalcExpression(cst, formDOMElement, formCalc);
            // For example, an integer result 3 becomes "3", is stored as the field's raw value and
            // is returned. A symbol or null-literal result leaves the field unchanged.
            if (!res.IsSymbol)
            {
                object valObj = Literal.GetObjectValue(res);
                if (valObj != null)
                {
                    retVal = valObj.ToString();
                    if (formDOMElement is Field)
                    {
                        (formDOMElement as Field).SetRawValue(retVal.ToString(), false);
                        returnData = new XFAScriptRetVal(pSuccess: true, pValue: retVal.ToString());
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Returns the raw values of all nodes the demand names, as strings and in match order. An
        /// empty list means nothing matched, or no match was a Field or ExclusionGroup.
        /// </summary>
        private IEnumerable<string> ProcessDemandValue(string demandValue, XFANode formDOMElement)
        {
            List<string> notSingleSymbolResult = new List<string>();
            // Only the exact text "this.parent.index" is answered from the parent's index without
            // SOM resolution; any other spelling takes the general path below.
            if (demandValue == @"this.parent.index")
            {
                notSingleSymbolResult.Add(formDOMElement.FDEParent.index.ToString());
            }
            else
            {
                string somPartsRawValue = demandValue;
                if (somPartsRawValue.EndsWith(".rawValue"))
                    somPartsRawValue = somPartsRawValue.Substring(0, demandValue.Length - ".rawValue".Length);

                foreach (XFATreeNode oItem in formDOMElement[new SOMExpression(somPartsRawValue)])
                {
                    // Each matched node goes to CalculateRegister on the form root before its raw
                    // value is read, so the read sees whatever that call updates. Nodes other than
                    // Field and ExclusionGroup are passed to it but add no value.
                    formDOMElement.XFARoot.CalculateRegister(oItem);
                    if (oItem is Field)
                        notSingleSymbolResult.Add((oItem as Field).RawValue.ToString());
                    else if (oItem is ExclusionGroup)
                        notSingleSymbolResult.Add((oItem as ExclusionGroup).RawValue.ToString());
                }
            }

            return notSingleSymbolResult;
        }
    }
}
