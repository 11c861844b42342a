/*
 * Defines ordering and hashing by structure for the else-if chain type and the four-case if
 * expression type of the FormCalc syntax tree, along with the chain's case classes and debugger
 * views. An elseIfExpressionList is either a single elseIfExpression or a head elseIfExpression
 * linked to a further elseIfExpressionList, so comparison and hashing walk down that chain. An
 * ifExpression carries an integer tag set at construction. Its Is* properties, CompareTo overloads
 * and GetHashCode all switch on that tag to choose which case class to cast to. Both types order
 * first by case and then field by field, and they hash by folding each field's hash into a seed
 * with the same shift-and-add step.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace Mirilix.FormCalc
{
  public static partial class AST
  {
    public abstract partial class elseIfExpressionList : IEquatable<elseIfExpressionList>, global::System.Collections.IStructuralEquatable, IComparable<elseIfExpressionList>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Orders two chains. A null argument sorts first, operands of different cases order by a 0/1
      /// case flag, and operands of the same case compare their payloads head before tail using
      /// FSharp.Core's generic comparer.
      /// </summary>
      public int CompareTo(elseIfExpressionList obj)
      {
        // A null receiver equals a null argument and sorts before any instance.
        if (this is null)
        {
          return obj is null ? 0 : -1;
        }
        else if (obj is null)
        {
          return 1;
        }
        else
        {
          // The flag is 1 for the linked case and 0 otherwise, so the ordering between cases comes
          // only from these two numbers.
          int num1 = this is AST.elseIfExpressionList.ElseIfExpressionList ? 1 : 0;
          int num2 = obj is AST.elseIfExpressionList.ElseIfExpressionList ? 1 : 0;
          if (num1 == num2)
          {
            // Equal flags mean both operands are the same case, which is what the cast of obj to
            // that case class relies on.
            if (this is AST.elseIfExpressionList.ElseIfExpressionSingle)
            {
              AST.elseIfExpressionList.ElseIfExpressionSingle expressionSingle = (AST.elseIfExpressionList.ElseIfExpressionSingle) this;
              AST.elseIfExpressionList.ElseIfExpressionSingle y = (AST.elseIfExpressionList.ElseIfExpressionSingle) obj;
              System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
              AST.elseIfExpression x = expressionSingle.item;
              AST.elseIfExpression elseIfExpression = y.item;
              // The single case has one field, so the elseIfExpression comparison alone decides
              // the result.
              return x.CompareTo((object) elseIfExpression, comparer);
            }

            AST.elseIfExpressionList.ElseIfExpressionList expressionList1 = (AST.elseIfExpressionList.ElseIfExpressionList) this;
            AST.elseIfExpressionList.ElseIfExpressionList expressionList2 = (AST.elseIfExpressionList.ElseIfExpressionList) obj;
            System.Collections.IComparer comparer1 = LanguagePrimitives.GenericComparer;
            AST.elseIfExpression x1 = expressionList1.item1;
            AST.elseIfExpression elseIfExpression1 = expressionList2.item1;
            // Heads are compared first, and any nonzero result is returned as is, so two chains
            // order entry by entry.
            int num3 = x1.CompareTo((object) elseIfExpression1, comparer1);
              if (num3 < 0) return num3;
              if (num3 > 0) return num3;
              comparer1 = LanguagePrimitives.GenericComparer;
              // Only a tie on the head falls through to the tails, which are compared with the
              // comparer-taking overload of elseIfExpressionList.
              return expressionList1.item2.CompareTo((object) expressionList2.item2, comparer1);
          }

          // Different cases return the flag difference. For example, Single a compared with
          // List(a, Single b) gives 0 - 1 = -1, so the single entry sorts first whatever its
          // payload.
          return num1 - num2;
        }
      }

      /// <summary>
      /// A null obj casts to null and so returns 1. An object of any other type makes the cast
      /// throw InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((elseIfExpressionList) obj);
      }

      /// <summary>
      /// Hashes by structure through comp. The tail of a linked chain re-enters this same method,
      /// so a chain of n links nests n calls.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        if (this is null)
          return 0;

        if (this is AST.elseIfExpressionList.ElseIfExpressionSingle)
        {
          AST.elseIfExpressionList.ElseIfExpressionSingle expressionSingle = (AST.elseIfExpressionList.ElseIfExpressionSingle) this;
          // The single case mixes its one field into seed 0. Both shift terms are 0, so the result
          // is just the constant plus the field's hash.
          return -1640531527 + expressionSingle.item.GetHashCode(comp) + (0 << 6) + (0 >> 2);
        }

        AST.elseIfExpressionList.ElseIfExpressionList expressionList = (AST.elseIfExpressionList.ElseIfExpressionList) this;
        // The linked case starts from seed 1 so that the case enters the hash. The first step adds
        // (1 << 6) + (1 >> 2) = 64 + 0 = 64 to the constant and the tail's hash.
        int hash = 1;
        hash = -1640531527 + (expressionList.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        // The head is folded in last, over the result already built from the tail, so swapping
        // head and tail generally changes the hash.
        hash = -1640531527 + (expressionList.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        return hash;
      }

      /// <summary>
      /// Sealed, so both case classes share this hash, which is built with FSharp.Core's generic
      /// equality comparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// A null or anything that is not an elseIfExpressionList is unequal; otherwise the typed
      /// Equals overload decides.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        elseIfExpressionList other = obj as elseIfExpressionList;
        return other != null && this.Equals(other);
      }

      /// <summary>
      /// The case that holds exactly one elseIfExpression. The debugger shows it through
      /// ElseIfExpressionSingleDebugTypeProxy, because its own field is hidden.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(ElseIfExpressionSingleDebugTypeProxy))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ElseIfExpressionSingle : elseIfExpressionList
      {
        /// <summary>
        /// Hidden from the debugger's field list; Item and the proxy expose it instead.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpression item;

        /// <summary>
        /// Internal, so code outside this assembly cannot call this constructor directly.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ElseIfExpressionSingle(AST.elseIfExpression item)
        {
          this.item = item;
        }

        /// <summary>
        /// The mapping attribute marks this as field 0 of union case 0, which lines up with the 0
        /// flag that CompareTo gives this case.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public AST.elseIfExpression Item
        {
          [System.Diagnostics.DebuggerNonUserCode] get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// The linked case. item1 is one elseIfExpression and item2 is the rest of the chain, so a
      /// run of several else-if entries nests one link per entry.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(ElseIfExpressionListDebugTypeProxy))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ElseIfExpressionList : elseIfExpressionList
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpression item1;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpressionList item2;

        /// <summary>
        /// Stores head and tail exactly as given; nothing here inspects or validates them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ElseIfExpressionList(AST.elseIfExpression item1, AST.elseIfExpressionList item2)
        {
          this.item1 = item1;
          this.item2 = item2;
        }

        /// <summary>
        /// Field 0 of union case 1, the head of the chain, compared and hashed before or after the
        /// tail as each method specifies.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public AST.elseIfExpression Item1
        {
          [System.Diagnostics.DebuggerNonUserCode] get
          {
            return this.item1;
          }
        }

        /// <summary>
        /// Field 1 of union case 1, typed as the base class so that either case can follow.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public AST.elseIfExpressionList Item2
        {
          [System.Diagnostics.DebuggerNonUserCode] get
          {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Debugger view for the single case. It exposes Item while its own reference field stays out
      /// of sight.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class ElseIfExpressionSingleDebugTypeProxy
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.elseIfExpressionList.ElseIfExpressionSingle _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ElseIfExpressionSingleDebugTypeProxy(AST.elseIfExpressionList.ElseIfExpressionSingle obj)
        {
          this._obj = obj;
        }

        /// <summary>
        /// Reads the wrapped instance's internal field directly, which works because the proxy is
        /// nested inside the same type.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public AST.elseIfExpression Item
        {
          [System.Diagnostics.DebuggerNonUserCode] get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Debugger view for the linked case. It exposes head and tail as Item1 and Item2 so the
      /// chain can be expanded link by link.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class ElseIfExpressionListDebugTypeProxy
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.elseIfExpressionList.ElseIfExpressionList _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public ElseIfExpressionListDebugTypeProxy(AST.elseIfExpressionList.ElseIfExpressionList obj)
        {
          this._obj = obj;
        }

        /// <summary>
        /// Same field mapping as ElseIfExpressionList.Item1, so the debugger labels match the case
        /// class.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public AST.elseIfExpression Item1
        {
          [System.Diagnostics.DebuggerNonUserCode] get
          {
            return this._obj.item1;
          }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public AST.elseIfExpressionList Item2
        {
          [System.Diagnostics.DebuggerNonUserCode] get
          {
            return this._obj.item2;
          }
        }
      }
    }

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract partial class ifExpression : IEquatable<ifExpression>, global::System.Collections.IStructuralEquatable, IComparable < ifExpression >, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The case number read through Tag. The Is* properties test it against 0 to 3, and the
      /// comparisons and hashes switch on it instead of testing types.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Internal, so only types in this assembly can choose the tag.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ifExpression(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Factory for case 0. It returns the case object typed as the base ifExpression, so callers
      /// can tell the case only through Tag or Is*.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static ifExpression NewIfThenExpression(AST.simpleExpression item1, AST.expressionList item2)
      {
        return (ifExpression) new ifExpression.IfThenExpression(item1, item2);
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public bool IsIfThenExpression
      {
        [global::System.Diagnostics.DebuggerNonUserCode] get
        {
          return this.Tag == 0;
        }
      }

      /// <summary>
      /// Factory for case 1, which adds an expressionList as item3.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static ifExpression NewIfThenElseExpression(AST.simpleExpression item1, AST.expressionList item2, AST.expressionList item3)
      {
        return (ifExpression) new ifExpression.IfThenElseExpression(item1, item2, item3);
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public bool IsIfThenElseExpression
      {
        [global::System.Diagnostics.DebuggerNonUserCode] get
        {
          return this.Tag == 1;
        }
      }

      /// <summary>
      /// Case 2 takes an elseIfExpressionList as item3 where case 1 takes an expressionList.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      public static ifExpression NewIfThenElseIfExpression(AST.simpleExpression item1, AST.expressionList item2, AST.elseIfExpressionList item3)
      {
        return (ifExpression) new ifExpression.IfThenElseIfExpression(item1, item2, item3);
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public bool IsIfThenElseIfExpression
      {
        [global::System.Diagnostics.DebuggerNonUserCode] 
        get
        {
          return this.Tag == 2;
        }
      }

      /// <summary>
      /// Case 3 carries the else-if chain as item3 and another expressionList as item4, making it
      /// the only case with four fields.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      public static ifExpression NewIfThenElseIfElseExpression(AST.simpleExpression item1, AST.expressionList item2, AST.elseIfExpressionList item3, AST.expressionList item4)
      {
        return (ifExpression) new ifExpression.IfThenElseIfElseExpression(item1, item2, item3, item4);
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public bool IsIfThenElseIfElseExpression
      {
        [global::System.Diagnostics.DebuggerNonUserCode] get
        {
          return this.Tag == 3;
        }
      }

      /// <summary>
      /// Public read of _tag; every switch in this type dispatches on it.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode] get
        {
          return this._tag;
        }
      }

      /// <summary>
      /// Backs the DebuggerDisplay attribute by formatting the whole value with FSharp.Core's %A
      /// printf formatting, and it builds the formatter on each call.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<AST.ifExpression, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<AST.ifExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Orders by tag first. Within a tag it compares fields in declaration order, using
      /// FSharp.Core's generic comparer for the nested nodes.
      /// </summary>
      public int CompareTo(ifExpression obj)
      {
        // A null receiver equals a null argument and otherwise sorts first; a null argument sorts
        // after any instance.
        if (this == null) 
            return obj == null ? 0 : -1;

        if (obj == null)
          return 1;
        // When the tags differ the result is their difference. For example, IfThenExpression (0)
        // against IfThenElseIfElseExpression (3) gives -3, so only the sign is meaningful.
        int num1 = this._tag;
        int num2 = obj._tag;
        if (num1 == num2) {
          // Each branch casts both operands to the case class that the factory for that tag
          // creates.
          switch (this.Tag) {
            case 0:
              AST.ifExpression.IfThenExpression expression1 = (AST.ifExpression.IfThenExpression) this;
              AST.ifExpression.IfThenExpression expression2 = (AST.ifExpression.IfThenExpression) obj;
              System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
              AST.simpleExpression x = expression1.item1;
              AST.simpleExpression expressionList = expression2.item1;
              // item1 decides unless it ties; only then is item2 consulted.
              int num3 = x.CompareTo((object) expressionList, comparer);
              if (num3 < 0)
                return num3;
              if (num3 > 0) {
                      return num3;
              }
              comparer = LanguagePrimitives.GenericComparer;
              return expression1.item2.CompareTo((object) expression2.item2, comparer);
            case 1:
              AST.ifExpression.IfThenElseExpression expression3 = (AST.ifExpression.IfThenElseExpression) this;
              AST.ifExpression.IfThenElseExpression expression4 = (AST.ifExpression.IfThenElseExpression) obj;
              System.Collections.IComparer comparer1 = LanguagePrimitives.GenericComparer;
              AST.simpleExpression index = expression3.item1;
              AST.simpleExpression expression5 = expression4.item1;
              int num4 = index.CompareTo((object) expression5, comparer1);
              if (num4 < 0)
                return num4;
              if (num4 > 0)
                return num4;
              System.Collections.IComparer comparer2 = LanguagePrimitives.GenericComparer;
              AST.expressionList expressionList1 = expression3.item2;
              AST.expressionList expressionList2 = expression4.item2;
              // A tie on item1 moves to item2, and a tie there moves to item3.
              int num5 = expressionList1.CompareTo((object) expressionList2, comparer2);
              if (num5 < 0)
                return num5;
              if (num5 > 0)
                return num5;
              System.Collections.IComparer comparer3 = LanguagePrimitives.GenericComparer;
              expressionList1 = expression3.item3;
              expressionList2 = expression4.item3;
              return expressionList1.CompareTo((object) expressionList2, comparer3);
            case 2:
              AST.ifExpression.IfThenElseIfExpression expression6 = (AST.ifExpression.IfThenElseIfExpression) this;
              AST.ifExpression.IfThenElseIfExpression expression7 = (AST.ifExpression.IfThenElseIfExpression) obj;
              System.Collections.IComparer comparer4 = LanguagePrimitives.GenericComparer;
              AST.simpleExpression expression8 = expression6.item1;
              AST.simpleExpression expression9 = expression7.item1;
              int num6 = expression8.CompareTo((object) expression9, comparer4);
              if (num6 < 0)
                return num6;
              if (num6 > 0)
                return num6;
              System.Collections.IComparer comparer5 = LanguagePrimitives.GenericComparer;
              AST.expressionList expressionList3 = expression6.item2;
              AST.expressionList expressionList4 = expression7.item2;
              int num7 = expressionList3.CompareTo((object) expressionList4, comparer5);
              if (num7 < 0)
                return num7;
              if (num7 > 0)
                return num7;
              System.Collections.IComparer comparer6 = LanguagePrimitives.GenericComparer;
              AST.elseIfExpressionList expressionList5 = expression6.item3;
              AST.elseIfExpressionList expressionList6 = expression7.item3;
              // item3 here is an elseIfExpressionList, so ties continue down the else-if chain.
              return expressionList5.CompareTo((object) expressionList6, comparer6);
            // The default branch handles tag 3, the IfThenElseIfElseExpression case.
            default:
              AST.ifExpression.IfThenElseIfElseExpression elseIfElseExpression1 = (AST.ifExpression.IfThenElseIfElseExpression) this;
              AST.ifExpression.IfThenElseIfElseExpression elseIfElseExpression2 = (AST.ifExpression.IfThenElseIfElseExpression) obj;
              System.Collections.IComparer comparer7 = LanguagePrimitives.GenericComparer;
              AST.simpleExpression index1 = elseIfElseExpression1.item1;
              AST.simpleExpression expression10 = elseIfElseExpression2.item1;
              int num8 = index1.CompareTo((object) expression10, comparer7);
              if (num8 < 0)
                return num8;
              if (num8 > 0)
                return num8;
              System.Collections.IComparer comparer8 = LanguagePrimitives.GenericComparer;
              AST.expressionList expressionList7 = elseIfElseExpression1.item2;
              AST.expressionList expressionList8 = elseIfElseExpression2.item2;
              int num9 = expressionList7.CompareTo((object) expressionList8, comparer8);
              if (num9 < 0)
                return num9;
              if (num9 > 0)
                return num9;
              System.Collections.IComparer comparer9 = LanguagePrimitives.GenericComparer;
              AST.elseIfExpressionList expressionList9 = elseIfElseExpression1.item3;
              AST.elseIfExpressionList expressionList10 = elseIfElseExpression2.item3;
              int num10 = expressionList9.CompareTo((object) expressionList10, comparer9);
              if (num10 < 0)
                return num10;
              if (num10 > 0)
                return num10;
              System.Collections.IComparer comparer10 = LanguagePrimitives.GenericComparer;
              expressionList7 = elseIfElseExpression1.item4;
              expressionList8 = elseIfElseExpression2.item4;
              // item4 is reached only when item1, item2 and item3 all tie.
              return expressionList7.CompareTo((object) expressionList8, comparer10);
          }
        }
        else
          return num1 - num2;
      }

      /// <summary>
      /// Same casting rules as the elseIfExpressionList overload: null gives 1, and any other type
      /// throws InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((ifExpression) obj);
      }

      /// <summary>
      /// Same ordering as CompareTo(ifExpression), but it passes comp to every nested comparison
      /// instead of the generic comparer, so a custom comparer reaches the whole subtree.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        // The cast comes before the null checks, so an argument of another type throws before
        // anything is compared.
        ifExpression other = (ifExpression) obj;
        if (this == null)
          return other == null ? 0 : -1;
        if (other == null)
          return 1;
        // Differing tags again return their difference rather than -1 or 1.
        int num1 = this._tag;
        int num2 = other._tag;
        if (num1 == num2)
        {
          switch (this.Tag)
          {
            case 0:
              AST.ifExpression.IfThenExpression expression1 = (AST.ifExpression.IfThenExpression)this;
              AST.ifExpression.IfThenExpression expression2 = (AST.ifExpression.IfThenExpression)other;
              AST.simpleExpression x = expression1.item1;
              AST.simpleExpression expressionList = expression2.item1;
              int num3 = x.CompareTo((object)expressionList, comp);
              if (num3 < 0)
                return num3;
              if (num3 > 0)
                return num3;
              AST.expressionList expressionList1 = expression1.item2;
              AST.expressionList expressionList2 = expression2.item2;
              // Case 0 has two fields, so item2 is its last tie-breaker.
              return expressionList1.CompareTo((object)expressionList2, comp);
            case 1:
              AST.ifExpression.IfThenElseExpression expression3 = (AST.ifExpression.IfThenElseExpression)this;
              AST.ifExpression.IfThenElseExpression expression4 = (AST.ifExpression.IfThenElseExpression)other;
              AST.simpleExpression index = expression3.item1;
              AST.simpleExpression expression5 = expression4.item1;
              int num4 = index.CompareTo((object)expression5, comp);
              if (num4 < 0)
                return num4;
              if (num4 > 0)
                return num4;
              AST.expressionList expressionList3 = expression3.item2;
              AST.expressionList expressionList4 = expression4.item2;
              int num5 = expressionList3.CompareTo((object)expressionList4, comp);
              if (num5 < 0)
                return num5;
              if (num5 > 0)
                return num5;
              expressionList3 = expression3.item3;
              expressionList4 = expression4.item3;
              // Case 1 ends on item3, an expressionList.
              return expressionList3.CompareTo((object)expressionList4, comp);
            case 2:
              AST.ifExpression.IfThenElseIfExpression expression6 = (AST.ifExpression.IfThenElseIfExpression)this;
              AST.ifExpression.IfThenElseIfExpression expression7 = (AST.ifExpression.IfThenElseIfExpression)other;
              AST.simpleExpression expression8 = expression6.item1;
              AST.simpleExpression expression9 = expression7.item1;
              int num6 = expression8.CompareTo((object)expression9, comp);
              if (num6 < 0)
                return num6;
              if (num6 > 0)
                return num6;
              AST.expressionList expressionList5 = expression6.item2;
              AST.expressionList expressionList6 = expression7.item2;
              int num7 = expressionList5.CompareTo((object)expressionList6, comp);
              if (num7 < 0)
                return num7;
              if (num7 > 0)
                return num7;
              AST.elseIfExpressionList expressionList7 = expression6.item3;
              AST.elseIfExpressionList expressionList8 = expression7.item3;
              // Case 2 ends on the else-if chain, compared with the caller's comparer.
              return expressionList7.CompareTo((object)expressionList8, comp);
            default:
              AST.ifExpression.IfThenElseIfElseExpression elseIfElseExpression1 = (AST.ifExpression.IfThenElseIfElseExpression)this;
              AST.ifExpression.IfThenElseIfElseExpression elseIfElseExpression2 = (AST.ifExpression.IfThenElseIfElseExpression)other;
              AST.simpleExpression index1 = elseIfElseExpression1.item1;
              AST.simpleExpression expression10 = elseIfElseExpression2.item1;
              int num8 = index1.CompareTo((object)expression10, comp);
              if (num8 < 0)
                return num8;
              if (num8 > 0)
                return num8;
              AST.expressionList expressionList9 = elseIfElseExpression1.item2;
              AST.expressionList expressionList10 = elseIfElseExpression2.item2;
              int num9 = expressionList9.CompareTo((object)expressionList10, comp);
              if (num9 < 0)
                return num9;
              if (num9 > 0)
                return num9;
              AST.elseIfExpressionList expressionList11 = elseIfElseExpression1.item3;
              AST.elseIfExpressionList expressionList12 = elseIfElseExpression2.item3;
              int num10 = expressionList11.CompareTo((object)expressionList12, comp);
              if (num10 < 0)
                return num10;
              if (num10 > 0)
                return num10;
              expressionList9 = elseIfElseExpression1.item4;
              expressionList10 = elseIfElseExpression2.item4;
              // The four-field case compares item1, item2, item3 and item4 in that order, and each
              // is consulted only after the one before it ties.
              return expressionList9.CompareTo((object)expressionList10, comp);
          }
        }
        else
          return num1 - num2;
      }

      /// <summary>
      /// Folds field hashes from the last field to the first into a seed equal to the tag. Each
      /// step computes constant + field hash + (hash &lt;&lt; 6) + (hash &gt;&gt; 2).
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int hash;
        switch (this.Tag)
        {
          case 0:
            AST.ifExpression.IfThenExpression expression1 = (AST.ifExpression.IfThenExpression)this;
            // With seed 0 the first step adds nothing, since (0 << 6) + (0 >> 2) = 0.
            hash = 0;
            hash = -1640531527 + (expression1.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (expression1.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          case 1:
            AST.ifExpression.IfThenElseExpression expression2 = (AST.ifExpression.IfThenElseExpression)this;
            // With seed 1 the first step adds (1 << 6) + (1 >> 2) = 64.
            hash = 1;
            hash = -1640531527 + (expression2.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (expression2.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (expression2.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          case 2:
            AST.ifExpression.IfThenElseIfExpression expression3 = (AST.ifExpression.IfThenElseIfExpression)this;
            // With seed 2 the first step adds (2 << 6) + (2 >> 2) = 128 + 0 = 128, so the case
            // number enters the hash.
            hash = 2;
            hash = -1640531527 + (expression3.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (expression3.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (expression3.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          default:
            AST.ifExpression.IfThenElseIfElseExpression elseIfElseExpression = (AST.ifExpression.IfThenElseIfElseExpression)this;
            // With seed 3 the first step adds (3 << 6) + (3 >> 2) = 192 + 0 = 192, and four fields
            // are mixed from item4 down to item1.
            hash = 3;
            hash = -1640531527 + (elseIfElseExpression.item4.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (elseIfElseExpression.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (elseIfElseExpression.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (elseIfElseExpression.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
        }
      }

      /// <summary>
      /// Sealed, so every case shares this hash, which uses FSharp.Core's generic equality
      /// comparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }


    }
  }
}
