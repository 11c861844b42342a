/*
 * Wraps a .NET value as a FormCalc symbolValue, which Value then exposes. The constructor picks
 * the case by the value's exact runtime type: null maps to SymbolNull, and int, bool, double,
 * string and F# lists of symbolValue map to their matching cases. Because types are compared with
 * ==, other numeric types such as long, float or decimal, and any derived type, throw
 * ArgumentException. For example, 3 becomes SymbolInt but 3L throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Collections;
using BM_FormCalc_SymbolTable = Mirilix.FormCalc.SymbolTable;

namespace Mirilix.Core.XFA.Scripting.FormCalcParser
{
    internal class SymbolValue
    {
        private BM_FormCalc_SymbolTable.symbolValue symbolValue;

        public SymbolValue(object data)
        {
            if (data == null)
                symbolValue = BM_FormCalc_SymbolTable.symbolValue.SymbolNull;
            else if (data.GetType() == typeof(int))
            {
                symbolValue = BM_FormCalc_SymbolTable.symbolValue.NewSymbolInt((int)data);
            }
            else if (data.GetType() == typeof(bool))
            {
                symbolValue = BM_FormCalc_SymbolTable.symbolValue.NewSymbolBoolean((bool)data);
            }
            else if (data.GetType() == typeof(double))
            {
                symbolValue = BM_FormCalc_SymbolTable.symbolValue.NewSymbolDouble((double)data);
            }
            else if (data.GetType() == typeof(string))
            {
                symbolValue = BM_FormCalc_SymbolTable.symbolValue.NewSymbolString((string)data);
            }
            else if (data.GetType() == typeof(FSharpList<BM_FormCalc_SymbolTable.symbolValue>))
            {
                symbolValue = BM_FormCalc_SymbolTable.symbolValue.NewSymbolList((FSharpList<BM_FormCalc_SymbolTable.symbolValue>)data);
            }
            else
                throw new ArgumentException($"Unable to determine the type of the data {data.GetType()} while translating it to a FormCalc Symbol Value.");
        }

        public BM_FormCalc_SymbolTable.symbolValue Value => symbolValue;
    }
}
