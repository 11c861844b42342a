/*
 * Holds part of an F# union type for FormCalc expressions, in which each case is a subclass of
 * expression that stores one payload in a readonly item field and passes a fixed tag number from 0
 * to 6 to the base constructor. The New... factories wrap a payload in its case, and Tag and the
 * Is... properties read that number back. Ordering, equality and hashing all switch on the tag.
 * Values of different cases are never equal and order by tag, while values of the same case defer
 * to their payloads' own comparison, equality or hash. Debugger attributes route the display
 * through __DebugDisplay and through proxy classes.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace Mirilix.FormCalc
{
  public static partial class AST
  {
    public abstract partial class expression : IEquatable<expression>, IStructuralEquatable, IComparable<expression>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Factory for case 4. It wraps a forExpression so that Tag later returns 4, and the
      /// attribute records the method as union case 4 for F# reflection. Code outside the assembly
      /// has to build this case here, because the case constructor is internal.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static expression NewExpressionForExpression(forExpression item)
      {
        // The result is typed as the base expression, so callers switch on Tag or the Is...
        // properties rather than on the subclass.
        return new expression.ExpressionForExpression(item);
      }

      /// <summary>
      /// True only for values built as ExpressionForExpression, since that constructor passes 4 to
      /// the base. The property is hidden from the debugger's member list.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionForExpression
      {
        [DebuggerNonUserCode]
        get { return this.Tag == 4; }
      }

      /// <summary>
      /// Factory for case 5. It wraps a forEachExpression so that Tag returns 5 and
      /// IsExpressionForEachExpression is true.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static expression NewExpressionForEachExpression(forEachExpression item)
      {
        return new expression.ExpressionForEachExpression(item);
      }

      /// <summary>
      /// Tests the tag rather than the runtime type, so it agrees with the switch statements below,
      /// which also branch on Tag.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionForEachExpression
      {
        [DebuggerNonUserCode]
        get { return this.Tag == 5; }
      }

      /// <summary>
      /// Factory for case 6. It wraps a simpleExpression, and values built this way sort after
      /// every other case, because 6 is the largest tag.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
      public static expression NewExpressionSimpleExpression(simpleExpression item)
      {
        return new expression.ExpressionSimpleExpression(item);
      }

      /// <summary>
      /// True only when the base constructor received 6, which ExpressionSimpleExpression passes.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsExpressionSimpleExpression
      {
        [DebuggerNonUserCode]
        get { return this.Tag == 6; }
      }

      /// <summary>
      /// Case number fixed at construction: 0 for a declaration and 6 for a simple expression.
      /// Every compare, equality and hash method below branches on it, so changing a constructor's
      /// tag changes sort order and hashes.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get { return this._tag; }
      }

      /// <summary>
      /// Called by the DebuggerDisplay attribute on each case class. The "nq" option shows the
      /// returned text without surrounding quotes.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Formats the whole value, payload included, with F# structured printf formatting
        // ("%+0.8A"), which invokes the format function built from the pattern on this value.
        return PrintfModule.PrintFormatToString<FSharpFunc<expression, string>>(new PrintfFormat<FSharpFunc<expression, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Typed ordering: by tag first, then by payload. Payloads are compared with F#'s generic
      /// comparer rather than with one supplied by the caller.
      /// </summary>
      public int CompareTo(expression obj)
      {
        if ((object) this != null)
        {
          // A null argument sorts before any value, so this returns 1 further down.
          if ((object) obj != null)
          {
            // Tags are read from the field directly. Equal tags guarantee that both casts in the
            // matching case succeed.
            int tag1 = this._tag;
            int tag2 = obj._tag;
            if (tag1 == tag2)
            {
              // Only the sign of the result matters, because across cases the raw difference is
              // returned. For example, an ExpressionIfExpression (1) against an
              // ExpressionSimpleExpression (6) gives 1 - 6 = -5.
              switch (this.Tag)
              {
                case 1:
                {
                  expression.ExpressionIfExpression expressionIfExpression = (expression.ExpressionIfExpression) this;
                  expression.ExpressionIfExpression expressionIfExpression1 = (expression.ExpressionIfExpression) obj;
                  IComparer genericComparer1 = (IComparer) LanguagePrimitives.GenericComparer;
                  // Equal if payloads give 0, so two if-cases order exactly as their ifExpression
                  // payloads do.
                  return expressionIfExpression.item.CompareTo((object) expressionIfExpression1.item, genericComparer1);
                }
                case 2:
                {
                  expression.ExpressionWhileExpression expressionWhileExpression = (expression.ExpressionWhileExpression) this;
                  expression.ExpressionWhileExpression expressionWhileExpression1 = (expression.ExpressionWhileExpression) obj;
                  // The same shared generic comparer is fetched in each branch and handed to the
                  // payload's CompareTo(object, IComparer).
                  IComparer genericComparer2 = (IComparer) LanguagePrimitives.GenericComparer;
                  return expressionWhileExpression.item.CompareTo((object) expressionWhileExpression1.item, genericComparer2);
                }
                case 3:
                {
                  expression.ExpressionAssignmentExpression assignmentExpression = (expression.ExpressionAssignmentExpression) this;
                  expression.ExpressionAssignmentExpression assignmentExpression1 = (expression.ExpressionAssignmentExpression) obj;
                  IComparer genericComparer3 = (IComparer) LanguagePrimitives.GenericComparer;
                  return assignmentExpression.item.CompareTo((object) assignmentExpression1.item, genericComparer3);
                }
                case 4:
                {
                  expression.ExpressionForExpression expressionForExpression = (expression.ExpressionForExpression) this;
                  expression.ExpressionForExpression expressionForExpression1 = (expression.ExpressionForExpression) obj;
                  IComparer genericComparer4 = (IComparer) LanguagePrimitives.GenericComparer;
                  return expressionForExpression.item.CompareTo((object) expressionForExpression1.item, genericComparer4);
                }
                case 5:
                {
                  expression.ExpressionForEachExpression eachExpression = (expression.ExpressionForEachExpression) this;
                  expression.ExpressionForEachExpression eachExpression1 = (expression.ExpressionForEachExpression) obj;
                  IComparer genericComparer5 = (IComparer) LanguagePrimitives.GenericComparer;
                  return eachExpression.item.CompareTo((object) eachExpression1.item, genericComparer5);
                }
                case 6:
                {
                  expression.ExpressionSimpleExpression simpleExpression = (expression.ExpressionSimpleExpression) this;
                  expression.ExpressionSimpleExpression simpleExpression1 = (expression.ExpressionSimpleExpression) obj;
                  IComparer genericComparer6 = (IComparer) LanguagePrimitives.GenericComparer;
                  return simpleExpression.item.CompareTo((object) simpleExpression1.item, genericComparer6);
                }
                // Reached by tag 0, the tag that ExpressionDeclarationExpression passes to the
                // base constructor.
                default:
                {
                  expression.ExpressionDeclarationExpression declarationExpression = (expression.ExpressionDeclarationExpression) this;
                  expression.ExpressionDeclarationExpression declarationExpression1 = (expression.ExpressionDeclarationExpression) obj;
                  IComparer genericComparer = (IComparer) LanguagePrimitives.GenericComparer;
                  return declarationExpression.item.CompareTo((object) declarationExpression1.item, genericComparer);
                }
              }
            }
            else
              return tag1 - tag2;
          }
          else
            return 1;
        }
        else
        {
          if (obj != null)
            return -1;
          else
            return 0;
        }
      }

      /// <summary>
      /// Non-generic IComparable entry. A null argument survives the cast and yields 1, while a
      /// non-null object of another type makes the cast throw InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((expression) obj);
      }

      /// <summary>
      /// IStructuralComparable ordering. It has the same tag-then-payload rule as
      /// CompareTo(expression), but nested payloads are compared with the comparer passed in, so a
      /// custom comparer reaches every level.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // A cast, not "as", so a non-expression argument throws here instead of comparing unequal.
        expression other = (expression) obj;
        if ((object) this != null)
        {
          if ((expression) obj != null)
          {
            int tag1 = this._tag;
            int tag2 = other._tag;
            // Different tags return the tag difference, exactly as the typed overload does, so
            // both overloads give the same sign for the same pair.
            if (tag1 == tag2)
            {
              switch (this.Tag)
              {
                case 1:
                {
                  expression.ExpressionIfExpression expressionIfExpression1 = (expression.ExpressionIfExpression) this;
                  expression.ExpressionIfExpression expressionIfExpression2 = (expression.ExpressionIfExpression) other;
                  // The caller's comparer is forwarded unchanged to the ifExpression payload.
                  return expressionIfExpression1.item.CompareTo((object) expressionIfExpression2.item, comp);
                }
                case 2:
                {
                  expression.ExpressionWhileExpression expressionWhileExpression1 = (expression.ExpressionWhileExpression) this;
                  expression.ExpressionWhileExpression expressionWhileExpression2 = (expression.ExpressionWhileExpression) other;
                  return expressionWhileExpression1.item.CompareTo((object) expressionWhileExpression2.item, comp);
                }
                case 3:
                {
                  expression.ExpressionAssignmentExpression assignmentExpression1 = (expression.ExpressionAssignmentExpression) this;
                  expression.ExpressionAssignmentExpression assignmentExpression2 = (expression.ExpressionAssignmentExpression) other;
                  return assignmentExpression1.item.CompareTo((object) assignmentExpression2.item, comp);
                }
                case 4:
                {
                  expression.ExpressionForExpression expressionForExpression1 = (expression.ExpressionForExpression) this;
                  expression.ExpressionForExpression expressionForExpression2 = (expression.ExpressionForExpression) other;
                  return expressionForExpression1.item.CompareTo((object) expressionForExpression2.item, comp);
                }
                case 5:
                {
                  expression.ExpressionForEachExpression eachExpression1 = (expression.ExpressionForEachExpression) this;
                  expression.ExpressionForEachExpression eachExpression2 = (expression.ExpressionForEachExpression) other;
                  return eachExpression1.item.CompareTo((object) eachExpression2.item, comp);
                }
                case 6:
                {
                  expression.ExpressionSimpleExpression simpleExpression1 = (expression.ExpressionSimpleExpression) this;
                  expression.ExpressionSimpleExpression simpleExpression2 = (expression.ExpressionSimpleExpression) other;
                  return simpleExpression1.item.CompareTo((object) simpleExpression2.item, comp);
                }
                default:
                {
                  expression.ExpressionDeclarationExpression declarationExpression1 = (expression.ExpressionDeclarationExpression) this;
                  expression.ExpressionDeclarationExpression declarationExpression2 = (expression.ExpressionDeclarationExpression) other;
                  return declarationExpression1.item.CompareTo((object) declarationExpression2.item, comp);
                }
              }
            }
            else
              return tag1 - tag2;
          }
          else
            return 1;
        }
        else
        {
          if ((expression) obj != null)
            return -1;
          else
            return 0;
        }
      }

      /// <summary>
      /// Hash combines a constant, the payload's hash under the given comparer, and a term from the
      /// tag. Two equal values share a tag, so they get equal hashes whenever their payload hashes
      /// agree. Equal payloads under different tags usually hash differently.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if ((object) this != null)
        {
          switch (this.Tag)
          {
            case 1:
            {
              expression.ExpressionIfExpression expressionIfExpression = (expression.ExpressionIfExpression) this;
              // Tag 1 adds (1 << 6) + (1 >> 2) = 64 + 0 = 64 to the constant plus the payload
              // hash.
              int num2 = 1;
              return -1640531527 + (expressionIfExpression.item.GetHashCode(comp) + (num2 << 6) + (num2 >> 2));
            }
            case 2:
            {
              expression.ExpressionWhileExpression expressionWhileExpression = (expression.ExpressionWhileExpression) this;
              int num3 = 2;
              // Tag 2 adds 128 + 0 = 128.
              return -1640531527 + (expressionWhileExpression.item.GetHashCode(comp) + (num3 << 6) + (num3 >> 2));
            }
            case 3:
            {
              expression.ExpressionAssignmentExpression assignmentExpression = (expression.ExpressionAssignmentExpression) this;
              int num4 = 3;
              return -1640531527 + (assignmentExpression.item.GetHashCode(comp) + (num4 << 6) + (num4 >> 2));
            }
            case 4:
            {
              expression.ExpressionForExpression expressionForExpression = (expression.ExpressionForExpression) this;
              int num5 = 4;
              return -1640531527 + (expressionForExpression.item.GetHashCode(comp) + (num5 << 6) + (num5 >> 2));
            }
            case 5:
            {
              expression.ExpressionForEachExpression eachExpression = (expression.ExpressionForEachExpression) this;
              int num6 = 5;
              // Tag 5 adds (5 << 6) + (5 >> 2) = 320 + 1 = 321.
              return -1640531527 + (eachExpression.item.GetHashCode(comp) + (num6 << 6) + (num6 >> 2));
            }
            case 6:
            {
              expression.ExpressionSimpleExpression simpleExpression = (expression.ExpressionSimpleExpression) this;
              int num7 = 6;
              // Tag 6 adds 384 + 1 = 385, the largest tag term.
              return -1640531527 + (simpleExpression.item.GetHashCode(comp) + (num7 << 6) + (num7 >> 2));
            }
            default:
            {
              expression.ExpressionDeclarationExpression declarationExpression = (expression.ExpressionDeclarationExpression) this;
              // Tag 0 adds (0 << 6) + (0 >> 2) = 0, so a declaration's hash is just the constant
              // plus its payload's hash.
              int num1 = 0;
              return -1640531527 + (declarationExpression.item.GetHashCode(comp) + (num1 << 6) + (num1 >> 2));
            }
          }
        }
        else
          return 0;
      }

      /// <summary>
      /// Object hash: it delegates to the structural overload with F#'s generic equality comparer,
      /// so payloads are hashed structurally rather than by reference.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return ((IStructuralEquatable) this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality under a caller-supplied comparer. A null or non-expression argument is
      /// unequal, different tags are unequal, and otherwise the payloads decide using the same
      /// comparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if ((object) this != null)
        {
          // "as" yields null for foreign types, so they return false rather than throwing as
          // CompareTo(object) does.
          expression other = obj as expression;
          if (other != null)
          {
            int tag1 = this._tag;
            int tag2 = other._tag;
            // A tag mismatch returns false before any payload is examined, even when the payloads
            // themselves would compare equal.
            if (tag1 == tag2)
            {
              switch (this.Tag)
              {
                case 1:
                {
                  expression.ExpressionIfExpression expressionIfExpression1 = (expression.ExpressionIfExpression) this;
                  expression.ExpressionIfExpression expressionIfExpression2 = (expression.ExpressionIfExpression) other;
                  // The comparer passed in reaches the payload's own structural Equals.
                  return expressionIfExpression1.item.Equals((object) expressionIfExpression2.item, comp);
                }
                case 2:
                {
                  expression.ExpressionWhileExpression expressionWhileExpression1 = (expression.ExpressionWhileExpression) this;
                  expression.ExpressionWhileExpression expressionWhileExpression2 = (expression.ExpressionWhileExpression) other;
                  return expressionWhileExpression1.item.Equals((object) expressionWhileExpression2.item, comp);
                }
                case 3:
                {
                  expression.ExpressionAssignmentExpression assignmentExpression1 = (expression.ExpressionAssignmentExpression) this;
                  expression.ExpressionAssignmentExpression assignmentExpression2 = (expression.ExpressionAssignmentExpression) other;
                  return assignmentExpression1.item.Equals((object) assignmentExpression2.item, comp);
                }
                case 4:
                {
                  expression.ExpressionForExpression expressionForExpression1 = (expression.ExpressionForExpression) this;
                  expression.ExpressionForExpression expressionForExpression2 = (expression.ExpressionForExpression) other;
                  return expressionForExpression1.item.Equals((object) expressionForExpression2.item, comp);
                }
                case 5:
                {
                  expression.ExpressionForEachExpression eachExpression1 = (expression.ExpressionForEachExpression) this;
                  expression.ExpressionForEachExpression eachExpression2 = (expression.ExpressionForEachExpression) other;
                  return eachExpression1.item.Equals((object) eachExpression2.item, comp);
                }
                case 6:
                {
                  expression.ExpressionSimpleExpression simpleExpression1 = (expression.ExpressionSimpleExpression) this;
                  expression.ExpressionSimpleExpression simpleExpression2 = (expression.ExpressionSimpleExpression) other;
                  return simpleExpression1.item.Equals((object) simpleExpression2.item, comp);
                }
                default:
                {
                  expression.ExpressionDeclarationExpression declarationExpression1 = (expression.ExpressionDeclarationExpression) this;
                  expression.ExpressionDeclarationExpression declarationExpression2 = (expression.ExpressionDeclarationExpression) other;
                  return declarationExpression1.item.Equals((object) declarationExpression2.item, comp);
                }
              }
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return (object) obj == null;
      }

      /// <summary>
      /// Typed equality. It follows the same null and tag rules as the structural overload, but
      /// compares payloads through their typed Equals, with no comparer involved.
      /// </summary>
      public bool Equals(expression obj)
      {
        if ((object) this != null)
        {
          if ((object) obj != null)
          {
            int tag1 = this._tag;
            int tag2 = obj._tag;
            // Cases with different tags are never equal, which keeps this consistent with
            // CompareTo returning a nonzero tag difference.
            if (tag1 == tag2)
            {
              switch (this.Tag)
              {
                case 1:
                {
                  expression.ExpressionIfExpression expressionIfExpression1 = (expression.ExpressionIfExpression) this;
                  expression.ExpressionIfExpression expressionIfExpression2 = (expression.ExpressionIfExpression) obj;
                  return expressionIfExpression1.item.Equals(expressionIfExpression2.item);
                }
                case 2:
                {
                  expression.ExpressionWhileExpression expressionWhileExpression1 = (expression.ExpressionWhileExpression) this;
                  expression.ExpressionWhileExpression expressionWhileExpression2 = (expression.ExpressionWhileExpression) obj;
                  return expressionWhileExpression1.item.Equals(expressionWhileExpression2.item);
                }
                case 3:
                {
                  expression.ExpressionAssignmentExpression assignmentExpression1 = (expression.ExpressionAssignmentExpression) this;
                  expression.ExpressionAssignmentExpression assignmentExpression2 = (expression.ExpressionAssignmentExpression) obj;
                  return assignmentExpression1.item.Equals(assignmentExpression2.item);
                }
                case 4:
                {
                  expression.ExpressionForExpression expressionForExpression1 = (expression.ExpressionForExpression) this;
                  expression.ExpressionForExpression expressionForExpression2 = (expression.ExpressionForExpression) obj;
                  return expressionForExpression1.item.Equals(expressionForExpression2.item);
                }
                case 5:
                {
                  expression.ExpressionForEachExpression eachExpression1 = (expression.ExpressionForEachExpression) this;
                  expression.ExpressionForEachExpression eachExpression2 = (expression.ExpressionForEachExpression) obj;
                  return eachExpression1.item.Equals(eachExpression2.item);
                }
                case 6:
                {
                  expression.ExpressionSimpleExpression simpleExpression1 = (expression.ExpressionSimpleExpression) this;
                  expression.ExpressionSimpleExpression simpleExpression2 = (expression.ExpressionSimpleExpression) obj;
                  // Two simple-expression cases are equal exactly when their simpleExpression
                  // payloads are.
                  return simpleExpression1.item.Equals(simpleExpression2.item);
                }
                default:
                {
                  expression.ExpressionDeclarationExpression declarationExpression1 = (expression.ExpressionDeclarationExpression) this;
                  expression.ExpressionDeclarationExpression declarationExpression2 = (expression.ExpressionDeclarationExpression) obj;
                  return declarationExpression1.item.Equals(declarationExpression2.item);
                }
              }
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return (object) obj == null;
      }

      /// <summary>
      /// Object.Equals override. Null or any non-expression returns false, and otherwise it defers
      /// to Equals(expression).
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        expression obj1 = obj as expression;
        if (obj1 != null)
          return this.Equals(obj1);
        else
          return false;
      }

      /// <summary>
      /// Case 0, wrapping a declarationExpression. In the debugger its text comes from
      /// __DebugDisplay and its members come from ExpressionDeclarationExpressionProxy.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.ExpressionDeclarationExpressionProxy))]
      public class ExpressionDeclarationExpression : expression
      {
        /// <summary>
        /// Payload, set once by the constructor. It is hidden in the debugger, where the proxy's
        /// Item shows it instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly declarationExpression item;

        /// <summary>
        /// Internal, so outside the assembly this case is reachable only through a factory. It
        /// passes tag 0, which Tag then reports.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionDeclarationExpression(declarationExpression item)
          : base(0)
        {
          // item is readonly, so a case value never switches to another payload after
          // construction.
          this.item = item;
        }

        /// <summary>
        /// Public read access to the payload. The attribute marks it as field 0 of union case 0.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public declarationExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 1, wrapping an ifExpression. Its debugger member view comes from ji.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.ji))]
      public class ExpressionIfExpression : expression
      {
        /// <summary>
        /// Read directly by the compare, equality and hash methods after they cast to this case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ifExpression item;

        /// <summary>
        /// Passes tag 1, which puts if-cases just after declarations in the ordering.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionIfExpression(ifExpression item)
          : base(1)
        {
          this.item = item;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public ifExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 2, wrapping a whileExpression and reporting tag 2.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.jj))]
      public class ExpressionWhileExpression : expression
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly whileExpression item;

        /// <summary>
        /// Passes tag 2, so a while-case orders after if-cases and before assignments.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionWhileExpression(whileExpression item)
          : base(2)
        {
          this.item = item;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public whileExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 3, wrapping an assignmentExpression and reporting tag 3.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.jk))]
      public class ExpressionAssignmentExpression : expression
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly assignmentExpression item;

        /// <summary>
        /// Passes tag 3, which the hash turns into an added 192 + 0 = 192.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionAssignmentExpression(assignmentExpression item)
          : base(3)
        {
          this.item = item;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        public assignmentExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 4, wrapping a forExpression. Values are built by NewExpressionForExpression.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.jl))]
      public class ExpressionForExpression : expression
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly forExpression item;

        /// <summary>
        /// Passes tag 4, matching the number tested by IsExpressionForExpression.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionForExpression(forExpression item)
          : base(4)
        {
          this.item = item;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        public forExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 5, wrapping a forEachExpression. Values are built by NewExpressionForEachExpression.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.jm))]
      public class ExpressionForEachExpression : expression
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly forEachExpression item;

        /// <summary>
        /// Passes tag 5, matching IsExpressionForEachExpression and the 321 added in the hash.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionForEachExpression(forEachExpression item)
          : base(5)
        {
          this.item = item;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        public forEachExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 6, wrapping a simpleExpression. It is the highest tag, so it sorts after every other
      /// case.
      /// </summary>
      [SpecialName]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (expression.jn))]
      public class ExpressionSimpleExpression : expression
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly simpleExpression item;

        /// <summary>
        /// Passes tag 6, matching IsExpressionSimpleExpression.
        /// </summary>
        [DebuggerNonUserCode]
        internal ExpressionSimpleExpression(simpleExpression item)
          : base(6)
        {
          this.item = item;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        public simpleExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger view for case 0. It wraps one ExpressionDeclarationExpression and exposes only
      /// the payload, under the name Item.
      /// </summary>
      [SpecialName]
      internal class ExpressionDeclarationExpressionProxy
      {
        /// <summary>
        /// The wrapped case value, hidden so that the debugger lists only Item.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal expression.ExpressionDeclarationExpression _obj;

        [DebuggerNonUserCode]
        public ExpressionDeclarationExpressionProxy(expression.ExpressionDeclarationExpression obj)
        {
          this._obj = obj;
        }

        /// <summary>
        /// Marked as field 0 of case 0, like the case's own Item, so both views name the payload
        /// the same way.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public declarationExpression Item
        {
          [DebuggerNonUserCode]
          get
          {
            // Reads the wrapped case's internal field directly. A proxy built around null would
            // throw NullReferenceException here.
            return this._obj.item;
          }
        }
      }

      [SpecialName]
      internal partial class ji
      {
        /// <summary>
        /// The ExpressionIfExpression that the debugger shows through this class, hidden from its
        /// member list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal expression.ExpressionIfExpression _obj;

        /// <summary>
        /// Receives the if-case being inspected and keeps the reference.
        /// </summary>
        [DebuggerNonUserCode]
        public ji(expression.ExpressionIfExpression obj)
        {
          this._obj = obj;
        }
      }
    }
  }
}
