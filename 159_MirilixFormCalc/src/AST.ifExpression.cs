/*
 * Defines the syntax-tree nodes for FormCalc if expressions as F# union shapes. ifExpression has
 * four cases, chosen by an integer tag, ranging from a bare if-then up to if-then with else-if
 * branches and a final else. elseIfExpressionList chains else-if branches as a singly linked list.
 * Nodes of ifExpression are built through the static New... factories, and the tag fixed at
 * construction drives every switch below. Ordering, hashing and structural equality all split on
 * the tag first, then walk the case's fields in order, passing the same IComparer or
 * IEqualityComparer down into each field.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;


namespace Mirilix.FormCalc
{
  public static partial class AST
  {
    #region elseIfExpressionList

    public abstract partial class elseIfExpressionList : IEquatable<elseIfExpressionList>
    {
      /// <summary>
      /// Case holding exactly one else-if branch. Its field is hidden from the debugger, so the
      /// debugger shows it through ElseIfExpressionSingleDebugTypeProxy instead.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ElseIfExpressionSingleDebugTypeProxy))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class ElseIfExpressionSingle : elseIfExpressionList
      {
        /// <summary>
        /// Internal, so code outside the assembly cannot create this case directly. The
        /// DynamicDependency keeps the base type's fields and properties when trimming removes
        /// unreferenced members.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.elseIfExpressionList))]
        [DebuggerNonUserCode]
        internal ElseIfExpressionSingle(elseIfExpression item) : base()
        {
          this.item = item;
        }

        /// <summary>
        /// Backing field hidden from the debugger, so the Item property and the proxy are what
        /// appear. It is readonly, so a node's branch is never reassigned after construction.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly elseIfExpression item;

        /// <summary>
        /// Marks Item as field 0 of union case 0, which lets F# map this class back to the union's
        /// first case.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public elseIfExpression Item { [DebuggerNonUserCode] get { return this.item; } }
      }

      /// <summary>
      /// Case linking one else-if branch (Item1) to the rest of the chain (Item2). For example,
      /// three branches b1, b2, b3 nest as List(b1, List(b2, Single(b3))).
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ElseIfExpressionListDebugTypeProxy))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class ElseIfExpressionList : elseIfExpressionList
      {
        /// <summary>
        /// Both parts are stored as given, without checks. Chain order is nesting order: Item1
        /// comes before everything reachable through Item2.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.elseIfExpressionList))]
        [DebuggerNonUserCode]
        internal ElseIfExpressionList(AST.elseIfExpression item1, AST.elseIfExpressionList item2) : base()
        {
          this.item1 = item1;
          this.item2 = item2;
        }

        /// <summary>
        /// Current branch of this link, hidden from the debugger like every backing field here.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpression item1;

        /// <summary>
        /// Remaining chain, typed as the abstract base, so it may be either case.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpressionList item2;

        /// <summary>
        /// Field 0 of union case 1. The case index 1 differs from ElseIfExpressionSingle's 0, which
        /// is how the two classes map to separate cases.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public elseIfExpression Item1 { [DebuggerNonUserCode] get { return this.item1; } }

        /// <summary>
        /// Field 1 of case 1. Reading a whole chain means following Item2 from node to node while
        /// it is another ElseIfExpressionList.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public AST.elseIfExpressionList Item2 { [DebuggerNonUserCode] get { return this.item2; } }
      }

      /// <summary>
      /// Debugger view for ElseIfExpressionSingle. It reads the hidden field through the wrapped
      /// node, so the branch shows up without exposing the field itself.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class ElseIfExpressionSingleDebugTypeProxy
      {
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.elseIfExpressionList))]
        [DebuggerNonUserCode]
        public ElseIfExpressionSingleDebugTypeProxy(ElseIfExpressionSingle obj) { this._obj = obj; }

        /// <summary>
        /// Wrapped node; the proxy only reads from it and never changes it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ElseIfExpressionSingle _obj;

        /// <summary>
        /// Returns the wrapped node's item field directly, matching what the node's own Item
        /// property returns.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public elseIfExpression Item { [DebuggerNonUserCode] get { return this._obj.item; } }
      }

      /// <summary>
      /// Debugger view for ElseIfExpressionList, exposing both the current branch and the rest of
      /// the chain.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class ElseIfExpressionListDebugTypeProxy
      {
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.elseIfExpressionList))]
        [DebuggerNonUserCode]
        public ElseIfExpressionListDebugTypeProxy(ElseIfExpressionList obj) { this._obj = obj; }

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ElseIfExpressionList _obj;

        /// <summary>
        /// Same value as the node's Item1, taken from its hidden field.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public AST.elseIfExpression Item1 { [DebuggerNonUserCode] get { return this._obj.item1; } }

        /// <summary>
        /// Rest of the chain, so a debugger can expand the list one link at a time.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public AST.elseIfExpressionList Item2 { [DebuggerNonUserCode] get { return this._obj.item2; } }
      }
    }
    #endregion

    #region ifExpression

    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract partial class ifExpression : IEquatable<ifExpression>, global::System.Collections.IStructuralEquatable, IComparable<ifExpression>, IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Base constructor shared by every case. _tag is fixed here, and Tag, the Is... properties
      /// and all the switches below read it rather than testing the runtime type.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
      [DebuggerNonUserCode]
      internal ifExpression(int _tag) { this._tag = _tag; }

      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      [DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag { [DebuggerNonUserCode] get { return this._tag; } }

      /// <summary>
      /// Debugger display text uses F# structured formatting with the %+0.8A format string, which
      /// differs from the %+A that ToString uses.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ifExpression, string>>(new PrintfFormat<FSharpFunc<ifExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this); }

      /// <summary>
      /// Renders the node with F# %A structured printing, showing the case and its fields.
      /// </summary>
      public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ifExpression, string>>(new PrintfFormat<FSharpFunc<ifExpression, string>, Unit, string, string, ifExpression>("%+A")).Invoke(this); }
      /// <summary>
      /// Tag 0: a condition and a then-branch, with no else part.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static ifExpression NewIfThenExpression(simpleExpression item1, expressionList item2) { return new IfThenExpression(item1, item2); }

      /// <summary>
      /// True only when the stored tag is 0. Each Is... test is a plain integer compare.
      /// </summary>
      [DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsIfThenExpression { [DebuggerNonUserCode] get { return this._tag == 0; } }

      /// <summary>
      /// Tag 1: condition, then-branch and a single else-branch.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static ifExpression NewIfThenElseExpression(simpleExpression item1, expressionList item2, expressionList item3) { return new IfThenElseExpression(item1, item2, item3); }

      [DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsIfThenElseExpression { [DebuggerNonUserCode] get { return this._tag == 1; } }

      /// <summary>
      /// Tag 2: condition, then-branch and a chain of else-if branches, with no final else.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      public static ifExpression NewIfThenElseIfExpression(simpleExpression item1, expressionList item2, elseIfExpressionList item3) { return new IfThenElseIfExpression(item1, item2, item3); }

      [DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsIfThenElseIfExpression { [DebuggerNonUserCode] get { return this._tag == 2; } }

      /// <summary>
      /// Tag 3, the fullest form: condition, then-branch, else-if chain and a final else-branch.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      public static ifExpression NewIfThenElseIfElseExpression(simpleExpression item1, expressionList item2, elseIfExpressionList item3, expressionList item4) { return new IfThenElseIfElseExpression(item1, item2, item3, item4); }

      [DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsIfThenElseIfElseExpression { [DebuggerNonUserCode] get { return this._tag == 3; } }

      /// <summary>
      /// Handles a null argument before delegating. A non-null node sorts after null and returns 1;
      /// otherwise the F# generic comparer is passed down for the structural comparison.
      /// </summary>
      public int CompareTo(ifExpression obj) { return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : this.CompareTo(obj, LanguagePrimitives.GenericComparer)); }

      /// <summary>
      /// Casts the argument to ifExpression, so an object of any other type throws
      /// InvalidCastException instead of producing a result.
      /// </summary>
      public int CompareTo(object obj) { return this.CompareTo((ifExpression)obj); }

      /// <summary>
      /// Orders first by case, then field by field, stopping at the first nonzero result. Two nodes
      /// compare like tuples of (tag, item1, item2, ...).
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        if (this == null) { return (obj == null) ? 0 : -1; } if ((ifExpression)obj == null) { return 1; }
        ifExpression other = (ifExpression)obj;
        // Different cases order by tag difference. An IfThenElseIfExpression (2) against an
        // IfThenExpression (0) returns 2, so it sorts after; only the sign matters to callers.
        if (this._tag != other._tag) { return this._tag - other._tag; }
        int result;
        // Tags are equal from here on, so both sides can be cast to the same case class.
        switch (this.Tag)
        {
          case 1:
          {
            IfThenElseExpression left = (IfThenElseExpression)this;
            IfThenElseExpression right = (IfThenElseExpression)other;
            // Condition first, then the then-branch, then the else-branch. A later field is only
            // consulted when all earlier ones tie.
            result = left.item1.CompareTo((object)right.item1, comp);
            if (result != 0) { return result; }
            result = left.item2.CompareTo((object)right.item2, comp);
            if (result != 0) { return result; }
            return left.item3.CompareTo((object)right.item3, comp);
          }
          case 2:
          {
            IfThenElseIfExpression left = (IfThenElseIfExpression)this;
            IfThenElseIfExpression right = (IfThenElseIfExpression)other;
            // The third field here is the else-if chain, so chains are compared by their own
            // structural CompareTo.
            result = left.item1.CompareTo((object)right.item1, comp);
            if (result != 0) { return result; }
            result = left.item2.CompareTo((object)right.item2, comp);
            if (result != 0) { return result; }
            return left.item3.CompareTo((object)right.item3, comp);
          }
          case 3:
          {
            IfThenElseIfElseExpression left = (IfThenElseIfElseExpression)this;
            IfThenElseIfElseExpression right = (IfThenElseIfElseExpression)other;
            // Four fields, compared in declaration order: condition, then-branch, else-if chain,
            // final else.
            result = left.item1.CompareTo((object)right.item1, comp);
            if (result != 0) { return result; }
            result = left.item2.CompareTo((object)right.item2, comp);
            if (result != 0) { return result; }
            result = left.item3.CompareTo((object)right.item3, comp);
            if (result != 0) { return result; }
            return left.item4.CompareTo((object)right.item4, comp);
          }
          // Tag 0 lands here and compares only the condition and the then-branch.
          default:
          {
            IfThenExpression left = (IfThenExpression)this;
            IfThenExpression right = (IfThenExpression)other;
            result = left.item1.CompareTo((object)right.item1, comp);
            if (result != 0) { return result; }
            return left.item2.CompareTo((object)right.item2, comp);
          }
        }
      }

      /// <summary>
      /// Structural hash that folds each field's hash into a seed equal to the case tag. The same
      /// field values under different cases therefore start from different seeds.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        int hash;
        switch (this.Tag)
        {
          case 1:
          {
            IfThenElseExpression node = (IfThenElseExpression)this;
            // Worked first step for tag 1: with hash = 1, (1 << 6) + (1 >> 2) = 64 + 0. The first
            // result is therefore -1640531527 plus item3's hash plus 64.
            hash = 1;
            // Fields are folded from last to first. Each step adds the next field's hash, the
            // running hash shifted left 6, the running hash shifted right 2, and the constant.
            // Item1 therefore enters last and is mixed least.
            hash = -1640531527 + (node.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
          case 2:
          {
            IfThenElseIfExpression node = (IfThenElseIfExpression)this;
            hash = 2;
            hash = -1640531527 + (node.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
          case 3:
          {
            IfThenElseIfElseExpression node = (IfThenElseIfElseExpression)this;
            hash = 3;
            // Same folding over four fields, starting from item4 with seed 3.
            hash = -1640531527 + (node.item4.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
          default:
          {
            IfThenExpression node = (IfThenExpression)this;
            // Tag 0 seeds with 0, so the shift term is 0 and the first step is just the constant
            // plus item2's hash.
            hash = 0;
            hash = -1640531527 + (node.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (node.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        }
      }

      /// <summary>
      /// Uses F#'s generic equality comparer, so the default hash follows the structural
      /// Equals(object, comp) under that comparer rather than reference identity.
      /// </summary>
      public override sealed int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

      /// <summary>
      /// Structural equality under the given comparer, passed down so nested nodes use the same
      /// rules.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        // The as cast yields null for a null argument or one that is not an ifExpression, and both
        // cases return false below.
        ifExpression other = obj as ifExpression;
        // Nodes of different cases are never equal, even if their shared fields match;
        // IfThenExpression (0) against IfThenElseExpression (1) is false at once.
        if (other == null || this._tag != other._tag) { return false; }
        switch (this.Tag)
        {
          case 1:
          {
            IfThenElseExpression left = (IfThenElseExpression)this;
            IfThenElseExpression right = (IfThenElseExpression)other;
            // Fields are joined with &&, so the first mismatch stops the walk and later fields are
            // not compared.
            return left.item1.Equals((object)right.item1, comp) && left.item2.Equals((object)right.item2, comp) && left.item3.Equals((object)right.item3, comp);
          }
          case 2:
          {
            IfThenElseIfExpression left = (IfThenElseIfExpression)this;
            IfThenElseIfExpression right = (IfThenElseIfExpression)other;
            return left.item1.Equals((object)right.item1, comp) && left.item2.Equals((object)right.item2, comp) && left.item3.Equals((object)right.item3, comp);
          }
          case 3:
          {
            IfThenElseIfElseExpression left = (IfThenElseIfElseExpression)this;
            IfThenElseIfElseExpression right = (IfThenElseIfElseExpression)other;
            // All four fields must match, including the else-if chains, which compare through
            // their own Equals.
            return left.item1.Equals((object)right.item1, comp) && left.item2.Equals((object)right.item2, comp) && left.item3.Equals((object)right.item3, comp) && left.item4.Equals((object)right.item4, comp);
          }
          default:
          {
            // Tag 0 case: equality needs only the condition and the then-branch to match.
            IfThenExpression left = (IfThenExpression)this;
            IfThenExpression right = (IfThenExpression)other;
            return left.item1.Equals((object)right.item1, comp) && left.item2.Equals((object)right.item2, comp);
          }
        }
      }
    }
  }
  #endregion
}
