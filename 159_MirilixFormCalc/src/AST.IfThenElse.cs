/*
 * Models the branches of an if construct as four subclasses of ifExpression, and separately a
 * continueExpression that carries no data. Each subclass passes a fixed tag to the base
 * constructor: IfThenExpression 0, IfThenElseExpression 1, IfThenElseIfExpression 2,
 * IfThenElseIfElseExpression 3. Equality first compares the tags of both operands, then casts both
 * to the subclass picked by the tag and compares their items in field order, stopping at the first
 * mismatch. Each subclass stores its parts in readonly fields set once by an internal constructor
 * and exposes them through read-only Item properties. The debug proxy classes show those same
 * fields in the debugger. continueExpression hands out one shared instance through a static
 * property, and its Tag is the constant 0.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
  public static partial class AST
  {
    public abstract partial class ifExpression : IEquatable<ifExpression>, IStructuralEquatable, IComparable<ifExpression>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Typed equality: two nodes are equal only when their tags match and every item compares
      /// equal through that item's own Equals. For example, an IfThenElseExpression against an
      /// IfThenElseIfExpression has tags 1 and 2, so the result is false before any item is looked
      /// at. Two IfThenExpression nodes with equal conditions but different lists pass the item1
      /// check and fail at item2.
      /// </summary>
      public bool Equals(ifExpression obj)
      {
        // When the receiver is null, control falls to the last else branch, which reports equality
        // only if obj is null too.
        if (this != null)
        {
          if (obj != null)
          {
            // The raw tag fields are compared before any cast, so nodes of different shapes never
            // reach a cast to the wrong subclass.
            int thisTag = this._tag;
            int objTag = obj._tag;
            if (thisTag == objTag)
            {
              // Each case casts both operands to the subclass whose constructor passes that case's
              // number to the base. The tag check above is what makes the second cast valid.
              switch (this.Tag)
              {
                case 1:
                {
                  ifExpression.IfThenElseExpression self = (ifExpression.IfThenElseExpression)this;
                  ifExpression.IfThenElseExpression other = (ifExpression.IfThenElseExpression)obj;
                  // Items are checked as condition first, then item2, then item3. A false at any
                  // step returns at once, so later items are not compared.
                  if (self.item1.Equals(other.item1))
                  {
                    if (self.item2.Equals(other.item2))
                    {
                      return self.item3.Equals(other.item3);
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                case 2:
                {
                  ifExpression.IfThenElseIfExpression self = (ifExpression.IfThenElseIfExpression)this;
                  ifExpression.IfThenElseIfExpression other = (ifExpression.IfThenElseIfExpression)obj;
                  // Same chain as tag 1, except that item3 is an elseIfExpressionList, so all of
                  // its else-if clauses are compared together through that type's Equals.
                  if (self.item1.Equals(other.item1))
                  {
                    if (self.item2.Equals(other.item2))
                    {
                      return self.item3.Equals(other.item3);
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                case 3:
                {
                  ifExpression.IfThenElseIfElseExpression self = (ifExpression.IfThenElseIfElseExpression)this;
                  ifExpression.IfThenElseIfElseExpression other = (ifExpression.IfThenElseIfElseExpression)obj;
                  // Four items are compared, with the trailing expressionList item4 checked last.
                  // Two nodes that differ only in that final list get through three checks and
                  // return false at item4.
                  if (self.item1.Equals(other.item1))
                  {
                    if (self.item2.Equals(other.item2))
                    {
                      if (self.item3.Equals(other.item3))
                      {
                        return self.item4.Equals(other.item4);
                      }
                      else
                      {
                        return false;
                      }
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                // Tag 0 shares its body with default, so any tag outside 1 to 3 is handled by
                // casting both operands to IfThenExpression.
                case 0:
                default:
                {
                  ifExpression.IfThenExpression self = (ifExpression.IfThenExpression)this;
                  ifExpression.IfThenExpression other = (ifExpression.IfThenExpression)obj;
                  // This shape has only two items, the simpleExpression and one expressionList.
                  if (self.item1.Equals(other.item1))
                  {
                    return self.item2.Equals(other.item2);
                  }
                  else
                  {
                    return false;
                  }
                }
              }
            }
            else
            {
              // Different tags mean different subclasses, so the nodes cannot be equal and no item
              // is inspected.
              return false;
            }
          }
          else
          {
            // A non-null node never equals a null one.
            return false;
          }
        }
        else
        {
          return (obj == null);
        }
      }

      /// <summary>
      /// Routes object equality to the typed overload. The as cast yields null both for a null obj
      /// and for an object that is not an ifExpression, and both of those cases return false. The
      /// method is sealed, so no subclass can change how equality is chosen.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        ifExpression s = obj as ifExpression;
        if (s != null)
        {
          return this.Equals(s);
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// Tag 0 shape: one simpleExpression and one expressionList. Its constructor passes 0 to the
      /// base, which is the value Equals matches in its case 0 and default branch.
      /// </summary>
      [global::System.Serializable]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(AST.ifExpression.IfThenExpressionDebugProxy))]
      [global::System.Runtime.CompilerServices.SpecialName]
      public class IfThenExpression : AST.ifExpression
      {
        /// <summary>
        /// Readonly and hidden from the debugger, which shows the value through the proxy's Item1
        /// instead. It is set only by the constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.simpleExpression item1;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.expressionList item2;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can build the node. The 0
        /// passed to base must stay in step with the case 0 branch in Equals. The DynamicDependency
        /// attribute tells the trimmer to keep ifExpression's fields and properties whenever this
        /// constructor is kept.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal IfThenExpression(AST.simpleExpression item1, AST.expressionList item2)
          : base(0)
        {
          this.item1 = item1;
          this.item2 = item2;
        }

        /// <summary>
        /// CompilationMapping records this property as field 0 of union case 0, the position F#
        /// reflection uses to read the case's values in order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item1;
          }
        }

        /// <summary>
        /// Field 1 of case 0. The returned list is the same reference given to the constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Tag 1 shape: a simpleExpression and two expressionLists. Equals compares all three items
      /// in order.
      /// </summary>
      [global::System.Serializable]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(AST.ifExpression.IfThenElseExpressionDebugProxy))]
      [global::System.Runtime.CompilerServices.SpecialName]
      public class IfThenElseExpression : AST.ifExpression
      {
        /// <summary>
        /// Set once by the constructor and not changed afterward, because the field is readonly.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.simpleExpression item1;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.expressionList item2;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.expressionList item3;

        /// <summary>
        /// Passes 1 to base, which Equals matches in case 1 before casting both operands to this
        /// class. If this number changes, Equals would cast nodes of this class to a different
        /// subclass.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal IfThenElseExpression(AST.simpleExpression item1, AST.expressionList item2, AST.expressionList item3)
          : base(1)
        {
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
        }

        /// <summary>
        /// Mapping indices are the case number first and the field position second, here case 1,
        /// field 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item1;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item2;
          }
        }

        /// <summary>
        /// Field 2 of case 1, the second expressionList, and the last item Equals checks for this
        /// shape.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
        public AST.expressionList Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item3;
          }
        }
      }

      /// <summary>
      /// Tag 2 shape: like tag 1, but the third item is an elseIfExpressionList rather than an
      /// expressionList, and the shape has no trailing list.
      /// </summary>
      [global::System.Serializable]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(AST.ifExpression.IfThenElseIfExpressionDebugProxy))]
      [global::System.Runtime.CompilerServices.SpecialName]
      public class IfThenElseIfExpression : AST.ifExpression
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.simpleExpression item1;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.expressionList item2;
        /// <summary>
        /// Holds the else-if clauses as a single list value. Equals compares it as a whole through
        /// that list type's Equals.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpressionList item3;

        /// <summary>
        /// Passes 2 to base, the value Equals matches in case 2.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal IfThenElseIfExpression(AST.simpleExpression item1, AST.expressionList item2, AST.elseIfExpressionList item3)
          : base(2)
        {
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item1;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item2;
          }
        }

        /// <summary>
        /// Field 2 of case 2. It returns the elseIfExpressionList as stored.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
        public AST.elseIfExpressionList Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item3;
          }
        }
      }

      /// <summary>
      /// Tag 3 shape with four items: a simpleExpression, an expressionList, an
      /// elseIfExpressionList and a final expressionList.
      /// </summary>
      [global::System.Serializable]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(AST.ifExpression.IfThenElseIfElseExpressionDebugProxy))]
      [global::System.Runtime.CompilerServices.SpecialName]
      public class IfThenElseIfElseExpression : AST.ifExpression
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.simpleExpression item1;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.expressionList item2;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.elseIfExpressionList item3;
        /// <summary>
        /// The fourth item, an expressionList. Equals compares it last for this shape.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.expressionList item4;

        /// <summary>
        /// Passes 3 to base. Arguments are stored in the order given and are not checked, so a null
        /// item stays null until something reads it.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal IfThenElseIfElseExpression(AST.simpleExpression item1, AST.expressionList item2, AST.elseIfExpressionList item3, AST.expressionList item4)
          : base(3)
        {
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
          this.item4 = item4;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item1;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item2;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 2)]
        public AST.elseIfExpressionList Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item3;
          }
        }

        /// <summary>
        /// Field 3 of case 3, the highest field index in this file.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 3)]
        public AST.expressionList Item4
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get
          {
            return this.item4;
          }
        }
      }


      /// <summary>
      /// Named by the DebuggerTypeProxy attribute on IfThenExpression, so the debugger displays
      /// this object's Item properties in place of the hidden fields. It reads the wrapped node's
      /// fields directly on each access.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class IfThenExpressionDebugProxy
      {
        /// <summary>
        /// The wrapped node, hidden so that only the Item properties appear in the debugger view.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.ifExpression.IfThenExpression _obj;
        /// <summary>
        /// Keeps a reference to the given node and does not check it. If it were null, the first
        /// Item read would throw a NullReferenceException.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public IfThenExpressionDebugProxy(AST.ifExpression.IfThenExpression obj) { this._obj = obj; }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item1; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item2; }
        }
      }

      /// <summary>
      /// Debugger view for IfThenElseExpression. It exposes all three items under the same case and
      /// field indices as the node's own properties.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class IfThenElseExpressionDebugProxy
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.ifExpression.IfThenElseExpression _obj;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public IfThenElseExpressionDebugProxy(AST.ifExpression.IfThenElseExpression obj) { this._obj = obj; }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item1; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item2; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
        public AST.expressionList Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item3; }
        }
      }

      /// <summary>
      /// Debugger view for IfThenElseIfExpression. Item3 shows the else-if list as one value.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class IfThenElseIfExpressionDebugProxy
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.ifExpression.IfThenElseIfExpression _obj;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public IfThenElseIfExpressionDebugProxy(AST.ifExpression.IfThenElseIfExpression obj) { this._obj = obj; }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item1; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item2; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
        public AST.elseIfExpressionList Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item3; }
        }
      }

      /// <summary>
      /// Debugger view for IfThenElseIfElseExpression. It exposes all four items, including the
      /// final expressionList as Item4.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class IfThenElseIfElseExpressionDebugProxy
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.ifExpression.IfThenElseIfElseExpression _obj;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.ifExpression))]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public IfThenElseIfElseExpressionDebugProxy(AST.ifExpression.IfThenElseIfElseExpression obj) { this._obj = obj; }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        public AST.simpleExpression Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item1; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
        public AST.expressionList Item2
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item2; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 2)]
        public AST.elseIfExpressionList Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item3; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 3)]
        public AST.expressionList Item4
        {
          [global::System.Diagnostics.DebuggerNonUserCode()]
          get { return this._obj.item4; }
        }
      }
    }

    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public sealed partial class continueExpression : IEquatable<continueExpression>, IStructuralEquatable, IComparable<continueExpression>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Built once, when the class initializes. Every read of ContinueExpression returns this same
      /// reference.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly continueExpression _unique_ContinueExpression = new continueExpression();
      /// <summary>
      /// The constructor is internal and empty because the class holds no data. The
      /// DynamicDependency attribute also keeps the nested types of continueExpression from being
      /// trimmed.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields
                | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicNestedTypes
                | DynamicallyAccessedMemberTypes.NonPublicNestedTypes
                | DynamicallyAccessedMemberTypes.PublicProperties
                | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.continueExpression))]
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal continueExpression()
      {
      }
      /// <summary>
      /// Returns the shared instance instead of building a new one, so callers in any part of the
      /// program get the same object.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode()]
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.continueExpression ContinueExpression
      {
        // CompilationMapping marks this getter as union case 0, the only case of
        // continueExpression.
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_ContinueExpression;
        }
      }

      /// <summary>
      /// Returns the constant 0, because continueExpression has a single case and no tag field to
      /// read.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode()]
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        get
        {
          return 0;
        }
      }
    }
  }
}
