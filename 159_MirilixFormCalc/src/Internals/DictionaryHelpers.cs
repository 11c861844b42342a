/*
 * Each helper stores a name and value in the dictionary, overwriting any entry already present
 * instead of throwing as Dictionary.Add does on a duplicate key. The assignment callbacks in
 * EvaluateFormCalc use them, so a name assigned twice, e.g. a = 1 then a = 2, keeps 2.
 */
using System.Collections.Generic;

namespace Mirilix.FormCalc.Internals
{
    internal static class DictionaryHelpers
    {
        internal static void SetOrAdd(Dictionary<string, Mirilix.FormCalc.AST.literal> resultDict, string nameValue0, Mirilix.FormCalc.AST.literal nameValue1)
        {
            if (resultDict.ContainsKey(nameValue0))
            {
                resultDict[nameValue0] = nameValue1;
            }
            else
            {
                resultDict.Add(nameValue0, nameValue1);
            }
        }

        internal static void UpsertEntry(Dictionary<string, Mirilix.FormCalc.AST.literal> resultDict, string nameValue0, Mirilix.FormCalc.AST.literal nameValue1)
        {
            if (resultDict.ContainsKey(nameValue0))
            {
                resultDict[nameValue0] = nameValue1;
            }
            else
            {
                resultDict.Add(nameValue0, nameValue1);
            }
        }
    }
}
