/*
 * Gives two FormCalc syntax-tree node types, built as closed case hierarchies in the F# union
 * style, their structural equality, ordering and hashing. A for-loop target is either an accessor
 * or a simple expression. Every comparison on it first orders by case, with accessor before simple
 * expression, and then hands the wrapped item either the caller's comparer or the F# generic one.
 * The for-loop expression stores an integer tag given to its constructor and offers four factory
 * methods, one per loop shape. Its ordering compares tags first, then the stored items field by
 * field.
 */
namespace Mirilix.FormCalc
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.FSharp.Core;


    public static partial class AST
    {
        public abstract partial class forExpressionTarget : IEquatable<forExpressionTarget>, IStructuralEquatable, IComparable<forExpressionTarget>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Null sorts below any instance, because 1 is returned. A case index comes from the
            /// runtime type: 0 for accessor and 1 for simple expression. An accessor therefore
            /// always sorts before a simple expression (0 - 1 = -1). Items are compared, using the
            /// F# generic comparer, only when both sides share a case.
            /// </summary>
            public int CompareTo(forExpressionTarget obj)
            {
                if (object.ReferenceEquals(obj, null))
                {
                    return 1;
                }
                // Any instance that is not a simple expression counts as case 0, and the casts
                // below treat it as the accessor case.
                int thisTag = this is ForExpressionTargetSimpleExpression ? 1 : 0;
                int objTag = obj is ForExpressionTargetSimpleExpression ? 1 : 0;
                if (thisTag != objTag)
                {
                    return thisTag - objTag;
                }
                if (this is ForExpressionTargetAccessor)
                {
                    ForExpressionTargetAccessor accessorCase = (ForExpressionTargetAccessor)this;
                    ForExpressionTargetAccessor accessorCase_ = (ForExpressionTargetAccessor)obj;
                    // Both sides are known here to be accessors, so the result is the accessors'
                    // own ordering.
                    return accessorCase.item.CompareTo(accessorCase_.item, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                }
                ForExpressionTargetSimpleExpression simpleCase = (ForExpressionTargetSimpleExpression)this;
                ForExpressionTargetSimpleExpression simpleCase_ = (ForExpressionTargetSimpleExpression)obj;
                return simpleCase.item.CompareTo(simpleCase_.item, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// A null argument passes the cast as null and gets 1 from the typed overload. A
            /// non-null argument of another type fails the cast with InvalidCastException instead
            /// of producing a value.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((forExpressionTarget)obj);
            }

            /// <summary>
            /// This structural overload orders cases the same way as the typed one, but it passes
            /// the caller's comparer down to the item comparison. Nested nodes are then ordered by
            /// the same comparer all the way down.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                forExpressionTarget other = (forExpressionTarget)obj;
                if (object.ReferenceEquals(other, null))
                {
                    return 1;
                }
                // The case index is derived in the same way as in the typed overload, so both
                // overloads agree on which case sorts first.
                int thisTag = this is ForExpressionTargetSimpleExpression ? 1 : 0;
                int otherTag = other is ForExpressionTargetSimpleExpression ? 1 : 0;
                if (thisTag != otherTag)
                {
                    return thisTag - otherTag;
                }
                if (this is ForExpressionTargetAccessor)
                {
                    ForExpressionTargetAccessor accessorCase = (ForExpressionTargetAccessor)this;
                    ForExpressionTargetAccessor accessorCase_ = (ForExpressionTargetAccessor)other;
                    return accessorCase.item.CompareTo(accessorCase_.item, comp);
                }
                ForExpressionTargetSimpleExpression simpleCase = (ForExpressionTargetSimpleExpression)this;
                ForExpressionTargetSimpleExpression simpleCase_ = (ForExpressionTargetSimpleExpression)other;
                return simpleCase.item.CompareTo(simpleCase_.item, comp);
            }

            /// <summary>
            /// The item's hash is mixed with a per-case constant: -1640531527 + item hash + ((tag
            /// &lt;&lt; 6) + (tag &gt;&gt; 2)). For the accessor case the tag is 0, so nothing is
            /// added. For the simple-expression case the tag is 1, giving 64 + 0 = 64, so equal
            /// items in different cases hash 64 apart. The additions wrap on overflow in C#'s
            /// default unchecked context.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int tag;
                if (this is ForExpressionTargetAccessor)
                {
                    ForExpressionTargetAccessor accessorCase = (ForExpressionTargetAccessor)this;
                    tag = 0;
                    return -1640531527 + (accessorCase.item.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                }
                ForExpressionTargetSimpleExpression simpleCase = (ForExpressionTargetSimpleExpression)this;
                tag = 1;
                return -1640531527 + (simpleCase.item.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
            }

            /// <summary>
            /// The F# generic equality comparer is used here so that the parameterless hash follows
            /// the items' structural equality, as the equality members expect.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Null and non-target objects give false instead of throwing. Matching cases are then
            /// required before the items are compared with the supplied comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                forExpressionTarget other = obj as forExpressionTarget;
                if (object.ReferenceEquals(other, null))
                {
                    return false;
                }
                int thisTag = this is ForExpressionTargetSimpleExpression ? 1 : 0;
                int otherTag = other is ForExpressionTargetSimpleExpression ? 1 : 0;
                if (thisTag != otherTag)
                {
                    return false;
                }
                if (this is ForExpressionTargetAccessor)
                {
                    ForExpressionTargetAccessor accessorCase = (ForExpressionTargetAccessor)this;
                    ForExpressionTargetAccessor accessorCase_ = (ForExpressionTargetAccessor)other;
                    return accessorCase.item.Equals(accessorCase_.item, comp);
                }
                ForExpressionTargetSimpleExpression simpleCase = (ForExpressionTargetSimpleExpression)this;
                ForExpressionTargetSimpleExpression simpleCase_ = (ForExpressionTargetSimpleExpression)other;
                return simpleCase.item.Equals(simpleCase_.item, comp);
            }

            /// <summary>
            /// This typed equality checks null and the case in the same way as the structural
            /// overload. The difference is that it calls the items' own Equals without any
            /// comparer.
            /// </summary>
            public bool Equals(forExpressionTarget obj)
            {
                if (object.ReferenceEquals(obj, null))
                {
                    return false;
                }
                int thisTag = this is ForExpressionTargetSimpleExpression ? 1 : 0;
                int objTag = obj is ForExpressionTargetSimpleExpression ? 1 : 0;
                if (thisTag != objTag)
                {
                    return false;
                }
                if (this is ForExpressionTargetAccessor)
                {
                    ForExpressionTargetAccessor accessorCase = (ForExpressionTargetAccessor)this;
                    ForExpressionTargetAccessor accessorCase_ = (ForExpressionTargetAccessor)obj;
                    return accessorCase.item.Equals(accessorCase_.item);
                }
                ForExpressionTargetSimpleExpression simpleCase = (ForExpressionTargetSimpleExpression)this;
                ForExpressionTargetSimpleExpression simpleCase_ = (ForExpressionTargetSimpleExpression)obj;
                return simpleCase.item.Equals(simpleCase_.item);
            }

            /// <summary>
            /// Any object is routed through the typed overload, so null and foreign types give
            /// false here as well.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                forExpressionTarget other = obj as forExpressionTarget;
                if (!object.ReferenceEquals(other, null))
                {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Case 0 of the target, which wraps one accessor. Its constructor is internal, so
            /// outside code reaches the value only through Item.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ForExpressionTargetAccessorProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForExpressionTargetAccessor : forExpressionTarget
            {
                /// <summary>
                /// The field is hidden from the debugger's field view, and the proxy shows it as
                /// Item instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly accessor item;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpressionTarget))]
                [DebuggerNonUserCode]
                internal ForExpressionTargetAccessor(accessor item) : base()
                {
                    this.item = item;
                }

                /// <summary>
                /// This property is mapped as field 0 of case 0. It is read-only because the
                /// backing field is readonly and set only in the constructor.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public accessor Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Case 1 of the target, which wraps one simple expression. Every comparison member
            /// sorts it after any accessor.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ForExpressionTargetSimpleExpressionProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForExpressionTargetSimpleExpression : forExpressionTarget
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleExpression item;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpressionTarget))]
                [DebuggerNonUserCode]
                internal ForExpressionTargetSimpleExpression(simpleExpression item) : base()
                {
                    this.item = item;
                }

                /// <summary>
                /// This property is mapped as field 0 of case 1, the only field this case holds.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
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
            /// The debugger shows this view in place of an accessor-case instance. It exposes only
            /// the wrapped item through _obj.
            /// </summary>
            [SpecialName]
            internal class ForExpressionTargetAccessorProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ForExpressionTargetAccessor _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpressionTarget))]
                [DebuggerNonUserCode]
                public ForExpressionTargetAccessorProxy(ForExpressionTargetAccessor obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public accessor Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// The debugger shows this view in place of a simple-expression-case instance, reading
            /// the item from _obj.
            /// </summary>
            [SpecialName]
            internal class ForExpressionTargetSimpleExpressionProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ForExpressionTargetSimpleExpression _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpressionTarget))]
                [DebuggerNonUserCode]
                public ForExpressionTargetSimpleExpressionProxy(ForExpressionTargetSimpleExpression obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public simpleExpression Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class forExpression : IEquatable<forExpression>, IStructuralEquatable, IComparable<forExpression>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The tag selects the case, as read by the Is* properties: 0 up-to without step, 1
            /// up-to, 2 down-to without step, 3 down-to. CompareTo orders by this value before it
            /// looks at any item.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpression))]
            [DebuggerNonUserCode]
            internal forExpression(int _tag) : base()
            {
                this._tag = _tag;
            }

            /// <summary>
            /// This factory takes an assignment expression, a target and an expression list.
            /// CompareTo compares these three in that order.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static forExpression NewForExpressionUptoNoStep(assignmentExpression item1, forExpressionTarget item2, expressionList item3)
            {
                return new ForExpressionUptoNoStep(item1, item2, item3);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsForExpressionUptoNoStep
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag == 0;
                }
            }

            /// <summary>
            /// This factory takes the same inputs as the no-step form, plus a simple expression in
            /// third position. Its items are compared in the order assignment, target, simple
            /// expression, expression list.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static forExpression NewForExpressionUpto(assignmentExpression item1, forExpressionTarget item2, simpleExpression item3, expressionList item4)
            {
                return new ForExpressionUpto(item1, item2, item3, item4);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsForExpressionUpto
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag == 1;
                }
            }

            /// <summary>
            /// This factory takes the same three kinds of item as the no-step up-to form, but it
            /// yields a value with a different tag, so the two never compare equal.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static forExpression NewForExpressionDowntoNoStep(assignmentExpression item1, forExpressionTarget item2, expressionList item3)
            {
                return new ForExpressionDowntoNoStep(item1, item2, item3);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsForExpressionDowntoNoStep
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag == 2;
                }
            }

            /// <summary>
            /// This factory takes the same four kinds of item as the up-to form and sorts after it,
            /// because of its higher tag.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static forExpression NewForExpressionDownto(assignmentExpression item1, forExpressionTarget item2, simpleExpression item3, expressionList item4)
            {
                return new ForExpressionDownto(item1, item2, item3, item4);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsForExpressionDownto
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag == 3;
                }
            }

            /// <summary>
            /// This property exposes the raw case index. Each Is* property is the same check
            /// against one fixed value.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // This method formats the value with the F# structured %A format plus flags and a
                // precision. The DebuggerDisplay attribute shows the resulting text.
                return ExtraTopLevelOperators.PrintFormatToString(
                  new PrintfFormat<FSharpFunc<forExpression, string>,
                      Unit,
                      string,
                      string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // This method uses the F# structured %A format, so the text shows the case and its
                // nested items rather than the type name.
                return ExtraTopLevelOperators.PrintFormatToString(
                  new PrintfFormat<FSharpFunc<forExpression, string>,
                      Unit,
                      string,
                      string,
                      forExpression>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Null sorts below any instance. Different cases are ordered by tag difference, so
            /// only the sign carries meaning: up-to (1) against down-to (3) returns -2. Same-case
            /// values are compared item by item with the F# generic comparer, and the comparison
            /// stops at the first item that differs.
            /// </summary>
            public int CompareTo(forExpression obj)
            {
                if (object.ReferenceEquals(obj, null))
                {
                    return 1;
                }
                else
                {
                    int thisTag = _tag;
                    int objTag = obj._tag;
                    if (thisTag == objTag)
                    {
                        // One comparer is fetched up front and shared by every item comparison in
                        // the chosen branch.
                        IComparer comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        switch (this.Tag)
                        {
                            // Tags outside 1 to 3 share this branch, which casts both sides to the
                            // no-step up-to case.
                            case 0:
                            default:
                            {
                                ForExpressionUptoNoStep uptoNoStepCase = (ForExpressionUptoNoStep)this;
                                ForExpressionUptoNoStep uptoNoStepCase_ = (ForExpressionUptoNoStep)obj;
                                // Each nested check returns the first nonzero result. A zero falls
                                // through to the next item, and the last item's result is returned
                                // as is.
                                int comp1 = uptoNoStepCase.item1.CompareTo(uptoNoStepCase_.item1, comparer);
                                if (comp1 < 0) { return comp1; }
                                else if (comp1 > 0){ return comp1; }
                                else { int comp2 = uptoNoStepCase.item2.CompareTo(uptoNoStepCase_.item2, comparer);
                                if (comp2 < 0) { return comp2; }
                                else if (comp2 > 0){ return comp2; }
                                else { return uptoNoStepCase.item3.CompareTo(uptoNoStepCase_.item3, comparer); } } }
                            case 1:
                            {
                                ForExpressionUpto uptoCase = (ForExpressionUpto)this;
                                ForExpressionUpto uptoCase_ = (ForExpressionUpto)obj;
                                // This case has four items, with the simple expression placed
                                // between the target and the expression list in the comparison
                                // chain.
                                int comp1 = uptoCase.item1.CompareTo(uptoCase_.item1, comparer);
                                if (comp1 < 0) { return comp1; }
                                else if (comp1 > 0){ return comp1; }
                                else { int comp2 = uptoCase.item2.CompareTo(uptoCase_.item2, comparer);
                                if (comp2 < 0) { return comp2; }
                                else if (comp2 > 0){ return comp2; }
                                else { int comp3 = uptoCase.item3.CompareTo(uptoCase_.item3, comparer);
                                if (comp3 < 0) { return comp3; }
                                else if (comp3 > 0){ return comp3; }
                                else { return uptoCase.item4.CompareTo(uptoCase_.item4, comparer); } } } }
                            case 2:
                            {
                                ForExpressionDowntoNoStep downtoNoStepCase = (ForExpressionDowntoNoStep)this;
                                ForExpressionDowntoNoStep downtoNoStepCase_ = (ForExpressionDowntoNoStep)obj;
                                // Same three-item chain as case 0, run on the no-step down-to
                                // case.
                                int comp1 = downtoNoStepCase.item1.CompareTo(downtoNoStepCase_.item1, comparer);
                                if (comp1 < 0) { return comp1; }
                                else if (comp1 > 0){ return comp1; }
                                else { int comp2 = downtoNoStepCase.item2.CompareTo(downtoNoStepCase_.item2, comparer);
                                if (comp2 < 0) { return comp2; }
                                else if (comp2 > 0){ return comp2; }
                                else { return downtoNoStepCase.item3.CompareTo(downtoNoStepCase_.item3, comparer); } } }
                            case 3:
                            {
                                ForExpressionDownto downtoCase = (ForExpressionDownto)this;
                                ForExpressionDownto downtoCase_ = (ForExpressionDownto)obj;
                                // Same four-item chain as case 1, run on the down-to case.
                                int comp1 = downtoCase.item1.CompareTo(downtoCase_.item1, comparer);
                                if (comp1 < 0) { return comp1; }
                                else if (comp1 > 0){ return comp1; }
                                else { int comp2 = downtoCase.item2.CompareTo(downtoCase_.item2, comparer);
                                if (comp2 < 0) { return comp2; }
                                else if (comp2 > 0){ return comp2; }
                                else { int comp3 = downtoCase.item3.CompareTo(downtoCase_.item3, comparer);
                                if (comp3 < 0) { return comp3; }
                                else if (comp3 > 0){ return comp3; }
                                else { return downtoCase.item4.CompareTo(downtoCase_.item4, comparer); } } } }
                        }
                    }
                    else
                    {
                        // This point is reached only when the tags differ. With tags 0 to 3, the
                        // result lies between -3 and 3 and is never zero.
                        return thisTag - objTag;
                    }
                }
            }

            public int CompareTo(object obj)
            {
                // A null argument casts to null and gets 1 from the typed overload. Any other
                // non-forExpression argument throws InvalidCastException at the cast.
                return CompareTo((forExpression)obj);
            }
        }
    }
}
