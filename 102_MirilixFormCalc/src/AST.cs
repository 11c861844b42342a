/*
 * Defines tree nodes for two expression levels: unary nodes, which wrap a primary operand or
 * another unary node under a sign or NOT, and multiplicative nodes, which chain unary operands by
 * multiplication or division. Each abstract base holds one nested subclass per case. Ordering
 * compares case tags first and, only when they match, recurses into the children through
 * LanguagePrimitives comparers. Hashing seeds with the tag and folds in child hashes.
 * Multiplicative chains nest to the left, because item1 is itself a multiplicative node and item2
 * is one unary operand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class unaryExpression
            : IEquatable<Mirilix.FormCalc.AST.unaryExpression>, IComparable<Mirilix.FormCalc.AST.unaryExpression>, IStructuralEquatable, IStructuralComparable, IComparable
        {
            /// <summary>
            /// Orders nodes by case number first, then by their single child. The case numbers come
            /// from each subclass constructor: UnaryExpression 0, POS 1, NEG 2, NOT 3. Comparing
            /// against null returns 1, so non-null nodes sort after null.
            /// </summary>
            public int CompareTo(Mirilix.FormCalc.AST.unaryExpression obj)
            {
                if (this == null)
                    return (obj == null) ? 0 : -1;
                if (obj == null)
                    return 1;
                // Different cases return the raw tag difference without looking at operands. For
                // example, a NEG node (2) compared with a POS node (1) returns 1, so any negation
                // sorts after any plus-sign node.
                if (_tag != obj._tag)
                    return _tag - obj._tag;
                switch (Tag)
                {
                // The default label shares the case-0 branch, so a tag outside 0–3 reaches the
                // UnaryExpression cast.
                case 0:
                default:
                    {
                        var self = (Mirilix.FormCalc.AST.unaryExpression.UnaryExpression)this;
                        var other = (Mirilix.FormCalc.AST.unaryExpression.UnaryExpression)obj;
                        // The child is a primaryExpression. Comparison is delegated to its
                        // structural CompareTo with F#'s generic comparer, so the order of leaves
                        // decides the order of plain unary nodes.
                        return self.item.CompareTo((object)other.item, LanguagePrimitives.GenericComparer);
                    }
                case 1:
                    {
                        var self = (Mirilix.FormCalc.AST.unaryExpression.POSUnaryExpression)this;
                        var other = (Mirilix.FormCalc.AST.unaryExpression.POSUnaryExpression)obj;
                        // The child is itself a unaryExpression, so comparison recurses through
                        // stacked signs. For example, comparing -(-x) with -x: both have tag 2, so
                        // their items are compared. Those are NEG(x), tag 2, and the plain node x,
                        // tag 0. That returns 2, so -(-x) sorts after -x.
                        return self.item.CompareTo((object)other.item, LanguagePrimitives.GenericComparer);
                    }
                case 2:
                    {
                        var self = (Mirilix.FormCalc.AST.unaryExpression.NEGUnaryExpression)this;
                        var other = (Mirilix.FormCalc.AST.unaryExpression.NEGUnaryExpression)obj;
                        return self.item.CompareTo((object)other.item, LanguagePrimitives.GenericComparer);
                    }
                case 3:
                    {
                        var self = (Mirilix.FormCalc.AST.unaryExpression.NOTUnaryExpression)this;
                        var other = (Mirilix.FormCalc.AST.unaryExpression.NOTUnaryExpression)obj;
                        return self.item.CompareTo((object)other.item, LanguagePrimitives.GenericComparer);
                    }
                }
            }

            /// <summary>
            /// A non-null argument of another type makes the cast throw InvalidCastException. A
            /// null argument casts to null and returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Mirilix.FormCalc.AST.unaryExpression)obj);
            }

            /// <summary>
            /// The hash seeds with the case number and then mixes in one child hash, so nodes with
            /// equal children but different cases start from different seeds. Arithmetic wraps
            /// silently in the default unchecked context.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                    return 0;
                else
                {
                    int hashCode = default(int);
                    switch (Tag)
                    {
                    case 0:
                    default:
                        {
                            var expression = (Mirilix.FormCalc.AST.unaryExpression.UnaryExpression)this;
                            hashCode = 0;
                            // With seed 0 both shifts give 0, so the result is -1640531527 plus
                            // the child hash. For seed 1 (case 1 below) the step gives 64 + 0 -
                            // 1640531527 = -1640531463 plus the child hash.
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item.GetHashCode(comp));
                            return hashCode;
                        }
                    case 1:
                        {
                            var expression = (Mirilix.FormCalc.AST.unaryExpression.POSUnaryExpression)this;
                            hashCode = 1;
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item.GetHashCode(comp));
                            return hashCode;
                        }
                    case 2:
                        {
                            var expression = (Mirilix.FormCalc.AST.unaryExpression.NEGUnaryExpression)this;
                            hashCode = 2;
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item.GetHashCode(comp));
                            return hashCode;
                        }
                    case 3:
                        {
                            var expression = (Mirilix.FormCalc.AST.unaryExpression.NOTUnaryExpression)this;
                            hashCode = 3;
                            // Seed 3 yields 192 before the constant is added, compared with 128
                            // for seed 2, so NOT and NEG over the same operand get different
                            // hashes.
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item.GetHashCode(comp));
                            return hashCode;
                        }
                    }
                }
            }

            /// <summary>
            /// Uses F#'s generic equality comparer for child hashes, so the result matches what the
            /// structural path produces with that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public sealed override bool Equals(object obj)
            {
                // The `as` cast turns both null and objects of other types into null, so those
                // cases return false instead of throwing.
                var yn = obj as Mirilix.FormCalc.AST.unaryExpression;
                if (ReferenceEquals(yn, null))
                {
                    return false;
                }
                // Dispatches to the typed Equals overload, keeping equality structural rather than
                // by reference.
                return Equals(yn);
            }
    
            /// <summary>
            /// The case that wraps a primaryExpression leaf with no operator. Its constructor
            /// passes tag 0 to the base. The debugger shows the proxy's Item instead of the raw
            /// field.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Mirilix.FormCalc.AST.unaryExpression.UnaryExpressionProxy))]
            public class UnaryExpression : Mirilix.FormCalc.AST.unaryExpression
            {
                /// <summary>
                /// Hidden from the debugger because the proxy already shows it as Item, so it would
                /// otherwise appear twice.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Mirilix.FormCalc.AST.primaryExpression item;

                /// <summary>
                /// Internal, so nodes of this case can only be built inside the assembly.
                /// </summary>
                [DebuggerNonUserCode]
                internal UnaryExpression(Mirilix.FormCalc.AST.primaryExpression item) : base(0)
                {
                    this.item = item;
                }

                /// <summary>
                /// Marks the property as field 0 of union case 0, so F# reflection and printing can
                /// map it back to its case and position.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.primaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            
            /// <summary>
            /// Unary plus over another unaryExpression, tag 1. Because the child has the same base
            /// type, signs can stack to any depth.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Mirilix.FormCalc.AST.unaryExpression.POSUnaryExpressionProxy))]
            public class POSUnaryExpression : Mirilix.FormCalc.AST.unaryExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Mirilix.FormCalc.AST.unaryExpression item;

                /// <summary>
                /// Passes tag 1, which CompareTo and GetHashCode use to tell this case apart from
                /// the other three.
                /// </summary>
                [DebuggerNonUserCode]
                internal POSUnaryExpression(Mirilix.FormCalc.AST.unaryExpression item) : base(1)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.unaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            
            /// <summary>
            /// Negation over another unaryExpression, tag 2, stacking the same way as the plus
            /// case.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Mirilix.FormCalc.AST.unaryExpression.NEGUnaryExpressionProxy))]
            public class NEGUnaryExpression : Mirilix.FormCalc.AST.unaryExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Mirilix.FormCalc.AST.unaryExpression item;

                /// <summary>
                /// Passes tag 2. Changing any of these constructor tags would reorder sorting and
                /// change hash values.
                /// </summary>
                [DebuggerNonUserCode]
                internal NEGUnaryExpression(Mirilix.FormCalc.AST.unaryExpression item) : base(2)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.unaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            
            /// <summary>
            /// Logical NOT over another unaryExpression, tag 3. It is the highest tag, so it sorts
            /// after every other unary case.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Mirilix.FormCalc.AST.unaryExpression.NOTUnaryExpressionProxy))]
            public class NOTUnaryExpression : Mirilix.FormCalc.AST.unaryExpression
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Mirilix.FormCalc.AST.unaryExpression item;

                /// <summary>
                /// Passes tag 3.
                /// </summary>
                [DebuggerNonUserCode]
                internal NOTUnaryExpression(Mirilix.FormCalc.AST.unaryExpression item) : base(3)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.unaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            
            /// <summary>
            /// Debugger view for the plain case that exposes only Item. The field it wraps is
            /// hidden so the debugger does not show it twice.
            /// </summary>
            internal class UnaryExpressionProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Mirilix.FormCalc.AST.unaryExpression.UnaryExpression _obj;
    
                [DebuggerNonUserCode]
                public UnaryExpressionProxy(Mirilix.FormCalc.AST.unaryExpression.UnaryExpression obj)
                {
                    _obj = obj;
                }
                
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.primaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        // Reads the internal field directly, which works because the proxy is
                        // nested in the same type.
                        return _obj.item;
                    }
                }
            }
            
            /// <summary>
            /// Debugger view for the plus case, laid out like the other proxies.
            /// </summary>
            internal class POSUnaryExpressionProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Mirilix.FormCalc.AST.unaryExpression.POSUnaryExpression _obj;
    
                [DebuggerNonUserCode]
                public POSUnaryExpressionProxy(Mirilix.FormCalc.AST.unaryExpression.POSUnaryExpression obj)
                {
                    _obj = obj;
                }
                
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.unaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
            
            /// <summary>
            /// Debugger view for the negation case.
            /// </summary>
            internal class NEGUnaryExpressionProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Mirilix.FormCalc.AST.unaryExpression.NEGUnaryExpression _obj;
    
                [DebuggerNonUserCode]
                public NEGUnaryExpressionProxy(Mirilix.FormCalc.AST.unaryExpression.NEGUnaryExpression obj)
                {
                    _obj = obj;
                }
                
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.unaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
            
            /// <summary>
            /// Debugger view for the NOT case.
            /// </summary>
            internal class NOTUnaryExpressionProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Mirilix.FormCalc.AST.unaryExpression.NOTUnaryExpression _obj;
    
                [DebuggerNonUserCode]
                public NOTUnaryExpressionProxy(Mirilix.FormCalc.AST.unaryExpression.NOTUnaryExpression obj)
                {
                    _obj = obj;
                }
                
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public Mirilix.FormCalc.AST.unaryExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }
        
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class multiplicativeExpression
            : IEquatable<Mirilix.FormCalc.AST.multiplicativeExpression>, IComparable<Mirilix.FormCalc.AST.multiplicativeExpression>, IStructuralEquatable, IStructuralComparable, IComparable
        {
            /// <summary>
            /// Internal constructor, so only the nested case classes of this assembly can derive
            /// from this type. Unlike unaryExpression, this one passes no tag.
            /// </summary>
            [DebuggerNonUserCode]
            internal multiplicativeExpression()
            {
            }
            /// <summary>
            /// Factory for case 0, a single unary operand with no operator. The attribute tells F#
            /// reflection which case this factory builds.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Mirilix.FormCalc.AST.multiplicativeExpression NewMultiplicativeExpression(Mirilix.FormCalc.AST.unaryExpression item)
            {
                return new Mirilix.FormCalc.AST.multiplicativeExpression.MultiplicativeExpression(item);
            }
            
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsMultiplicativeExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Mirilix.FormCalc.AST.multiplicativeExpression.MultiplicativeExpression;
                }
            }
            
            /// <summary>
            /// Factory for multiplication. Its left side is a whole multiplicative chain and its
            /// right side is one unary operand. For example, a*b*c becomes MUL(MUL(a, b), c).
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static Mirilix.FormCalc.AST.multiplicativeExpression NewMULMultiplicativeExpression(Mirilix.FormCalc.AST.multiplicativeExpression item1, Mirilix.FormCalc.AST.unaryExpression item2)
            {
                return new Mirilix.FormCalc.AST.multiplicativeExpression.MULMultiplicativeExpression(item1, item2);
            }
            
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsMULMultiplicativeExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Mirilix.FormCalc.AST.multiplicativeExpression.MULMultiplicativeExpression;
                }
            }
            
            /// <summary>
            /// Factory for division, shaped like multiplication. For example, a*b/c becomes
            /// DIV(MUL(a, b), c).
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static Mirilix.FormCalc.AST.multiplicativeExpression NewDIVMultiplicativeExpression(Mirilix.FormCalc.AST.multiplicativeExpression item1, Mirilix.FormCalc.AST.unaryExpression item2)
            {
                return new Mirilix.FormCalc.AST.multiplicativeExpression.DIVMultiplicativeExpression(item1, item2);
            }
            
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIVMultiplicativeExpression
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Mirilix.FormCalc.AST.multiplicativeExpression.DIVMultiplicativeExpression;
                }
            }
            
            /// <summary>
            /// Derived from the runtime type instead of a stored field: DIV gives 2, MUL gives 1,
            /// and anything else gives 0. Adding a case means adding a test here, or it would
            /// silently report 0.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    if (this is Mirilix.FormCalc.AST.multiplicativeExpression.DIVMultiplicativeExpression)
                        return 2;
                    if (this is Mirilix.FormCalc.AST.multiplicativeExpression.MULMultiplicativeExpression)
                        return 1;
                    return 0;
                }
            }
            
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Formats the node with F#'s structured %A printer for the debugger's display
                // string.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Mirilix.FormCalc.AST.multiplicativeExpression, string>>(new PrintfFormat<FSharpFunc<Mirilix.FormCalc.AST.multiplicativeExpression, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
    
            /// <summary>
            /// Orders by tag first, then lexicographically by left operand and then right operand.
            /// For example, a*b compared with a/b returns 1 − 2 = −1. a*b compared with a*c finds
            /// equal item1 values and returns the comparison of b with c.
            /// </summary>
            public int CompareTo(Mirilix.FormCalc.AST.multiplicativeExpression obj)
            {
                if (this == null)
                    return (obj == null) ? 0 : -1;
                if (obj == null)
                    return 1;
                var tag1 = this.Tag;
                var tag2 = obj.Tag;
                if (tag1 != tag2)
                    return tag1 - tag2;
                
                switch (Tag)
                {
                case 0:
                default:
                    {
                        var self = (MultiplicativeExpression)this;
                        var other = (MultiplicativeExpression)obj;
                        // The single-operand case compares its unary child using the generic
                        // comparer.
                        return self.item.CompareTo((object)other.item, LanguagePrimitives.GenericComparer);
                    }
                case 1:
                    {
                        var self = (MULMultiplicativeExpression)this;
                        var other = (MULMultiplicativeExpression)obj;
                        int c1 = self.item1.CompareTo((object)other.item1, LanguagePrimitives.GenericComparer);
                        // Right operands are compared only when the left chains tie, so
                        // differences further left decide the order first.
                        if (c1 != 0) return c1;
                        return self.item2.CompareTo((object)other.item2, LanguagePrimitives.GenericComparer);
                    }
                case 2:
                    {
                        var self = (DIVMultiplicativeExpression)this;
                        var other = (DIVMultiplicativeExpression)obj;
                        int c2 = self.item1.CompareTo((object)other.item1, LanguagePrimitives.GenericComparer);
                        if (c2 != 0) return c2;
                        return self.item2.CompareTo((object)other.item2, LanguagePrimitives.GenericComparer);
                    }
                }
            }

            /// <summary>
            /// Casts and then uses the typed overload. Non-multiplicative arguments make the cast
            /// throw, and null returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Mirilix.FormCalc.AST.multiplicativeExpression)obj);
            }

            /// <summary>
            /// Structural overload that hands the caller's comparer down to every child instead of
            /// the generic one. This lets a custom comparer reach the leaves of the tree.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // A non-null object of another type throws InvalidCastException here, before any
                // tag is read.
                var target = (Mirilix.FormCalc.AST.multiplicativeExpression)obj;
                if (this == null)
                    return ((Mirilix.FormCalc.AST.multiplicativeExpression)obj == null) ? 0 : -1;
                if ((Mirilix.FormCalc.AST.multiplicativeExpression)obj == null)
                    return 1;
                var tag1 = this.Tag;
                var tag2 = ((Mirilix.FormCalc.AST.multiplicativeExpression)obj).Tag;
                if (tag1 != tag2)
                    return tag1 - tag2;
                
                // Tags are already equal at this point, so `other` can be cast to the same case as
                // this node.
                switch (Tag)
                {
                case 0:
                default:
                    {
                        var self = (MultiplicativeExpression)this;
                        var other = (MultiplicativeExpression)target;
                        return self.item.CompareTo((object)other.item, comp);
                    }
                case 1:
                    {
                        var self = (MULMultiplicativeExpression)this;
                        var other = (MULMultiplicativeExpression)target;
                        // Left chain first, then the right operand, the same order as the typed
                        // CompareTo. This keeps the two overloads consistent when given the
                        // generic comparer.
                        int c1 = self.item1.CompareTo((object)other.item1, comp);
                        if (c1 != 0) return c1;
                        return self.item2.CompareTo((object)other.item2, comp);
                    }
                case 2:
                    {
                        var self = (DIVMultiplicativeExpression)this;
                        var other = (DIVMultiplicativeExpression)target;
                        int c2 = self.item1.CompareTo((object)other.item1, comp);
                        if (c2 != 0) return c2;
                        return self.item2.CompareTo((object)other.item2, comp);
                    }
                }
            }

            /// <summary>
            /// Seeds with the tag and then folds in the children. Equal nodes therefore hash
            /// equally as long as children hash consistently under the same comparer.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                    return 0;
                else
                {
                    int hashCode = default(int);
                    
                    switch (Tag)
                    {
                    case 0:
                    default:
                        {
                            var expression = (MultiplicativeExpression)this;
                            hashCode = 0;
                            // For case 0 the seed contributes nothing to the shift, leaving
                            // -1640531527 plus the unary child's hash.
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item.GetHashCode(comp));
                            return hashCode;
                        }
                    case 1:
                        {
                            var expression = (MULMultiplicativeExpression)this;
                            hashCode = 1;
                            // Two-operand cases mix item2 first and item1 second. For MUL with
                            // seed 1, the first step gives h1 = 64 − 1640531527 + H(item2). The
                            // second gives (h1<<6) + (h1>>2) − 1640531527 + H(item1). Swapping the
                            // operands usually changes the hash.
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item2.GetHashCode(comp));
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item1.GetHashCode(comp));
                            return hashCode;
                        }
                    case 2:
                        {
                            var expression = (DIVMultiplicativeExpression)this;
                            hashCode = 2;
                            // Division uses the same mixing with seed 2, so a*b and a/b over
                            // identical operands start from different seeds.
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item2.GetHashCode(comp));
                            hashCode = (((((hashCode) << 6) + ((hashCode) >> 2)) + (-1640531527)) + expression.item1.GetHashCode(comp));
                            return hashCode;
                        }
                    }
                }
            }

            /// <summary>
            /// Sealed so subclasses cannot break agreement with Equals. It routes through the
            /// generic equality comparer, like the unary base.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}
