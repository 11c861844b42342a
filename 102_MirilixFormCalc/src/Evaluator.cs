/*
 * Evaluates a parsed calculation tree into AST.literal values by recursive descent, with one
 * method per grammar node that switches on the node's case and calls the method for the next lower
 * level. Every method shares the static SymbolTable state: names map to lists of values, reads
 * take the first node, and each block opens a scope by pushing topBlockStack onto scopeStack and
 * installing a fresh stack before its result goes through LeaveScope. Three callbacks travel
 * through every call: demand supplies values for names missing from the table, supply is told of
 * each assignment, and the scripting callback receives method calls made on accessor paths.
 * evalFormCalculation is the entry point; it opens the outermost scope and registers built-in
 * functions before any expression runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;

namespace Mirilix.FormCalc
{
    using DemandCallback = Func<string, SymbolTable.symbolValue>;
    using SupplyCallback = Action<Tuple<string, AST.literal>>;
    using ScriptingCallback = Action<Tuple<string, string, FSharpList<AST.literal>>>;

    /// <summary>
    /// The class has no fields of its own; all state lives in SymbolTable, so evaluations share one
    /// table and one scope stack and must not run at the same time. The demand callback maps a name
    /// to a SymbolTable.symbolValue, the supply callback receives a (name, value) pair, and the
    /// scripting callback receives an (object path, method name, argument list) triple.
    /// </summary>
    public static class Evaluator
    {
        /// <summary>
        /// Turns a leaf literal into a value: constants are rebuilt from their stored item, while a
        /// symbol is resolved through the symbol table, asking the demand callback only the first
        /// time a name is seen.
        /// </summary>
        public static AST.literal evalLiteral(DemandCallback demandCallback, AST.literal literal)
        {
            switch (literal)
            {
                // Only one quote character at each end is removed, so an escaped quote next to
                // it is kept.
                case AST.literal.StringLiteral element:
                    // trim the beginning and ending literal quote
                    return AST.literal.NewStringLiteral(trimLiteralQuotes(element.item));
                // Number, integer and boolean literals are copied into new cases with the same
                // item, so no conversion happens at this level.
                case AST.literal.NumberLiteral element:
                    return AST.literal.NewNumberLiteral(element.item);
                case AST.literal.Integer element:
                    return AST.literal.NewInteger(element.item);
                case AST.literal.Boolean element:
                    return AST.literal.NewBoolean(element.item);
                // A symbol evaluates to the value currently bound to its name, not to the name
                // itself.
                case AST.literal.Symbol symbol:
                    string name = symbol.item;
                    // The demand callback is consulted only when the name is absent; its answer is
                    // stored, so a second read of the same name finds the table entry and does not
                    // call the callback again.
                    if (!SymbolTable.symbolTable.ContainsKey(name))
                    {
                        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, demandCallback.Invoke(name));
                    }
                    // The name's entry is a list of values and the first node is taken;
                    // PromoteSymbolValueToLiteral turns the stored symbolValue back into a literal
                    // for the caller.
                    return SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[name].First.Value);
                default:
                    // Any case not matched above must be the null literal; anything else means the
                    // tree holds a literal case this method does not handle.
                    if (literal.IsNullLiteral)
                    {
                        return AST.literal.NullLiteral;
                    }
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Strips at most one double quote from each end, checking each end on its own, so "abc"
        /// with only a leading quote still loses it.
        /// </summary>
        private static string trimLiteralQuotes(string text)
        {
            // The length checks guard the index reads; a lone quote character is removed by the
            // first step, leaving length 0, so the second check is skipped instead of reading past
            // the end.
            if (text.Length > 0 && text[0] == '"')
            {
                text = text.Substring(1);
            }
            if (text.Length > 0 && text[text.Length - 1] == '"')
            {
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }

        /// <summary>
        /// Evaluates a call's arguments in source order into one flat list: the tree nests as
        /// ArgumentList(first, rest), so (a, b, c) is evaluated as a, then b, then c, and the three
        /// partial lists are joined with Append.
        /// </summary>
        public static FSharpList<AST.literal> evalArgumentList(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.argumentList argumentList)
        {
            // Each argument goes through PromoteLiteralToFlatLiteralList before joining, so one
            // argument may add more than one element to the result and the result can be longer
            // than the number of arguments written.
            if (argumentList is AST.argumentList.ArgumentList list)
            {
                return ListModule.Append(
                    SymbolTable.PromoteLiteralToFlatLiteralList(evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item1)),
                    evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item2));
            }
            // The last argument in the chain ends the recursion; the cast throws if the node is of
            // another case.
            var argument = (AST.argumentList.Argument)argumentList;
            return SymbolTable.PromoteLiteralToFlatLiteralList(evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, argument.item));
        }

        /// <summary>
        /// Calls a function entry with no arguments. A user function runs its body in a new scope,
        /// and the function's parameter list is not read, so no names are bound. A built-in
        /// function receives the demand callback and a one-element list holding NullLiteral.
        /// </summary>
        internal static AST.literal callFunctionWithNoArguments(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            SymbolTable.symbolValue symbolTableEntry)
        {
            switch (symbolTableEntry)
            {
                case SymbolTable.symbolValue.SymbolFunction function:
                    // Opening the scope before running the body lets names declared in the body go
                    // into the new block stack that LeaveScope then receives.
                    SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                    SymbolTable.topBlockStack = new Stack<string>();
                    // The body's last value is passed through LeaveScope, and what LeaveScope
                    // returns becomes the call's result.
                    return SymbolTable.LeaveScope(SymbolTable.symbolTable, evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, function.item2));
                case SymbolTable.symbolValue.SymbolBuiltinFunction builtinFunction:
                    // Passing a list with one NullLiteral keeps the built-in's argument list from
                    // being empty, the same convention evalCombinedFunctionCall uses for the
                    // scripting callback.
                    return builtinFunction.item.Invoke(Tuple.Create(demandCallback, FSharpList<AST.literal>.Cons(AST.literal.NullLiteral, FSharpList<AST.literal>.Empty)));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Calls a function entry with evaluated arguments. For a user function the formal
        /// parameters are bound by position inside a new scope, then the body runs; a built-in
        /// receives the argument list unchanged together with the demand callback.
        /// </summary>
        internal static AST.literal callFunctionWithArguments(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            FSharpList<AST.literal> arguments,
            SymbolTable.symbolValue symbolTableEntry)
        {
            switch (symbolTableEntry)
            {
                case SymbolTable.symbolValue.SymbolFunction function:
                    // The parameter list is turned into plain names at each call, because the
                    // definition stores the unevaluated parameter tree.
                    FSharpList<string> formalParameters = evalParameterList(demandCallback, supplyCallback, invokeLVScriptingCallback, function.item1);
                    SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                    SymbolTable.topBlockStack = new Stack<string>();
                    AST.literal bodyValue;
                    try
                    {
                        // Binding runs once per formal parameter, so extra arguments are ignored;
                        // with fewer arguments than parameters the index into the F# list fails
                        // and the catch below handles it.
                        for (int i = 0; i <= formalParameters.Length - 1; i++)
                        {
                            // Example: for f(x, y) called with (3, 4), x is bound to 3 and y to 4
                            // in the new scope before the body is evaluated.
                            SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, formalParameters[i], SymbolTable.PromoteToSymbolValue(arguments[i]));
                        }
                        bodyValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, function.item2);
                    }
                    catch
                    {
                        // If binding or the body throws, the scope opened above is still passed to
                        // LeaveScope before the exception goes on, so an error inside a call does
                        // not leave its scope on scopeStack.
                        SymbolTable.LeaveScope(SymbolTable.symbolTable, AST.literal.NullLiteral);
                        throw;
                    }
                    return SymbolTable.LeaveScope(SymbolTable.symbolTable, bodyValue);
                case SymbolTable.symbolValue.SymbolBuiltinFunction builtinFunction:
                    // Built-ins receive the already flattened arguments, so a built-in may see
                    // more values than the call wrote.
                    return builtinFunction.item.Invoke(Tuple.Create(demandCallback, arguments));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Resolves a function call by name in the symbol table and hands the entry to one of the
        /// two call helpers; an unknown name raises KeyNotFoundException with the name in the
        /// message.
        /// </summary>
        public static AST.literal evalFunctionCall(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.functionCall functionCall)
        {
            if (functionCall is AST.functionCall.FunctionCallWithNoArguments noArguments)
            {
                string name = noArguments.item;
                // Functions are never fetched through the demand callback, unlike variables, so a
                // missing function is an error rather than a lookup.
                if (SymbolTable.symbolTable.ContainsKey(name))
                {
                    SymbolTable.symbolValue symbolTableEntry = SymbolTable.symbolTable[name].First.Value;
                    return callFunctionWithNoArguments(demandCallback, supplyCallback, invokeLVScriptingCallback, symbolTableEntry);
                }
                throw new KeyNotFoundException(String.Format("Unable to find the function {0} in the FormCalc symbol table", name));
            }
            var call = (AST.functionCall.FunctionCall)functionCall;
            string functionName = call.item1;
            // Arguments are evaluated before the name is looked up, so their side effects, such as
            // assignments and callback calls, happen even when the function turns out not to
            // exist.
            FSharpList<AST.literal> arguments = evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, call.item2);
            if (SymbolTable.symbolTable.ContainsKey(functionName))
            {
                // The first value in the name's list is used, so a later definition or binding
                // that is placed first takes precedence in the call.
                SymbolTable.symbolValue symbolTableEntry = SymbolTable.symbolTable[functionName].First.Value;
                return callFunctionWithArguments(demandCallback, supplyCallback, invokeLVScriptingCallback, arguments, symbolTableEntry);
            }
            throw new KeyNotFoundException(String.Format("Unable to find the function {0} in the FormCalc symbol table", functionName));
        }

        /// <summary>
        /// Flattens a nested parameter tree into a list of names in declared order; the callbacks
        /// are only passed down, as no parameter needs evaluating.
        /// </summary>
        public static FSharpList<string> evalParameterList(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.parameterList parameterList)
        {
            // ParameterList(first, rest) puts first ahead of the names from rest, so (a, b, c)
            // becomes the list a, b, c.
            if (parameterList is AST.parameterList.ParameterList list)
            {
                return ListModule.Append(
                    FSharpList<string>.Cons(list.item1, FSharpList<string>.Empty),
                    evalParameterList(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item2));
            }
            var parameter = (AST.parameterList.Parameter)parameterList;
            return FSharpList<string>.Cons(parameter.item, FSharpList<string>.Empty);
        }

        /// <summary>
        /// Builds the text for one path segment: a bare name, a name with [*] for all items, or a
        /// name with an index whose expression is evaluated and formatted between the brackets.
        /// </summary>
        public static AST.literal evalContainer(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.container container)
        {
            switch (container)
            {
                case AST.container.ContainerAll all:
                    // The [*] form is kept as text; nothing here expands it to a set of items.
                    return AST.literal.NewStringLiteral(String.Format("{0}[*]", all.item));
                case AST.container.ContainerExpression expression:
                    // The index expression is evaluated now, so the path holds its value;
                    // String.Format writes the literal through its ToString.
                    return AST.literal.NewStringLiteral(String.Format("{0}[{1}]", expression.item1, evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, expression.item2)));
                default:
                    var element = (AST.container.SimpleContainer)container;
                    return AST.literal.NewStringLiteral(element.item);
            }
        }

        /// <summary>
        /// Walks a container list and returns the text of its first container; the rest of the list
        /// is evaluated recursively first, so any index expressions in later containers still run.
        /// </summary>
        public static AST.literal evalContainerList(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.containerList containerList)
        {
            if (containerList is AST.containerList.ContainerList list)
            {
                AST.literal retValue = evalContainerList(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item2);
                return evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item1);
            }
            var single = (AST.containerList.Container)containerList;
            return evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, single.item);
        }

        /// <summary>
        /// Builds the full path text of an accessor by recursion on its left part: each step joins
        /// the left path with the next container using ".", ".." or ".#" as the separator.
        /// </summary>
        public static AST.literal evalAccessor(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.accessor accessor)
        {
            switch (accessor)
            {
                case AST.accessor.Accessor element:
                    return evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.accessor.AccessorDot dot:
                    // The left accessor is evaluated before the right container, so index
                    // expressions run from left to right along the path.
                    return AST.literal.NewStringLiteral(String.Format("{0}.{1}", evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, dot.item1), evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, dot.item2)));
                case AST.accessor.AccessorDotDot dotDot:
                    return AST.literal.NewStringLiteral(String.Format("{0}..{1}", evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, dotDot.item1), evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, dotDot.item2)));
                case AST.accessor.AccessorDotSharp dotSharp:
                    return AST.literal.NewStringLiteral(String.Format("{0}.#{1}", evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, dotSharp.item1), evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, dotSharp.item2)));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Runs a method call on an object path by handing it to the scripting callback; the call
        /// is never resolved in the symbol table and its value is always NullLiteral.
        /// </summary>
        public static AST.literal evalCombinedFunctionCall(
            AST.accessor accessor,
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.functionCall functionCall)
        {
            // The object path is built first, then the arguments, so side effects in the path's
            // index expressions come before those of the arguments.
            string objectName = evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, accessor).ToString();

            if (functionCall is AST.functionCall.FunctionCallWithNoArguments noArguments)
            {
                // A call without arguments sends a one-element list holding NullLiteral, matching
                // the convention used for built-in functions.
                invokeLVScriptingCallback.Invoke(Tuple.Create(objectName.ToString(), noArguments.item, FSharpList<AST.literal>.Cons(AST.literal.NullLiteral, FSharpList<AST.literal>.Empty)));
                return AST.literal.NullLiteral;
            }
            var call = (AST.functionCall.FunctionCall)functionCall;
            FSharpList<AST.literal> arguments = evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, call.item2);
            // The callback's result, if any, is not used, since an Action returns nothing.
            invokeLVScriptingCallback.Invoke(Tuple.Create(objectName.ToString(), call.item1, arguments));
            return AST.literal.NullLiteral;
        }

        /// <summary>
        /// Evaluates the lowest grammar level: literals, parenthesised expressions, accessor reads,
        /// function calls and method calls on paths.
        /// </summary>
        public static AST.literal evalPrimaryExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.primaryExpression primaryExpression)
        {
            switch (primaryExpression)
            {
                case AST.primaryExpression.PrimaryExpression element:
                    return evalLiteral(demandCallback, element.item);
                // A nested simple expression restarts evaluation at the top of the precedence
                // chain, which is how parentheses override precedence.
                case AST.primaryExpression.PrimarySimpleExpression element:
                    return evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.primaryExpression.PrimaryAccessor primaryAccessor:
                    // An accessor read uses the path text as the symbol name, so the same path
                    // reaches the same table entry written by evalAssignmentExpression.
                    string name = evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, primaryAccessor.item).ToString();
                    // As with plain symbols, the demand callback is asked only when the path is
                    // not yet in the table, and its answer is kept for later reads.
                    if (!SymbolTable.symbolTable.ContainsKey(name))
                    {
                        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, demandCallback.Invoke(name));
                    }
                    return SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[name].First.Value);
                case AST.primaryExpression.PrimaryFunctionCall functionCall:
                    return evalFunctionCall(demandCallback, supplyCallback, invokeLVScriptingCallback, functionCall.item);
                case AST.primaryExpression.PrimaryContainerFunctionCall element:
                    return evalCombinedFunctionCall(element.item1, demandCallback, supplyCallback, invokeLVScriptingCallback, element.item2);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Handles prefix operators by recursion on the operand, so a chain such as - - x negates
        /// twice.
        /// </summary>
        public static AST.literal evalUnaryExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.unaryExpression unaryExpression)
        {
            switch (unaryExpression)
            {
                case AST.unaryExpression.UnaryExpression element:
                    return evalPrimaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.unaryExpression.POSUnaryExpression element:
                    // Unary plus returns the operand's value unchanged.
                    return evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.unaryExpression.NEGUnaryExpression element:
                    return SymbolTable.Negate(evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item));
                case AST.unaryExpression.NOTUnaryExpression element:
                    // Not converts the operand with PromoteToBoolean and inverts it, so the result
                    // is always a Boolean literal whatever the operand's type.
                    return AST.literal.NewBoolean(!SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item)));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Multiplication and division form a left-recursive tree, so the left side is evaluated
        /// first: 8 / 4 / 2 is Div(Div(8, 4), 2), which yields 1 and not 4.
        /// </summary>
        public static AST.literal evalMultiplicativeExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.multiplicativeExpression multiplicativeExpression)
        {
            switch (multiplicativeExpression)
            {
                // Operands are evaluated left then right before MultLiterals combines them, with
                // the symbol table and demand callback passed in for any conversion the helper
                // needs.
                case AST.multiplicativeExpression.MULMultiplicativeExpression mul:
                    return SymbolTable.MultLiterals(SymbolTable.symbolTable, demandCallback, evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, mul.item1), evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, mul.item2));
                case AST.multiplicativeExpression.DIVMultiplicativeExpression div:
                    return SymbolTable.DivLiterals(SymbolTable.symbolTable, demandCallback, evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, div.item1), evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, div.item2));
                default:
                    var element = (AST.multiplicativeExpression.MultiplicativeExpression)multiplicativeExpression;
                    return evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
            }
        }

        /// <summary>
        /// Addition and subtraction nest the same way, so 10 - 3 - 2 groups as (10 - 3) - 2 and
        /// gives 5; operands at this level are multiplicative expressions, which binds
        /// multiplication tighter.
        /// </summary>
        public static AST.literal evalAdditiveExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.additiveExpression additiveExpression)
        {
            switch (additiveExpression)
            {
                case AST.additiveExpression.ADDAdditiveExpression add:
                    return SymbolTable.AddLiterals(SymbolTable.symbolTable, demandCallback, evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, add.item1), evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, add.item2));
                case AST.additiveExpression.SUBAdditiveExpression sub:
                    return SymbolTable.SubLiterals(SymbolTable.symbolTable, demandCallback, evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, sub.item1), evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, sub.item2));
                default:
                    var element = (AST.additiveExpression.AdditiveExpression)additiveExpression;
                    return evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
            }
        }

        /// <summary>
        /// Comparisons are left-recursive over additive operands, so a &lt; b + c compares a with
        /// the sum; comparing a comparison, as in a &lt; b &lt; c, compares the first result with
        /// c.
        /// </summary>
        public static AST.literal evalRelationalExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.relationalExpression relationalExpression)
        {
            switch (relationalExpression)
            {
                case AST.relationalExpression.LERelationalExpression le:
                    return SymbolTable.LELiterals(SymbolTable.symbolTable, demandCallback, evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, le.item1), evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, le.item2));
                case AST.relationalExpression.GERelationalExpression ge:
                    return SymbolTable.GELiterals(SymbolTable.symbolTable, demandCallback, evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ge.item1), evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ge.item2));
                case AST.relationalExpression.LTRelationalExpression lt:
                    return SymbolTable.LTLiterals(SymbolTable.symbolTable, demandCallback, evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, lt.item1), evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, lt.item2));
                case AST.relationalExpression.GTRelationalExpression gt:
                    return SymbolTable.GTLiterals(SymbolTable.symbolTable, demandCallback, evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, gt.item1), evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, gt.item2));
                case AST.relationalExpression.RelationalExpression element:
                    return evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                // Unlike the neighbouring levels, this one names its plain case, so any other case
                // throws here instead of failing a cast.
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Equality and inequality sit above comparison, so a == b &lt; c compares a with the
        /// result of b &lt; c.
        /// </summary>
        public static AST.literal evalEqualityExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.equalityExpression equalityExpression)
        {
            switch (equalityExpression)
            {
                case AST.equalityExpression.EQEqualityExpression eq:
                    return SymbolTable.EQLiterals(SymbolTable.symbolTable, demandCallback, evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, eq.item1), evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, eq.item2));
                case AST.equalityExpression.NEEqualityExpression ne:
                    return SymbolTable.NELiterals(SymbolTable.symbolTable, demandCallback, evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ne.item1), evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ne.item2));
                default:
                    var element = (AST.equalityExpression.EqualityExpression)equalityExpression;
                    return evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
            }
        }

        /// <summary>
        /// And combines operands through PromoteToBoolean with the C# &amp;&amp; operator, so when
        /// the left side is false the right side is never evaluated and its side effects do not
        /// happen; the result is always a Boolean literal.
        /// </summary>
        public static AST.literal evalLogicalAndExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.logicalAndExpression logicalAndExpression)
        {
            if (logicalAndExpression is AST.logicalAndExpression.CombinedLogicalAndExpression combined)
            {
                return AST.literal.NewBoolean(
                    SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalAndExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, combined.item1))
                    && SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, combined.item2)));
            }
            var element = (AST.logicalAndExpression.LogicalAndExpression)logicalAndExpression;
            return evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
        }

        /// <summary>
        /// Or is the top of the precedence chain and short-circuits with ||: when the left side is
        /// true, the right side is not evaluated.
        /// </summary>
        public static AST.literal evalLogicalOrExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.logicalOrExpression logicalOrExpression)
        {
            if (logicalOrExpression is AST.logicalOrExpression.CombinedLogicalOrExpression combined)
            {
                return AST.literal.NewBoolean(
                    SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, combined.item1))
                    || SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalAndExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, combined.item2)));
            }
            var element = (AST.logicalOrExpression.LogicalOrExpression)logicalOrExpression;
            return evalLogicalAndExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
        }

        /// <summary>
        /// Unwraps a simple expression into its logical-or node, which is where the whole
        /// precedence chain starts.
        /// </summary>
        public static AST.literal evalSimpleExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.simpleExpression simpleExpression)
        {
            return evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item);
        }

        /// <summary>
        /// Handles declarations: an initialised variable stores its evaluated value, a function
        /// definition stores its parameter tree and body unevaluated, and an empty declaration
        /// stores SymbolNull. Each case returns a Symbol literal holding the declared name.
        /// </summary>
        public static AST.literal evalDeclarationExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.declarationExpression declarationExpression)
        {
            switch (declarationExpression)
            {
                case AST.declarationExpression.InitializedVariable initialized:
                    // The initialiser is evaluated before the name is added, so an initialiser
                    // that mentions the same name reads any earlier binding or goes to the demand
                    // callback.
                    SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, initialized.item1, SymbolTable.PromoteToSymbolValue(evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, initialized.item2.item)));
                    return AST.literal.NewSymbol(initialized.item1);
                case AST.declarationExpression.FunctionDef functionDef:
                    // The body is kept as a tree and runs only when callFunctionWithArguments or
                    // callFunctionWithNoArguments is reached through a call.
                    SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, functionDef.item1, SymbolTable.symbolValue.NewSymbolFunction(functionDef.item2, functionDef.item3));
                    return AST.literal.NewSymbol(functionDef.item1);
                default:
                    var empty = (AST.declarationExpression.EmptyVariable)declarationExpression;
                    SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, empty.item, SymbolTable.symbolValue.SymbolNull);
                    return AST.literal.NewSymbol(empty.item);
            }
        }

        /// <summary>
        /// Repeats the body while the condition converts to true; the condition is evaluated again
        /// before every pass, and each pass runs in its own scope. The result is the last pass's
        /// value, or NullLiteral when the body never runs.
        /// </summary>
        public static AST.literal evalwhileExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.whileExpression whileExpression)
        {
            AST.simpleExpression simpleExpression = whileExpression.item1;
            AST.expressionList expressionList = whileExpression.item2;
            AST.literal retValue = AST.literal.NullLiteral;
            while (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item)))
            {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                retValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, expressionList);
                // Each pass closes its scope before the condition is tested again.
                SymbolTable.LeaveScope(SymbolTable.symbolTable, retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Runs the body once per value in the flattened argument list, binding the loop name to
        /// that value inside a fresh scope for each pass. An empty list returns Integer 0 without
        /// running the body; otherwise the result is the value of the final pass.
        /// </summary>
        public static AST.literal evalForEachExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.forEachExpression forEachExpression)
        {
            string name = forEachExpression.item1;
            AST.expressionList expressionList = forEachExpression.item3;
            // The range is evaluated once, before the first pass, so changes made in the body do
            // not alter the values iterated.
            FSharpList<AST.literal> range = evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, forEachExpression.item2);
            AST.literal retValue = AST.literal.NewInteger(0);
            if (range.IsEmpty)
            {
                return retValue;
            }
            foreach (AST.literal item in range)
            {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                // The loop name is added after the pass's scope is opened, so each value is bound
                // within that pass's scope.
                SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(item));
                retValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, expressionList);
                SymbolTable.LeaveScope(SymbolTable.symbolTable, retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Gives the end value of a counted loop: either an expression, or an accessor path read
        /// from the symbol table with the demand callback used when the path is missing.
        /// </summary>
        public static AST.literal evalForExpressionTarget(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.forExpressionTarget forExpressionTarget)
        {
            if (forExpressionTarget is AST.forExpressionTarget.ForExpressionTargetSimpleExpression target)
            {
                return evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, target.item.item);
            }
            var accessorTarget = (AST.forExpressionTarget.ForExpressionTargetAccessor)forExpressionTarget;
            string name = evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, accessorTarget.item).ToString();
            if (!SymbolTable.symbolTable.ContainsKey(name))
            {
                SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, demandCallback.Invoke(name));
            }
            return SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[name].First.Value);
        }

        /// <summary>
        /// Runs counted loops upward or downward, with a step of 1 or an explicit step. The end
        /// value and step are evaluated once, before the loop variable is assigned, and are not
        /// re-read while looping. Each pass runs the body in a fresh scope, then writes the new
        /// counter into the symbol table. The result is the last pass's value, or NullLiteral when
        /// no pass runs.
        /// </summary>
        public static AST.literal evalForExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.forExpression forExpression)
        {
            switch (forExpression)
            {
                case AST.forExpression.ForExpressionUptoNoStep uptoNoStep:
                {
                    AST.literal retValue = AST.literal.NullLiteral;
                    // The end value is computed before the start assignment, so an end expression
                    // that reads the loop variable sees its value from before the loop.
                    int endValue = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, uptoNoStep.item2));
                    // The start is an assignment, which binds the variable and returns a Symbol
                    // literal naming it; that name is how the counter is found again.
                    AST.literal loopVariable = evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, uptoNoStep.item1);
                    if (loopVariable is AST.literal.Symbol symbol)
                    {
                        string name = symbol.item;
                        // The counter starts from the value just stored, read back through
                        // PromoteSymbolValueToInteger.
                        int loopCounter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[name].First.Value);
                        while (loopCounter <= endValue)
                        {
                            SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                            SymbolTable.topBlockStack = new Stack<string>();
                            retValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, uptoNoStep.item3);
                            SymbolTable.LeaveScope(SymbolTable.symbolTable, retValue);
                            // Example: for i = 1 upto 3 runs with counter 1, 2 and 3; after the
                            // third pass the counter becomes 4, fails the test, and i holds 4
                            // after the loop.
                            loopCounter = loopCounter + 1;
                            // The counter is kept in a local variable and copied into the table
                            // after each pass, so an assignment to the loop variable inside the
                            // body is replaced at the next update.
                            SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(loopCounter)));
                        }
                        return retValue;
                    }
                    return retValue;
                }
                case AST.forExpression.ForExpressionUpto upto:
                {
                    AST.literal retValue = AST.literal.NullLiteral;
                    int endValue = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, upto.item2));
                    // The step is evaluated once, after the end value and before the start
                    // assignment, and is added to the counter after each pass.
                    int step = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, upto.item3.item));
                    AST.literal loopVariable = evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, upto.item1);
                    if (loopVariable is AST.literal.Symbol symbol)
                    {
                        string name = symbol.item;
                        int loopCounter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[name].First.Value);
                        while (loopCounter <= endValue)
                        {
                            SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                            SymbolTable.topBlockStack = new Stack<string>();
                            retValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, upto.item4);
                            SymbolTable.LeaveScope(SymbolTable.symbolTable, retValue);
                            loopCounter = loopCounter + step;
                            SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(loopCounter)));
                        }
                        return retValue;
                    }
                    return retValue;
                }
                // Counts downward by 1 while the counter is at least the end value; for i = 3
                // downto 1 runs with 3, 2 and 1 and leaves i at 0.
                case AST.forExpression.ForExpressionDowntoNoStep downtoNoStep:
                {
                    AST.literal retValue = AST.literal.NullLiteral;
                    int endValue = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, downtoNoStep.item2));
                    AST.literal loopVariable = evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, downtoNoStep.item1);
                    if (loopVariable is AST.literal.Symbol symbol)
                    {
                        string name = symbol.item;
                        int loopCounter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[name].First.Value);
                        while (loopCounter >= endValue)
                        {
                            SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                            SymbolTable.topBlockStack = new Stack<string>();
                            retValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, downtoNoStep.item3);
                            SymbolTable.LeaveScope(SymbolTable.symbolTable, retValue);
                            loopCounter = loopCounter - 1;
                            SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(loopCounter)));
                        }
                        return retValue;
                    }
                    return retValue;
                }
                // Counts downward by the evaluated step, which is subtracted after each pass, so a
                // positive step moves toward the end value.
                case AST.forExpression.ForExpressionDownto downto:
                {
                    AST.literal retValue = AST.literal.NullLiteral;
                    int endValue = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, downto.item2));
                    int step = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, downto.item3.item));
                    AST.literal loopVariable = evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, downto.item1);
                    if (loopVariable is AST.literal.Symbol symbol)
                    {
                        string name = symbol.item;
                        int loopCounter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[name].First.Value);
                        while (loopCounter >= endValue)
                        {
                            SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                            SymbolTable.topBlockStack = new Stack<string>();
                            retValue = evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, downto.item4);
                            SymbolTable.LeaveScope(SymbolTable.symbolTable, retValue);
                            // Example: for i = 5 downto 1 step 2 runs with 5, 3 and 1; the counter
                            // then becomes -1, the test fails, and i holds -1.
                            loopCounter = loopCounter - step;
                            SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(loopCounter)));
                        }
                        return retValue;
                    }
                    return retValue;
                }
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Assigns to an accessor path: the path text is the key, the right side is evaluated, and
        /// the value is added or updated in the symbol table and then passed to the supply
        /// callback. The result is a Symbol literal naming the path, which counted loops use to
        /// find their counter.
        /// </summary>
        public static AST.literal evalAssignmentExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.assignmentExpression assignmentExpression)
        {
            // Only the accessor form of assignment is handled; any other case raises
            // NotSupportedException.
            if (!(assignmentExpression is AST.assignmentExpression.AssignmentAccessor assignment))
            {
                throw new NotSupportedException();
            }
            AST.accessor variableName = assignment.item1;
            AST.simpleExpression simpleExpression = assignment.item2;
            // The key is the path text that evalAccessor builds, the same text used for reads of
            // the same field.
            string name = evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, variableName).ToString();
            // The key is checked before the right side is evaluated, so the choice between add and
            // update is made on the table as it stood before the right side ran.
            if (!SymbolTable.symbolTable.ContainsKey(name))
            {
                AST.literal value = evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item);
                SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(value));
                // The supply callback may be null, in which case assignments change only the
                // symbol table; when present it hears of every assignment, new names and updates
                // alike, after the table is changed.
                if (supplyCallback != null)
                {
                    supplyCallback.Invoke(Tuple.Create(name, value));
                }
            }
            else
            {
                AST.literal value = evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item);
                SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(value));
                if (supplyCallback != null)
                {
                    supplyCallback.Invoke(Tuple.Create(name, value));
                }
            }
            // The Symbol returned holds the path text, not the assigned value.
            return AST.literal.NewSymbol(name);
        }

        /// <summary>
        /// Tests one else-if condition and, when true, runs its body in a new scope; when false it
        /// returns NullLiteral.
        /// </summary>
        public static AST.literal evalElseIfExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.elseIfExpression elseIfExpression)
        {
            if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, elseIfExpression.item1.item)))
            {
                return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, elseIfExpression.item2);
            }
            return AST.literal.NullLiteral;
        }

        /// <summary>
        /// Tries else-if branches in order and returns the first value that is not NullLiteral.
        /// Because NullLiteral also marks a false condition, a branch whose body yields NullLiteral
        /// is treated as not taken and the search continues with the next branch.
        /// </summary>
        public static AST.literal evalElseIfExpressionList(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.elseIfExpressionList elseIfExpressionList)
        {
            if (elseIfExpressionList is AST.elseIfExpressionList.ElseIfExpressionList list)
            {
                AST.literal retValue = evalElseIfExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item1);
                // Checking the value before recursing keeps later conditions from being evaluated
                // once a branch has produced a value.
                if (!retValue.Equals(AST.literal.NullLiteral))
                {
                    return retValue;
                }
                return evalElseIfExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item2);
            }
            var single = (AST.elseIfExpressionList.ElseIfExpressionSingle)elseIfExpressionList;
            return evalElseIfExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, single.item);
        }

        /// <summary>
        /// Finds the first else-if whose condition is true and reports through the return value
        /// whether one was taken, so a branch whose body yields NullLiteral still counts as taken.
        /// evalIfExpression uses this where a final else must be skipped after any taken branch.
        /// </summary>
        private static bool tryEvalElseIfExpressionList(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.elseIfExpressionList elseIfExpressionList,
            out AST.literal retValue)
        {
            AST.elseIfExpression branch;
            AST.elseIfExpressionList rest = null;
            if (elseIfExpressionList is AST.elseIfExpressionList.ElseIfExpressionList chain)
            {
                branch = chain.item1;
                rest = chain.item2;
            }
            else
            {
                branch = ((AST.elseIfExpressionList.ElseIfExpressionSingle)elseIfExpressionList).item;
            }
            // Conditions are tested one at a time from the head of the chain, and the first true
            // one stops the search, so later conditions are never evaluated.
            if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, branch.item1.item)))
            {
                retValue = evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, branch.item2);
                return true;
            }
            if (rest != null)
            {
                return tryEvalElseIfExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, rest, out retValue);
            }
            // Reaching the end of the chain with no true condition yields false and NullLiteral,
            // which tells the caller to run its else body.
            retValue = AST.literal.NullLiteral;
            return false;
        }

        /// <summary>
        /// Evaluates the four if forms: the condition is converted with PromoteToBoolean, and
        /// whichever body is chosen runs in its own scope through evalExpressionListWithScope. With
        /// no branch taken and no else, the result is NullLiteral.
        /// </summary>
        public static AST.literal evalIfExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.ifExpression ifExpression)
        {
            switch (ifExpression)
            {
                case AST.ifExpression.IfThenExpression ifThen:
                    if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThen.item1.item)))
                    {
                        return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThen.item2);
                    }
                    return AST.literal.NullLiteral;
                case AST.ifExpression.IfThenElseExpression ifThenElse:
                    if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElse.item1.item)))
                    {
                        return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElse.item2);
                    }
                    return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElse.item3);
                case AST.ifExpression.IfThenElseIfExpression ifThenElseIf:
                {
                    if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIf.item1.item)))
                    {
                        return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIf.item2);
                    }
                    // An else-if result of NullLiteral counts as no branch taken, so NullLiteral
                    // is returned in that case.
                    AST.literal retValue = evalElseIfExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIf.item3);
                    if (!retValue.Equals(AST.literal.NullLiteral))
                    {
                        return retValue;
                    }
                    return AST.literal.NullLiteral;
                }
                case AST.ifExpression.IfThenElseIfElseExpression ifThenElseIfElse:
                {
                    if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIfElse.item1.item)))
                    {
                        return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIfElse.item2);
                    }
                    // The boolean form is used here so that a taken else-if whose body yields
                    // NullLiteral does not fall through to the else body as well.
                    if (tryEvalElseIfExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIfElse.item3, out AST.literal retValue))
                    {
                        return retValue;
                    }
                    return evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, ifThenElseIfElse.item4);
                }
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Dispatches one statement-level expression to its evaluator; every form, including
        /// declarations and loops, yields a literal, so any expression can end a list and supply
        /// its value.
        /// </summary>
        public static AST.literal evalExpression(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.expression expression)
        {
            switch (expression)
            {
                case AST.expression.ExpressionDeclarationExpression element:
                    return evalDeclarationExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.expression.ExpressionIfExpression element:
                    return evalIfExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.expression.ExpressionWhileExpression element:
                    return evalwhileExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.expression.ExpressionAssignmentExpression element:
                    return evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, element.item);
                case AST.expression.ExpressionSimpleExpression simpleExpression:
                    return evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item.item);
                case AST.expression.ExpressionForExpression forExpression:
                    return evalForExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, forExpression.item);
                case AST.expression.ExpressionForEachExpression forEachExpression:
                    return evalForEachExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, forEachExpression.item);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Evaluates an expression list in one new scope, used for if and else-if bodies; the
        /// earlier expressions run without scopes of their own, and the last expression's value
        /// goes through LeaveScope and becomes the result.
        /// </summary>
        public static AST.literal evalExpressionListWithScope(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.expressionList expressionList)
        {
            if (expressionList is AST.expressionList.ExpressionList list)
            {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                // Calling evalExpressionList for the leading part avoids opening a second scope
                // for the same block.
                evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item1);
                return SymbolTable.LeaveScope(SymbolTable.symbolTable, evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item2));
            }
            var single = (AST.expressionList.Expression)expressionList;
            SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
            SymbolTable.topBlockStack = new Stack<string>();
            return SymbolTable.LeaveScope(SymbolTable.symbolTable, evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, single.item));
        }

        /// <summary>
        /// Runs the expressions of a list in source order and returns the value of the last one;
        /// the list nests as ExpressionList(earlier, last), so the earlier part is evaluated first
        /// by recursion.
        /// </summary>
        public static AST.literal evalExpressionList(
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback,
            AST.expressionList expressionList)
        {
            if (expressionList is AST.expressionList.ExpressionList list)
            {
                evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item1);
                return evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, list.item2);
            }
            var single = (AST.expressionList.Expression)expressionList;
            return evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, single.item);
        }

        /// <summary>
        /// Starts an evaluation: opens the outermost scope, registers built-in functions, runs the
        /// top-level expression list, and returns that list's final value after LeaveScope.
        /// </summary>
        public static AST.literal evalFormCalculation(
            AST.formCalculation formCalculationCST,
            DemandCallback demandCallback,
            SupplyCallback supplyCallback,
            ScriptingCallback invokeLVScriptingCallback)
        {
            AST.expressionList expressionList = formCalculationCST.item;
            // The outer scope is opened before built-ins are registered, so the registration
            // happens after the push.
            SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
            SymbolTable.topBlockStack = new Stack<string>();
            // Built-ins must be registered before the expressions run, because evalFunctionCall
            // only looks names up in the symbol table and throws KeyNotFoundException for any name
            // it cannot find.
            BuiltinFunctions.InitSymbolTableWithBuiltinFunctions();
            return SymbolTable.LeaveScope(SymbolTable.symbolTable, evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, expressionList));
        }
    }
}
