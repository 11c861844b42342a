/*
 * Evaluates a parsed FormCalc tree into AST.literal values by recursive descent that follows the
 * grammar: a program is an expression list, each expression dispatches to a declaration,
 * assignment, branch or loop evaluator, and simple expressions run down a precedence chain from
 * logical or to primary. Every method works on one symbol table reached through SymbolTable's
 * static members, together with scopeStack and topBlockStack. A block is opened by pushing the
 * current topBlockStack onto scopeStack and installing a new empty stack, and is closed by
 * SymbolTable.LeaveScope. Three callbacks are passed down unchanged: demandCallback yields a value
 * the first time an unknown name or path is read, supplyCallback is told of each accessor
 * assignment, and invokeLVScriptingCallback receives method calls made on a path. Arithmetic,
 * comparison and conversion to boolean or integer are done by SymbolTable helpers.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Collections.Generic;
using System;
namespace Mirilix.FormCalc
{
  /// <summary>
  /// The class holds no fields of its own; all evaluation state lives in SymbolTable, so nested
  /// calls and separate evaluations see the same table and scope stacks.
  /// </summary>
  public static class Evaluator
  {
    /// <summary>
    /// Turns a literal node into its runtime value. Only demandCallback is needed, because a
    /// literal can neither assign nor call. An unknown tag falls through the switch to
    /// InvalidOperationException.
    /// </summary>
    public static AST.literal evalLiteral(Func<string, SymbolTable.symbolValue> demandCallback, AST.literal literal)
    {
      switch (literal.Tag)
      {
        case AST.literal.Tags.StringLiteral:
          // The source text still carries its quotes. One '"' is removed at each end, so an
          // escaped quote next to it is kept. Quotes inside the string are kept.
          return AST.literal.NewStringLiteral(Evaluator.trimLiteralQuotes(((AST.literal.StringLiteral)literal).item));
        case AST.literal.Tags.NumberLiteral:
          // Number, integer and boolean literals are rebuilt with the same payload, so the result
          // is a fresh node carrying an equal value.
          return AST.literal.NewNumberLiteral(((AST.literal.NumberLiteral)literal).item);
        case AST.literal.Tags.NullLiteral:
          return AST.literal.NullLiteral;
        case AST.literal.Tags.Integer:
          return AST.literal.NewInteger(((AST.literal.Integer)literal).item);
        case AST.literal.Tags.Boolean:
          return AST.literal.NewBoolean(((AST.literal.Boolean)literal).item);
        // A bare name is read through the table, fetching it from the host on first use.
        case AST.literal.Tags.Symbol:
          {
            string name = ((AST.literal.Symbol)literal).item;
            if (!SymbolTable.symbolTable.ContainsKey(name))
            {
              // demandCallback runs only when the name is absent. Its answer is stored, so a
              // second read of the same name, here or in any other method, is served from the
              // table without another callback.
              SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, demandCallback.Invoke(name));
            }
            // The value stored first under the name is turned back into a literal; the name itself
            // is not part of the result.
            return SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[name].First.Value);
          }
      }
      throw new InvalidOperationException();
    }
    /// <summary>
    /// Strips at most one character from each end. Example: the text "ab" wrapped in quotes becomes
    /// ab, and a lone quote becomes empty after the first strip. The length guard then stops the
    /// second test from indexing into an empty string.
    /// </summary>
    private static string trimLiteralQuotes(string text)
    {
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
    /// Arguments come as a right-nested list: ArgumentList holds one argument and the rest, and
    /// Argument holds the final one. Each argument's value is passed through
    /// PromoteLiteralToFlatLiteralList and the lists are joined in source order. For (a, b, c) the
    /// result is flat(a), then flat(b), then flat(c), with a evaluated first.
    /// </summary>
    public static FSharpList<AST.literal> evalArgumentList(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.argumentList argumentList)
    {
      if (argumentList.IsArgument)
      {
        AST.simpleExpression argument = ((AST.argumentList.Argument)argumentList).item;
        // Last argument: its flattened value ends the list that the ArgumentList branches append
        // to.
        return SymbolTable.PromoteLiteralToFlatLiteralList(Evaluator.evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, argument));
      }
      AST.simpleExpression first = ((AST.argumentList.ArgumentList)argumentList).item1;
      AST.argumentList rest = ((AST.argumentList.ArgumentList)argumentList).item2;
      // The head is evaluated before the recursive call, so assignments and demand callbacks made
      // by earlier arguments happen before later arguments are evaluated.
      return Operators.op_Append(SymbolTable.PromoteLiteralToFlatLiteralList(Evaluator.evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, first)), Evaluator.evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, rest));
    }
    /// <summary>
    /// Calls a table entry with arguments that are already evaluated. A SymbolFunction holds
    /// parameter names and a body tree that run in a new block, while a SymbolBuiltinFunction holds
    /// a delegate that receives demandCallback and the argument list.
    /// </summary>
    internal static AST.literal applyFunction(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, FSharpList<AST.literal> arguments, SymbolTable.symbolValue symbolTableEntry)
    {
      if (symbolTableEntry.IsSymbolFunction)
      {
        AST.parameterList parameters = ((SymbolTable.symbolValue.SymbolFunction)symbolTableEntry).item1;
        AST.expressionList body = ((SymbolTable.symbolValue.SymbolFunction)symbolTableEntry).item2;
        // Turns the parameter tree into names in declaration order, so the index i below pairs the
        // i-th parameter with the i-th argument.
        FSharpList<string> parameterNames = Evaluator.evalParameterList(demandCallback, supplyCallback, invokeLVScriptingCallback, parameters);
        // The block is opened before any parameter is bound, so the bindings are added while the
        // function's block is current and that block is closed by LeaveScope on both exit paths
        // below.
        SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
        SymbolTable.topBlockStack = new Stack<string>();
        AST.literal value;
        try
        {
          // Binding is by position. Extra arguments are ignored, and fewer arguments than
          // parameters make the list indexer throw; the block is left before the exception goes on.
          for (int index = 0; index <= parameterNames.Length - 1; index++)
          {
            // PromoteToSymbolValue converts each argument literal into the form the table stores.
            SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, parameterNames[index], SymbolTable.PromoteToSymbolValue(arguments[index]));
          }
          value = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
        }
        catch
        {
          // The value handed to LeaveScope here goes nowhere, because throw rethrows the original
          // exception unchanged.
          SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, AST.literal.NullLiteral);
          throw;
        }
        // On normal exit the body's last value passes through LeaveScope, and what LeaveScope
        // returns is the call's result.
        return SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, value);
      }
      if (symbolTableEntry.IsSymbolBuiltinFunction)
      {
        // Only demandCallback and the arguments reach a builtin; supplyCallback and
        // invokeLVScriptingCallback are not passed on.
        return ((SymbolTable.symbolValue.SymbolBuiltinFunction)symbolTableEntry).item.Invoke(new Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>(demandCallback, arguments));
      }
      // Any other kind of entry, such as a value bound by a declaration, cannot be called and
      // raises InvalidOperationException.
      throw new InvalidOperationException();
    }
    /// <summary>
    /// Same dispatch as applyFunction for a call written with no argument list. A user function's
    /// body runs in a new block without any parameter being bound.
    /// </summary>
    internal static AST.literal applyFunctionWithNoArguments(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, SymbolTable.symbolValue symbolTableEntry)
    {
      if (symbolTableEntry.IsSymbolFunction)
      {
        AST.expressionList body = ((SymbolTable.symbolValue.SymbolFunction)symbolTableEntry).item2;
        SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
        SymbolTable.topBlockStack = new Stack<string>();
        return SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body));
      }
      if (symbolTableEntry.IsSymbolBuiltinFunction)
      {
        // A builtin called with no arguments still gets a one-element list holding NullLiteral, so
        // a builtin's argument list is never empty on this path.
        return ((SymbolTable.symbolValue.SymbolBuiltinFunction)symbolTableEntry).item.Invoke(new Tuple<Func<string, SymbolTable.symbolValue>, FSharpList<AST.literal>>(demandCallback, FSharpList<AST.literal>.Cons(AST.literal.NullLiteral, FSharpList<AST.literal>.Empty)));
      }
      throw new InvalidOperationException();
    }
    /// <summary>
    /// Resolves a call by name in the symbol table; builtins are found there because
    /// evalFormCalculation registers them before evaluation starts.
    /// </summary>
    public static AST.literal evalFunctionCall(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.functionCall functionCall)
    {
      if (functionCall.IsFunctionCall)
      {
        string functionName = ((AST.functionCall.FunctionCall)functionCall).item1;
        AST.argumentList argumentList = ((AST.functionCall.FunctionCall)functionCall).item2;
        // Arguments are evaluated before the lookup, so their assignments and demand callbacks
        // happen even when the name then proves to be missing.
        FSharpList<AST.literal> arguments = Evaluator.evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, argumentList);
        // The explicit check produces a message that names the function, rather than the
        // dictionary indexer's generic KeyNotFoundException.
        if (!SymbolTable.symbolTable.ContainsKey(functionName))
        {
          throw new KeyNotFoundException(string.Format("Unable to find the function {0} in the FormCalc symbol table", functionName));
        }
        return Evaluator.applyFunction(demandCallback, supplyCallback, invokeLVScriptingCallback, arguments, SymbolTable.symbolTable[functionName].First.Value);
      }
      // The no-argument form uses the same lookup and the same error text.
      string name = ((AST.functionCall.FunctionCallWithNoArguments)functionCall).item;
      if (!SymbolTable.symbolTable.ContainsKey(name))
      {
        throw new KeyNotFoundException(string.Format("Unable to find the function {0} in the FormCalc symbol table", name));
      }
      return Evaluator.applyFunctionWithNoArguments(demandCallback, supplyCallback, invokeLVScriptingCallback, SymbolTable.symbolTable[name].First.Value);
    }
    /// <summary>
    /// Flattens a right-nested parameter tree into names. Example: (a, b, c) gives the list a, b, c
    /// in that order. The callbacks are only passed along and never invoked.
    /// </summary>
    public static FSharpList<string> evalParameterList(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.parameterList parameterList)
    {
      if (parameterList.IsParameter)
      {
        string parameter = ((AST.parameterList.Parameter)parameterList).item;
        return FSharpList<string>.Cons(parameter, FSharpList<string>.Empty);
      }
      string first = ((AST.parameterList.ParameterList)parameterList).item1;
      AST.parameterList rest = ((AST.parameterList.ParameterList)parameterList).item2;
      return Operators.op_Append(FSharpList<string>.Cons(first, FSharpList<string>.Empty), Evaluator.evalParameterList(demandCallback, supplyCallback, invokeLVScriptingCallback, rest));
    }
    /// <summary>
    /// Builds the text of one path segment; nothing is looked up here. ContainerAll gives name[*],
    /// ContainerExpression gives name[index], and SimpleContainer gives the bare name.
    /// </summary>
    public static AST.literal evalContainer(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.container container)
    {
      if (container.IsContainerAll)
      {
        string allName = ((AST.container.ContainerAll)container).item;
        return AST.literal.NewStringLiteral(string.Format("{0}[*]", allName));
      }
      if (container.IsContainerExpression)
      {
        string indexedName = ((AST.container.ContainerExpression)container).item1;
        AST.simpleExpression index = ((AST.container.ContainerExpression)container).item2;
        // The index is evaluated now, so an expression such as i + 1 is computed before it becomes
        // part of the key. The literal is formatted through string.Format, and reads, writes and
        // scripting calls all build paths through this same code, so the same path yields the same
        // key text.
        return AST.literal.NewStringLiteral(string.Format("{0}[{1}]", indexedName, Evaluator.evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, index)));
      }
      string name = ((AST.container.SimpleContainer)container).item;
      return AST.literal.NewStringLiteral(name);
    }
    public static AST.literal evalContainerList(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.containerList containerList)
    {
      if (containerList.IsContainerList)
      {
        AST.containerList rest = ((AST.containerList.ContainerList)containerList).item2;
        AST.container first = ((AST.containerList.ContainerList)containerList).item1;
        AST.literal literal = Evaluator.evalContainerList(demandCallback, supplyCallback, invokeLVScriptingCallback, rest);
        return Evaluator.evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, first);
      }
      AST.container container = ((AST.containerList.Container)containerList).item;
      return Evaluator.evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, container);
    }
    /// <summary>
    /// Builds the full path text of a left-nested accessor: the parent is formatted first, then the
    /// separator, then the last segment. Example: Accessor(a), then AccessorDot with b, then
    /// AccessorDot with c gives a.b, which then becomes a.b.c.
    /// </summary>
    public static AST.literal evalAccessor(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.accessor accessor)
    {
      switch (accessor.Tag)
      {
        case AST.accessor.Tags.AccessorDot:
          {
            AST.accessor parent = ((AST.accessor.AccessorDot)accessor).item1;
            AST.container container = ((AST.accessor.AccessorDot)accessor).item2;
            // Each level turns the parent's StringLiteral into text through string.Format, so the
            // key text depends on how a literal formats itself.
            return AST.literal.NewStringLiteral(string.Format("{0}.{1}", Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, parent), Evaluator.evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, container)));
          }
        case AST.accessor.Tags.AccessorDotDot:
          {
            AST.accessor parent = ((AST.accessor.AccessorDotDot)accessor).item1;
            AST.container container = ((AST.accessor.AccessorDotDot)accessor).item2;
            // The double-dot separator is kept literally in the key, so a..b and a.b are different
            // table keys.
            return AST.literal.NewStringLiteral(string.Format("{0}..{1}", Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, parent), Evaluator.evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, container)));
          }
        case AST.accessor.Tags.AccessorDotSharp:
          {
            AST.accessor parent = ((AST.accessor.AccessorDotSharp)accessor).item1;
            AST.container container = ((AST.accessor.AccessorDotSharp)accessor).item2;
            // The .# separator is likewise kept as written.
            return AST.literal.NewStringLiteral(string.Format("{0}.#{1}", Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, parent), Evaluator.evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, container)));
          }
        default:
          {
            AST.container container = ((AST.accessor.Accessor)accessor).item;
            // The innermost accessor is a single segment and ends the recursion.
            return Evaluator.evalContainer(demandCallback, supplyCallback, invokeLVScriptingCallback, container);
          }
      }
    }
    /// <summary>
    /// Handles a method call on a path. The name is not looked up in the symbol table; the path
    /// text, method name and evaluated arguments go to invokeLVScriptingCallback, and the
    /// expression's value is NullLiteral on both branches.
    /// </summary>
    public static AST.literal evalCombinedFunctionCall(AST.accessor accessor, Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.functionCall functionCall)
    {
      // The path is built before the arguments are evaluated, so any index expressions in the path
      // run first.
      string text = Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, accessor).ToString();
      if (functionCall.IsFunctionCall)
      {
        string functionName = ((AST.functionCall.FunctionCall)functionCall).item1;
        AST.argumentList argumentList = ((AST.functionCall.FunctionCall)functionCall).item2;
        FSharpList<AST.literal> arguments = Evaluator.evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, argumentList);
        invokeLVScriptingCallback.Invoke(new Tuple<string, string, FSharpList<AST.literal>>(text.ToString(), functionName, arguments));
        return AST.literal.NullLiteral;
      }
      string name = ((AST.functionCall.FunctionCallWithNoArguments)functionCall).item;
      // As with builtins, a call with no arguments forwards a one-element list holding
      // NullLiteral.
      invokeLVScriptingCallback.Invoke(new Tuple<string, string, FSharpList<AST.literal>>(text.ToString(), name, FSharpList<AST.literal>.Cons(AST.literal.NullLiteral, FSharpList<AST.literal>.Empty)));
      return AST.literal.NullLiteral;
    }
    /// <summary>
    /// The lowest level of the precedence chain. A parenthesised expression goes back to the top of
    /// the chain through evalSimpleExpression.
    /// </summary>
    public static AST.literal evalPrimaryExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.primaryExpression primaryExpression)
    {
      switch (primaryExpression.Tag)
      {
        case AST.primaryExpression.Tags.PrimaryExpression:
          {
            AST.literal literal = ((AST.primaryExpression.PrimaryExpression)primaryExpression).item;
            return Evaluator.evalLiteral(demandCallback, literal);
          }
        case AST.primaryExpression.Tags.PrimarySimpleExpression:
          {
            AST.simpleExpression simpleExpression = ((AST.primaryExpression.PrimarySimpleExpression)primaryExpression).item;
            return Evaluator.evalSimpleExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression);
          }
        case AST.primaryExpression.Tags.PrimaryAccessor:
          {
            AST.accessor accessor = ((AST.primaryExpression.PrimaryAccessor)primaryExpression).item;
            // An accessor read uses the path text as the key. The host is asked through
            // demandCallback only the first time, and the answer is stored for later reads and
            // writes of the same path.
            string text = Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, accessor).ToString();
            if (!SymbolTable.symbolTable.ContainsKey(text))
            {
              SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, text, demandCallback.Invoke(text));
            }
            return SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[text].First.Value);
          }
        case AST.primaryExpression.Tags.PrimaryFunctionCall:
          {
            AST.functionCall functionCall = ((AST.primaryExpression.PrimaryFunctionCall)primaryExpression).item;
            return Evaluator.evalFunctionCall(demandCallback, supplyCallback, invokeLVScriptingCallback, functionCall);
          }
        default:
          {
            AST.accessor accessor = ((AST.primaryExpression.PrimaryContainerFunctionCall)primaryExpression).item1;
            AST.functionCall functionCall = ((AST.primaryExpression.PrimaryContainerFunctionCall)primaryExpression).item2;
            return Evaluator.evalCombinedFunctionCall(accessor, demandCallback, supplyCallback, invokeLVScriptingCallback, functionCall);
          }
      }
    }
    /// <summary>
    /// Unary operators apply right to left. A unary plus is stripped by looping instead of
    /// recursing and performs no conversion, so +x yields x's literal as is.
    /// </summary>
    public static AST.literal evalUnaryExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.unaryExpression unaryExpression)
    {
      while (true)
      {
        switch (unaryExpression.Tag)
        {
          case AST.unaryExpression.Tags.POSUnaryExpression:
            // Replace the node with its operand and go round again.
            unaryExpression = ((AST.unaryExpression.POSUnaryExpression)unaryExpression).item;
            break;
          case AST.unaryExpression.Tags.NEGUnaryExpression:
            {
              AST.unaryExpression operand = ((AST.unaryExpression.NEGUnaryExpression)unaryExpression).item;
              // Example: - - x evaluates x, negates it, then negates that result through
              // SymbolTable.Negate.
              return SymbolTable.Negate(Evaluator.evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand));
            }
          case AST.unaryExpression.Tags.NOTUnaryExpression:
            {
              AST.unaryExpression operand = ((AST.unaryExpression.NOTUnaryExpression)unaryExpression).item;
              // not always yields a Boolean literal: the operand is converted by PromoteToBoolean
              // and then inverted.
              return AST.literal.NewBoolean(!SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand)));
            }
          default:
            {
              AST.primaryExpression primaryExpression = ((AST.unaryExpression.UnaryExpression)unaryExpression).item;
              return Evaluator.evalPrimaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, primaryExpression);
            }
        }
      }
    }
    /// <summary>
    /// The tree is left-nested, so a * b / c is computed as (a * b) / c. The left side is evaluated
    /// before the right, and any side effects happen in that order.
    /// </summary>
    public static AST.literal evalMultiplicativeExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.multiplicativeExpression multiplicativeExpression)
    {
      if (multiplicativeExpression.IsMULMultiplicativeExpression)
      {
        AST.multiplicativeExpression left = ((AST.multiplicativeExpression.MULMultiplicativeExpression)multiplicativeExpression).item1;
        AST.unaryExpression right = ((AST.multiplicativeExpression.MULMultiplicativeExpression)multiplicativeExpression).item2;
        return SymbolTable.MultLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
      }
      if (multiplicativeExpression.IsDIVMultiplicativeExpression)
      {
        AST.multiplicativeExpression left = ((AST.multiplicativeExpression.DIVMultiplicativeExpression)multiplicativeExpression).item1;
        AST.unaryExpression right = ((AST.multiplicativeExpression.DIVMultiplicativeExpression)multiplicativeExpression).item2;
        return SymbolTable.DivLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
      }
      AST.unaryExpression operand = ((AST.multiplicativeExpression.MultiplicativeExpression)multiplicativeExpression).item;
      return Evaluator.evalUnaryExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand);
    }
    /// <summary>
    /// Left-nested like multiplication: 10 - 3 - 2 evaluates (10 - 3) first, giving 7, then 7 - 2 =
    /// 5. Addition and subtraction bind looser because their right operands are multiplicative
    /// expressions.
    /// </summary>
    public static AST.literal evalAdditiveExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.additiveExpression additiveExpression)
    {
      if (additiveExpression.IsADDAdditiveExpression)
      {
        AST.additiveExpression left = ((AST.additiveExpression.ADDAdditiveExpression)additiveExpression).item1;
        AST.multiplicativeExpression right = ((AST.additiveExpression.ADDAdditiveExpression)additiveExpression).item2;
        return SymbolTable.AddLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
      }
      if (additiveExpression.IsSUBAdditiveExpression)
      {
        AST.additiveExpression left = ((AST.additiveExpression.SUBAdditiveExpression)additiveExpression).item1;
        AST.multiplicativeExpression right = ((AST.additiveExpression.SUBAdditiveExpression)additiveExpression).item2;
        return SymbolTable.SubLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
      }
      AST.multiplicativeExpression operand = ((AST.additiveExpression.AdditiveExpression)additiveExpression).item;
      return Evaluator.evalMultiplicativeExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand);
    }
    /// <summary>
    /// Comparisons are left-nested, so a &lt; b &lt; c compares the literal from a &lt; b with c.
    /// Each comparison's result literal comes from the matching SymbolTable helper.
    /// </summary>
    public static AST.literal evalRelationalExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.relationalExpression relationalExpression)
    {
      switch (relationalExpression.Tag)
      {
        case AST.relationalExpression.Tags.LERelationalExpression:
          {
            AST.relationalExpression left = ((AST.relationalExpression.LERelationalExpression)relationalExpression).item1;
            AST.additiveExpression right = ((AST.relationalExpression.LERelationalExpression)relationalExpression).item2;
            return SymbolTable.LELiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
          }
        case AST.relationalExpression.Tags.GERelationalExpression:
          {
            AST.relationalExpression left = ((AST.relationalExpression.GERelationalExpression)relationalExpression).item1;
            AST.additiveExpression right = ((AST.relationalExpression.GERelationalExpression)relationalExpression).item2;
            return SymbolTable.GELiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
          }
        case AST.relationalExpression.Tags.LTRelationalExpression:
          {
            AST.relationalExpression left = ((AST.relationalExpression.LTRelationalExpression)relationalExpression).item1;
            AST.additiveExpression right = ((AST.relationalExpression.LTRelationalExpression)relationalExpression).item2;
            return SymbolTable.LTLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
          }
        case AST.relationalExpression.Tags.GTRelationalExpression:
          {
            AST.relationalExpression left = ((AST.relationalExpression.GTRelationalExpression)relationalExpression).item1;
            AST.additiveExpression right = ((AST.relationalExpression.GTRelationalExpression)relationalExpression).item2;
            return SymbolTable.GTLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
          }
        default:
          {
            AST.additiveExpression operand = ((AST.relationalExpression.RelationalExpression)relationalExpression).item;
            return Evaluator.evalAdditiveExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand);
          }
      }
    }
    /// <summary>
    /// Equality binds looser than comparison: a == b &lt; c compares a with the result of b &lt; c.
    /// </summary>
    public static AST.literal evalEqualityExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.equalityExpression equalityExpression)
    {
      if (equalityExpression.IsEQEqualityExpression)
      {
        AST.equalityExpression left = ((AST.equalityExpression.EQEqualityExpression)equalityExpression).item1;
        AST.relationalExpression right = ((AST.equalityExpression.EQEqualityExpression)equalityExpression).item2;
        return SymbolTable.EQLiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
      }
      if (equalityExpression.IsNEEqualityExpression)
      {
        AST.equalityExpression left = ((AST.equalityExpression.NEEqualityExpression)equalityExpression).item1;
        AST.relationalExpression right = ((AST.equalityExpression.NEEqualityExpression)equalityExpression).item2;
        return SymbolTable.NELiterals(SymbolTable.symbolTable, demandCallback, Evaluator.evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left), Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right));
      }
      AST.relationalExpression operand = ((AST.equalityExpression.EqualityExpression)equalityExpression).item;
      return Evaluator.evalRelationalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand);
    }
    /// <summary>
    /// Short-circuits: the right side is evaluated only when the left converts to true, so its
    /// assignments and demand callbacks are skipped otherwise. The result is always a Boolean
    /// literal, not either operand's value.
    /// </summary>
    public static AST.literal evalLogicalAndExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.logicalAndExpression logicalAndExpression)
    {
      if (logicalAndExpression.IsCombinedLogicalAndExpression)
      {
        AST.logicalAndExpression left = ((AST.logicalAndExpression.CombinedLogicalAndExpression)logicalAndExpression).item1;
        AST.equalityExpression right = ((AST.logicalAndExpression.CombinedLogicalAndExpression)logicalAndExpression).item2;
        return AST.literal.NewBoolean((SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalAndExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left)) ? SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right)) : false));
      }
      AST.equalityExpression operand = ((AST.logicalAndExpression.LogicalAndExpression)logicalAndExpression).item;
      return Evaluator.evalEqualityExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand);
    }
    /// <summary>
    /// Short-circuits the other way: the right side runs only when the left converts to false.
    /// Because or sits above and, a or b and c is a or (b and c).
    /// </summary>
    public static AST.literal evalLogicalOrExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.logicalOrExpression logicalOrExpression)
    {
      if (logicalOrExpression.IsCombinedLogicalOrExpression)
      {
        AST.logicalOrExpression left = ((AST.logicalOrExpression.CombinedLogicalOrExpression)logicalOrExpression).item1;
        AST.logicalAndExpression right = ((AST.logicalOrExpression.CombinedLogicalOrExpression)logicalOrExpression).item2;
        return AST.literal.NewBoolean((!SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, left)) ? SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalAndExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, right)) : true));
      }
      AST.logicalAndExpression operand = ((AST.logicalOrExpression.LogicalOrExpression)logicalOrExpression).item;
      return Evaluator.evalLogicalAndExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, operand);
    }
    /// <summary>
    /// The top of the expression chain; a simple expression is a thin wrapper around a logical-or
    /// node.
    /// </summary>
    public static AST.literal evalSimpleExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.simpleExpression simpleExpression)
    {
      return Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item);
    }
    /// <summary>
    /// Handles the three declaration forms, each adding a name with addSymbolToSymbolTable, and
    /// returns a Symbol literal carrying the declared name rather than its value.
    /// </summary>
    public static AST.literal evalDeclarationExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.declarationExpression declarationExpression)
    {
      if (declarationExpression.IsInitializedVariable)
      {
        string variableName = ((AST.declarationExpression.InitializedVariable)declarationExpression).item1;
        AST.simpleExpression initializer = ((AST.declarationExpression.InitializedVariable)declarationExpression).item2;
        // The initializer is evaluated before the name is added, so an initializer that mentions
        // the same name reads whatever the table already holds for it, or asks demandCallback.
        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, variableName, SymbolTable.PromoteToSymbolValue(Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, initializer.item)));
        return AST.literal.NewSymbol(variableName);
      }
      if (declarationExpression.IsFunctionDef)
      {
        string functionName = ((AST.declarationExpression.FunctionDef)declarationExpression).item1;
        AST.parameterList parameters = ((AST.declarationExpression.FunctionDef)declarationExpression).item2;
        AST.expressionList body = ((AST.declarationExpression.FunctionDef)declarationExpression).item3;
        // The parameter and body trees are stored without evaluation; the body runs only when
        // applyFunction or applyFunctionWithNoArguments is called with this entry.
        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, functionName, SymbolTable.symbolValue.NewSymbolFunction(parameters, body));
        return AST.literal.NewSymbol(functionName);
      }
      string name = ((AST.declarationExpression.EmptyVariable)declarationExpression).item;
      // A declaration without an initializer binds the name to SymbolNull.
      SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, SymbolTable.symbolValue.SymbolNull);
      return AST.literal.NewSymbol(name);
    }
    /// <summary>
    /// The condition is evaluated again before every pass. Each pass opens its own block and closes
    /// it before the next test. The result is the last pass's value, or NullLiteral when the
    /// condition is false the first time.
    /// </summary>
    public static AST.literal evalwhileExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.whileExpression whileExpression)
    {
      AST.simpleExpression condition = whileExpression.item1;
      AST.expressionList body = whileExpression.item2;
      AST.literal literal = AST.literal.NullLiteral;
      while (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, condition.item)))
      {
        SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
        SymbolTable.topBlockStack = new Stack<string>();
        literal = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
        SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, literal);
      }
      return literal;
    }
    /// <summary>
    /// The list is evaluated and flattened once, before the first pass, so changes made in the body
    /// do not alter the values iterated. The result is the last pass's value, or Integer 0 when the
    /// list is empty.
    /// </summary>
    public static AST.literal evalForEachExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.forEachExpression forEachExpression)
    {
      string variableName = forEachExpression.item1;
      AST.expressionList body = forEachExpression.item3;
      AST.argumentList argumentList = forEachExpression.item2;
      FSharpList<AST.literal> values = Evaluator.evalArgumentList(demandCallback, supplyCallback, invokeLVScriptingCallback, argumentList);
      AST.literal literal = AST.literal.NewInteger(0);
      // In an F# list only the empty list has a null TailOrNull, so this returns before any block
      // is opened.
      if (values.TailOrNull == null)
      {
        return literal;
      }
      FSharpList<AST.literal> current = values;
      // The loop stops when current reaches the empty list. Example for values a, b: it runs for
      // a, then for b, then current is empty, its tail is null, and the loop ends.
      for (FSharpList<AST.literal> tailOrNull = current.TailOrNull; tailOrNull != null; tailOrNull = current.TailOrNull)
      {
        AST.literal value = current.HeadOrDefault;
        SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
        SymbolTable.topBlockStack = new Stack<string>();
        // The loop variable is bound after the new block is opened, so every pass adds its own
        // binding inside that pass's block.
        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, variableName, SymbolTable.PromoteToSymbolValue(value));
        literal = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
        SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, literal);
        current = tailOrNull;
      }
      return literal;
    }
    /// <summary>
    /// Gives the loop limit: either an expression, or a path read through the table with the same
    /// fetch-on-first-use rule as other accessor reads.
    /// </summary>
    public static AST.literal evalForExpressionTarget(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.forExpressionTarget forExpressionTarget)
    {
      if (forExpressionTarget.IsForExpressionTargetSimpleExpression)
      {
        AST.simpleExpression simpleExpression = ((AST.forExpressionTarget.ForExpressionTargetSimpleExpression)forExpressionTarget).item;
        return Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item);
      }
      AST.accessor accessor = ((AST.forExpressionTarget.ForExpressionTargetAccessor)forExpressionTarget).item;
      string text = Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, accessor).ToString();
      if (!SymbolTable.symbolTable.ContainsKey(text))
      {
        SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, text, demandCallback.Invoke(text));
      }
      return SymbolTable.PromoteSymbolValueToLiteral(SymbolTable.symbolTable[text].First.Value);
    }
    /// <summary>
    /// Four loop forms, counting down or up, each with or without a step. Each form evaluates the
    /// limit, then the step if there is one, then the initial assignment. The counter is then kept
    /// in a C# local and written back to the table after every pass.
    /// </summary>
    public static AST.literal evalForExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.forExpression forExpression)
    {
      switch (forExpression.Tag)
      {
        case AST.forExpression.Tags.ForExpressionDowntoNoStep:
          {
            AST.assignmentExpression assignment = ((AST.forExpression.ForExpressionDowntoNoStep)forExpression).item1;
            AST.forExpressionTarget target = ((AST.forExpression.ForExpressionDowntoNoStep)forExpression).item2;
            AST.expressionList body = ((AST.forExpression.ForExpressionDowntoNoStep)forExpression).item3;
            AST.literal literal = AST.literal.NullLiteral;
            // The limit is computed before the counter is assigned, so a limit that mentions the
            // counter sees its previous value. The limit is fixed for the whole loop.
            int limit = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, Evaluator.evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, target));
            AST.literal counterLiteral = Evaluator.evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, assignment);
            // evalAssignmentExpression returns the assigned name as a Symbol; any other result
            // leaves the body unrun and returns NullLiteral.
            if (counterLiteral.IsSymbol)
            {
              string counterName = ((AST.literal.Symbol)counterLiteral).item;
              // The starting count is read back from the table as an integer after the assignment
              // has stored it.
              int counter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[counterName].First.Value);
              // Bounds are inclusive. Example: counter 3, limit 1 runs the body for 3, 2 and 1,
              // and the variable is left at 0.
              while (counter >= limit)
              {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                literal = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
                SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, literal);
                counter--;
                // The local, not the table, drives the loop, so an assignment to the counter
                // inside the body is overwritten here and does not change how many passes run.
                SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, counterName, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(counter)));
              }
              return literal;
            }
            return literal;
          }
        case AST.forExpression.Tags.ForExpressionDownto:
          {
            AST.assignmentExpression assignment = ((AST.forExpression.ForExpressionDownto)forExpression).item1;
            AST.forExpressionTarget target = ((AST.forExpression.ForExpressionDownto)forExpression).item2;
            AST.simpleExpression stepExpression = ((AST.forExpression.ForExpressionDownto)forExpression).item3;
            AST.expressionList body = ((AST.forExpression.ForExpressionDownto)forExpression).item4;
            AST.literal value = AST.literal.NullLiteral;
            int limit = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, Evaluator.evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, target));
            // The step is evaluated once, after the limit and before the counter's assignment.
            int step = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, stepExpression.item));
            AST.literal counterLiteral = Evaluator.evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, assignment);
            if (counterLiteral.IsSymbol)
            {
              string counterName = ((AST.literal.Symbol)counterLiteral).item;
              int counter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[counterName].First.Value);
              // Example: counter 10, limit 4, step 3 runs the body for 10, 7 and 4; the counter
              // then becomes 1, which is written back, and the test fails.
              while (counter >= limit)
              {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                value = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
                SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, value);
                // The step is subtracted as given, so the counter moves down by the step's value.
                counter -= step;
                SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, counterName, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(counter)));
              }
              return value;
            }
            return value;
          }
        case AST.forExpression.Tags.ForExpressionUpto:
          {
            AST.assignmentExpression assignment = ((AST.forExpression.ForExpressionUpto)forExpression).item1;
            AST.forExpressionTarget target = ((AST.forExpression.ForExpressionUpto)forExpression).item2;
            AST.simpleExpression stepExpression = ((AST.forExpression.ForExpressionUpto)forExpression).item3;
            AST.expressionList body = ((AST.forExpression.ForExpressionUpto)forExpression).item4;
            AST.literal value = AST.literal.NullLiteral;
            int limit = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, Evaluator.evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, target));
            // As in the downto form, the step is computed once, before the counter is assigned.
            int step = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, stepExpression.item));
            AST.literal counterLiteral = Evaluator.evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, assignment);
            if (counterLiteral.IsSymbol)
            {
              string counterName = ((AST.literal.Symbol)counterLiteral).item;
              int counter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[counterName].First.Value);
              // Example: counter 1, limit 5, step 2 runs the body for 1, 3 and 5, and the variable
              // is left at 7.
              while (counter <= limit)
              {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                value = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
                SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, value);
                // The step is added as given and the new count is stored for the next pass's body
                // to read.
                counter += step;
                SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, counterName, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(counter)));
              }
              return value;
            }
            return value;
          }
        default:
          {
            AST.assignmentExpression assignment = ((AST.forExpression.ForExpressionUptoNoStep)forExpression).item1;
            AST.forExpressionTarget target = ((AST.forExpression.ForExpressionUptoNoStep)forExpression).item2;
            AST.expressionList body = ((AST.forExpression.ForExpressionUptoNoStep)forExpression).item3;
            AST.literal value = AST.literal.NullLiteral;
            int limit = SymbolTable.PromoteToInteger(SymbolTable.symbolTable, demandCallback, Evaluator.evalForExpressionTarget(demandCallback, supplyCallback, invokeLVScriptingCallback, target));
            AST.literal counterLiteral = Evaluator.evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, assignment);
            if (counterLiteral.IsSymbol)
            {
              string counterName = ((AST.literal.Symbol)counterLiteral).item;
              int counter = SymbolTable.PromoteSymbolValueToInteger(SymbolTable.symbolTable[counterName].First.Value);
              // Example: counter 1, limit 3 runs the body for 1, 2 and 3, and the variable ends at
              // 4.
              while (counter <= limit)
              {
                SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
                SymbolTable.topBlockStack = new Stack<string>();
                value = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
                SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, value);
                counter++;
                SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, counterName, SymbolTable.PromoteToSymbolValue(AST.literal.NewInteger(counter)));
              }
              return value;
            }
            return value;
          }
      }
    }
    /// <summary>
    /// Only the accessor form is handled: the path text becomes the key, the value is stored under
    /// it, and the host is told through supplyCallback. The returned Symbol names the key, which is
    /// how the for loops find their counter.
    /// </summary>
    public static AST.literal evalAssignmentExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.assignmentExpression assignmentExpression)
    {
      if (!assignmentExpression.IsAssignmentExpression)
      {
        if (!assignmentExpression.IsAssignmentAccessor)
        {
          throw new NotSupportedException();
        }
        AST.simpleExpression valueExpression = ((AST.assignmentExpression.AssignmentAccessor)assignmentExpression).item2;
        AST.accessor target = ((AST.assignmentExpression.AssignmentAccessor)assignmentExpression).item1;
        // The key is the path text that evalAccessor builds, the same text reads use.
        string name = Evaluator.evalAccessor(demandCallback, supplyCallback, invokeLVScriptingCallback, target).ToString();
        // A new path is added and an existing one is updated. In both branches the value is
        // evaluated only after this test has been made.
        if (!SymbolTable.symbolTable.ContainsKey(name))
        {
          AST.literal value = Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, valueExpression.item);
          SymbolTable.addSymbolToSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(value));
          // F#'s generic equality against null tests whether a callback was supplied; without one
          // the assignment only changes the table.
          if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Action<Tuple<string, AST.literal>>>(supplyCallback, null))
          {
            // The host is told the key text and the value literal after the table has been
            // changed.
            supplyCallback.Invoke(new Tuple<string, AST.literal>(name, value));
          }
        }
        else
        {
          AST.literal value = Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, valueExpression.item);
          SymbolTable.updateSymbolInSymbolTable(SymbolTable.symbolTable, name, SymbolTable.PromoteToSymbolValue(value));
          if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Action<Tuple<string, AST.literal>>>(supplyCallback, null))
          {
            supplyCallback.Invoke(new Tuple<string, AST.literal>(name, value));
          }
        }
        return AST.literal.NewSymbol(name);
      }
      // The plain AssignmentExpression tag also reaches NotSupportedException.
      throw new NotSupportedException();
    }
    /// <summary>
    /// Returns the branch body's value when the condition converts to true, otherwise NullLiteral.
    /// The body runs in its own block.
    /// </summary>
    public static AST.literal evalElseIfExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.elseIfExpression elseIfExpression)
    {
      AST.simpleExpression condition = elseIfExpression.item1;
      AST.expressionList body = elseIfExpression.item2;
      if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, condition.item)))
      {
        return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, body);
      }
      return AST.literal.NullLiteral;
    }
    /// <summary>
    /// Tries branches in order. A result equal to NullLiteral moves on to the next branch, whether
    /// that branch was skipped or its body yielded NullLiteral. The final branch's result is
    /// returned as is.
    /// </summary>
    public static AST.literal evalElseIfExpressionList(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.elseIfExpressionList elseIfExpressionList)
    {
      while (true)
      {
        if (elseIfExpressionList.IsElseIfExpressionList)
        {
          AST.elseIfExpressionList rest = ((AST.elseIfExpressionList.ElseIfExpressionList)elseIfExpressionList).item2;
          AST.elseIfExpression first = ((AST.elseIfExpressionList.ElseIfExpressionList)elseIfExpressionList).item1;
          AST.literal literal = Evaluator.evalElseIfExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, first);
          AST.literal nullLiteral = AST.literal.NullLiteral;
          // The comparison is structural F# equality, so any null literal counts, not only the
          // shared instance.
          if (!literal.Equals(nullLiteral, LanguagePrimitives.GenericEqualityComparer))
          {
            return literal;
          }
          elseIfExpressionList = rest;
          continue;
        }
        AST.elseIfExpressionList.ElseIfExpressionSingle elseIfExpressionSingle = (AST.elseIfExpressionList.ElseIfExpressionSingle)elseIfExpressionList;
        AST.elseIfExpression single = elseIfExpressionSingle.item;
        return Evaluator.evalElseIfExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, single);
      }
    }
    /// <summary>
    /// Runs the first else-if branch whose condition holds and reports whether one was taken, so a
    /// taken branch whose body yields NullLiteral still counts as taken.
    /// </summary>
    private static bool tryEvalElseIfExpressionList(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.elseIfExpressionList elseIfExpressionList, out AST.literal literal)
    {
      // Walks the right-nested list. An ElseIfExpressionList node gives a branch and the rest, and
      // an ElseIfExpressionSingle gives the last branch, with rest left null.
      while (true)
      {
        AST.elseIfExpression branch;
        AST.elseIfExpressionList rest = null;
        if (elseIfExpressionList.IsElseIfExpressionList)
        {
          branch = ((AST.elseIfExpressionList.ElseIfExpressionList)elseIfExpressionList).item1;
          rest = ((AST.elseIfExpressionList.ElseIfExpressionList)elseIfExpressionList).item2;
        }
        else
        {
          branch = ((AST.elseIfExpressionList.ElseIfExpressionSingle)elseIfExpressionList).item;
        }
        // branch.item1 is the branch's condition; its item is the logical-or node to evaluate.
        if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, branch.item1.item)))
        {
          literal = Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, branch.item2);
          return true;
        }
        // A null rest marks the last branch, so no condition held and the caller decides what runs
        // next.
        if (rest == null)
        {
          literal = AST.literal.NullLiteral;
          return false;
        }
        elseIfExpressionList = rest;
      }
    }
    /// <summary>
    /// Evaluates the condition once and runs the chosen body in its own block. Each form returns
    /// the chosen body's value, or NullLiteral when no branch is taken.
    /// </summary>
    public static AST.literal evalIfExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.ifExpression ifExpression)
    {
      switch (ifExpression.Tag)
      {
        case AST.ifExpression.Tags.IfThenElseExpression:
          {
            AST.simpleExpression condition = ((AST.ifExpression.IfThenElseExpression)ifExpression).item1;
            AST.expressionList thenBody = ((AST.ifExpression.IfThenElseExpression)ifExpression).item2;
            AST.expressionList elseBody = ((AST.ifExpression.IfThenElseExpression)ifExpression).item3;
            if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, condition.item)))
            {
              return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, thenBody);
            }
            // Exactly one of the two bodies runs.
            return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, elseBody);
          }
        case AST.ifExpression.Tags.IfThenElseIfExpression:
          {
            AST.simpleExpression condition = ((AST.ifExpression.IfThenElseIfExpression)ifExpression).item1;
            AST.expressionList thenBody = ((AST.ifExpression.IfThenElseIfExpression)ifExpression).item2;
            AST.elseIfExpressionList elseIfList = ((AST.ifExpression.IfThenElseIfExpression)ifExpression).item3;
            if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, condition.item)))
            {
              return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, thenBody);
            }
            // The else-if chain treats a branch whose body yields NullLiteral the same as one not
            // taken, so later branches may still run.
            AST.literal literal = Evaluator.evalElseIfExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, elseIfList);
            AST.literal nullLiteral = AST.literal.NullLiteral;
            if (!literal.Equals(nullLiteral, LanguagePrimitives.GenericEqualityComparer))
            {
              return literal;
            }
            return AST.literal.NullLiteral;
          }
        case AST.ifExpression.Tags.IfThenElseIfElseExpression:
          {
            AST.simpleExpression condition = ((AST.ifExpression.IfThenElseIfElseExpression)ifExpression).item1;
            AST.expressionList thenBody = ((AST.ifExpression.IfThenElseIfElseExpression)ifExpression).item2;
            AST.elseIfExpressionList elseIfList = ((AST.ifExpression.IfThenElseIfElseExpression)ifExpression).item3;
            AST.expressionList elseBody = ((AST.ifExpression.IfThenElseIfElseExpression)ifExpression).item4;
            if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, condition.item)))
            {
              return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, thenBody);
            }
            AST.literal literal;
            // The else body runs only when no else-if branch was taken.
            if (Evaluator.tryEvalElseIfExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, elseIfList, out literal))
            {
              return literal;
            }
            // Reached only when neither the condition nor any else-if condition held.
            return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, elseBody);
          }
        default:
          {
            AST.simpleExpression condition = ((AST.ifExpression.IfThenExpression)ifExpression).item1;
            AST.expressionList thenBody = ((AST.ifExpression.IfThenExpression)ifExpression).item2;
            if (SymbolTable.PromoteToBoolean(SymbolTable.symbolTable, demandCallback, Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, condition.item)))
            {
              return Evaluator.evalExpressionListWithScope(demandCallback, supplyCallback, invokeLVScriptingCallback, thenBody);
            }
            // An if without else yields NullLiteral when its condition is false.
            return AST.literal.NullLiteral;
          }
      }
    }
    /// <summary>
    /// Dispatches one statement. Its result becomes the statement's value, and the last statement's
    /// value becomes the value of the enclosing list.
    /// </summary>
    public static AST.literal evalExpression(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.expression expression)
    {
      switch (expression.Tag)
      {
        case AST.expression.Tags.ExpressionDeclarationExpression:
          {
            AST.declarationExpression declarationExpression = ((AST.expression.ExpressionDeclarationExpression)expression).item;
            return Evaluator.evalDeclarationExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, declarationExpression);
          }
        case AST.expression.Tags.ExpressionIfExpression:
          {
            AST.ifExpression ifExpression = ((AST.expression.ExpressionIfExpression)expression).item;
            return Evaluator.evalIfExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, ifExpression);
          }
        case AST.expression.Tags.ExpressionWhileExpression:
          {
            AST.whileExpression whileExpression = ((AST.expression.ExpressionWhileExpression)expression).item;
            return Evaluator.evalwhileExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, whileExpression);
          }
        case AST.expression.Tags.ExpressionAssignmentExpression:
          {
            AST.assignmentExpression assignmentExpression = ((AST.expression.ExpressionAssignmentExpression)expression).item;
            return Evaluator.evalAssignmentExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, assignmentExpression);
          }
        case AST.expression.Tags.ExpressionForExpression:
          {
            AST.forExpression forExpression = ((AST.expression.ExpressionForExpression)expression).item;
            return Evaluator.evalForExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, forExpression);
          }
        case AST.expression.Tags.ExpressionForEachExpression:
          {
            AST.forEachExpression forEachExpression = ((AST.expression.ExpressionForEachExpression)expression).item;
            return Evaluator.evalForEachExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, forEachExpression);
          }
        case AST.expression.Tags.ExpressionContinueExpression:
          // continue and break are rejected with NotSupportedException, so a loop ends only when
          // its own test fails.
          throw new NotSupportedException("FormCalc Continue Statement");
        case AST.expression.Tags.ExpressionBreakExpression:
          throw new NotSupportedException("FormCalc Break Statement");
        default:
          {
            AST.simpleExpression simpleExpression = ((AST.expression.ExpressionSimpleExpression)expression).item;
            // A bare expression is evaluated for its value through the logical-or chain.
            return Evaluator.evalLogicalOrExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, simpleExpression.item);
          }
      }
    }
    /// <summary>
    /// Opens one block around the whole list, rather than one per statement, so names declared
    /// early in the list are still in that block while the later statements run.
    /// </summary>
    public static AST.literal evalExpressionListWithScope(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.expressionList expressionList)
    {
      if (expressionList.IsExpressionList)
      {
        AST.expressionList preceding = ((AST.expressionList.ExpressionList)expressionList).item1;
        AST.expression last = ((AST.expressionList.ExpressionList)expressionList).item2;
        SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
        SymbolTable.topBlockStack = new Stack<string>();
        // Earlier statements run only for their side effects; their value is discarded and the
        // last statement's value is what LeaveScope receives.
        AST.literal literal = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, preceding);
        return SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, Evaluator.evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, last));
      }
      AST.expression single = ((AST.expressionList.Expression)expressionList).item;
      SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
      SymbolTable.topBlockStack = new Stack<string>();
      return SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, Evaluator.evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, single));
    }
    /// <summary>
    /// Evaluates statements left to right without opening a block; the caller owns scoping.
    /// Example: for x = 1 followed by x + 1, the assignment runs first and the value of x + 1 is
    /// returned.
    /// </summary>
    public static AST.literal evalExpressionList(Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback, AST.expressionList expressionList)
    {
      if (expressionList.IsExpressionList)
      {
        AST.expressionList preceding = ((AST.expressionList.ExpressionList)expressionList).item1;
        AST.expression last = ((AST.expressionList.ExpressionList)expressionList).item2;
        AST.literal literal = Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, preceding);
        return Evaluator.evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, last);
      }
      AST.expression single = ((AST.expressionList.Expression)expressionList).item;
      return Evaluator.evalExpression(demandCallback, supplyCallback, invokeLVScriptingCallback, single);
    }
    /// <summary>
    /// Entry point for a whole calculation. It opens the outermost block, registers the builtins,
    /// evaluates the statements, and returns the last statement's value as passed through
    /// LeaveScope.
    /// </summary>
    public static AST.literal evalFormCalculation(AST.formCalculation formCalculationCST, Func<string, SymbolTable.symbolValue> demandCallback, Action<Tuple<string, AST.literal>> supplyCallback, Action<Tuple<string, string, FSharpList<AST.literal>>> invokeLVScriptingCallback)
    {
      AST.expressionList expressionList = formCalculationCST.item;
      SymbolTable.scopeStack.Push(SymbolTable.topBlockStack);
      SymbolTable.topBlockStack = new Stack<string>();
      // Builtins are registered after the outer block is opened and before any statement runs, so
      // every call in the program can find them by name.
      BuiltinFunctions.InitSymbolTableWithBuiltinFunctions();
      return SymbolTable.LeaveScope<AST.literal>(SymbolTable.symbolTable, Evaluator.evalExpressionList(demandCallback, supplyCallback, invokeLVScriptingCallback, expressionList));
    }
  }
}
