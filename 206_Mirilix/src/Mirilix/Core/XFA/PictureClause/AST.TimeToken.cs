/*
 * Gives the time token union its ordering, equality, hashing and debugger text, and declares the
 * numeric token union's cases as shared single instances. timeToken values are told apart by an
 * integer tag. Only the case with tag 17, TIME_COMMON_TOKEN, carries data (a commonToken), so
 * comparison and equality check tags first and look at the payload only when both sides have tag
 * 17. Hashing follows the same split, and the overloads that take a comparer pass it down to the
 * payload. numToken cases hold no data: each of tags 0 through 19 is created once in a static
 * field and then reused.
 */
namespace Mirilix.Core.XFA.PictureClause;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;

public static partial class AST
{
    public partial class timeToken : IEquatable<timeToken>, IStructuralEquatable, IComparable<timeToken>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Builds the debugger text by running F#'s structured "%A" print formatting over this
        /// instance. The DebuggerDisplay attribute on TIME_COMMON_TOKEN calls it with nq, so the
        /// text shows without surrounding quotes.
        /// </summary>
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // The format is typed as a function from timeToken to string, so Invoke(this) applies
            // it to this instance and returns the formatted text.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<timeToken, string>>(
                new PrintfFormat<FSharpFunc<timeToken, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag first, then compares the commonToken payloads of two TIME_COMMON_TOKEN
        /// values with F#'s generic comparer. A null sorts before any instance, and two nulls
        /// compare equal. Different tags return the tag difference, so tags 3 and 5 give -2: the
        /// magnitude is the gap between tags, not just -1 or 1.
        /// </summary>
        public int CompareTo(timeToken obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    var tag = _tag;
                    var otherTag = obj._tag;
                    // Tags other than 17 have no payload, so two values with the same such tag are
                    // equal and give 0.
                    return tag == otherTag
                        ? tag == 17 ? ((TIME_COMMON_TOKEN)this).item.CompareTo(((TIME_COMMON_TOKEN)obj).item, LanguagePrimitives.GenericComparer) : 0
                        : tag - otherTag;
                }
                else return 1;
            }
            else return obj != null ? -1 : 0;
        }

        /// <summary>
        /// The cast comes before delegating. An argument that is not a timeToken throws
        /// InvalidCastException, while a null argument passes the cast and reaches the branch that
        /// returns 1.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((timeToken)obj);

        /// <summary>
        /// Structural comparison with the same tag-then-payload ordering as CompareTo(timeToken).
        /// For tag 17 the payloads are compared with the supplied comparer instead of F#'s generic
        /// one, so the caller controls how nested values order.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            // Casting once up front makes a wrongly typed argument throw here, before any tag is
            // read.
            var tobj = (timeToken)obj;
            if (this != null)
            {
                if ((timeToken)obj != null)
                {
                    var tag = _tag;
                    var otherTag = tobj._tag;
                    return tag == otherTag
                        ? tag == 17 ? ((TIME_COMMON_TOKEN)this).item.CompareTo(((TIME_COMMON_TOKEN)obj).item, comp) : 0
                        : tag - otherTag;
                }
                else return 1;
            }
            else return (timeToken)obj != null ? -1 : 0;
        }

        /// <summary>
        /// The cases without data hash to their own tag, so tag 4 hashes to 4. For tag 17 the
        /// payload hash h is mixed in: the result is -1640531527 + h + 1088 + 4, because 17
        /// &lt;&lt; 6 is 1088 and 17 &gt;&gt; 2 is 4. The payload is hashed with the same comparer
        /// that Equals(object, IEqualityComparer) uses to compare payloads.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            // A null instance and any tag outside 0 to 17 both hash to 0.
            return this != null ? _tag switch
            {
                0 => 0,
                1 => 1,
                2 => 2,
                3 => 3,
                4 => 4,
                5 => 5,
                6 => 6,
                7 => 7,
                8 => 8,
                9 => 9,
                10 => 10,
                11 => 11,
                12 => 12,
                13 => 13,
                14 => 14,
                15 => 15,
                16 => 16,
                17 => -1640531527 + (((TIME_COMMON_TOKEN)this).item.GetHashCode(comp) + (17 << 6) + (17 >> 2)),
                _ => 0,
            }
            : 0;
        }

        /// <summary>
        /// The default hash delegates to the structural overload, passing F#'s generic equality
        /// comparer for the payload.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Structural equality. It returns false for null or a non-timeToken argument and true for
        /// matching tags that carry no data. For tag 17 the two payloads are compared with the
        /// given comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj is timeToken t)
                {
                    var tag = _tag;
                    var otherTag = t._tag;
                    return tag == otherTag
                        ? tag == 17 ? ((TIME_COMMON_TOKEN)this).item.Equals(((TIME_COMMON_TOKEN)obj).item, comp) : true
                        : false;
                }
                else return false;
            }
            else return !(obj != null);
        }

        /// <summary>
        /// Typed equality with the same tag rule as the structural overload. For tag 17 the
        /// payloads are compared with commonToken's own Equals rather than a supplied comparer. A
        /// null argument gives false.
        /// </summary>
        public bool Equals(timeToken obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    var tag = _tag;
                    var otherTag = obj._tag;
                    return tag == otherTag ? tag == 17 ? ((TIME_COMMON_TOKEN)this).item.Equals(((TIME_COMMON_TOKEN)obj).item) : true : false;
                }
                else return false;
            }
            else return !(obj != null);
        }

        /// <summary>
        /// Accepts only timeToken values and forwards them to Equals(timeToken). Any other type,
        /// and null, gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is timeToken t)
            {
                return Equals(t);
            }
            else return false;
        }

        /// <summary>
        /// The debugger shows this case as __DebugDisplay text and lists its contents through
        /// TimeCommonTokenDebugProxy rather than through its raw fields.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(timeToken.TimeCommonTokenDebugProxy))]
        public class TIME_COMMON_TOKEN : timeToken
        {
            /// <summary>
            /// The payload that the tag-17 branches compare, test for equality and hash. It is
            /// hidden from the debugger so the Item property is shown in its place.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly commonToken item;

            /// <summary>
            /// Passes 17 to the base constructor. That fixed tag is what every tag-17 branch above
            /// relies on when it casts an instance to TIME_COMMON_TOKEN.
            /// </summary>
            [DebuggerNonUserCode]
            internal TIME_COMMON_TOKEN(commonToken item) : base(17)
            {
                // The field is readonly, so a case's payload cannot change after construction, and
                // its hash and equality stay stable.
                this.item = item;
            }

            /// <summary>
            /// Public read-only view of the payload. CompilationMapping marks it for F# reflection
            /// as field 0 of the union case with tag 17.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
            [DebuggerNonUserCode]
            public commonToken Item
            {
                [DebuggerNonUserCode]
                get { return item; }
            }
        }

        /// <summary>
        /// Debugger view of a TIME_COMMON_TOKEN that exposes only its payload, as Item.
        /// </summary>
        internal class TimeCommonTokenDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TIME_COMMON_TOKEN _obj;

            [DebuggerNonUserCode]
            public TimeCommonTokenDebugProxy(TIME_COMMON_TOKEN obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
            [DebuggerNonUserCode]
            public commonToken Item
            {
                // Reads the wrapped case's field directly, so the debugger shows the same
                // commonToken object the case holds.
                [DebuggerNonUserCode]
                get { return _obj.item; }
            }
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class numToken : IEquatable<numToken>, IStructuralEquatable, IComparable<numToken>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number set once at construction. It is readonly, so an instance never changes case,
        /// and the Is* checks below test Tag against these numbers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// The constructor is internal, so code outside the assembly cannot make new instances and
        /// reuses the static singletons below.
        /// </summary>
        [DebuggerNonUserCode]
        internal numToken(int _tag) {this._tag = _tag; }

        /// <summary>
        /// Shared instance for tag 0. NUM_8 returns this same object on every read, so all NUM_8
        /// values are one reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_8 = new(0);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_8
        {
            // CompilationMapping records this getter as union case 0 for F# reflection.
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_NUM_8; }
        }
        /// <summary>
        /// True only when Tag is 0, the number NUM_8 was built with.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_8
        {
            [DebuggerNonUserCode]
            get { return Tag == 0; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_9 = new(1);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_9
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_NUM_9; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_9
        {
            [DebuggerNonUserCode]
            get { return Tag == 1; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_z = new(2);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_z
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get { return _unique_NUM_z; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_z
        {
            [DebuggerNonUserCode]
            get { return Tag == 2; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_Z = new(3);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_Z
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get { return _unique_NUM_Z; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_Z
        {
            [DebuggerNonUserCode]
            get { return Tag == 3; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_S = new(4);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_S
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get { return _unique_NUM_S; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_S
        {
            [DebuggerNonUserCode]
            get { return Tag == 4; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_s = new(5);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_s
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            get { return _unique_NUM_s; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_s
        {
            [DebuggerNonUserCode]
            get { return Tag == 5; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_E = new(6);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_E
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            get { return _unique_NUM_E; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_E
        {
            [DebuggerNonUserCode]
            get { return Tag == 6; }
        }

        /// <summary>
        /// Each tag number is written out by hand three times: in the field's constructor call, in
        /// the getter's CompilationMapping and in the Is* check. Adding or moving a case means
        /// keeping all three in step.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_DOLLAR = new(7);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_DOLLAR
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            get { return _unique_NUM_DOLLAR; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_DOLLAR
        {
            [DebuggerNonUserCode]
            get { return Tag == 7; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_DOUBLEDOLLAR = new(8);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_DOUBLEDOLLAR
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
            get { return _unique_NUM_DOUBLEDOLLAR; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_DOUBLEDOLLAR
        {
            [DebuggerNonUserCode]
            get { return Tag == 8; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_CR = new(9);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_CR
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
            get { return _unique_NUM_CR; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_CR
        {
            [DebuggerNonUserCode]
            get { return Tag == 9; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_cr = new(10);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_cr
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
            get { return _unique_NUM_cr; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_cr
        {
            [DebuggerNonUserCode]
            get { return Tag == 10; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_DB = new(11);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_DB
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
            get { return _unique_NUM_DB; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_DB
        {
            [DebuggerNonUserCode]
            get { return Tag == 11; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_db = new(12);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_db
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
            get { return _unique_NUM_db; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_db
        {
            [DebuggerNonUserCode]
            get { return Tag == 12; }
        }

        /// <summary>
        /// Tags 13 and 14 cover the opening and closing parenthesis cases and follow the same
        /// singleton pattern as the cases above.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_OpenPar = new(13);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_OpenPar
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
            get { return _unique_NUM_OpenPar; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_OpenPar
        {
            [DebuggerNonUserCode]
            get { return Tag == 13; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_ClosePar = new(14);
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_ClosePar
        {
            // Returns the one shared instance for tag 14, in the same way as the other case
            // getters.
            [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
            get { return _unique_NUM_ClosePar; }
        }
        /// <summary>
        /// Internal singleton for tag 15, readable inside the assembly through this field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_Period = new(15);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_V = new(16);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_v = new(17);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_COMMA = new(18);

        /// <summary>
        /// Singleton for tag 19. Tags 0 through 19 are each used by exactly one field, which the
        /// Tag-based case checks depend on.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly numToken _unique_NUM_PERCENT = new(19);
    }
}
