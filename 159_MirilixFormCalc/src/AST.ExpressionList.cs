/*
 * Models a left-nested list of expression nodes as a two-case union. An Expression node holds one
 * expression, and an ExpressionList node holds the preceding list plus one more expression, so [a;
 * b; c] is ExpressionList(ExpressionList(Expression(a), b), c). Callers build nodes with
 * NewExpression and NewExpressionList, tell the cases apart with IsExpression, IsExpressionList or
 * Tag, and read the fields through Item, Item1 and Item2. Equality, ordering and hashing recurse
 * through item1 and hand each expression to its own Equals, CompareTo and GetHashCode. The nested
 * proxy classes each wrap one case object and expose only its payload.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using IEnumerable = System.Collections.IEnumerable;
using IComparer = System.Collections.IComparer;
using IEqualityComparer = System.Collections.IEqualityComparer;
using IStructuralComparable = System.Collections.IStructuralComparable;
using IStructuralEquatable = System.Collections.IStructuralEquatable;
using System.Diagnostics;
using System;

namespace Mirilix.FormCalc {
  public static partial class AST {
    public abstract partial class expression : IEquatable<expression>, IComparable<expression>, IComparable, IStructuralEquatable, IStructuralComparable {
      /// <summary>
      /// Wraps an ExpressionWhileExpression and exposes its item read-only; the mapping attribute
      /// on Item marks it as field 0 of union case 2.
      /// </summary>
      [SpecialName]
      internal class WhileExpressionProxy {
        /// <summary>
        /// Hidden from the debugger so a view of the proxy shows only Item, not the wrapped object
        /// a second time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionWhileExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public WhileExpressionProxy(ExpressionWhileExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public AST.whileExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Same wrapper shape for ExpressionAssignmentExpression; its Item is mapped as field 0 of
      /// case 3.
      /// </summary>
      [SpecialName]
      internal class AssignmentExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionAssignmentExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public AssignmentExpressionProxy(ExpressionAssignmentExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public AST.assignmentExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Same wrapper shape for ExpressionForExpression; its Item is mapped as field 0 of case 4.
      /// </summary>
      [SpecialName]
      internal class ForExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionForExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public ForExpressionProxy(ExpressionForExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public AST.forExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Same wrapper shape for ExpressionForEachExpression; its Item is mapped as field 0 of case
      /// 5.
      /// </summary>
      [SpecialName]
      internal class ForEachExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionForEachExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public ForEachExpressionProxy(ExpressionForEachExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public AST.forEachExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Same wrapper shape for ExpressionSimpleExpression; its Item is mapped as field 0 of case
      /// 6.
      /// </summary>
      [SpecialName]
      internal class SimpleExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionSimpleExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public SimpleExpressionProxy(ExpressionSimpleExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public AST.simpleExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Same wrapper shape for ExpressionContinueExpression; its Item is mapped as field 0 of case
      /// 7.
      /// </summary>
      [SpecialName]
      internal class ContinueExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionContinueExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public ContinueExpressionProxy(ExpressionContinueExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public AST.continueExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Same wrapper shape for ExpressionBreakExpression; its Item is mapped as field 0 of case 8.
      /// </summary>
      [SpecialName]
      internal class BreakExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ExpressionBreakExpression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
        [DebuggerNonUserCode]
        public BreakExpressionProxy(ExpressionBreakExpression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
        [DebuggerNonUserCode]
        public AST.breakExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

    }

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class expressionList : IEquatable<expressionList>, IComparable<expressionList>, IComparable, IStructuralEquatable, IStructuralComparable {
      /// <summary>
      /// The internal constructor keeps subclasses inside this assembly, so outside code can only
      /// get nodes from the NewExpression and NewExpressionList factories.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expressionList))]
      [DebuggerNonUserCode]
      internal expressionList() { }
      /// <summary>
      /// Case 0 builds a one-element list, which is the innermost node of every longer list.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static expressionList NewExpression(expression item) { return new expressionList.Expression(item); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsExpression {
        [DebuggerNonUserCode]
        get { return this is expressionList.Expression; }
      }
      /// <summary>
      /// Case 1 appends item2 after the list item1; for example,
      /// NewExpressionList(NewExpression(a), b) represents [a; b].
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static expressionList NewExpressionList(expressionList item1, expression item2) { return new expressionList.ExpressionList(item1, item2); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsExpressionList {
        [DebuggerNonUserCode]
        get { return this is expressionList.ExpressionList; }
      }
      /// <summary>
      /// Tag is 1 for an ExpressionList node and 0 for anything else. CompareTo subtracts tags, so
      /// the values set the order between the two cases.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          if (this is expressionList.ExpressionList) return 1;
          else return 0;
        }
      }
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        // Builds the string used by the DebuggerDisplay attribute on this class and its cases,
        // through the F# structured %A formatter.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<expressionList, string>, Unit, string, string, expressionList>("%+0.8A")).Invoke(this);
      }
      public override string ToString() {
        // Uses the full structured %+A print, which walks the whole nested list, so long lists
        // give long strings.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<expressionList, string>, Unit, string, string, expressionList>("%+A")).Invoke(this);
      }

      /// <summary>
      /// A null argument makes this method return 1, so null sorts before any node. Each expression
      /// is compared with LanguagePrimitives.GenericComparer. Recursion depth through item1 grows
      /// with the list length.
      /// </summary>
      public int CompareTo(AST.expressionList obj) {
        if (this == null) {
          return ((obj == null) ? 0 : -1);
        } else {
          if (obj == null) return 1;
          else {
            var thisTag = this.Tag;
            var otherTag = ((expressionList)obj).Tag;
            // Only nodes of the same case compare field by field. For ExpressionList, item1
            // decides unless it ties at 0, and only then item2 decides. Nodes of different cases
            // return thisTag - otherTag, so an Expression always sorts before an ExpressionList.
            return (thisTag == otherTag)
              ? this is expressionList.Expression ? ((this is expressionList.Expression thisItem && obj is expressionList.Expression objItem) ? thisItem.item.CompareTo(objItem.item, LanguagePrimitives.GenericComparer) : 0) : ((this is expressionList.ExpressionList thisList && obj is expressionList.ExpressionList objList) ? FSharpOption<int>.Some(thisList.item1.CompareTo(objList.item1, LanguagePrimitives.GenericComparer)) is var matchValue && (matchValue != null && matchValue.Value != 0) ? matchValue.Value : thisList.item2.CompareTo(objList.item2, LanguagePrimitives.GenericComparer) : 0)
              : thisTag - otherTag;
          }
        }
      }
      /// <summary>
      /// The cast throws InvalidCastException for a non-null object of another type; a null object
      /// passes through and yields 1.
      /// </summary>
      public int CompareTo(object obj) { return CompareTo((AST.expressionList)obj); }

      public int CompareTo(object obj, IComparer comp) {
        // The hard cast means a foreign object type throws here rather than comparing unequal.
        var other = (expressionList)obj;
        if (this == null) {
          return ((other == null) ? 0 : -1);
        } else {
          if (other == null) return 1;
          else {
            var thisTag = this.Tag;
            var otherTag = other.Tag;
            // Same ordering as CompareTo(expressionList), but the caller's comparer is passed down
            // to every nested comparison. Example: [a; b] against [a; c] compares Expression(a)
            // with Expression(a), gets 0, so b against c decides. [a] against [a; b] has tags 0
            // and 1 and returns -1. The Some wrapper is never null, so its test only checks for a
            // nonzero item1 result.
            return (thisTag == otherTag)
              ? this is expressionList.Expression ? ((this is expressionList.Expression thisItem && other is expressionList.Expression otherItem) ? thisItem.item.CompareTo(otherItem.item, comp) : 0) : ((this is expressionList.ExpressionList thisList && other is expressionList.ExpressionList otherList) ? FSharpOption<int>.Some(thisList.item1.CompareTo(otherList.item1, comp)) is var matchValue && (matchValue != null && matchValue.Value != 0) ? matchValue.Value : thisList.item2.CompareTo(otherList.item2, comp) : 0)
              : thisTag - otherTag;
          }
        }
      }
      /// <summary>
      /// Mixes a case seed with the field hashes, folding each field as -1640531527 + (fieldHash +
      /// (acc &lt;&lt; 6) + (acc &gt;&gt; 2)). Arithmetic wraps on overflow because the code is not
      /// in a checked context.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this == null) {
          return 0;
        } else {
          int hashCode = 0;
          if (this is expressionList.Expression thisItem) {
            hashCode = 0;
            // With seed 0 both shifts give 0, so a one-element list hashes to -1640531527 + h,
            // where h is its expression's hash.
            hashCode = -1640531527 + (thisItem.item.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
            return hashCode;
          } else {
            var thisList = (expressionList.ExpressionList)this;
            // Seed 1 makes the ExpressionList case differ from the Expression case even when their
            // field hashes match.
            hashCode = 1;
            // With acc = 1, (1 << 6) + (1 >> 2) = 64, so this step gives -1640531527 + h2 + 64.
            // The item1 fold then recurses down the list, which makes the hash depend on element
            // order.
            hashCode = -1640531527 + (thisList.item2.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
            hashCode = -1640531527 + (thisList.item1.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
            return hashCode;
          }
        }
      }
      /// <summary>
      /// Hashing uses the same generic comparer that Equals(object) reaches through the typed
      /// Equals. Equal nodes therefore get equal hashes, which dictionaries and sets need.
      /// </summary>
      public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Returns false when obj is not an expressionList or the cases differ. For two
      /// ExpressionList nodes, item1 is tested first and item2 only when item1 matches, each with
      /// the caller's comparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this == null) {
          return (obj == null);
        } else {
          // The as cast turns an object of another type into null, which gives false rather than
          // an exception.
          var other = obj as expressionList;
          if (other == null) {
            return false;
          } else {
            var thisTag = this.Tag;
            var otherTag = ((expressionList)other).Tag;
            return (thisTag == otherTag)
              ? this is expressionList.Expression ? this is expressionList.Expression thisItem && other is expressionList.Expression otherItem ? thisItem.item.Equals(otherItem.item, comp) : false : this is expressionList.ExpressionList thisList && other is expressionList.ExpressionList otherList ? thisList.item1.Equals(otherList.item1, comp) ? thisList.item2.Equals(otherList.item2, comp) : false : false
              : false;
          }
        }
      }
      /// <summary>
      /// Follows the same case-by-case rule as the comparer overload, but calls each expression's
      /// Equals without a comparer.
      /// </summary>
      public bool Equals(expressionList obj) {
        if (this == null) {
          return (obj == null);
        } else {
          if (obj == null) return false;
          else {
            var thisTag = this.Tag;
            var otherTag = ((expressionList)obj).Tag;
            return (thisTag == otherTag)
              ? this is expressionList.Expression ? this is expressionList.Expression thisItem && obj is expressionList.Expression objItem ? thisItem.item.Equals(objItem.item) : false : this is expressionList.ExpressionList thisList && obj is expressionList.ExpressionList objList ? thisList.item1.Equals(objList.item1) ? thisList.item2.Equals(objList.item2) : false : false
              : false;
          }
        }
      }
      /// <summary>
      /// A null argument or one of another type returns false before the typed Equals is reached.
      /// </summary>
      public sealed override bool Equals(object obj) {
        var other = obj as expressionList;
        return (other != null) && this.Equals(other);
      }
      /// <summary>
      /// Single-element case; the debugger shows it through ExpressionProxy.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(AST.expressionList.ExpressionProxy))]
      public class Expression : expressionList {
        /// <summary>
        /// Hidden from the debugger so only the Item property shows; Item is the public way to read
        /// this field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly expression item;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expressionList))]
        [DebuggerNonUserCode]
        internal Expression(expression item) : base() { this.item = item; }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public AST.expression Item {
          [DebuggerNonUserCode]
          get { return this.item; }
        }
      }

      /// <summary>
      /// Multi-element case: item1 is every element before the last, and item2 is the last element.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(AST.expressionList.ExpressionListProxy))]
      public class ExpressionList : expressionList {
        /// <summary>
        /// Because the list nests to the left, reaching the first element means following item1
        /// until an Expression node is found.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly expressionList item1; [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly expression item2;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expressionList))]
        [DebuggerNonUserCode]
        internal ExpressionList(expressionList item1, expression item2) : base() { this.item1 = item1; this.item2 = item2; }
        /// <summary>
        /// Item1 is mapped as field 0 of case 1, the preceding list.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public AST.expressionList Item1 {
          [DebuggerNonUserCode]
          get { return this.item1; }
        }
        /// <summary>
        /// Item2 is mapped as field 1 of case 1, the appended last expression.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public AST.expression Item2 {
          [DebuggerNonUserCode]
          get { return this.item2; }
        }
      }

      /// <summary>
      /// Debugger view for Expression nodes, named by the DebuggerTypeProxy attribute on that
      /// class. It shows the wrapped expression under Item.
      /// </summary>
      [SpecialName]
      internal class ExpressionProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly expressionList.Expression _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expressionList))]
        [DebuggerNonUserCode]
        public ExpressionProxy(expressionList.Expression obj) { this._obj = obj; }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public AST.expression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      [SpecialName]
      internal partial class ExpressionListProxy {
        /// <summary>
        /// Holds the wrapped ExpressionList node; it is hidden so the debugger does not show the
        /// node twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly expressionList.ExpressionList _obj; }
    }

  }
}
