/*
 * Defines immutable tree nodes for expressions, parameter names and assignments, each built as a
 * tagged union whose cases are subclasses or, for simpleExpression, a single sealed class. Callers
 * create nodes only through the static New* factories, then read the case through Tag or the Is*
 * properties and the fields through Item, Item1 and Item2. Ordering, hashing and equality recurse
 * into child nodes, passing a comparer from F# LanguagePrimitives down to child nodes. The small
 * nested classes wrap one case object and re-expose its fields for debugger views. Every field is
 * readonly and set once in a constructor, so nodes hold no shared mutable state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc {
  public static partial class AST {
    public abstract partial class logicalOrExpression {
      internal partial class ij {
        /// <summary>
        /// Only stores the wrapped node; Item reads straight through to its item field, so the view
        /// always matches the node.
        /// </summary>
        [DebuggerNonUserCode]
        public ij(LogicalOrExpression obj) {
          _obj = obj;
        }

        /// <summary>
        /// Returns the single logicalAndExpression held by a LogicalOrExpression case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public logicalAndExpression Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Wraps a CombinedLogicalOrExpression so its two operands can be shown without reaching its
      /// hidden fields.
      /// </summary>
      [SpecialName]
      internal class ik {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CombinedLogicalOrExpression _obj;

        [DebuggerNonUserCode]
        public ik(CombinedLogicalOrExpression obj) {
          _obj = obj;
        }

        /// <summary>
        /// Item1 is the left operand, itself a logicalOrExpression, so a chain of or-operators
        /// nests on the left side; Item2 is the right-hand logicalAndExpression.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public logicalOrExpression Item1 {
          [DebuggerNonUserCode]
          get { return _obj.item1; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public logicalAndExpression Item2 {
          [DebuggerNonUserCode]
          get { return _obj.item2; }
        }
      }
    }

    /// <summary>
    /// Single-case union: every instance holds one logicalOrExpression, so comparison, hashing and
    /// equality reduce to those of that child.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed class simpleExpression : IEquatable<simpleExpression>, IStructuralEquatable, IComparable<simpleExpression>, IComparable, IStructuralComparable {
      /// <summary>
      /// Set once by the constructor and never reassigned; it is the only state the node compares
      /// or hashes.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly logicalOrExpression item;
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static simpleExpression NewSimpleExpression(logicalOrExpression item) {
        return new simpleExpression(item);
      }
      [DebuggerNonUserCode]
      internal simpleExpression(logicalOrExpression item) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public logicalOrExpression Item {
        [DebuggerNonUserCode]
        get { return this.item; }
      }
      /// <summary>
      /// Always 0 because there is only one case; it is kept for the same Tag contract the
      /// multi-case types offer.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag {
        [DebuggerNonUserCode]
        get { return 0; }
      }
      /// <summary>
      /// Backs the DebuggerDisplay attribute, rendering the whole node with the F# structured %A
      /// format; nq drops the surrounding quotes.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<simpleExpression, string>>(
          new PrintfFormat<FSharpFunc<simpleExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Within an instance method this is never null, so in practice a null obj sorts first
      /// (result 1) and otherwise the result is whatever the child's structural comparison with the
      /// generic comparer returns.
      /// </summary>
      public int CompareTo(simpleExpression obj) {
        return this == null ? obj == null ? 0 : -1 :
          obj == null ? 1 :
          this.item.CompareTo((object)obj.item, LanguagePrimitives.GenericComparer);
      }
      public int CompareTo(object obj) {
        return this.CompareTo((simpleExpression)obj);
      }
      /// <summary>
      /// Same ordering as the typed overload but forwards the caller's comparer to the child; a
      /// non-simpleExpression argument makes the cast throw InvalidCastException.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var other = (simpleExpression)obj;
        return
          this == null ? (simpleExpression)obj == null ? 0 : -1 :
          (simpleExpression)obj == null ? 1 :
          this.item.CompareTo((object)other.item, comp);
      }

      /// <summary>
      /// Mixes the child's hash with a fixed constant; the shifted terms are both 0 for the only
      /// case, so the result is the constant plus the child hash.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        return this == null ? 0 : -1640531527 + (this.item.GetHashCode(comp) + ((0 << 6) + (0 >> 2)));
      }
      public override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Structural equality with the caller's comparer: false for null or any other type,
      /// otherwise the children decide.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this == null) { return obj == null; }
        else {
          var that = obj as simpleExpression;

          return
            that != null &&
            this.item.Equals(that.item, comp);
        }
      }
      /// <summary>
      /// Unlike the comparer overload, this calls the child's own Equals without a comparer.
      /// </summary>
      public bool Equals(simpleExpression obj) {
        return
          this == null ? obj == null ? true : false :
          obj == null ? false :
          this.item.Equals(obj.item);
      }
      /// <summary>
      /// Any argument that is not a simpleExpression, including null, yields false before the typed
      /// overload runs.
      /// </summary>
      public override bool Equals(object obj) {
        var that = obj as simpleExpression;

        return
          that != null &&
          this.Equals(that);
      }
    }

    [CompilationMapping(SourceConstructFlags.SumType)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract partial class parameterList : IEquatable<parameterList>, IStructuralEquatable, IComparable<parameterList>, IComparable, IStructuralComparable {
      /// <summary>
      /// Tag 0 case: a list that ends in a single name.
      /// </summary>
      [SpecialName]
      [DebuggerTypeProxy(typeof(il))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Parameter : parameterList {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;
        [DebuggerNonUserCode]
        internal Parameter(string item) {
          this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public string Item {
          [DebuggerNonUserCode]
          get { return this.item; }
        }
      }
      /// <summary>
      /// Tag 1 case: a name in item1 followed by the rest of the list in item2, so a, b, c is
      /// stored as ParameterList(a, ParameterList(b, Parameter(c))).
      /// </summary>
      [SpecialName]
      [DebuggerTypeProxy(typeof(im))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ParameterList : parameterList {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly parameterList item2;
        [DebuggerNonUserCode]
        internal ParameterList(string item1, parameterList item2) {
          this.item1 = item1;
          this.item2 = item2;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string Item1 {
          [DebuggerNonUserCode]
          get { return this.item1; }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public parameterList Item2 {
          [DebuggerNonUserCode]
          get { return this.item2; }
        }
      }

      /// <summary>
      /// Debugger proxy for Parameter that exposes only the stored name.
      /// </summary>
      [SpecialName]
      internal class il {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Parameter _obj;

        [DebuggerNonUserCode]
        public il(Parameter obj) {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public string Item {
          [DebuggerNonUserCode]
          get { return _obj.item; }
        }
      }

      /// <summary>
      /// Debugger proxy for ParameterList that exposes the head name and the remaining list.
      /// </summary>
      [SpecialName]
      internal class im {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ParameterList _obj;

        [DebuggerNonUserCode]
        public im(ParameterList obj) {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string Item1 {
          [DebuggerNonUserCode]
          get { return _obj.item1; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public parameterList Item2 {
          [DebuggerNonUserCode]
          get { return _obj.item2; }
        }
      }

      /// <summary>
      /// Being internal, the constructor lets only types in this assembly derive, keeping the two
      /// nested classes as the only cases.
      /// </summary>
      [DebuggerNonUserCode]
      internal parameterList() {
      }

      /// <summary>
      /// The Parameter constructor is internal, so outside code builds this case only through this
      /// factory.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static parameterList NewParameter(string item) {
        return new Parameter(item);
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsParameter {
        [DebuggerNonUserCode]
        get { return this is Parameter; }
      }
      /// <summary>
      /// Prepends item1 to an existing list; item2 is stored as given, not copied.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static parameterList NewParameterList(string item1, parameterList item2) {
        return new ParameterList(item1, item2);
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsParameterList {
        [DebuggerNonUserCode]
        get { return this is ParameterList; }
      }
      /// <summary>
      /// Any instance that is not a ParameterList reports 0, matching the Parameter case.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this is ParameterList ? 1
            : 0;
        }
      }
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<parameterList, string>>(
          new PrintfFormat<FSharpFunc<parameterList, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by case, then lexicographically by name along the chain. Example:
      /// Parameter("z") against ParameterList("a", …) gives -1 because tag 0 &lt; 1;
      /// ParameterList("x", p) against ParameterList("y", q) returns CompareOrdinal("x", "y"), a
      /// negative value, without looking at p or q; only equal heads recurse into the tails.
      /// </summary>
      public int CompareTo(parameterList obj) {
        return this == null ? obj == null ? 0 : -1 :
          obj == null ? 1 :
          this.Tag < obj.Tag ? -1 :
          this.Tag > obj.Tag ? 1 :
          this is Parameter ?
            String.CompareOrdinal(((Parameter)this).item, ((Parameter)obj).item) :
          String.CompareOrdinal(((ParameterList)this).item1, ((ParameterList)obj).item1) < 0 ? String.CompareOrdinal(((ParameterList)this).item1, ((ParameterList)obj).item1) :
          String.CompareOrdinal(((ParameterList)this).item1, ((ParameterList)obj).item1) > 0 ? String.CompareOrdinal(((ParameterList)this).item1, ((ParameterList)obj).item1) :
          ((ParameterList)this).item2.CompareTo((object)((ParameterList)obj).item2, LanguagePrimitives.GenericComparer);
      }
      /// <summary>
      /// Casts to parameterList, so an argument of another type throws InvalidCastException instead
      /// of returning a result.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((parameterList)obj);
      }

      /// <summary>
      /// A null name hashes as 0 instead of throwing; the comp argument is passed only to the tail,
      /// not used for the strings.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this == null) { return 0; }
        if (this is Parameter) {
          var item = ((Parameter)this).item;
          return -1640531527 + ((item != null ? item.GetHashCode() : 0) + ((0 << 6) + (0 >> 2)));
        }
        // Not a Parameter, so by the Tag rule this must be the ParameterList case and the cast
        // holds.
        var list = (ParameterList)this;
        // Hashes the tail first and adds (1 << 6) + (1 >> 2) = 64, the case tag's contribution.
        var hash = -1640531527 + (list.item2.GetHashCode(comp) + ((1 << 6) + (1 >> 2)));
        // Folds the head name's hash into the tail's via shifts by 6 and 2, so swapping two names
        // in the list usually changes the result.
        return -1640531527 + ((list.item1 != null ? list.item1.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
      }
      public override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Returns false for null or a non-parameterList before deferring to the typed Equals.
      /// </summary>
      public override bool Equals(object obj) {
        var that = obj as parameterList;

        return
          that != null &&
          this.Equals(that);
      }
    }

    [CompilationMapping(SourceConstructFlags.SumType)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract partial class assignmentExpression : IEquatable<assignmentExpression>, IStructuralEquatable, IComparable<assignmentExpression>, IComparable, IStructuralComparable {
      /// <summary>
      /// Internal, so only this assembly can add cases beyond the three built by the factories
      /// below.
      /// </summary>
      [DebuggerNonUserCode]
      internal assignmentExpression() {
      }

      /// <summary>
      /// Tag 0 case holding two strings, compared later as two names in order.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static assignmentExpression NewAssignmentExpressionVariable(string item1, string item2) {
        return new AssignmentExpressionVariable(item1, item2);
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsAssignmentExpressionVariable {
        [DebuggerNonUserCode]
        get { return this is AssignmentExpressionVariable; }
      }
      /// <summary>
      /// Tag 1 case pairing a name with a simpleExpression value.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static assignmentExpression NewAssignmentExpression(string item1, simpleExpression item2) {
        return new AssignmentExpression(item1, item2);
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsAssignmentExpression {
        [DebuggerNonUserCode]
        get { return this is AssignmentExpression; }
      }
      /// <summary>
      /// Tag 2 case whose target is an accessor node instead of a plain name.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static assignmentExpression NewAssignmentAccessor(accessor item1, simpleExpression item2) {
        return new AssignmentAccessor(item1, item2);
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsAssignmentAccessor {
        [DebuggerNonUserCode]
        get { return this is AssignmentAccessor; }
      }
      /// <summary>
      /// Checks the highest tag first; anything that is neither AssignmentAccessor nor
      /// AssignmentExpression reports 0.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this is AssignmentAccessor ? 2
            : this is AssignmentExpression ? 1
            : 0;
        }
      }
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<assignmentExpression, string>>(
          new PrintfFormat<FSharpFunc<assignmentExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Different cases return the raw tag difference, so the result can be ±1 or ±2, not only -1
      /// or 1: an AssignmentAccessor (2) against an AssignmentExpressionVariable (0) returns 2.
      /// Within a case, item1 decides unless it compares equal, then item2; for the variable case
      /// both are ordinal string comparisons, the other cases recurse with the generic comparer.
      /// </summary>
      public int CompareTo(assignmentExpression obj) {
        return this == null ? obj == null ? 0 : -1 :
          obj == null ? 1 :
          this.Tag != obj.Tag ? this.Tag - obj.Tag :
          this is AssignmentExpressionVariable ?
            String.CompareOrdinal(((AssignmentExpressionVariable)this).item1, ((AssignmentExpressionVariable)obj).item1) < 0 ? String.CompareOrdinal(((AssignmentExpressionVariable)this).item1, ((AssignmentExpressionVariable)obj).item1) :
            String.CompareOrdinal(((AssignmentExpressionVariable)this).item1, ((AssignmentExpressionVariable)obj).item1) > 0 ? String.CompareOrdinal(((AssignmentExpressionVariable)this).item1, ((AssignmentExpressionVariable)obj).item1) :
            String.CompareOrdinal(((AssignmentExpressionVariable)this).item2, ((AssignmentExpressionVariable)obj).item2) :
          this is AssignmentExpression ?
            String.CompareOrdinal(((AssignmentExpression)this).item1, ((AssignmentExpression)obj).item1) < 0 ? String.CompareOrdinal(((AssignmentExpression)this).item1, ((AssignmentExpression)obj).item1) :
            String.CompareOrdinal(((AssignmentExpression)this).item1, ((AssignmentExpression)obj).item1) > 0 ? String.CompareOrdinal(((AssignmentExpression)this).item1, ((AssignmentExpression)obj).item1) :
            ((AssignmentExpression)this).item2.CompareTo((object)((AssignmentExpression)obj).item2, LanguagePrimitives.GenericComparer) :
          ((AssignmentAccessor)this).item1.CompareTo((object)((AssignmentAccessor)obj).item1, LanguagePrimitives.GenericComparer) < 0 ? ((AssignmentAccessor)this).item1.CompareTo((object)((AssignmentAccessor)obj).item1, LanguagePrimitives.GenericComparer) :
          ((AssignmentAccessor)this).item1.CompareTo((object)((AssignmentAccessor)obj).item1, LanguagePrimitives.GenericComparer) > 0 ? ((AssignmentAccessor)this).item1.CompareTo((object)((AssignmentAccessor)obj).item1, LanguagePrimitives.GenericComparer) :
          ((AssignmentAccessor)this).item2.CompareTo((object)((AssignmentAccessor)obj).item2, LanguagePrimitives.GenericComparer);
      }
    }
  }
}
