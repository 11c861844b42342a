// SymbolTable functions that the Evaluator, BuiltinFunctions and SymbolTable.cs itself call:
// - a name maps to a LinkedList whose First is the value in force (every Promote* reads First); declaring a
//   name in a block puts its value first and records the name in topBlockStack; LeaveScope drops the values
//   the block declared and returns to the enclosing block (the Evaluator pushes topBlockStack onto scopeStack
//   and starts a new one on entry, "finish with LeaveScope, which returns the value it is given");
// - +, - and * keep whole numbers whole when both operands can be integers (CanPromoteToInteger), otherwise
//   they work on doubles; DivLiterals (beside them) always gives a number.
using System;
using System.Collections.Generic;
using symbolValueAssoc = System.Collections.Generic.Dictionary<string, System.Collections.Generic.LinkedList<Mirilix.FormCalc.SymbolTable.symbolValue>>;

namespace Mirilix.FormCalc
{
    public static partial class SymbolTable
    {
        /// <summary>Declares <paramref name="name"/> in the current block; an outer value of the same name is hidden until the block ends.</summary>
        public static void addSymbolToSymbolTable(symbolValueAssoc st, string name, symbolValue value)
        {
            LinkedList<symbolValue> values;
            if (!st.TryGetValue(name, out values))
            {
                values = new LinkedList<symbolValue>();
                st.Add(name, values);
            }
            values.AddFirst(value);
            topBlockStack.Push(name);
        }

        /// <summary>Replaces the value in force for <paramref name="name"/> (the innermost declaration).</summary>
        public static void updateSymbolInSymbolTable(symbolValueAssoc st, string name, symbolValue value)
        {
            st[name].First.Value = value;
        }

        /// <summary>Ends the current block: removes what it declared, returns to the enclosing block, and passes <paramref name="result"/> through.</summary>
        public static T LeaveScope<T>(symbolValueAssoc st, T result)
        {
            foreach (string name in topBlockStack)
            {
                LinkedList<symbolValue> values;
                if (!st.TryGetValue(name, out values))
                    continue;
                values.RemoveFirst();
                if (values.Count == 0)
                    st.Remove(name);
            }
            topBlockStack = scopeStack.Count > 0 ? scopeStack.Pop() : new Stack<string>();
            return result;
        }

        public static AST.literal AddLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (CanPromoteToInteger(literal1) && CanPromoteToInteger(literal2))
                return AST.literal.NewInteger(PromoteToInteger(sTable, demandCallback, literal1) + PromoteToInteger(sTable, demandCallback, literal2));
            return AST.literal.NewNumberLiteral(PromoteToDouble(sTable, demandCallback, literal1) + PromoteToDouble(sTable, demandCallback, literal2));
        }

        public static AST.literal SubLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (CanPromoteToInteger(literal1) && CanPromoteToInteger(literal2))
                return AST.literal.NewInteger(PromoteToInteger(sTable, demandCallback, literal1) - PromoteToInteger(sTable, demandCallback, literal2));
            return AST.literal.NewNumberLiteral(PromoteToDouble(sTable, demandCallback, literal1) - PromoteToDouble(sTable, demandCallback, literal2));
        }

        public static AST.literal MultLiterals(symbolValueAssoc sTable, Func<string, symbolValue> demandCallback, AST.literal literal1, AST.literal literal2)
        {
            if (CanPromoteToInteger(literal1) && CanPromoteToInteger(literal2))
                return AST.literal.NewInteger(PromoteToInteger(sTable, demandCallback, literal1) * PromoteToInteger(sTable, demandCallback, literal2));
            return AST.literal.NewNumberLiteral(PromoteToDouble(sTable, demandCallback, literal1) * PromoteToDouble(sTable, demandCallback, literal2));
        }
    }
}
