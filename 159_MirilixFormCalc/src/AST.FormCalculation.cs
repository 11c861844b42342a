/*
 * Wraps one expressionList as a single-case value and gives it equality, ordering and hashing that
 * all hand off to that list, so two instances agree exactly when their lists agree. Values are
 * built through NewFormCalculation, which passes the list to the internal constructor; every
 * comparison, equality and hash method then reads the stored item and defers to expressionList's
 * own overloads. Text for ToString and the debugger comes from FSharp.Core's %A printing. A nested
 * class under expressionList reads the two fields of an ExpressionList value, and jy keeps one
 * shared instance in ze.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class formCalculation : IEquatable<formCalculation>, IStructuralEquatable, IComparable<formCalculation>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Set only by the constructor and never reassigned, so equality, ordering and hash
            /// results for an instance stay the same over its lifetime.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly expressionList item;

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static formCalculation NewFormCalculation(expressionList item)
            {
                // The public way to build a value; the constructor stores the list as given, with
                // no check or copy.
                return new formCalculation(item);
            }

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Mirilix.FormCalc.AST.formCalculation))]
            [DebuggerNonUserCode]
            internal formCalculation(expressionList item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public expressionList Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get { return 0; }
            }

            [System.Runtime.CompilerServices.SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // The debugger display uses its own format string, separate from the one ToString
                // uses.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<formCalculation, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<formCalculation, string>, Unit, string, string, formCalculation>("%+A")).Invoke(this);
            }

            public int CompareTo(formCalculation obj)
            {
                // Nulls sort below non-null values: a non-null receiver against null gives 1, null
                // against non-null gives -1, and two nulls give 0.
                if (this != null)
                {
                    if (obj != null)
                    {
                        formCalculation thisCalculation = this;
                        formCalculation otherCalculation = obj;
                        // The generic comparer is passed so that this overload and the IComparer
                        // overload order lists the same way when that comparer is given.
                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        expressionList thisList = thisCalculation.item;
                        expressionList otherList = otherCalculation.item;
                        return thisList.CompareTo(otherList, genericComparer);
                    }

                    return 1;
                }

                if (obj != null)
                {
                    return -1;
                }

                return 0;
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException for an object of another type, while null
                // passes through and yields 1 from the overload above.
                return CompareTo((formCalculation)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // Same cast rule as above: another type throws, and null reaches the null
                // branches.
                formCalculation other = (formCalculation)obj;
                if (this != null)
                {
                    if ((formCalculation)obj != null)
                    {
                        formCalculation thisCalculation = this;
                        formCalculation otherCalculation = other;
                        expressionList thisList = thisCalculation.item;
                        expressionList otherList = otherCalculation.item;
                        // The caller's comparer goes straight to the list, so any custom ordering
                        // applies to everything nested inside it.
                        return thisList.CompareTo(otherList, comp);
                    }

                    return 1;
                }

                if ((formCalculation)obj != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// A null receiver hashes to 0, which matches the two-nulls-equal result of Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hashCode = 0;
                    formCalculation thisCalculation = this;
                    hashCode = 0;
                    // With hashCode at 0 the shifted terms add nothing, so the result is the constant
                    // plus the list's hash. For example, a list hash of 5 gives -1640531522.
                    // Overflow wraps because C# arithmetic is unchecked by default.
                    hashCode = -1640531527 + (thisCalculation.item.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                    return hashCode;
                }

                return 0;
            }

            public sealed override int GetHashCode()
            {
                // The default hash uses the generic equality comparer, so it agrees with
                // Equals(object, IEqualityComparer) when that comparer is given.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // The as cast turns a value of another type into null, so Equals returns false
                    // instead of throwing as CompareTo does.
                    formCalculation other = obj as formCalculation;
                    if (other != null)
                    {
                        formCalculation thisCalculation = this;
                        formCalculation otherCalculation = other;
                        expressionList thisList = thisCalculation.item;
                        expressionList otherList = otherCalculation.item;
                        return thisList.Equals(otherList, comp);
                    }

                    return false;
                }

                // With a null receiver, the result is true only when obj is also null.
                return !(obj != null);
            }

            public bool Equals(formCalculation obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        formCalculation thisCalculation = this;
                        formCalculation otherCalculation = obj;
                        // Defers to the list's typed Equals, so the result depends wholly on how
                        // expressionList defines equality.
                        return thisCalculation.item.Equals(otherCalculation.item);
                    }

                    return false;
                }

                return !(obj != null);
            }

            public sealed override bool Equals(object obj)
            {
                // Null or a non-formCalculation object gives false; anything else goes to the
                // typed overload.
                formCalculation other = obj as formCalculation;
                if (other != null)
                {
                    return Equals(other);
                }

                return false;
            }
        }

        public abstract partial class expressionList : IEquatable<expressionList>, IStructuralEquatable, IComparable<expressionList>, IComparable, IStructuralComparable
        {
            internal partial class jx
            {
                /// <summary>
                /// Keeps the ExpressionList passed in as _obj; the two properties below read its
                /// fields on every access, so they always show that value's current item1 and
                /// item2.
                /// </summary>
                [DebuggerNonUserCodeAttribute]
                [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties,typeof(global::Mirilix.FormCalc.AST.expressionList))]
                public jx(ExpressionList obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCodeAttribute]
                public expressionList Item1
                {
                    [DebuggerNonUserCodeAttribute]
                    get
                    {
                        // Returns the first field, itself an expressionList, so walking Item1
                        // repeatedly steps through a nested chain of lists.
                        return _obj.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCodeAttribute]
                public expression Item2
                {
                    [DebuggerNonUserCodeAttribute]
                    get
                    {
                        // Returns the second field, an expression, stored beside the nested list
                        // in the same value.
                        return _obj.item2;
                    }
                }
            }
        }

        [Serializable]
        internal sealed partial class jy : OptimizedClosures.FSharpFunc<string, literal, string>
        {
            /// <summary>
            /// The constructor is internal and takes no state, so one instance serves every use.
            /// </summary>
            [DebuggerNonUserCode]
            internal jy()
            {
            }

            /// <summary>
            /// Created once when the type is initialized; callers share this instance rather than
            /// making new ones.
            /// </summary>
            internal static readonly jy ze = new jy();
        }
    }
}
