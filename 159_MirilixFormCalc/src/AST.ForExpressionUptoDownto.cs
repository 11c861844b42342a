/*
 * Models the forExpression AST node as four concrete shapes, each marked by the integer its
 * constructor hands to the base: 0 for upto without a step, 1 for upto with a step, 2 for downto
 * without a step and 3 for downto with a step. Equality, hashing and ordering all switch on Tag,
 * cast both operands to the matching subclass and then visit its fields in declaration order.
 * Nodes of different shapes are never equal, even when their fields match, and they sort by tag
 * before any field is compared. The overloads that take a comparer pass it down to every field,
 * while the plain Equals uses each field's own Equals and the plain GetHashCode uses the generic
 * equality comparer from FSharp.Core.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class forExpression : IEquatable<forExpression>, IStructuralEquatable, IComparable<forExpression>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Folds one field's hash into the running hash by adding the item hash, the running
            /// value shifted left 6 and shifted right 2, and a fixed constant. For example, with
            /// hash 1 and itemHash 0, (1 &lt;&lt; 6) + (1 &gt;&gt; 2) is 64 + 0, so the result is
            /// -1640531527 + 64 = -1640531463. In C#'s default unchecked context, a sum that
            /// overflows wraps around rather than throwing.
            /// </summary>
            private static int Mix(int hash, int itemHash)
            {
                return -1640531527 + (itemHash + ((hash << 6) + (hash >> 2)));
            }

            /// <summary>
            /// Orders nodes by tag first and then field by field, returning the first non-zero
            /// field result. The direct cast lets a null obj through to the check below, but any
            /// object that is not a forExpression throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                forExpression other = (forExpression)obj;
                // A null operand sorts before every node, so this node compares as greater.
                if (other == null)
                {
                    return 1;
                }
                // Tags lie between 0 and 3, so the difference stays within -3 to 3 and cannot
                // overflow. For example, a downto-with-step node (3) against an upto-with-step
                // node (1) returns 2.
                if (_tag != other._tag)
                {
                    return _tag - other._tag;
                }
                int c;
                // Once the tags match, both casts in a branch succeed, because the branch type is
                // the one whose constructor passes that tag number.
                switch (Tag)
                {
                    case 1:
                    {
                        ForExpressionUpto left = (ForExpressionUpto)this;
                        ForExpressionUpto right = (ForExpressionUpto)other;
                        // Fields are compared lexicographically. If item1 ties and item2 comes out
                        // negative, that negative value is returned and the later fields are never
                        // examined.
                        c = left.item1.CompareTo(right.item1, comp);
                        if (c != 0) return c;
                        c = left.item2.CompareTo(right.item2, comp);
                        if (c != 0) return c;
                        c = left.item3.CompareTo(right.item3, comp);
                        if (c != 0) return c;
                        return left.item4.CompareTo(right.item4, comp);
                    }
                    case 2:
                    {
                        ForExpressionDowntoNoStep left = (ForExpressionDowntoNoStep)this;
                        ForExpressionDowntoNoStep right = (ForExpressionDowntoNoStep)other;
                        c = left.item1.CompareTo(right.item1, comp);
                        if (c != 0) return c;
                        c = left.item2.CompareTo(right.item2, comp);
                        if (c != 0) return c;
                        return left.item3.CompareTo(right.item3, comp);
                    }
                    case 3:
                    {
                        ForExpressionDownto left = (ForExpressionDownto)this;
                        ForExpressionDownto right = (ForExpressionDownto)other;
                        c = left.item1.CompareTo(right.item1, comp);
                        if (c != 0) return c;
                        c = left.item2.CompareTo(right.item2, comp);
                        if (c != 0) return c;
                        c = left.item3.CompareTo(right.item3, comp);
                        if (c != 0) return c;
                        return left.item4.CompareTo(right.item4, comp);
                    }
                    // Tag 0 has no case of its own and is handled here as the stepless upto node,
                    // which has three fields instead of four.
                    default:
                    {
                        ForExpressionUptoNoStep left = (ForExpressionUptoNoStep)this;
                        ForExpressionUptoNoStep right = (ForExpressionUptoNoStep)other;
                        c = left.item1.CompareTo(right.item1, comp);
                        if (c != 0) return c;
                        c = left.item2.CompareTo(right.item2, comp);
                        if (c != 0) return c;
                        return left.item3.CompareTo(right.item3, comp);
                    }
                }
            }

            /// <summary>
            /// Seeds the hash with the shape's tag so that nodes of different shapes with identical
            /// fields still tend to hash apart. Fields are mixed from last to first, and the
            /// supplied comparer is passed to each one.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash;
                switch (Tag)
                {
                    case 1:
                    {
                        ForExpressionUpto node = (ForExpressionUpto)this;
                        // The seed 1 matches the tag that ForExpressionUpto passes to its base
                        // constructor.
                        hash = 1;
                        // Four-field shapes mix item4 first and item1 last. Reordering these calls
                        // would change every hash this shape produces.
                        hash = Mix(hash, node.item4.GetHashCode(comp));
                        hash = Mix(hash, node.item3.GetHashCode(comp));
                        hash = Mix(hash, node.item2.GetHashCode(comp));
                        hash = Mix(hash, node.item1.GetHashCode(comp));
                        return hash;
                    }
                    case 2:
                    {
                        ForExpressionDowntoNoStep node = (ForExpressionDowntoNoStep)this;
                        // Downto without a step has the same three field types as stepless upto,
                        // so its seed of 2 instead of 0 is the only thing separating their hashes.
                        hash = 2;
                        hash = Mix(hash, node.item3.GetHashCode(comp));
                        hash = Mix(hash, node.item2.GetHashCode(comp));
                        hash = Mix(hash, node.item1.GetHashCode(comp));
                        return hash;
                    }
                    case 3:
                    {
                        ForExpressionDownto node = (ForExpressionDownto)this;
                        hash = 3;
                        hash = Mix(hash, node.item4.GetHashCode(comp));
                        hash = Mix(hash, node.item3.GetHashCode(comp));
                        hash = Mix(hash, node.item2.GetHashCode(comp));
                        hash = Mix(hash, node.item1.GetHashCode(comp));
                        return hash;
                    }
                    default:
                    {
                        ForExpressionUptoNoStep node = (ForExpressionUptoNoStep)this;
                        // With a seed of 0 both shifts give 0, so the first Mix step reduces to
                        // the item3 hash plus -1640531527.
                        hash = 0;
                        hash = Mix(hash, node.item3.GetHashCode(comp));
                        hash = Mix(hash, node.item2.GetHashCode(comp));
                        hash = Mix(hash, node.item1.GetHashCode(comp));
                        return hash;
                    }
                }
            }

            /// <summary>
            /// Sealed, so no subclass can drift away from the structural hash that Equals relies
            /// on. It delegates to the comparer overload using FSharp.Core's generic equality
            /// comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Uses an as-cast, so a null or unrelated object returns false instead of throwing,
            /// unlike CompareTo. A tag mismatch also returns false before any field is touched.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                forExpression other = obj as forExpression;
                if (other == null || _tag != other._tag)
                {
                    return false;
                }
                switch (Tag)
                {
                    case 1:
                    {
                        ForExpressionUpto left = (ForExpressionUpto)this;
                        ForExpressionUpto right = (ForExpressionUpto)other;
                        // The && chain short-circuits, so the first unequal field stops the
                        // comparison and the later fields are never checked.
                        return left.item1.Equals(right.item1, comp)
                            && left.item2.Equals(right.item2, comp)
                            && left.item3.Equals(right.item3, comp)
                            && left.item4.Equals(right.item4, comp);
                    }
                    case 2:
                    {
                        ForExpressionDowntoNoStep left = (ForExpressionDowntoNoStep)this;
                        ForExpressionDowntoNoStep right = (ForExpressionDowntoNoStep)other;
                        return left.item1.Equals(right.item1, comp)
                            && left.item2.Equals(right.item2, comp)
                            && left.item3.Equals(right.item3, comp);
                    }
                    case 3:
                    {
                        ForExpressionDownto left = (ForExpressionDownto)this;
                        ForExpressionDownto right = (ForExpressionDownto)other;
                        return left.item1.Equals(right.item1, comp)
                            && left.item2.Equals(right.item2, comp)
                            && left.item3.Equals(right.item3, comp)
                            && left.item4.Equals(right.item4, comp);
                    }
                    default:
                    {
                        ForExpressionUptoNoStep left = (ForExpressionUptoNoStep)this;
                        ForExpressionUptoNoStep right = (ForExpressionUptoNoStep)other;
                        return left.item1.Equals(right.item1, comp)
                            && left.item2.Equals(right.item2, comp)
                            && left.item3.Equals(right.item3, comp);
                    }
                }
            }

            /// <summary>
            /// Has the same structure as the comparer overload, but calls each field's own Equals
            /// with no comparer, so how the fields define equality decides the result.
            /// </summary>
            public bool Equals(forExpression obj)
            {
                if (obj == null || _tag != obj._tag)
                {
                    return false;
                }
                switch (Tag)
                {
                    case 1:
                    {
                        ForExpressionUpto left = (ForExpressionUpto)this;
                        ForExpressionUpto right = (ForExpressionUpto)obj;
                        return left.item1.Equals(right.item1)
                            && left.item2.Equals(right.item2)
                            && left.item3.Equals(right.item3)
                            && left.item4.Equals(right.item4);
                    }
                    case 2:
                    {
                        ForExpressionDowntoNoStep left = (ForExpressionDowntoNoStep)this;
                        ForExpressionDowntoNoStep right = (ForExpressionDowntoNoStep)obj;
                        return left.item1.Equals(right.item1)
                            && left.item2.Equals(right.item2)
                            && left.item3.Equals(right.item3);
                    }
                    case 3:
                    {
                        ForExpressionDownto left = (ForExpressionDownto)this;
                        ForExpressionDownto right = (ForExpressionDownto)obj;
                        return left.item1.Equals(right.item1)
                            && left.item2.Equals(right.item2)
                            && left.item3.Equals(right.item3)
                            && left.item4.Equals(right.item4);
                    }
                    default:
                    {
                        ForExpressionUptoNoStep left = (ForExpressionUptoNoStep)this;
                        ForExpressionUptoNoStep right = (ForExpressionUptoNoStep)obj;
                        return left.item1.Equals(right.item1)
                            && left.item2.Equals(right.item2)
                            && left.item3.Equals(right.item3);
                    }
                }
            }

            /// <summary>
            /// Sealed, and routes any forExpression to the typed Equals above, so both entry points
            /// give the same answer. Any other object, or null, returns false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                forExpression other = obj as forExpression;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Stepless upto loop, holding an assignment expression, a loop target and the body
            /// list. Its constructor passes tag 0, which is why every switch above reaches it
            /// through the default branch.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(ForExpressionUptoNoStepProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForExpressionUptoNoStep : forExpression
            {
                /// <summary>
                /// The raw fields are hidden from the debugger's variable view. The public Item
                /// properties below return the same references.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly assignmentExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly forExpressionTarget item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item3;

                /// <summary>
                /// Internal, so only code in this assembly can build the node. The fields are
                /// readonly and are set only here.
                /// </summary>
                internal ForExpressionUptoNoStep(assignmentExpression item1, forExpressionTarget item2, expressionList item3) : base(0)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public assignmentExpression Item1 { get { return item1; } }
                public forExpressionTarget Item2 { get { return item2; } }
                public expressionList Item3 { get { return item3; } }
            }

            /// <summary>
            /// Upto loop with a step. It adds a simpleExpression as item3 between the target and
            /// the body list, which shifts the body to item4, and it passes tag 1.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(ForExpressionUptoProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForExpressionUpto : forExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly assignmentExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly forExpressionTarget item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item3;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item4;

                /// <summary>
                /// The arguments are stored in the same order that equality, hashing and comparison
                /// visit them.
                /// </summary>
                internal ForExpressionUpto(assignmentExpression item1, forExpressionTarget item2, simpleExpression item3, expressionList item4) : base(1)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }

                public assignmentExpression Item1 { get { return item1; } }
                public forExpressionTarget Item2 { get { return item2; } }
                public simpleExpression Item3 { get { return item3; } }
                public expressionList Item4 { get { return item4; } }
            }

            /// <summary>
            /// Downto loop without a step. Its fields match the stepless upto node exactly, so only
            /// tag 2 keeps the two apart in equality, ordering and hashing.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(ForExpressionDowntoNoStepProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForExpressionDowntoNoStep : forExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly assignmentExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly forExpressionTarget item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item3;

                /// <summary>
                /// Passing 2 here is what sends this type to case 2 in each switch. A different
                /// number would make those casts fail.
                /// </summary>
                internal ForExpressionDowntoNoStep(assignmentExpression item1, forExpressionTarget item2, expressionList item3) : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public assignmentExpression Item1 { get { return item1; } }
                public forExpressionTarget Item2 { get { return item2; } }
                public expressionList Item3 { get { return item3; } }
            }

            /// <summary>
            /// Downto loop with a step, with the same four-field layout as ForExpressionUpto but
            /// marked with tag 3.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(ForExpressionDowntoProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForExpressionDownto : forExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly assignmentExpression item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly forExpressionTarget item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item3;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly expressionList item4;

                /// <summary>
                /// Passing 3 must stay in step with the case 3 branches above, which cast to this
                /// type.
                /// </summary>
                internal ForExpressionDownto(assignmentExpression item1, forExpressionTarget item2, simpleExpression item3, expressionList item4) : base(3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }

                public assignmentExpression Item1 { get { return item1; } }
                public forExpressionTarget Item2 { get { return item2; } }
                public simpleExpression Item3 { get { return item3; } }
                public expressionList Item4 { get { return item4; } }
            }

            internal partial class ForExpressionUptoNoStepProxy
            {
                /// <summary>
                /// Keeps the inspected node for the debugger's proxy view, and the field itself is
                /// hidden from that view.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ForExpressionUptoNoStep _obj;

                /// <summary>
                /// The debugger builds this proxy through a constructor that takes the inspected
                /// type, as required by the DebuggerTypeProxy attribute on ForExpressionUptoNoStep.
                /// </summary>
                public ForExpressionUptoNoStepProxy(ForExpressionUptoNoStep obj)
                {
                    _obj = obj;
                }
            }
        }
    }
}
