/*
 * Walks a FormCalc syntax tree and collects the text of each accessor it finds, so a caller can
 * see which accessors a calculation reads or assigns. Each AST union gets one function that tests
 * the case, recurses into that case's children and joins the child lists with op_Append. The walk
 * runs from the top-level expression list through statements and the operator precedence levels
 * down to primary expressions. Leaves become strings through ToString on accessor nodes. Repeats
 * are removed only in extractDependingAccessorFormCalculation, so the lists built along the way
 * can hold a name more than once. The functions keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;

namespace Mirilix.FormCalc {
  /// <summary>
  /// The Module mapping attribute marks this static class as an F# module, so F# code sees these
  /// methods as plain module-level functions.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class ExtractDependingAccessors {
    /// <summary>
    /// An argument list is right-recursive: ArgumentList holds the first argument in item1 and the
    /// rest of the list in item2, and the chain ends in a single Argument. Putting the head first
    /// keeps source order, so for arguments (x, y) the result is the names from x followed by the
    /// names from y.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorArgumentList(AST.argumentList argumentList) {
      if (argumentList.IsArgumentList) {
        AST.simpleExpression item1 = ((AST.argumentList.ArgumentList)argumentList).item1;
        AST.argumentList item2 = ((AST.argumentList.ArgumentList)argumentList).item2;
        // op_Append copies its left operand, and each argument adds one level of recursion.
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorSimpleExpression(item1), ExtractDependingAccessors.extractDependingAccessorArgumentList(item2));
      }
      // Last element of the chain, reached when the list is not an ArgumentList.
      return ExtractDependingAccessors.extractDependingAccessorSimpleExpression(((AST.argumentList.Argument)argumentList).item);
    }

    /// <summary>
    /// A call with no arguments contributes nothing. Otherwise only the argument list in item2 is
    /// scanned; item1 of the FunctionCall case is not read, so the called function's own name never
    /// enters the result through this path.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorFunctionCall(AST.functionCall functionCall) => !functionCall.IsFunctionCallWithNoArguments ? ExtractDependingAccessors.extractDependingAccessorArgumentList(((AST.functionCall.FunctionCall)functionCall).item2) : FSharpList<string>.Empty;

    /// <summary>
    /// Only the ContainerExpression case contributes, through the simple expression in its item2;
    /// every other container case gives an empty list.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorContainer(AST.container container) => container.IsContainerExpression ? ExtractDependingAccessors.extractDependingAccessorSimpleExpression(((AST.container.ContainerExpression)container).item2) : FSharpList<string>.Empty;

    /// <summary>
    /// Walks a right-recursive chain of containers (head in item1, rest in item2, ending in
    /// Container).
    /// </summary>
    public static FSharpList<string> extractDependingAccessorContainerList(AST.containerList containerList) {
      if (containerList.IsContainerList) {
        AST.container item1 = ((AST.containerList.ContainerList)containerList).item1;
        AST.containerList item2 = ((AST.containerList.ContainerList)containerList).item2;
        // The rest of the chain is appended before the head, so names come out tail-first: for
        // ContainerList(c1, Container c2) the names of c2 precede those of c1.
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorContainerList(item2), ExtractDependingAccessors.extractDependingAccessorContainer(item1));
      }
      // Single Container at the end of the chain.
      return ExtractDependingAccessors.extractDependingAccessorContainer(((AST.containerList.Container)containerList).item);
    }

    /// <summary>
    /// Generic over the accessor type, because only ToString is called on it. The accessor's text
    /// is always the first element, followed by any names from the argument list. For accessor a
    /// called with arguments (b, c), the result is [a; b; c]. With no arguments it is just [a].
    /// </summary>
    public static FSharpList<string> extractDependingAccessorCombinedFunctionCall<a>(a accessor, AST.functionCall functionCall) => !functionCall.IsFunctionCallWithNoArguments ? FSharpList<string>.Cons(accessor.ToString(), ExtractDependingAccessors.extractDependingAccessorArgumentList(((AST.functionCall.FunctionCall)functionCall).item2)) : FSharpList<string>.Cons(accessor.ToString(), FSharpList<string>.Empty);

    /// <summary>
    /// Leaf level of the expression grammar, where accessors turn into strings. Each case is tested
    /// in turn, and the first match decides the result.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorPrimaryExpression(AST.primaryExpression primaryExpression) {
      // A parenthesised or nested simple expression re-enters the walk at the logical-or level.
      if (primaryExpression.IsPrimarySimpleExpression)
        return ExtractDependingAccessors.extractDependingAccessorSimpleExpression(((AST.primaryExpression.PrimarySimpleExpression)primaryExpression).item);
      // A bare accessor yields a one-element list holding its ToString text.
      if (primaryExpression.IsPrimaryAccessor)
        return FSharpList<string>.Cons(((AST.primaryExpression.PrimaryAccessor)primaryExpression).item.ToString(), FSharpList<string>.Empty);
      // A plain function call contributes only its arguments' accessors.
      if (primaryExpression.IsPrimaryFunctionCall)
        return ExtractDependingAccessors.extractDependingAccessorFunctionCall(((AST.primaryExpression.PrimaryFunctionCall)primaryExpression).item);
      // Container function call: item1 is the accessor and item2 the call, so both the accessor
      // and its arguments are listed.
      if (primaryExpression.IsPrimaryContainerFunctionCall) {
        AST.primaryExpression.PrimaryContainerFunctionCall containerFunctionCall = (AST.primaryExpression.PrimaryContainerFunctionCall)primaryExpression;
        return ExtractDependingAccessors.extractDependingAccessorCombinedFunctionCall<AST.accessor>(containerFunctionCall.item1, containerFunctionCall.item2);
      }
      // Any primary case not tested above contributes no accessors.
      return FSharpList<string>.Empty;
    }

    /// <summary>
    /// Prefix operators are peeled off in a loop rather than by recursion. For NOT(NEG(x)) the loop
    /// runs twice and then reaches the UnaryExpression case that wraps the primary expression. The
    /// operator itself adds nothing to the result.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorUnaryExpression(AST.unaryExpression unaryExpression) {
      while (true) {
        if (unaryExpression.IsPOSUnaryExpression) {
          AST.unaryExpression item2_1 = ((AST.unaryExpression.POSUnaryExpression)unaryExpression).item;
          unaryExpression = item2_1;
        } else if (unaryExpression.IsNEGUnaryExpression) {
          AST.unaryExpression item2_2 = ((AST.unaryExpression.NEGUnaryExpression)unaryExpression).item;
          unaryExpression = item2_2;
        } else if (unaryExpression.IsNOTUnaryExpression) {
          AST.unaryExpression item2_3 = ((AST.unaryExpression.NOTUnaryExpression)unaryExpression).item;
          unaryExpression = item2_3;
        } else {
          // Any case that is not POS, NEG or NOT is taken to be UnaryExpression. The cast would
          // throw InvalidCastException if another case existed.
          AST.primaryExpression item1 = ((AST.unaryExpression.UnaryExpression)unaryExpression).item;
          return ExtractDependingAccessors.extractDependingAccessorPrimaryExpression(item1);
        }
      }
    }

    /// <summary>
    /// Left-recursive: item1 is the chain of earlier operands and item2 the rightmost unary
    /// operand. Walking item1 first keeps source order, so a * b / c gives DIV(MUL(a, b), c), which
    /// becomes ([a] @ [b]) @ [c] = [a; b; c].
    /// </summary>
    public static FSharpList<string> extractDependingAccessorMultiplicativeExpression(AST.multiplicativeExpression multiplicativeExpression) {
      if (multiplicativeExpression.IsMULMultiplicativeExpression) {
        AST.multiplicativeExpression item1 = ((AST.multiplicativeExpression.MULMultiplicativeExpression)multiplicativeExpression).item1;
        AST.unaryExpression item2 = ((AST.multiplicativeExpression.MULMultiplicativeExpression)multiplicativeExpression).item2;
        // Multiplication and division are handled the same way, since only the operands matter for
        // dependencies.
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorMultiplicativeExpression(item1), ExtractDependingAccessors.extractDependingAccessorUnaryExpression(item2));
      }
      if (multiplicativeExpression.IsDIVMultiplicativeExpression) {
        AST.multiplicativeExpression item1 = ((AST.multiplicativeExpression.DIVMultiplicativeExpression)multiplicativeExpression).item1;
        AST.unaryExpression item2 = ((AST.multiplicativeExpression.DIVMultiplicativeExpression)multiplicativeExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorMultiplicativeExpression(item1), ExtractDependingAccessors.extractDependingAccessorUnaryExpression(item2));
      }
      // Plain case: a single unary expression with no operator.
      return ExtractDependingAccessors.extractDependingAccessorUnaryExpression(((AST.multiplicativeExpression.MultiplicativeExpression)multiplicativeExpression).item);
    }

    /// <summary>
    /// Same left-recursive shape as the multiplicative level, one precedence step higher. For a + b
    /// * c the ADD case gives [a] from item1 and then [b; c] from the multiplicative item2, so the
    /// result is [a; b; c].
    /// </summary>
    public static FSharpList<string> extractDependingAccessorAdditiveExpression(AST.additiveExpression additiveExpression) {
      if (additiveExpression.IsADDAdditiveExpression) {
        AST.additiveExpression item1 = ((AST.additiveExpression.ADDAdditiveExpression)additiveExpression).item1;
        AST.multiplicativeExpression item2 = ((AST.additiveExpression.ADDAdditiveExpression)additiveExpression).item2;
        // ADD and SUB differ only in the operator, so both append left then right.
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item1), ExtractDependingAccessors.extractDependingAccessorMultiplicativeExpression(item2));
      }
      if (additiveExpression.IsSUBAdditiveExpression) {
        AST.additiveExpression item1 = ((AST.additiveExpression.SUBAdditiveExpression)additiveExpression).item1;
        AST.multiplicativeExpression item2 = ((AST.additiveExpression.SUBAdditiveExpression)additiveExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item1), ExtractDependingAccessors.extractDependingAccessorMultiplicativeExpression(item2));
      }
      // No additive operator: fall through to the multiplicative level.
      return ExtractDependingAccessors.extractDependingAccessorMultiplicativeExpression(((AST.additiveExpression.AdditiveExpression)additiveExpression).item);
    }

    /// <summary>
    /// All four comparison operators (LE, GE, LT, GT) are treated the same. The left chain in item1
    /// is recursed at this level and the right operand in item2 at the additive level, so names
    /// keep their source order.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorRelationalExpression(AST.relationalExpression relationalExpression) {
      if (relationalExpression.IsLERelationalExpression) {
        AST.relationalExpression item1_1 = ((AST.relationalExpression.LERelationalExpression)relationalExpression).item1;
        AST.additiveExpression item2_1 = ((AST.relationalExpression.LERelationalExpression)relationalExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorRelationalExpression(item1_1), ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item2_1));
      }
      if (relationalExpression.IsGERelationalExpression) {
        AST.relationalExpression item1_2 = ((AST.relationalExpression.GERelationalExpression)relationalExpression).item1;
        AST.additiveExpression item2_2 = ((AST.relationalExpression.GERelationalExpression)relationalExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorRelationalExpression(item1_2), ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item2_2));
      }
      if (relationalExpression.IsLTRelationalExpression) {
        AST.relationalExpression item1_3 = ((AST.relationalExpression.LTRelationalExpression)relationalExpression).item1;
        AST.additiveExpression item2_3 = ((AST.relationalExpression.LTRelationalExpression)relationalExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorRelationalExpression(item1_3), ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item2_3));
      }
      if (relationalExpression.IsGTRelationalExpression) {
        AST.relationalExpression item1_4 = ((AST.relationalExpression.GTRelationalExpression)relationalExpression).item1;
        AST.additiveExpression item2_4 = ((AST.relationalExpression.GTRelationalExpression)relationalExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorRelationalExpression(item1_4), ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item2_4));
      }
      // No comparison operator: the node wraps a single additive expression.
      AST.additiveExpression item3 = ((AST.relationalExpression.RelationalExpression)relationalExpression).item;
      return ExtractDependingAccessors.extractDependingAccessorAdditiveExpression(item3);
    }

    /// <summary>
    /// Equality and inequality share one treatment: left chain first, then the relational right
    /// operand.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorEqualityExpression(AST.equalityExpression equalityExpression) {
      if (equalityExpression.IsEQEqualityExpression) {
        AST.equalityExpression item1 = ((AST.equalityExpression.EQEqualityExpression)equalityExpression).item1;
        AST.relationalExpression item2 = ((AST.equalityExpression.EQEqualityExpression)equalityExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorEqualityExpression(item1), ExtractDependingAccessors.extractDependingAccessorRelationalExpression(item2));
      }
      if (equalityExpression.IsNEEqualityExpression) {
        AST.equalityExpression item1 = ((AST.equalityExpression.NEEqualityExpression)equalityExpression).item1;
        AST.relationalExpression item2 = ((AST.equalityExpression.NEEqualityExpression)equalityExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorEqualityExpression(item1), ExtractDependingAccessors.extractDependingAccessorRelationalExpression(item2));
      }
      // No equality operator: descend to the relational level.
      return ExtractDependingAccessors.extractDependingAccessorRelationalExpression(((AST.equalityExpression.EqualityExpression)equalityExpression).item);
    }

    /// <summary>
    /// A chain of logical-and operands is joined in source order: item1 holds the earlier operands
    /// and item2 the last equality expression.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorLogicalAndExpression(AST.logicalAndExpression logicalAndExpression) {
      if (logicalAndExpression.IsCombinedLogicalAndExpression) {
        AST.logicalAndExpression item1 = ((AST.logicalAndExpression.CombinedLogicalAndExpression)logicalAndExpression).item1;
        AST.equalityExpression item2 = ((AST.logicalAndExpression.CombinedLogicalAndExpression)logicalAndExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalAndExpression(item1), ExtractDependingAccessors.extractDependingAccessorEqualityExpression(item2));
      }
      // Single operand with no logical-and.
      return ExtractDependingAccessors.extractDependingAccessorEqualityExpression(((AST.logicalAndExpression.LogicalAndExpression)logicalAndExpression).item);
    }

    /// <summary>
    /// Top of the precedence chain. Logical-or operands are joined left to right, and each operand
    /// descends through logical-and.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorLogicalOrExpression(AST.logicalOrExpression logicalOrExpression) {
      if (logicalOrExpression.IsCombinedLogicalOrExpression) {
        AST.logicalOrExpression item1 = ((AST.logicalOrExpression.CombinedLogicalOrExpression)logicalOrExpression).item1;
        AST.logicalAndExpression item2 = ((AST.logicalOrExpression.CombinedLogicalOrExpression)logicalOrExpression).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1), ExtractDependingAccessors.extractDependingAccessorLogicalAndExpression(item2));
      }
      // Single operand with no logical-or.
      return ExtractDependingAccessors.extractDependingAccessorLogicalAndExpression(((AST.logicalOrExpression.LogicalOrExpression)logicalOrExpression).item);
    }

    /// <summary>
    /// A simple expression only wraps a logical-or expression, so this is the usual way into the
    /// operator levels. Several callers below call the logical-or function on .item directly, which
    /// gives the same result.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorSimpleExpression(AST.simpleExpression simpleExpression) => ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(simpleExpression.item);

    /// <summary>
    /// A variable declaration with an initializer contributes only the accessors of its initializer
    /// (item2); the declared name is not added. A function definition contributes the accessors in
    /// its body (item3). Every other declaration form gives an empty list.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorDeclarationExpression(AST.declarationExpression declarationExpression) {
      if (declarationExpression.IsInitializedVariable) {
        AST.simpleExpression item2_1 = ((AST.declarationExpression.InitializedVariable)declarationExpression).item2;
        return ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item2_1.item);
      }
      if (declarationExpression.IsFunctionDef) {
        AST.expressionList item3 = ((AST.declarationExpression.FunctionDef)declarationExpression).item3;
        return ExtractDependingAccessors.extractDependingAccessorExpressionList(item3);
      }
      return FSharpList<string>.Empty;
    }

    /// <summary>
    /// Condition accessors come first, then those of the loop body, so the order follows the source
    /// text.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorwhileExpression(AST.whileExpression whileExpression) {
      AST.simpleExpression item1 = whileExpression.item1;
      AST.expressionList item2 = whileExpression.item2;
      return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item2));
    }

    /// <summary>
    /// The argument list in item2 holds the values being iterated and is listed before the body in
    /// item3; item1 is not read.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorForEachExpression(AST.forEachExpression forEachExpression) {
      AST.expressionList item3 = forEachExpression.item3;
      AST.argumentList item2 = forEachExpression.item2;
      return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorArgumentList(item2), ExtractDependingAccessors.extractDependingAccessorExpressionList(item3));
    }

    /// <summary>
    /// Target of a for loop. The accessor form contributes its ToString text as a single element,
    /// and the simple-expression form is walked at the logical-or level.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorForExpressionTarget(AST.forExpressionTarget forExpressionTarget) => !forExpressionTarget.IsForExpressionTargetSimpleExpression ? FSharpList<string>.Cons(((AST.forExpressionTarget.ForExpressionTargetAccessor)forExpressionTarget).item.ToString(), FSharpList<string>.Empty) : ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(((AST.forExpressionTarget.ForExpressionTargetSimpleExpression)forExpressionTarget).item.item);

    /// <summary>
    /// Four for-loop shapes are told apart: Upto, DowntoNoStep, Downto and, by elimination,
    /// UptoNoStep. In every shape, accessors are listed as initial assignment, then target, then
    /// (only in the shapes without NoStep) the extra simple expression in item3, then the body. The
    /// right-nested appends keep that order.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorForExpression(AST.forExpression forExpression) {
      if (forExpression.IsForExpressionUpto) {
        AST.forExpression.ForExpressionUpto expressionUpto = (AST.forExpression.ForExpressionUpto)forExpression;
        AST.simpleExpression item3_1 = expressionUpto.item3;
        AST.forExpressionTarget item2_1 = expressionUpto.item2;
        AST.expressionList item4_1 = expressionUpto.item4;
        AST.assignmentExpression item1_1 = expressionUpto.item1;
        // For an Upto loop, the initial assignment (item1) comes first, then the target (item2),
        // the extra simple expression (item3) and the body (item4).
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorAssignmentExpression(item1_1), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorForExpressionTarget(item2_1), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item3_1.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item4_1))));
      }
      if (forExpression.IsForExpressionDowntoNoStep) {
        AST.forExpressionTarget item2_2 = ((AST.forExpression.ForExpressionDowntoNoStep)forExpression).item2;
        AST.expressionList item3_2 = ((AST.forExpression.ForExpressionDowntoNoStep)forExpression).item3;
        AST.assignmentExpression item1_2 = ((AST.forExpression.ForExpressionDowntoNoStep)forExpression).item1;
        // The NoStep shape has no extra expression, so the body sits in item3 instead of item4.
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorAssignmentExpression(item1_2), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorForExpressionTarget(item2_2), ExtractDependingAccessors.extractDependingAccessorExpressionList(item3_2)));
      }
      if (forExpression.IsForExpressionDownto) {
        AST.forExpression.ForExpressionDownto expressionDownto = (AST.forExpression.ForExpressionDownto)forExpression;
        AST.forExpressionTarget item3_4 = expressionDownto.item2;
        AST.simpleExpression item3 = expressionDownto.item3;
        AST.expressionList item4 = expressionDownto.item4;
        AST.assignmentExpression item1_4 = expressionDownto.item1;
        // Same field layout and order as the Upto branch.
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorAssignmentExpression(item1_4), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorForExpressionTarget(item3_4), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item3.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item4))));
      }
      // Reached only when none of the three tests matched, so the node is cast to the remaining
      // UptoNoStep case.
      AST.forExpressionTarget item2_3 = ((AST.forExpression.ForExpressionUptoNoStep)forExpression).item2;
      AST.expressionList item3_3 = ((AST.forExpression.ForExpressionUptoNoStep)forExpression).item3;
      AST.assignmentExpression item1_3 = ((AST.forExpression.ForExpressionUptoNoStep)forExpression).item1;
      return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorAssignmentExpression(item1_3), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorForExpressionTarget(item2_3), ExtractDependingAccessors.extractDependingAccessorExpressionList(item3_3)));
    }

    /// <summary>
    /// For the accessor-assignment form, the assigned accessor (item1) is listed before the
    /// accessors read on the right-hand side (item2). So the result covers assigned names as well
    /// as read ones. For x = y + z the result is [x; y; z].
    /// </summary>
    public static FSharpList<string> extractDependingAccessorAssignmentExpression(AST.assignmentExpression assignmentExpression) {
      if (assignmentExpression.IsAssignmentAccessor) {
        AST.accessor accessor = ((AST.assignmentExpression.AssignmentAccessor)assignmentExpression).item1;
        return Operators.op_Append<string>(FSharpList<string>.Cons(accessor.ToString(), FSharpList<string>.Empty), ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(((AST.assignmentExpression.AssignmentAccessor)assignmentExpression).item2.item));
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// One else-if branch: condition accessors first, then its body.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorElseIfExpression(AST.elseIfExpression elseIfExpression) {
      AST.simpleExpression item1 = elseIfExpression.item1;
      AST.expressionList item2 = elseIfExpression.item2;
      return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item2));
    }

    /// <summary>
    /// An else-if chain is right-recursive: item1 holds the current branch and item2 the rest, and
    /// the chain ends in ElseIfExpressionSingle.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorElseIfExpressionList(AST.elseIfExpressionList elseIfExpressionList) {
      if (elseIfExpressionList.IsElseIfExpressionList) {
        AST.elseIfExpression item1 = ((AST.elseIfExpressionList.ElseIfExpressionList)elseIfExpressionList).item1;
        AST.elseIfExpressionList item2 = ((AST.elseIfExpressionList.ElseIfExpressionList)elseIfExpressionList).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorElseIfExpression(item1), Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorElseIfExpression(item1), ExtractDependingAccessors.extractDependingAccessorElseIfExpressionList(item2)));
      }
      return ExtractDependingAccessors.extractDependingAccessorElseIfExpression(((AST.elseIfExpressionList.ElseIfExpressionSingle)elseIfExpressionList).item);
    }

    /// <summary>
    /// Four if shapes are told apart by their tests, with IfThenExpression as the fallback. Each
    /// shape lists accessors in source order: condition (item1), then-body (item2), else-if chain
    /// (item3) where present, and the final else body (item3 or item4).
    /// </summary>
    public static FSharpList<string> extractDependingAccessorIfExpression(AST.ifExpression ifExpression) {
      if (ifExpression.IsIfThenElseExpression) {
        AST.ifExpression.IfThenElseExpression ifExpression1 = (AST.ifExpression.IfThenElseExpression)ifExpression;
        AST.simpleExpression item1_1 = ifExpression1.item1;
        AST.expressionList item2_1 = ifExpression1.item2;
        // For if-then-else, the condition and then-body are joined first.
        FSharpList<string> fsharpList = Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1_1.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item2_1));
        AST.expressionList item3 = ifExpression1.item3;
        // The else body, which this shape holds in item3, is appended last.
        return Operators.op_Append<string>(fsharpList, ExtractDependingAccessors.extractDependingAccessorExpressionList(item3));
      }
      if (ifExpression.IsIfThenElseIfExpression) {
        AST.ifExpression.IfThenElseIfExpression ifExpression2 = (AST.ifExpression.IfThenElseIfExpression)ifExpression;
        AST.simpleExpression item1_2 = ifExpression2.item1;
        AST.expressionList item2_2 = ifExpression2.item2;
        FSharpList<string> listB1 = Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1_2.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item2_2));
        AST.elseIfExpressionList item3_2 = ifExpression2.item3;
        // In this shape item3 is an else-if chain rather than an else body.
        return Operators.op_Append<string>(listB1, Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorElseIfExpressionList(item3_2), ExtractDependingAccessors.extractDependingAccessorElseIfExpressionList(item3_2)));
      }
      if (ifExpression.IsIfThenElseIfElseExpression) {
        AST.ifExpression.IfThenElseIfElseExpression elseIfElseExpression = (AST.ifExpression.IfThenElseIfElseExpression)ifExpression;
        AST.simpleExpression item1_3 = elseIfElseExpression.item1;
        AST.expressionList item2_3 = elseIfElseExpression.item2;
        FSharpList<string> string1 = Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1_3.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item2_3));
        AST.elseIfExpressionList item3_3 = elseIfElseExpression.item3;
        // Condition and then-body first, followed by the else-if chain taken from item3.
        FSharpList<string> listB2 = Operators.op_Append<string>(string1, Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorElseIfExpressionList(item3_3), ExtractDependingAccessors.extractDependingAccessorElseIfExpressionList(item3_3)));
        AST.expressionList item4 = elseIfElseExpression.item4;
        // The trailing else body sits in item4 when an else-if chain is present.
        return Operators.op_Append<string>(listB2, ExtractDependingAccessors.extractDependingAccessorExpressionList(item4));
      }
      // Only the plain if-then shape is left: a condition and one body.
      AST.simpleExpression item1 = ((AST.ifExpression.IfThenExpression)ifExpression).item1;
      AST.expressionList item2 = ((AST.ifExpression.IfThenExpression)ifExpression).item2;
      return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(item1.item), ExtractDependingAccessors.extractDependingAccessorExpressionList(item2));
    }

    /// <summary>
    /// Entry point for a single statement. It dispatches on seven statement kinds (if, while,
    /// assignment, simple expression, for, foreach and declaration) to the matching function above.
    /// A simple-expression statement goes straight to the logical-or level.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorExpression(AST.expression expression) {
      if (expression.IsExpressionIfExpression)
        return ExtractDependingAccessors.extractDependingAccessorIfExpression(((AST.expression.ExpressionIfExpression)expression).item);
      if (expression.IsExpressionWhileExpression)
        return ExtractDependingAccessors.extractDependingAccessorwhileExpression(((AST.expression.ExpressionWhileExpression)expression).item);
      if (expression.IsExpressionAssignmentExpression)
        return ExtractDependingAccessors.extractDependingAccessorAssignmentExpression(((AST.expression.ExpressionAssignmentExpression)expression).item);
      if (expression.IsExpressionSimpleExpression)
        return ExtractDependingAccessors.extractDependingAccessorLogicalOrExpression(((AST.expression.ExpressionSimpleExpression)expression).item.item);
      if (expression.IsExpressionForExpression)
        return ExtractDependingAccessors.extractDependingAccessorForExpression(((AST.expression.ExpressionForExpression)expression).item);
      if (expression.IsExpressionForEachExpression)
        return ExtractDependingAccessors.extractDependingAccessorForEachExpression(((AST.expression.ExpressionForEachExpression)expression).item);
      if (expression.IsExpressionDeclarationExpression)
        return ExtractDependingAccessors.extractDependingAccessorDeclarationExpression(((AST.expression.ExpressionDeclarationExpression)expression).item);
      throw new NotImplementedException();
    }

    /// <summary>
    /// A statement list is left-recursive: item1 holds the earlier statements and item2 the last
    /// one. Walking item1 first keeps program order, so the statements s1; s2; s3 yield the names
    /// of s1, then s2, then s3. The recursion depth grows with the number of statements.
    /// </summary>
    public static FSharpList<string> extractDependingAccessorExpressionList(AST.expressionList expressionList) {
      if (expressionList.IsExpressionList) {
        AST.expressionList item1 = ((AST.expressionList.ExpressionList)expressionList).item1;
        AST.expression item2 = ((AST.expressionList.ExpressionList)expressionList).item2;
        return Operators.op_Append<string>(ExtractDependingAccessors.extractDependingAccessorExpressionList(item1), ExtractDependingAccessors.extractDependingAccessorExpression(item2));
      }
      // The end of the chain is a single Expression.
      return ExtractDependingAccessors.extractDependingAccessorExpression(((AST.expressionList.Expression)expressionList).item);
    }

    /// <summary>
    /// Top-level entry: walks the whole statement list of a form calculation and returns each
    /// accessor name once.
    /// </summary>
    public static IEnumerable<string> extractDependingAccessorFormCalculation(AST.formCalculation formCalculationCST) {
      AST.expressionList item = formCalculationCST.item;
      // The full F# list, repeats included, is built eagerly here before any de-duplication.
      IEnumerable<string> source = ExtractDependingAccessors.extractDependingAccessorExpressionList(item);
      // Seq.distinct is lazy and keeps the first occurrence of each string in its original
      // position, so [a; b; a; c] is returned as a, b, c. Two accessors with equal ToString text
      // are treated as one.
      return SeqModule.Distinct<string>(source);
    }
  }
}
