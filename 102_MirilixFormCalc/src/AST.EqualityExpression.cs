/*
 * Defines immutable tree nodes in the shape of FSharp.Core union types, with an abstract base per
 * node kind and one nested class per case that holds its operands in readonly fields set once by
 * an internal constructor. An equalityExpression is either a single relationalExpression or a
 * left-nested chain link (EQEqualityExpression or NEEqualityExpression) whose left operand is
 * another equalityExpression. logicalAndExpression chains equalityExpressions the same way.
 * Ordering, hashing and equality first rank the cases by a tag number and only then recurse into
 * operands, left operand first, so two trees match by structure rather than by reference. Debugger
 * proxy classes show the operands under Item names while the raw fields stay hidden.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class equalityExpression : IEquatable<equalityExpression>, IStructuralEquatable, IComparable<equalityExpression>, IComparable, IStructuralComparable
        {
            // Cases
            [DebuggerTypeProxy(typeof(equalityExpression.EqualityExpressionDebugTypeProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class EqualityExpression : equalityExpression
            {
                /// <summary>
                /// Sole operand of the single-operand case. It is hidden from the debugger so that
                /// the proxy's Item property is shown instead; comparison and hashing read this
                /// field directly.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly relationalExpression item;

                /// <summary>
                /// Only code in the same assembly can create this case. The operand is stored as
                /// given, with no null check.
                /// </summary>
                [DebuggerNonUserCode]
                internal EqualityExpression(relationalExpression item)
                    : base()
                {
                    this.item = item;
                }

                /// <summary>
                /// Public read-only view of the operand. The mapping attribute marks it as field 0
                /// of union case 0, the same case number that the comparison methods assign to this
                /// class.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public relationalExpression Item
                {
                    [DebuggerNonUserCode]
                    get { return this.item; }
                }
            }

            /// <summary>
            /// Chain link whose left operand is itself an equalityExpression, so chains nest to the
            /// left: operands a, b, c joined by this case become
            /// EQEqualityExpression(EQEqualityExpression(EqualityExpression(a), b), c).
            /// </summary>
            [DebuggerTypeProxy(typeof(equalityExpression.EQEqualityExpressionDebugTypeProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class EQEqualityExpression : equalityExpression
            {
                /// <summary>
                /// Left operand, which may be a whole nested chain.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly equalityExpression item1;

                /// <summary>
                /// Right operand, always a single relationalExpression.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly relationalExpression item2;

                /// <summary>
                /// Stores both operands without checks. Once built, the node cannot be changed.
                /// </summary>
                [DebuggerNonUserCode]
                internal EQEqualityExpression(equalityExpression item1, relationalExpression item2)
                    : base()
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                /// <summary>
                /// The mapping numbers (1, 0) and (1, 1) mean case 1, fields 0 and 1, which matches
                /// the tag 1 used for this class in CompareTo, GetHashCode and Equals.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public equalityExpression Item1
                {
                    [DebuggerNonUserCode]
                    get { return this.item1; }
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public relationalExpression Item2
                {
                    [DebuggerNonUserCode]
                    get { return this.item2; }
                }
            }

            /// <summary>
            /// Has the same shape as EQEqualityExpression and differs only by its class, which
            /// gives it tag 2 and a hash seed of 2. Because of this, an NE node and an EQ node with
            /// equal operands never compare equal.
            /// </summary>
            [DebuggerTypeProxy(typeof(equalityExpression.NEEqualityExpressionDebugTypeProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NEEqualityExpression : equalityExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly equalityExpression item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly relationalExpression item2;

                /// <summary>
                /// Stores both operands without checks, exactly as the EQEqualityExpression
                /// constructor does.
                /// </summary>
                [DebuggerNonUserCode]
                internal NEEqualityExpression(equalityExpression item1, relationalExpression item2)
                    : base()
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                /// <summary>
                /// Case 2, field 0: the left operand chain.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public equalityExpression Item1
                {
                    [DebuggerNonUserCode]
                    get { return this.item1; }
                }

                /// <summary>
                /// Case 2, field 1: the right relational operand.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                public relationalExpression Item2
                {
                    [DebuggerNonUserCode]
                    get { return this.item2; }
                }
            }

            // Debugger proxies
            internal class EqualityExpressionDebugTypeProxy
            {
                /// <summary>
                /// Node being inspected. Because the proxy is nested in equalityExpression, it can
                /// read the case's internal field directly.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal EqualityExpression _obj;

                /// <summary>
                /// The debugger builds this proxy with the node being inspected, as named by the
                /// DebuggerTypeProxy attribute on EqualityExpression.
                /// </summary>
                [DebuggerNonUserCode]
                public EqualityExpressionDebugTypeProxy(EqualityExpression obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Operand shown in the debugger's view of a single-operand node.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public relationalExpression Item
                {
                    [DebuggerNonUserCode]
                    get { return _obj.item; }
                }
            }

            /// <summary>
            /// Debugger view for EQEqualityExpression that lists both operands.
            /// </summary>
            internal class EQEqualityExpressionDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal EQEqualityExpression _obj;

                /// <summary>
                /// Built by the debugger with the EQ node being viewed.
                /// </summary>
                [DebuggerNonUserCode]
                public EQEqualityExpressionDebugTypeProxy(EQEqualityExpression obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Left operand as the debugger shows it.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public equalityExpression Item1
                {
                    [DebuggerNonUserCode]
                    get { return _obj.item1; }
                }

                /// <summary>
                /// Right operand as the debugger shows it.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public relationalExpression Item2
                {
                    [DebuggerNonUserCode]
                    get { return _obj.item2; }
                }
            }

            /// <summary>
            /// Debugger view for NEEqualityExpression. It mirrors the EQ proxy.
            /// </summary>
            internal class NEEqualityExpressionDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal NEEqualityExpression _obj;

                /// <summary>
                /// Built by the debugger with the NE node being viewed.
                /// </summary>
                [DebuggerNonUserCode]
                public NEEqualityExpressionDebugTypeProxy(NEEqualityExpression obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public equalityExpression Item1
                {
                    [DebuggerNonUserCode]
                    get { return _obj.item1; }
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                public relationalExpression Item2
                {
                    [DebuggerNonUserCode]
                    get { return _obj.item2; }
                }
            }

            // Comparison
            public int CompareTo(equalityExpression obj)
            {
                // Orders nodes first by case and then by operands. A non-null receiver compared
                // with null returns 1, so null sorts first.
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Tags are NE=2, EQ=1, plain=0. For example, an NE node compared with a
                        // plain node yields 2 - 0 = 2, and an EQ node compared with an NE node
                        // yields 1 - 2 = -1.
                        int thisTag = this is NEEqualityExpression ? 2 : (this is EQEqualityExpression ? 1 : 0);
                        int y = obj is NEEqualityExpression ? 2 : (obj is EQEqualityExpression ? 1 : 0);
                        if (thisTag == y)
                        {
                            // Both nodes carry the same tag here, so once this node is known to be
                            // EQ, the cast of obj below cannot fail.
                            EQEqualityExpression eqThis = this as EQEqualityExpression;
                            if (eqThis != null)
                            {
                                EQEqualityExpression eqOther = (EQEqualityExpression)obj;
                                // The left operands are compared first with FSharp.Core's generic
                                // comparer. The right operands are looked at only when the left
                                // ones tie.
                                int result = eqThis.item1.CompareTo((object)eqOther.item1, LanguagePrimitives.GenericComparer);
                                if (result != 0)
                                {
                                    return result;
                                }
                                return eqThis.item2.CompareTo((object)eqOther.item2, LanguagePrimitives.GenericComparer);
                            }
                            NEEqualityExpression neThis = this as NEEqualityExpression;
                            if (neThis != null)
                            {
                                NEEqualityExpression neOther = (NEEqualityExpression)obj;
                                // Same left-then-right order as the EQ branch.
                                int result = neThis.item1.CompareTo((object)neOther.item1, LanguagePrimitives.GenericComparer);
                                if (result != 0)
                                {
                                    return result;
                                }
                                return neThis.item2.CompareTo((object)neOther.item2, LanguagePrimitives.GenericComparer);
                            }
                            // With equal tags and neither EQ nor NE, both nodes must be the
                            // single-operand case, so these casts succeed.
                            EqualityExpression plainThis = (EqualityExpression)this;
                            EqualityExpression plainOther = (EqualityExpression)obj;
                            return plainThis.item.CompareTo((object)plainOther.item, LanguagePrimitives.GenericComparer);
                        }
                        // Different cases are ordered by the difference of their tags alone,
                        // without looking at any operand.
                        return thisTag - y;
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// The cast throws InvalidCastException for a non-null argument that is not an
            /// equalityExpression. A null argument passes through and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((equalityExpression)obj);
            }

            /// <summary>
            /// Structural form of the comparison. The caller's comparer is passed down to every
            /// operand comparison, so it governs the whole nested tree, while case order still
            /// comes from the tags.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // Cast up front, so an argument of the wrong type throws before anything is
                // compared.
                equalityExpression other = (equalityExpression)obj;
                if (this != null)
                {
                    if ((equalityExpression)obj != null)
                    {
                        int thisTag = this is NEEqualityExpression ? 2 : (this is EQEqualityExpression ? 1 : 0);
                        int y = other is NEEqualityExpression ? 2 : (other is EQEqualityExpression ? 1 : 0);
                        if (thisTag == y)
                        {
                            EQEqualityExpression eqThis = this as EQEqualityExpression;
                            if (eqThis != null)
                            {
                                EQEqualityExpression eqOther = (EQEqualityExpression)other;
                                // Left chain first with the supplied comparer. The right operand
                                // decides only when the left ones tie.
                                int result = eqThis.item1.CompareTo((object)eqOther.item1, comp);
                                if (result != 0)
                                {
                                    return result;
                                }
                                return eqThis.item2.CompareTo((object)eqOther.item2, comp);
                            }
                            NEEqualityExpression neThis = this as NEEqualityExpression;
                            if (neThis != null)
                            {
                                NEEqualityExpression neOther = (NEEqualityExpression)other;
                                // NE nodes use the same left-then-right order with the supplied
                                // comparer.
                                int result = neThis.item1.CompareTo((object)neOther.item1, comp);
                                if (result != 0)
                                {
                                    return result;
                                }
                                return neThis.item2.CompareTo((object)neOther.item2, comp);
                            }
                            EqualityExpression plainThis = (EqualityExpression)this;
                            EqualityExpression plainOther = (EqualityExpression)other;
                            // Single-operand nodes compare their one operand with the supplied
                            // comparer.
                            return plainThis.item.CompareTo((object)plainOther.item, comp);
                        }
                        return thisTag - y;
                    }
                    return 1;
                }
                if ((equalityExpression)other != null)
                {
                    return -1;
                }
                return 0;
            }

            // HashCode
            public int GetHashCode(IEqualityComparer comp)
            {
                // Hash built from the case tag and the operand hashes, each computed with the
                // given comparer, so that nodes equal under Equals hash alike.
                if (this != null)
                {
                    int hashCode = 0;
                    EQEqualityExpression eqThis = this as EQEqualityExpression;
                    if (eqThis != null)
                    {
                        // The seed is the case tag (EQ = 1), so an EQ node and an NE node with the
                        // same operands start from different values.
                        hashCode = 1;
                        // Each step adds a fixed constant, the operand's hash and (h << 6) + (h >>
                        // 2) of the running value. With seed 1 this is 64 + 0 = 64, so after this
                        // line the hash is the constant plus item2's hash plus 64. The right
                        // operand is mixed in before the left.
                        hashCode = -1640531527 + (eqThis.item2.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                        // The left operand is folded in last, on top of the already mixed
                        // right-operand value.
                        hashCode = -1640531527 + (eqThis.item1.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                        return hashCode;
                    }
                    NEEqualityExpression neThis = this as NEEqualityExpression;
                    if (neThis != null)
                    {
                        // NE seed 2 gives (2 << 6) + (2 >> 2) = 128 at the first step, in place of
                        // the 64 that EQ gets.
                        hashCode = 2;
                        hashCode = -1640531527 + (neThis.item2.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                        hashCode = -1640531527 + (neThis.item1.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                        return hashCode;
                    }
                    EqualityExpression plainThis = (EqualityExpression)this;
                    // With seed 0 the shift term is 0, so the hash is the constant plus the
                    // operand's hash.
                    hashCode = 0;
                    hashCode = -1640531527 + (plainThis.item.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                    return hashCode;
                }
                return 0;
            }

            /// <summary>
            /// Uses FSharp.Core's generic equality comparer, so a plain GetHashCode agrees with the
            /// structural hash under that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            // Equality
            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Returns false when obj is not an equalityExpression or belongs to a different
                // case. Otherwise it compares operands with the supplied comparer, left first, and
                // stops at the first mismatch.
                if (this != null)
                {
                    equalityExpression other = obj as equalityExpression;
                    if (other != null)
                    {
                        // These are the same tag numbers used by CompareTo and as hash seeds.
                        int thisTag = this is NEEqualityExpression ? 2 : (this is EQEqualityExpression ? 1 : 0);
                        int y = other is NEEqualityExpression ? 2 : (other is EQEqualityExpression ? 1 : 0);
                        if (thisTag == y)
                        {
                            EQEqualityExpression eqThis = this as EQEqualityExpression;
                            if (eqThis != null)
                            {
                                EQEqualityExpression eqOther = (EQEqualityExpression)other;
                                // The && stops early, so the right operands are compared only when
                                // the left chains are equal.
                                return eqThis.item1.Equals((object)eqOther.item1, comp) && eqThis.item2.Equals((object)eqOther.item2, comp);
                            }
                            NEEqualityExpression neThis = this as NEEqualityExpression;
                            if (neThis != null)
                            {
                                NEEqualityExpression neOther = (NEEqualityExpression)other;
                                return neThis.item1.Equals((object)neOther.item1, comp) && neThis.item2.Equals((object)neOther.item2, comp);
                            }
                            EqualityExpression plainThis = (EqualityExpression)this;
                            EqualityExpression plainOther = (EqualityExpression)other;
                            // Single-operand nodes are equal exactly when their operands are equal
                            // under comp.
                            return plainThis.item.Equals((object)plainOther.item, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Typed equality used by the object overload. It follows the same case and operand
            /// rules but calls each operand's own Equals without a comparer.
            /// </summary>
            public bool Equals(equalityExpression obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Different tags mean different cases, which makes the nodes unequal no
                        // matter what their operands are.
                        int thisTag = this is NEEqualityExpression ? 2 : (this is EQEqualityExpression ? 1 : 0);
                        int y = obj is NEEqualityExpression ? 2 : (obj is EQEqualityExpression ? 1 : 0);
                        if (thisTag == y)
                        {
                            EQEqualityExpression eqThis = this as EQEqualityExpression;
                            if (eqThis != null)
                            {
                                EQEqualityExpression eqOther = (EQEqualityExpression)obj;
                                // Left chains are compared first, and the right operands only if
                                // the left ones match.
                                return eqThis.item1.Equals(eqOther.item1) && eqThis.item2.Equals(eqOther.item2);
                            }
                            NEEqualityExpression neThis = this as NEEqualityExpression;
                            if (neThis != null)
                            {
                                NEEqualityExpression neOther = (NEEqualityExpression)obj;
                                return neThis.item1.Equals(neOther.item1) && neThis.item2.Equals(neOther.item2);
                            }
                            EqualityExpression plainThis = (EqualityExpression)this;
                            EqualityExpression plainOther = (EqualityExpression)obj;
                            // Both nodes are single-operand cases here, so only their one operand
                            // is compared.
                            return plainThis.item.Equals(plainOther.item);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Routes through the typed Equals. A null argument or one of another type gives false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                equalityExpression other = obj as equalityExpression;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

        }

        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class logicalAndExpression : IEquatable<logicalAndExpression>, IStructuralEquatable, IComparable<logicalAndExpression>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The internal constructor keeps case classes inside this assembly. Other code creates
            /// nodes through NewLogicalAndExpression or NewCombinedLogicalAndExpression.
            /// </summary>
            [DebuggerNonUserCode]
            internal logicalAndExpression()
            {
            }

            // Constructors
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static logicalAndExpression NewLogicalAndExpression(equalityExpression item)
            {
                // The factory returns the base type, so callers tell the cases apart with Tag or
                // the Is properties.
                return new LogicalAndExpression(item);
            }

            /// <summary>
            /// Type test for the single-operand case.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsLogicalAndExpression
            {
                [DebuggerNonUserCode]
                get { return this is LogicalAndExpression; }
            }

            /// <summary>
            /// The left operand is itself a logicalAndExpression, so operands a, b, c chain as
            /// CombinedLogicalAndExpression(CombinedLogicalAndExpression(LogicalAndExpression(a),
            /// b), c).
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static logicalAndExpression NewCombinedLogicalAndExpression(logicalAndExpression item1, equalityExpression item2)
            {
                return new CombinedLogicalAndExpression(item1, item2);
            }

            /// <summary>
            /// Type test for the chained case.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCombinedLogicalAndExpression
            {
                [DebuggerNonUserCode]
                get { return this is CombinedLogicalAndExpression; }
            }

            /// <summary>
            /// Returns 1 for the chained case and 0 otherwise. These match the UnionCase indices on
            /// the factories and the tags in CompareTo.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    if (this is CombinedLogicalAndExpression)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Formats the node with FSharp.Core's printf-style structured formatting. The
                // DebuggerDisplay attribute on this class calls this method to show the node as
                // text.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<logicalAndExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            // Comparison
            public int CompareTo(logicalAndExpression obj)
            {
                // Null sorts first: a non-null receiver compared with null returns 1.
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Tags are combined = 1 and plain = 0, the same values that the Tag
                        // property returns.
                        int thisTag = this is CombinedLogicalAndExpression ? 1 : 0;
                        int y = obj is CombinedLogicalAndExpression ? 1 : 0;
                        if (thisTag == y)
                        {
                            // With equal tags, a node that is not the plain case must be combined
                            // on both sides, so the casts below succeed.
                            if (!(this is LogicalAndExpression))
                            {
                                CombinedLogicalAndExpression combinedThis = (CombinedLogicalAndExpression)this;
                                CombinedLogicalAndExpression combinedOther = (CombinedLogicalAndExpression)obj;
                                // Recurses into the left chain first, which compares the deepest
                                // links first. item2 decides only when the whole left chain ties.
                                int item1Order = combinedThis.item1.CompareTo((object)combinedOther.item1, LanguagePrimitives.GenericComparer);
                                if (item1Order != 0)
                                {
                                    return item1Order;
                                }
                                return combinedThis.item2.CompareTo((object)combinedOther.item2, LanguagePrimitives.GenericComparer);
                            }
                            LogicalAndExpression plainThis = (LogicalAndExpression)this;
                            LogicalAndExpression plainOther = (LogicalAndExpression)obj;
                            // Single-operand nodes compare their one equalityExpression with the
                            // generic comparer.
                            return plainThis.item.CompareTo((object)plainOther.item, LanguagePrimitives.GenericComparer);
                        }
                        // Different cases are ordered by tag alone: a plain node against a
                        // combined node gives 0 - 1 = -1, so plain sorts first.
                        return thisTag - y;
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// The cast throws InvalidCastException for a non-null argument of another type. A null
            /// argument passes through and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((logicalAndExpression)obj);
            }

        }
    }
}
