/*
 * Models the conditional expressions of the language's syntax tree as four case classes under
 * ifExpression: a condition with a then-list, optionally followed by an else-list, a list of
 * else-if clauses, or both. Each case constructor passes a fixed tag from 0 to 3 to its base, and
 * the equality methods switch on that tag. Structural equality checks the tags first, then
 * compares fields in declaration order and stops at the first mismatch. One overload passes an
 * IEqualityComparer down to the child nodes, the other uses their own Equals, and the object
 * override routes to the latter. Debugger proxy classes show each case's fields as Item properties
 * while the raw fields stay hidden, and the file also opens the expression union, which has one
 * factory and one Is test per case.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class ifExpression
        {
            /// <summary>
            /// Structural equality that passes comp into every child comparison, so a
            /// caller-supplied comparer governs the whole subtree. Example: two
            /// IfThenElseExpression nodes with equal conditions and then-lists but different
            /// else-lists pass the item1 and item2 checks and return false at item3.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // The as cast yields null for any object that is not an ifExpression,
                    // including null itself, so such input falls through to the false return below
                    // without any field being read.
                    ifExpression other = obj as ifExpression;
                    if (other != null)
                    {
                        // Each case constructor passes a fixed tag to the base (0 IfThen, 1
                        // IfThenElse, 2 IfThenElseIf, 3 IfThenElseIfElse), so equal tags mean both
                        // nodes are the same case and the paired casts in each branch hold.
                        if (this._tag == other._tag)
                        {
                            // Each branch compares fields in declaration order and returns false
                            // at the first mismatch, so later fields are never visited once an
                            // earlier one differs.
                            switch (this.Tag)
                            {
                                // Tag 1 needs three matches: condition, then-list and else-list.
                                case 1:
                                    {
                                        IfThenElseExpression left = (IfThenElseExpression)this;
                                        IfThenElseExpression right = (IfThenElseExpression)other;
                                        if (left.item1.Equals(right.item1, comp))
                                        {
                                            if (left.item2.Equals(right.item2, comp))
                                            {
                                                return left.item3.Equals(right.item3, comp);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                // Tag 2 also has three fields, but item3 is an
                                // elseIfExpressionList, so the third check compares the else-if
                                // clauses rather than an else-list.
                                case 2:
                                    {
                                        IfThenElseIfExpression left = (IfThenElseIfExpression)this;
                                        IfThenElseIfExpression right = (IfThenElseIfExpression)other;
                                        if (left.item1.Equals(right.item1, comp))
                                        {
                                            if (left.item2.Equals(right.item2, comp))
                                            {
                                                return left.item3.Equals(right.item3, comp);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                // Tag 3 is the only case with four fields: condition, then-list,
                                // else-if clauses and final else-list, checked in that order.
                                case 3:
                                    {
                                        IfThenElseIfElseExpression left = (IfThenElseIfElseExpression)this;
                                        IfThenElseIfElseExpression right = (IfThenElseIfElseExpression)other;
                                        if (left.item1.Equals(right.item1, comp))
                                        {
                                            if (left.item2.Equals(right.item2, comp))
                                            {
                                                if (left.item3.Equals(right.item3, comp))
                                                {
                                                    return left.item4.Equals(right.item4, comp);
                                                }
                                                return false;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                // Tag 0 shares its branch with default, so any tag other than 1, 2
                                // or 3 is handled as the two-field IfThen case.
                                case 0:
                                default:
                                    {
                                        IfThenExpression left = (IfThenExpression)this;
                                        IfThenExpression right = (IfThenExpression)other;
                                        // Only two fields exist for this case: the condition and
                                        // the then-list.
                                        if (left.item1.Equals(right.item1, comp))
                                        {
                                            return left.item2.Equals(right.item2, comp);
                                        }
                                        return false;
                                    }
                            }
                        }
                        // Different tags mean different cases, and those are never equal, even
                        // when their leading condition and then-list match.
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// Typed equality used by the object override. It walks the nodes in the same
            /// tag-first, stop-at-first-difference order as the comparer overload, but each child
            /// uses its own Equals instead of a supplied comparer.
            /// </summary>
            public bool Equals(ifExpression obj)
            {
                if (this != null)
                {
                    // A null argument is never equal to an existing node.
                    if (obj != null)
                    {
                        // Same tag check as the comparer overload; the casts below rely on it.
                        if (this._tag == obj._tag)
                        {
                            switch (this.Tag)
                            {
                                // Tag 1: condition, then-list, else-list.
                                case 1:
                                    {
                                        IfThenElseExpression left = (IfThenElseExpression)this;
                                        IfThenElseExpression right = (IfThenElseExpression)obj;
                                        if (left.item1.Equals(right.item1))
                                        {
                                            if (left.item2.Equals(right.item2))
                                            {
                                                return left.item3.Equals(right.item3);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                // Tag 2: condition, then-list, else-if clause list.
                                case 2:
                                    {
                                        IfThenElseIfExpression left = (IfThenElseIfExpression)this;
                                        IfThenElseIfExpression right = (IfThenElseIfExpression)obj;
                                        if (left.item1.Equals(right.item1))
                                        {
                                            if (left.item2.Equals(right.item2))
                                            {
                                                return left.item3.Equals(right.item3);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                // Tag 3: all four fields in order, ending with the final
                                // else-list.
                                case 3:
                                    {
                                        IfThenElseIfElseExpression left = (IfThenElseIfElseExpression)this;
                                        IfThenElseIfElseExpression right = (IfThenElseIfElseExpression)obj;
                                        if (left.item1.Equals(right.item1))
                                        {
                                            if (left.item2.Equals(right.item2))
                                            {
                                                if (left.item3.Equals(right.item3))
                                                {
                                                    return left.item4.Equals(right.item4);
                                                }
                                                return false;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                // As in the comparer overload, tag 0 and any unlisted tag take the
                                // two-field IfThen path.
                                case 0:
                                default:
                                    {
                                        IfThenExpression left = (IfThenExpression)this;
                                        IfThenExpression right = (IfThenExpression)obj;
                                        if (left.item1.Equals(right.item1))
                                        {
                                            return left.item2.Equals(right.item2);
                                        }
                                        return false;
                                    }
                            }
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// Sealed, so no case class can replace it, and every object-typed comparison goes
            /// through Equals(ifExpression). Anything that is not an ifExpression, including null,
            /// yields false without any field being inspected.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                ifExpression ifExpression = obj as ifExpression;
                bool result;
                if (ifExpression != null)
                {
                    // Reuses the typed overload so both entry points share one comparison.
                    result = this.Equals(ifExpression);
                }
                else
                {
                    result = false;
                }
                return result;
            }
            /// <summary>
            /// Case tag 0: a condition with a then-list and no else part. The debugger shows it
            /// through IfThenExpressionDebugTypeProxy and takes its one-line text from
            /// __DebugDisplay without quotes.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(IfThenExpressionDebugTypeProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class IfThenExpression : ifExpression
            {
                /// <summary>
                /// The fields are hidden from the debugger's variable view so only the Item
                /// properties appear there. They are readonly, so a node's parts cannot change
                /// after construction.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item2;
                /// <summary>
                /// Internal, so code outside this assembly cannot build the case directly. base(0)
                /// fixes the tag the equality methods switch on.
                /// </summary>
                [DebuggerNonUserCode]
                internal IfThenExpression(simpleExpression item1, expressionList item2) : base(0)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
                /// <summary>
                /// The mapping numbers are the case index (0) and the field position (0), matching
                /// the tag and the order in which Equals compares fields.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }
                /// <summary>
                /// Field position 1 of case 0: the then-list.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
            }
            /// <summary>
            /// Case tag 1: a condition, a then-list and an else-list.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(IfThenElseExpressionDebugTypeProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class IfThenElseExpression : ifExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item3;
                /// <summary>
                /// base(1) sets the tag that sends this case to the three-field branch of both
                /// Equals overloads.
                /// </summary>
                [DebuggerNonUserCode]
                internal IfThenElseExpression(simpleExpression item1, expressionList item2, expressionList item3) : base(1)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }
                /// <summary>
                /// Case 1, field 0: the condition.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }
                /// <summary>
                /// Case 1, field 1: the then-list.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
                /// <summary>
                /// Case 1, field 2: the else-list, which is compared last.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 2), DebuggerNonUserCode]
                public expressionList Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item3;
                    }
                }
            }
            /// <summary>
            /// Case tag 2: a condition, a then-list and a list of else-if clauses, with no final
            /// else-list.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(IfThenElseIfExpressionDebugTypeProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class IfThenElseIfExpression : ifExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly elseIfExpressionList item3;
                /// <summary>
                /// base(2) sets the tag. The third parameter is an elseIfExpressionList, not an
                /// expressionList as in case 1.
                /// </summary>
                [DebuggerNonUserCode]
                internal IfThenElseIfExpression(simpleExpression item1, expressionList item2, elseIfExpressionList item3) : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
                /// <summary>
                /// Field position 2 of case 2: the else-if clauses, held as a single list node.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 2), DebuggerNonUserCode]
                public elseIfExpressionList Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item3;
                    }
                }
            }
            /// <summary>
            /// Case tag 3: a condition, a then-list, the else-if clauses and a final else-list.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(IfThenElseIfElseExpressionDebugTypeProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class IfThenElseIfElseExpression : ifExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly elseIfExpressionList item3;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item4;
                /// <summary>
                /// base(3) sets the tag. The parameter order matches the field positions 0 through
                /// 3 declared by the mapping attributes below.
                /// </summary>
                [DebuggerNonUserCode]
                internal IfThenElseIfElseExpression(simpleExpression item1, expressionList item2, elseIfExpressionList item3, expressionList item4) : base(3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }
                [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
                /// <summary>
                /// Case 3, field 2: the else-if clauses.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 3, 2), DebuggerNonUserCode]
                public elseIfExpressionList Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item3;
                    }
                }
                /// <summary>
                /// Case 3, field 3: the final else-list, compared last by both Equals overloads.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 3, 3), DebuggerNonUserCode]
                public expressionList Item4
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item4;
                    }
                }
            }
            /// <summary>
            /// The debugger displays this object in place of an IfThenExpression. It wraps the node
            /// and reads its hidden fields through the same Item names and mapping numbers, so the
            /// inspection view lists the condition and the then-list.
            /// </summary>
            [SpecialName]
            internal class IfThenExpressionDebugTypeProxy
            {
                /// <summary>
                /// The wrapped node. It is hidden so the debugger lists only the Item properties.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ifExpression.IfThenExpression _obj;
                /// <summary>
                /// Holds a reference to the node and copies nothing, so the view reflects the
                /// node's current fields.
                /// </summary>
                [DebuggerNonUserCode]
                public IfThenExpressionDebugTypeProxy(ifExpression.IfThenExpression obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
            }
            /// <summary>
            /// Debugger view of an IfThenElseExpression, exposing its three fields under the case 1
            /// mapping numbers.
            /// </summary>
            [SpecialName]
            internal class IfThenElseExpressionDebugTypeProxy
            {
                /// <summary>
                /// The wrapped node, hidden from the debugger.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ifExpression.IfThenElseExpression _obj;
                [DebuggerNonUserCode]
                public IfThenElseExpressionDebugTypeProxy(ifExpression.IfThenElseExpression obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
                /// <summary>
                /// Shows the else-list, field position 2.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 2), DebuggerNonUserCode]
                public expressionList Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item3;
                    }
                }
            }
            /// <summary>
            /// Debugger view of an IfThenElseIfExpression, exposing the condition, the then-list
            /// and the else-if clause list.
            /// </summary>
            [SpecialName]
            internal class IfThenElseIfExpressionDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ifExpression.IfThenElseIfExpression _obj;
                [DebuggerNonUserCode]
                public IfThenElseIfExpressionDebugTypeProxy(ifExpression.IfThenElseIfExpression obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
                /// <summary>
                /// Shows the else-if clause list under the same type as the case's own Item3.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 2), DebuggerNonUserCode]
                public elseIfExpressionList Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item3;
                    }
                }
            }
            /// <summary>
            /// Debugger view of an IfThenElseIfElseExpression, exposing all four fields under the
            /// case 3 mapping numbers.
            /// </summary>
            [SpecialName]
            internal class IfThenElseIfElseExpressionDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ifExpression.IfThenElseIfElseExpression _obj;
                [DebuggerNonUserCode]
                public IfThenElseIfElseExpressionDebugTypeProxy(ifExpression.IfThenElseIfElseExpression obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
                public simpleExpression Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
                public expressionList Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 3, 2), DebuggerNonUserCode]
                public elseIfExpressionList Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item3;
                    }
                }
                /// <summary>
                /// Shows the final else-list, field position 3.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 3, 3), DebuggerNonUserCode]
                public expressionList Item4
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item4;
                    }
                }
            }
        }

        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class expression : IEquatable<expression>, IStructuralEquatable, IComparable<expression>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case number of this expression node, set once through the constructor. The UnionCase
            /// indices on the factory methods below are 0 for declaration, 1 for if, 2 for while
            /// and 3 for assignment.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Internal, so only classes in this assembly can pass a tag.
            /// </summary>
            [DebuggerNonUserCode]
            internal expression(int _tag)
            {
                this._tag = _tag;
            }
            /// <summary>
            /// Factory for case 0, wrapping a declarationExpression in its case object.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static expression NewExpressionDeclarationExpression(declarationExpression item)
            {
                return new ExpressionDeclarationExpression(item);
            }
            /// <summary>
            /// True when Tag is 0, the index in the matching factory's UnionCase mapping. It is
            /// hidden from the debugger's member list.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsExpressionDeclarationExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }
            /// <summary>
            /// Factory for case 1, wrapping an ifExpression so that a conditional can appear
            /// wherever an expression is expected.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static expression NewExpressionIfExpression(ifExpression item)
            {
                return new ExpressionIfExpression(item);
            }
            /// <summary>
            /// True for case 1. Check it before treating the node as a wrapped ifExpression.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsExpressionIfExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }
            /// <summary>
            /// Factory for case 2, wrapping a whileExpression.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static expression NewExpressionWhileExpression(whileExpression item)
            {
                return new ExpressionWhileExpression(item);
            }
            /// <summary>
            /// True for case 2, the while case.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsExpressionWhileExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }
            /// <summary>
            /// Factory for case 3, wrapping an assignmentExpression.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static expression NewExpressionAssignmentExpression(assignmentExpression item)
            {
                return new ExpressionAssignmentExpression(item);
            }
            /// <summary>
            /// True for case 3, the assignment case.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsExpressionAssignmentExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 3;
                }
            }
        }
    }
}
