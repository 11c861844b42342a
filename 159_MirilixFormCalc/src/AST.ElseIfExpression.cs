/*
 * Models the else-if branches of a FormCalc conditional, and adds view classes that expose the
 * fields of the four for-expression cases. An elseIfExpression pairs a condition (a
 * simpleExpression) with a body (an expressionList). An elseIfExpressionList chains these nodes
 * like a cons list: a Single case holds one branch, and a List case holds one branch plus the rest
 * of the chain. Ordering, hashing and equality are structural. Each walks the fields in a fixed
 * order and recurses into nested nodes, so two chains match only branch by branch. The view
 * classes keep a reference to one for-expression case and read its fields through Item properties.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class forExpression : global::System.IEquatable<forExpression>, global::System.Collections.IStructuralEquatable, global::System.IComparable<forExpression>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            // ForExpressionUptoNoStep
            internal partial class jd
            {
                /// <summary>
                /// Each Item property reads the wrapped case's field at access time rather than
                /// caching it. The two numbers in CompilationMapping are the case index and the
                /// field index within that case; here that is case 0, field 0, and the other views
                /// use cases 1, 2 and 3.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.assignmentExpression Item1 => _obj.item1;

                /// <summary>
                /// Case 0, field 1: the forExpressionTarget held by the wrapped case.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.forExpressionTarget Item2 => _obj.item2;

                /// <summary>
                /// This case has three fields, so its expressionList is Item3. The four-field cases
                /// viewed by je and jg put a simpleExpression at Item3 and move the expressionList
                /// to Item4.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.expressionList Item3 => _obj.item3;
            }

            // ForExpressionUpto
            [global::System.Runtime.CompilerServices.SpecialName()]
            internal class je
            {
                /// <summary>
                /// DebuggerBrowsable Never keeps this reference out of debugger variable windows;
                /// the same values stay visible through Item1 to Item4.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal global::Mirilix.FormCalc.AST.forExpression.ForExpressionUpto _obj;
                /// <summary>
                /// DynamicDependency tells the trimmer to keep the fields and properties of
                /// forExpression, which this view reads through _obj.
                /// </summary>
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpression))]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public je(global::Mirilix.FormCalc.AST.forExpression.ForExpressionUpto obj)
                {
                    // The reference is stored as given, with no null check, so a null obj only
                    // shows up as a NullReferenceException on the first Item access.
                    _obj = obj;
                }
                /// <summary>
                /// Case index 1, fields 0 to 3. This four-field layout adds a simpleExpression
                /// between the target and the body list.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.assignmentExpression Item1 => _obj.item1;

                /// <summary>
                /// Case 1, field 1: the forExpressionTarget of the wrapped case.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.forExpressionTarget Item2 => _obj.item2;

                /// <summary>
                /// Case 1, field 2: the extra simpleExpression that the three-field cases lack.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.simpleExpression Item3 => _obj.item3;

                /// <summary>
                /// Case 1, field 3: the expressionList, shifted to Item4 because of the extra field
                /// before it.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 3)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.expressionList Item4 => _obj.item4;
            }

            // ForExpressionDowntoNoStep
            [global::System.Runtime.CompilerServices.SpecialName()]
            internal class jf
            {
                /// <summary>
                /// This view mirrors je but wraps a three-field case, so it has no simpleExpression
                /// property.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal global::Mirilix.FormCalc.AST.forExpression.ForExpressionDowntoNoStep _obj;
                /// <summary>
                /// This keeps the members of forExpression for trimming, as in the other views.
                /// </summary>
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpression))]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public jf(global::Mirilix.FormCalc.AST.forExpression.ForExpressionDowntoNoStep obj)
                {
                    // The reference is stored unchecked; every Item property dereferences it.
                    _obj = obj;
                }
                /// <summary>
                /// Case index 2, fields 0 to 2, in the same slots as jd's case 0.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.assignmentExpression Item1 => _obj.item1;

                /// <summary>
                /// Case 2, field 1: the forExpressionTarget.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.forExpressionTarget Item2 => _obj.item2;

                /// <summary>
                /// Case 2, field 2: the expressionList of this three-field case.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.expressionList Item3 => _obj.item3;
            }

            // ForExpressionDownto
            [global::System.Runtime.CompilerServices.SpecialName()]
            internal class jg
            {
                /// <summary>
                /// This is hidden from the debugger the same way as in je and jf.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal global::Mirilix.FormCalc.AST.forExpression.ForExpressionDownto _obj;
                /// <summary>
                /// This keeps the members of forExpression for trimming, as in je.
                /// </summary>
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.forExpression))]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public jg(global::Mirilix.FormCalc.AST.forExpression.ForExpressionDownto obj)
                {
                    // The wrapped case is stored without a null check.
                    _obj = obj;
                }
                /// <summary>
                /// Case index 3, fields 0 to 3, the same four-field layout as case 1 in je.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.assignmentExpression Item1 => _obj.item1;

                /// <summary>
                /// Case 3, field 1: the forExpressionTarget.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.forExpressionTarget Item2 => _obj.item2;

                /// <summary>
                /// Case 3, field 2: the simpleExpression between the target and the body.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 2)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.simpleExpression Item3 => _obj.item3;

                /// <summary>
                /// Case 3, field 3: the expressionList.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 3)]
                [global::System.Diagnostics.DebuggerNonUserCode()]
                public global::Mirilix.FormCalc.AST.expressionList Item4 => _obj.item4;
            }
        }

        /// <summary>
        /// This is a single-case node pairing a simpleExpression (item1) with an expressionList
        /// (item2). Both fields are readonly and set once in the internal constructor, so the node
        /// cannot change after it is built. Outside the assembly it is created only through
        /// NewElseIfExpression.
        /// </summary>
        [Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public sealed class elseIfExpression : global::System.IEquatable<elseIfExpression>, global::System.Collections.IStructuralEquatable, global::System.IComparable<elseIfExpression>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// item1 is the field compared, equality-tested and hashed first, so it decides
            /// ordering unless it ties.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Mirilix.FormCalc.AST.simpleExpression item1;
            /// <summary>
            /// item2 is consulted in CompareTo and Equals only when item1 ties or is equal.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Mirilix.FormCalc.AST.expressionList item2;
            /// <summary>
            /// The factory passes both arguments straight to the constructor. Null arguments are
            /// stored unchanged, and because CompareTo, Equals and GetHashCode call methods on the
            /// fields, such a node throws NullReferenceException there.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            public static global::Mirilix.FormCalc.AST.elseIfExpression NewElseIfExpression(global::Mirilix.FormCalc.AST.simpleExpression item1, global::Mirilix.FormCalc.AST.expressionList item2)
                => new global::Mirilix.FormCalc.AST.elseIfExpression(item1, item2);
            /// <summary>
            /// This keeps the fields and properties of elseIfExpression for trimming.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.elseIfExpression))]
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal elseIfExpression(global::Mirilix.FormCalc.AST.simpleExpression item1, global::Mirilix.FormCalc.AST.expressionList item2)
            {
                // Because the fields never change after this point, the hash code stays stable
                // while the node is a key in a dictionary or set.
                this.item1 = item1;
                this.item2 = item2;
            }
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::Mirilix.FormCalc.AST.simpleExpression Item1 => item1;
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::Mirilix.FormCalc.AST.expressionList Item2 => item2;
            /// <summary>
            /// Tag is the constant 0 because the type has a single case, matching the UnionCase
            /// index 0 on NewElseIfExpression.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag => 0;
            /// <summary>
            /// The DebuggerDisplay attribute on the class calls this method, and "nq" there drops
            /// the surrounding quotes from the returned string.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName()]
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal object __DebugDisplay()
            {
                // This formats the node with FSharp.Core's structured %A printing. The "%+0.8A"
                // format string differs from the "%+A" used by ToString.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpression, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpression, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// ToString returns FSharp.Core's structured "%+A" text for this node and its nested
            /// nodes.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpression, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpression, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Mirilix.FormCalc.AST.elseIfExpression>("%+A")).Invoke(this);
            }
            /// <summary>
            /// This orders nodes lexicographically: item1 first, and item2 only when item1 ties.
            /// Nested nodes are compared through FSharp.Core's GenericComparer. A non-null node
            /// sorts after null: node.CompareTo(null) returns 1.
            /// </summary>
            public int CompareTo(global::Mirilix.FormCalc.AST.elseIfExpression obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpression self = this;
                        global::Mirilix.FormCalc.AST.elseIfExpression other = obj;
                        // For example, if the item1 comparison gives -1, the result is -1 and
                        // item2 is never examined.
                        int result = self.item1.CompareTo(other.item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                        if (result < 0)
                        {
                            return result;
                        }
                        else
                        {
                            if (result > 0)
                            {
                                return result;
                            }
                            else
                            {
                                // Only an exact tie on item1 reaches here, so item2 alone decides
                                // the result.
                                return self.item2.CompareTo(other.item2, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                            }
                        }
                    }
                    else
                    {
                        // A null argument sorts before any node.
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// This uses a hard cast, so an object of another type throws InvalidCastException. A
            /// null argument casts to null and yields 1 through the typed overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((global::Mirilix.FormCalc.AST.elseIfExpression)obj);
            }
            /// <summary>
            /// This is the IStructuralComparable form. It keeps the same item1-then-item2 order but
            /// passes the caller's comp down to both fields instead of GenericComparer, so a custom
            /// comparer reaches every nested level. The cast throws for a non-matching type.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                global::Mirilix.FormCalc.AST.elseIfExpression other = (global::Mirilix.FormCalc.AST.elseIfExpression)obj;
                if (this != null)
                {
                    if (other != null)
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpression self = this;
                        int result = self.item1.CompareTo(other.item1, comp);
                        if (result < 0)
                        {
                            return result;
                        }
                        else
                        {
                            if (result > 0)
                            {
                                return result;
                            }
                            else
                            {
                                return self.item2.CompareTo(other.item2, comp);
                            }
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (other != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// The hash mixes item2 first and then item1, each step computing hash = constant +
            /// fieldHash + (hash &lt;&lt; 6) + (hash &gt;&gt; 2). The unchecked block lets this
            /// wrap on overflow instead of throwing. Because of the shifts, swapping two field
            /// hashes usually changes the result.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    global::Mirilix.FormCalc.AST.elseIfExpression self = this;
                    unchecked
                    {
                        hash = 0;
                        // With hash at 0, both shift terms are 0, so this step gives just the
                        // constant plus item2's hash.
                        hash = -1640531527 + (self.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                        // The previous value is shifted left by 6 and right by 2 before item1's
                        // hash and the constant are added.
                        hash = -1640531527 + (self.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                        return hash;
                    }
                }
                else
                {
                    return 0;
                }
            }
            /// <summary>
            /// This delegates to the comparer overload using FSharp.Core's GenericEqualityComparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// The "as" cast turns a null or differently typed obj into a false result. Otherwise
            /// item1 is tested first with comp, and item2 is tested only if item1 matches.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    global::Mirilix.FormCalc.AST.elseIfExpression other = obj as global::Mirilix.FormCalc.AST.elseIfExpression;
                    if (other != null)
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpression self = this;
                        if (self.item1.Equals(other.item1, comp))
                        {
                            return self.item2.Equals(other.item2, comp);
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
                    return obj == null;
                }
            }
            /// <summary>
            /// This typed Equals calls each field's own Equals without a comparer. A null argument
            /// gives false, and a mismatch on item1 skips the item2 test.
            /// </summary>
            public bool Equals(global::Mirilix.FormCalc.AST.elseIfExpression obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpression self = this;
                        global::Mirilix.FormCalc.AST.elseIfExpression other = obj;
                        if (self.item1.Equals(other.item1))
                        {
                            return self.item2.Equals(other.item2);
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
                    return obj == null;
                }
            }
            /// <summary>
            /// The "as" cast makes null and other types return false. A matching object goes to the
            /// typed Equals, field by field.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                global::Mirilix.FormCalc.AST.elseIfExpression other = obj as global::Mirilix.FormCalc.AST.elseIfExpression;
                if (other != null)
                {
                    return this.Equals(other);
                }
                else
                {
                    return false;
                }
            }
        }

        [Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public abstract partial class elseIfExpressionList : global::System.IEquatable<elseIfExpressionList>, global::System.Collections.IStructuralEquatable, global::System.IComparable<elseIfExpressionList>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// The internal constructor means outside code can build a chain only through
            /// NewElseIfExpressionSingle and NewElseIfExpressionList. A chain built by these
            /// factories from non-null arguments ends in an ElseIfExpressionSingle, so it holds at
            /// least one branch.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.elseIfExpressionList))]
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal elseIfExpressionList()

            {
            }

            /// <summary>
            /// This creates the Single case, union case index 0, holding one elseIfExpression.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            public static global::Mirilix.FormCalc.AST.elseIfExpressionList NewElseIfExpressionSingle(global::Mirilix.FormCalc.AST.elseIfExpression item) => new ElseIfExpressionSingle(item);
            /// <summary>
            /// This is a plain type test; it is true for exactly the nodes built by
            /// NewElseIfExpressionSingle.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsElseIfExpressionSingle => this is ElseIfExpressionSingle;

            // (Case class ElseIfExpressionSingle: built from AST.ifExpression.cs, which repeats this part and adds its constructor.)

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            public static global::Mirilix.FormCalc.AST.elseIfExpressionList NewElseIfExpressionList(global::Mirilix.FormCalc.AST.elseIfExpression item1, global::Mirilix.FormCalc.AST.elseIfExpressionList item2)
                => new global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList(item1, item2);
            /// <summary>
            /// This type test is true for nodes built by NewElseIfExpressionList, which carry a
            /// head branch and a tail chain.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsElseIfExpressionList => this is global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList;
            /// <summary>
            /// Tag is 1 for the List case and 0 otherwise; CompareTo and the hash seed use the same
            /// numbering.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag => this is global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList ? 1 : 0;
            /// <summary>
            /// The DebuggerDisplay attribute calls this method to show the chain in the debugger.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName()]
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal object __DebugDisplay()
            {
                // This uses the same "%+0.8A" format as elseIfExpression's debug display.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpressionList, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpressionList, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// ToString prints the whole chain, recursively, with "%+A".
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpressionList, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<global::Mirilix.FormCalc.AST.elseIfExpressionList, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Mirilix.FormCalc.AST.elseIfExpressionList>("%+A")).Invoke(this);
            }
            /// <summary>
            /// The case tag is compared before any content, so every Single sorts before every
            /// List. For example, Single(z) against List(a, Single(b)) returns 0 - 1 = -1 whatever
            /// z and a are. When tags match, List nodes compare head then tail, so two chains are
            /// compared in step and stop at the first differing branch. A node sorts after null.
            /// </summary>
            public int CompareTo(global::Mirilix.FormCalc.AST.elseIfExpressionList obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpressionList self = this;
                        // The tag is computed by the same type test as the Tag property, 1 for
                        // List and 0 otherwise.
                        int thisTag = self is global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList ? 1 : 0;
                        global::Mirilix.FormCalc.AST.elseIfExpressionList other = obj;
                        int otherTag = other is global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList ? 1 : 0;
                        if (thisTag == otherTag)
                        {
                            // Both tags are equal here, so checking this one node's type tells
                            // which case both sides are.
                            if (this is global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList)
                            {
                                global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList selfList = (global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList)self;
                                global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList otherList = (global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList)other;
                                // The heads are compared first, with GenericComparer for the
                                // nested elseIfExpression.
                                int result = selfList.item1.CompareTo(otherList.item1, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                                if (result < 0)
                                {
                                    return result;
                                }
                                else
                                {
                                    if (result > 0)
                                    {
                                        return result;
                                    }
                                    else
                                    {
                                        // The tails are compared only when the heads tie. The tail
                                        // is itself an elseIfExpressionList, so the comparison
                                        // continues one branch further down both chains.
                                        return selfList.item2.CompareTo(otherList.item2, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                                    }
                                }
                            }
                            else
                            {
                                // Equal tags that are not 1 mean both nodes are the Single case,
                                // so both casts match.
                                global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle selfSingle = (global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle)self;
                                global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle otherSingle = (global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle)other;
                                return selfSingle.item.CompareTo(otherSingle.item, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                            }
                        }
                        else
                        {
                            // The difference is -1 or 1, for example 1 - 0 = 1 when this node is a
                            // List and obj is a Single.
                            return thisTag - otherTag;
                        }
                    }
                    else
                    {
                        // A null argument sorts before any chain.
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// This uses a hard cast: an object of another type throws InvalidCastException, and
            /// null yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((global::Mirilix.FormCalc.AST.elseIfExpressionList)obj);
            }
            /// <summary>
            /// The seed encodes the case: 0 for Single and 1 for List, so the two cases hash
            /// differently even over the same branch. A List mixes its tail before its head,
            /// recursing through the chain. The unchecked arithmetic wraps on overflow.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    global::Mirilix.FormCalc.AST.elseIfExpressionList self = this;
                    if (self is global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle)
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle single = (global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionSingle)self;
                        unchecked
                        {
                            hash = 0;
                            // From seed 0, both shift terms vanish, so the hash is the constant
                            // plus the single branch's hash.
                            hash = -1640531527 + (single.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                            return hash;
                        }
                    }
                    else
                    {
                        global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList list = (global::Mirilix.FormCalc.AST.elseIfExpressionList.ElseIfExpressionList)self;
                        unchecked
                        {
                            // From seed 1, the first step adds (1 << 6) + (1 >> 2) = 64 + 0,
                            // giving constant + tailHash + 64.
                            hash = 1;
                            hash = -1640531527 + (list.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                            // The head is mixed last, over the shifted tail result, so the order
                            // of branches in the chain affects the hash.
                            hash = -1640531527 + (list.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                            return hash;
                        }
                    }
                }
                else
                {
                    return 0;
                }
            }
            /// <summary>
            /// This delegates to the comparer overload using FSharp.Core's GenericEqualityComparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// The "as" cast makes null and other types return false. Any elseIfExpressionList goes
            /// to the typed Equals, which compares the chains.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                global::Mirilix.FormCalc.AST.elseIfExpressionList other = obj as global::Mirilix.FormCalc.AST.elseIfExpressionList;
                if (other != null)
                {
                    return this.Equals(other);
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
