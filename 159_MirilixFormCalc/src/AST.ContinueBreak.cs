/*
 * Defines how the syntax-tree expression union is built, tested and ordered, and adds two
 * data-free node types, continueExpression and breakExpression. Each New* factory wraps a payload
 * item in a nested case class whose constructor records an integer tag. The Is* properties and
 * both CompareTo overloads read only that tag to decide which case they hold. Ordering first
 * compares tags and, only when they match, hands off to the payload's own CompareTo with a
 * comparer. The two data-free types compare and test equal across all non-null instances and
 * always hash to 0.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
  public static partial class AST
  {
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract partial class expression : IEquatable<expression>, IComparable, IComparable<expression>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Factory for the case with tag 0. The case index in CompilationMapping, the number tested
      /// by the matching Is* property and the switch label in both CompareTo methods must stay in
      /// step. Renumbering one without the others would make casts in CompareTo fail or pick the
      /// wrong payload.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static expression NewExpressionDeclarationExpression(declarationExpression item)
      {
        return new expression.ExpressionDeclarationExpression(item);
      }

      /// <summary>
      /// Reads the stored tag instead of doing a type test, so it costs one integer comparison. It
      /// reports true only for objects built as tag 0, such as those from the factory above.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionDeclarationExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 0;
        }
      }

      /// <summary>
      /// Same pattern as the factory above, for tag 1. The payload is stored unchanged in the
      /// nested case object.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static expression NewExpressionIfExpression(ifExpression item)
      {
        return new expression.ExpressionIfExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionIfExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 1;
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static expression NewExpressionWhileExpression(whileExpression item)
      {
        return new expression.ExpressionWhileExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionWhileExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 2;
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static expression NewExpressionAssignmentExpression(assignmentExpression item)
      {
        return new expression.ExpressionAssignmentExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionAssignmentExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 3;
        }
      }

      /// <summary>
      /// Tag 4 case. Its comparison against the tag 5 case below is decided by tag alone, so any
      /// for expression sorts before any for-each expression.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static expression NewExpressionForExpression(forExpression item)
      {
        return new expression.ExpressionForExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionForExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 4;
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static expression NewExpressionForEachExpression(forEachExpression item)
      {
        return new expression.ExpressionForEachExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionForEachExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 5;
        }
      }

      /// <summary>
      /// Tag 6 case. Within the tags handled in CompareTo, it sorts after the loop and assignment
      /// cases and before continue and break.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
      public static expression NewExpressionSimpleExpression(simpleExpression item)
      {
        return new expression.ExpressionSimpleExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionSimpleExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 6;
        }
      }

      /// <summary>
      /// Wraps a continueExpression, a type with no fields of its own. Because that payload always
      /// compares equal, two values of this case compare equal whenever both payloads are non-null.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
      public static expression NewExpressionContinueExpression(continueExpression item)
      {
        return new expression.ExpressionContinueExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionContinueExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 7;
        }
      }

      /// <summary>
      /// Tag 8 case, the highest tag handled in CompareTo, so it sorts after every other case
      /// shown. Its payload is usually the shared breakExpression.BreakExpression instance.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
      public static expression NewExpressionBreakExpression(breakExpression item)
      {
        return new expression.ExpressionBreakExpression(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionBreakExpression
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 8;
        }
      }

      /// <summary>
      /// DynamicDependency keeps the fields, nested case types and properties of expression from
      /// being removed by trimming. Reflection-based code such as the %A printing below reads those
      /// members. The constructor is internal, so only types in this assembly can choose a tag.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(expression))]
      [DebuggerNonUserCode]
      internal expression(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// The tag is fixed when the object is built because _tag is readonly. All case tests and the
      /// ordering logic depend on it.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode] get
        {
          return this._tag;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Called by the debugger through the DebuggerDisplay attribute on the class. It uses the
        // F# structural printer, with the "%+0.8A" format applied to this value.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<expression, string>>(new PrintfFormat<FSharpFunc<expression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        // Uses the same structural printer as the debug view but with plain "%+A", without the 0.8
        // modifiers. Its text can therefore differ from what the debugger shows.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<expression, string>>(new PrintfFormat<FSharpFunc<expression, string>, Unit, string, string, expression>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders expressions by case first, then by payload. Null sorts before any non-null value,
      /// and two nulls are equal. For example, an if expression (tag 1) against a while expression
      /// (tag 2) never reaches the payloads: the tags differ, so the result is 1 - 2 = -1.
      /// </summary>
      public int CompareTo(expression obj)
      {
        if (this == null)
        {
          return ((object) obj == null) ? 0 : -1;
        }
        else if ((object) obj == null)
        {
          return 1;
        }
        else
        {
          int thisTag = this._tag;
          int tag = obj._tag;
          // Payloads are compared only when both sides are the same case. Otherwise the two items
          // have unrelated types.
          if (thisTag == tag)
          {
            // The casts in each branch rely on every tag value coming only from its matching
            // nested class, as the factories above guarantee. A mismatched tag and subclass would
            // throw InvalidCastException here.
            switch (this.Tag)
            {
              case 0:
                AST.expression.ExpressionDeclarationExpression thisDeclaration = (AST.expression.ExpressionDeclarationExpression) this;
                // LanguagePrimitives.GenericComparer gives F# structural comparison, so nested
                // fields inside the payload are compared field by field. Each branch fetches it
                // the same way.
                IComparer genericComparer1 = LanguagePrimitives.GenericComparer;
                AST.declarationExpression item1 = thisDeclaration.item;
                AST.declarationExpression otherItem1 = ((AST.expression.ExpressionDeclarationExpression) obj).item;
                // The payload's structural CompareTo decides the result, so equal tags with equal
                // payloads return 0.
                return item1.CompareTo((object) otherItem1, genericComparer1);
              case 1:
                AST.expression.ExpressionIfExpression thisIf = (AST.expression.ExpressionIfExpression) this;
                IComparer genericComparer2 = LanguagePrimitives.GenericComparer;
                AST.ifExpression item2 = thisIf.item;
                AST.ifExpression otherItem2 = ((AST.expression.ExpressionIfExpression) obj).item;
                return item2.CompareTo((object) otherItem2, genericComparer2);
              case 2:
                AST.expression.ExpressionWhileExpression thisWhile = (AST.expression.ExpressionWhileExpression) this;
                IComparer genericComparer3 = LanguagePrimitives.GenericComparer;
                AST.whileExpression item3 = thisWhile.item;
                AST.whileExpression otherItem3 = ((AST.expression.ExpressionWhileExpression) obj).item;
                return item3.CompareTo((object) otherItem3, genericComparer3);
              case 3:
                AST.expression.ExpressionAssignmentExpression thisAssignment = (AST.expression.ExpressionAssignmentExpression) this;
                IComparer genericComparer4 = LanguagePrimitives.GenericComparer;
                AST.assignmentExpression item4 = thisAssignment.item;
                AST.assignmentExpression otherItem4 = ((AST.expression.ExpressionAssignmentExpression) obj).item;
                return item4.CompareTo((object) otherItem4, genericComparer4);
              case 4:
                AST.expression.ExpressionForExpression thisFor = (AST.expression.ExpressionForExpression) this;
                IComparer genericComparer5 = LanguagePrimitives.GenericComparer;
                AST.forExpression item5 = thisFor.item;
                AST.forExpression otherItem5 = ((AST.expression.ExpressionForExpression) obj).item;
                return item5.CompareTo((object) otherItem5, genericComparer5);
              case 5:
                AST.expression.ExpressionForEachExpression thisForEach = (AST.expression.ExpressionForEachExpression) this;
                IComparer genericComparer6 = LanguagePrimitives.GenericComparer;
                AST.forEachExpression item6 = thisForEach.item;
                AST.forEachExpression otherItem6 = ((AST.expression.ExpressionForEachExpression) obj).item;
                return item6.CompareTo((object) otherItem6, genericComparer6);
              case 6:
                AST.expression.ExpressionSimpleExpression thisSimple = (AST.expression.ExpressionSimpleExpression) this;
                IComparer genericComparer7 = LanguagePrimitives.GenericComparer;
                AST.simpleExpression item7 = thisSimple.item;
                AST.simpleExpression otherItem7 = ((AST.expression.ExpressionSimpleExpression) obj).item;
                return item7.CompareTo((object) otherItem7, genericComparer7);
              case 7:
                AST.expression.ExpressionContinueExpression thisContinue = (AST.expression.ExpressionContinueExpression) this;
                IComparer genericComparer8 = LanguagePrimitives.GenericComparer;
                AST.continueExpression item8 = thisContinue.item;
                AST.continueExpression otherItem8 = ((AST.expression.ExpressionContinueExpression) obj).item;
                return item8.CompareTo((object) otherItem8, genericComparer8);
              case 8:
                AST.expression.ExpressionBreakExpression thisBreak = (AST.expression.ExpressionBreakExpression) this;
                IComparer genericComparer9 = LanguagePrimitives.GenericComparer;
                AST.breakExpression item9 = thisBreak.item;
                AST.breakExpression otherItem9 = ((AST.expression.ExpressionBreakExpression) obj).item;
                return item9.CompareTo((object) otherItem9, genericComparer9);
            }
          }
          // Reached when tags differ, or when tags are equal but fall outside the switch, which
          // yields 0. Tags are small non-negative numbers, so the subtraction cannot overflow, and
          // only its sign carries meaning.
          return thisTag - tag;
        }
      }

      /// <summary>
      /// A direct cast, not "as", is used here. An argument of another type throws
      /// InvalidCastException, while null passes through as null and yields 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((expression) obj);
      }

      /// <summary>
      /// Structural-comparison entry point. It matches the typed overload except that the caller's
      /// comparer, not GenericComparer, is passed to the payload, so custom comparison reaches the
      /// nested fields.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // Casting up front means a wrong-typed argument throws before any comparison happens, the
        // same as in the object overload above.
        expression expression = (expression) obj;
        if (this == null)
        {
          return ((object) expression == null) ? 0 : -1;
        }
        else if ((object) expression == null)
        {
          return 1;
        }
        else
        {
          int thisTag = this._tag;
          int tag = expression._tag;
          if (thisTag == tag)
          {
            // Same dispatch as in the typed overload. Each branch casts both operands to the case
            // class for the shared tag and compares the items with comp.
            switch (this.Tag)
            {
              case 0:
                AST.expression.ExpressionDeclarationExpression thisDeclaration = (AST.expression.ExpressionDeclarationExpression) this;
                AST.expression.ExpressionDeclarationExpression otherDeclaration = (AST.expression.ExpressionDeclarationExpression) expression;
                AST.declarationExpression item1 = thisDeclaration.item;
                AST.declarationExpression otherItem1 = otherDeclaration.item;
                return item1.CompareTo((object) otherItem1, comp);
              case 1:
                AST.expression.ExpressionIfExpression thisIf = (AST.expression.ExpressionIfExpression) this;
                AST.expression.ExpressionIfExpression otherIf = (AST.expression.ExpressionIfExpression) expression;
                AST.ifExpression item2 = thisIf.item;
                AST.ifExpression otherItem2 = otherIf.item;
                return item2.CompareTo((object) otherItem2, comp);
              case 2:
                AST.expression.ExpressionWhileExpression thisWhile = (AST.expression.ExpressionWhileExpression) this;
                AST.expression.ExpressionWhileExpression otherWhile = (AST.expression.ExpressionWhileExpression) expression;
                AST.whileExpression item3 = thisWhile.item;
                AST.whileExpression otherItem3 = otherWhile.item;
                return item3.CompareTo((object) otherItem3, comp);
              case 3:
                AST.expression.ExpressionAssignmentExpression thisAssignment = (AST.expression.ExpressionAssignmentExpression) this;
                AST.expression.ExpressionAssignmentExpression otherAssignment = (AST.expression.ExpressionAssignmentExpression) expression;
                AST.assignmentExpression item4 = thisAssignment.item;
                AST.assignmentExpression otherItem4 = otherAssignment.item;
                return item4.CompareTo((object) otherItem4, comp);
              case 4:
                AST.expression.ExpressionForExpression thisFor = (AST.expression.ExpressionForExpression) this;
                AST.expression.ExpressionForExpression otherFor = (AST.expression.ExpressionForExpression) expression;
                AST.forExpression item5 = thisFor.item;
                AST.forExpression otherItem5 = otherFor.item;
                return item5.CompareTo((object) otherItem5, comp);
              case 5:
                AST.expression.ExpressionForEachExpression thisForEach = (AST.expression.ExpressionForEachExpression) this;
                AST.expression.ExpressionForEachExpression otherForEach = (AST.expression.ExpressionForEachExpression) expression;
                AST.forEachExpression item6 = thisForEach.item;
                AST.forEachExpression otherItem6 = otherForEach.item;
                return item6.CompareTo((object) otherItem6, comp);
              case 6:
                AST.expression.ExpressionSimpleExpression thisSimple = (AST.expression.ExpressionSimpleExpression) this;
                AST.expression.ExpressionSimpleExpression otherSimple = (AST.expression.ExpressionSimpleExpression) expression;
                AST.simpleExpression item7 = thisSimple.item;
                AST.simpleExpression otherItem7 = otherSimple.item;
                return item7.CompareTo((object) otherItem7, comp);
              case 7:
                AST.expression.ExpressionContinueExpression thisContinue = (AST.expression.ExpressionContinueExpression) this;
                AST.expression.ExpressionContinueExpression otherContinue = (AST.expression.ExpressionContinueExpression) expression;
                AST.continueExpression item8 = thisContinue.item;
                AST.continueExpression otherItem8 = otherContinue.item;
                return item8.CompareTo((object) otherItem8, comp);
              case 8:
                AST.expression.ExpressionBreakExpression thisBreak = (AST.expression.ExpressionBreakExpression) this;
                AST.expression.ExpressionBreakExpression otherBreak = (AST.expression.ExpressionBreakExpression) expression;
                AST.breakExpression item9 = thisBreak.item;
                AST.breakExpression otherItem9 = otherBreak.item;
                return item9.CompareTo((object) otherItem9, comp);
            }
          }
          // Same tag-difference fallback as the typed overload, so both entry points order cases
          // identically.
          return thisTag - tag;
        }
      }

      /// <summary>
      /// Backing store for Tag, set once in the constructor.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
    }

    public sealed partial class continueExpression : IEquatable<continueExpression>, IComparable, IComparable<continueExpression>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Debugger view of a continueExpression, using the same structural printer and format as the
      /// expression union.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<continueExpression, string>>(new PrintfFormat<FSharpFunc<continueExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<continueExpression, string>>(new PrintfFormat<FSharpFunc<continueExpression, string>, Unit, string, string, continueExpression>("%+A")).Invoke(this);
      }

      /// <summary>
      /// continueExpression carries no data, so any two non-null instances compare 0. Only null
      /// changes the result: non-null against null gives 1, null against non-null gives -1.
      /// </summary>
      public int CompareTo(continueExpression obj)
      {
        if (this == null)
          return ((object) obj == null) ? 0 : -1;
        else
          return ((object) obj == null) ? 1 : 0;
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((continueExpression) obj);
      }

      /// <summary>
      /// The comparer is never used because there are no fields to pass it to. The cast still
      /// throws on an argument of another type.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        continueExpression expression = (continueExpression) obj;
        if (this == null)
          return ((object) expression == null) ? 0 : -1;
        else
          return ((object) expression == null) ? 1 : 0;
      }

      /// <summary>
      /// A constant hash matches Equals, which treats every non-null instance as equal. Equal
      /// values therefore always share a hash code.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        return 0;
      }

      /// <summary>
      /// Routes through the comparer-based overload, so both hash paths return the same constant.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// True for any non-null continueExpression, whatever its identity, and false for other
      /// types. The comparer is ignored.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        continueExpression expression = obj as continueExpression;
        if (this == null)
          return obj == null;
        else
          return (object) expression != null;
      }

      /// <summary>
      /// Equality reduces to both sides being non-null, since there is no state to compare.
      /// </summary>
      public bool Equals(continueExpression obj)
      {
        return this == null ? (object) obj == null : (object) obj != null;
      }

      /// <summary>
      /// The "as" cast turns null and other types into a false result before the typed Equals runs.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        continueExpression expression = obj as continueExpression;
        return (object) expression != null && this.Equals(expression);
      }
    }

    /// <summary>
    /// A union with one case and no fields. Values are normally obtained through the shared
    /// BreakExpression instance, and all non-null instances behave as equal in every comparison and
    /// equality method below.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public sealed class breakExpression : IEquatable<breakExpression>, IComparable, IComparable<breakExpression>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Returns the same static instance on each call. Values taken from it are therefore
      /// reference-equal, not just structurally equal.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static breakExpression BreakExpression
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get
        {
          return AST.breakExpression._unique_BreakExpression;
        }
      }

      /// <summary>
      /// The constructor is internal and takes no data. Any extra instances made inside the
      /// assembly still compare and test equal to the shared one, because no method here looks at
      /// identity.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (AST.breakExpression))]
      [DebuggerNonUserCode]
      internal breakExpression()
      {
      }

      /// <summary>
      /// There is a single case, so the tag is always 0.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode] get
        {
          return 0;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<breakExpression, string>>(new PrintfFormat<FSharpFunc<breakExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<breakExpression, string>>(new PrintfFormat<FSharpFunc<breakExpression, string>, Unit, string, string, breakExpression>("%+A")).Invoke(this);
      }

      /// <summary>
      /// As with continueExpression, non-null instances always compare 0, and only null ordering
      /// matters.
      /// </summary>
      public int CompareTo(breakExpression obj)
      {
        if (this == null)
          return ((object) obj == null) ? 0 : -1;
        else
          return ((object) obj == null) ? 1 : 0;
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((breakExpression) obj);
      }

      public int CompareTo(object obj, IComparer comp)
      {
        // The direct cast throws InvalidCastException for arguments that are not breakExpression.
        // The comparer is unused.
        breakExpression expression = (breakExpression) obj;
        if (this == null)
          return ((object) expression == null) ? 0 : -1;
        else
          return ((object) expression == null) ? 1 : 0;
      }

      /// <summary>
      /// Constant hash, consistent with all non-null instances being equal.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        return 0;
      }

      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// The comparer is ignored, and any non-null breakExpression counts as equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        breakExpression expression = obj as breakExpression;
        if (this == null)
          return obj == null;
        else
          return (object) expression != null;
      }

      public bool Equals(breakExpression obj)
      {
        return this == null ? (object) obj == null : (object) obj != null;
      }

      /// <summary>
      /// Rejects null and other types through "as" before delegating to the typed Equals.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        breakExpression expression = obj as breakExpression;
        return (object) expression != null && this.Equals(expression);
      }

      /// <summary>
      /// Created once during static initialization. It is the instance the BreakExpression property
      /// hands out.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly breakExpression _unique_BreakExpression = new breakExpression();
    }
  }
}
