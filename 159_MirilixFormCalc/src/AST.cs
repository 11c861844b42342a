/*
 * Implements a tagged union of literal values (strings, doubles, a shared null, ints, booleans,
 * symbols and lists of literals) together with the ordering, hashing and equality that sorting and
 * hashed collections use on it. Each case is a subclass that passes a fixed integer tag to the
 * base constructor, while the null case is one shared instance with no subclass. Comparison and
 * equality first look at tags, and only when tags match do the static AST helpers cast both sides
 * to the same subclass and compare payloads. The overloads that take a comparer pass it down into
 * nested lists; the plain overloads use the default generic comparer or structural equality.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc {

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class AST {

        /// <summary>
        /// Plain same-case comparison. It delegates to the comparer-taking version with the default
        /// generic comparer, so both paths order payloads identically.
        /// </summary>
        internal static int CompareSameCase(literal self, literal other) {
            return CompareSameCaseWith(LanguagePrimitives.GenericComparer, self, other);
        }

        /// <summary>
        /// Precondition: both arguments carry the same tag, because the casts below assume it and
        /// would throw otherwise. Callers in CompareTo check this before calling.
        /// </summary>
        internal static int CompareSameCaseWith(IComparer comp, literal self, literal other) {
            switch (self.Tag) {
            case 0:
                return string.CompareOrdinal(((literal.StringLiteral)self).item, ((literal.StringLiteral)other).item);
            case 1: {
                double x = ((literal.NumberLiteral)self).item;
                double y = ((literal.NumberLiteral)other).item;
                // The three explicit tests cover every ordered pair of doubles. Execution reaches
                // the generic fallback only when at least one side is NaN.
                if (x < y) {
                    return -1;
                }
                if (x > y) {
                    return 1;
                }
                if (x == y) {
                    return 0;
                }
                // With NaN involved, the supplied comparer decides the result, so sorting
                // behaviour for NaN depends on which comparer the caller passed in.
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x, y);
            }
            case 3: {
                int x = ((literal.Integer)self).item;
                int y = ((literal.Integer)other).item;
                // Yields -1, 0 or 1 without subtracting the values, so extreme ints cannot
                // overflow. For example, x=5 and y=3 give 1-0=1, while x=int.MinValue and y=1 give
                // 0-1=-1.
                return (x > y ? 1 : 0) - (x < y ? 1 : 0);
            }
            case 4: {
                bool x = ((literal.Boolean)self).item;
                bool y = ((literal.Boolean)other).item;
                // Orders false before true: false against true gives 0-1=-1.
                return (x ? 1 : 0) - (y ? 1 : 0);
            }
            case 5:
                return string.CompareOrdinal(((literal.Symbol)self).item, ((literal.Symbol)other).item);
            case 6: {
                FSharpList<literal> x = ((literal.LiteralList)self).item;
                FSharpList<literal> y = ((literal.LiteralList)other).item;
                // Lists compare element by element with the same comparer, recursing back into
                // literal comparison for each element.
                return x.CompareTo(y, comp);
            }
            // Reached for the null case (tag 2). Any two nulls are the same shared instance, so
            // they compare equal.
            default:
                return 0;
            }
        }

        /// <summary>
        /// Mixes a per-case payload hash with the tag so that equal payloads in different cases,
        /// such as Integer 1 and Boolean true, still hash differently.
        /// </summary>
        internal static int HashLiteral(IEqualityComparer comp, literal self) {
            // Fixed seed added to every non-null hash. The arithmetic below runs unchecked, so it
            // wraps instead of throwing.
            const int seed = -1640531527;
            int tag = self.Tag;
            int itemHash;
            switch (tag) {
            case 0: {
                string text = ((literal.StringLiteral)self).item;
                // A null string payload hashes to 0 instead of throwing.
                itemHash = text == null ? 0 : text.GetHashCode();
                break;
            }
            case 1:
                itemHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ((literal.NumberLiteral)self).item);
                break;
            case 3:
                // An int hashes to its own value.
                itemHash = ((literal.Integer)self).item;
                break;
            case 4:
                itemHash = ((literal.Boolean)self).item ? 1 : 0;
                break;
            case 5: {
                string text = ((literal.Symbol)self).item;
                itemHash = text == null ? 0 : text.GetHashCode();
                break;
            }
            case 6:
                itemHash = ((literal.LiteralList)self).item.GetHashCode(comp);
                break;
            default:
                // The null case skips the seed and payload and hashes to its bare tag, 2.
                return self._tag;
            }
            // Worked example: Integer 10 has tag 3, so (3<<6)+(3>>2)=192, and the result is
            // seed+10+192 = -1640531325.
            return seed + (itemHash + ((tag << 6) + (tag >> 2)));
        }

        /// <summary>
        /// Structural equality that takes a comparer. The tag check comes first, so the casts below
        /// are only done when the cases match.
        /// </summary>
        internal static bool EqualsSameCaseWith(literal self, literal that, IEqualityComparer comp) {
            if (self._tag != that._tag) {
                return false;
            }
            switch (self.Tag) {
            case 0:
                return string.Equals(((literal.StringLiteral)self).item, ((literal.StringLiteral)that).item);
            case 1:
                // Uses plain ==, so two NaN payloads are unequal here, unlike in EqualsSameCase.
                return ((literal.NumberLiteral)self).item == ((literal.NumberLiteral)that).item;
            case 3:
                return ((literal.Integer)self).item == ((literal.Integer)that).item;
            case 4:
                return ((literal.Boolean)self).item == ((literal.Boolean)that).item;
            case 5:
                return string.Equals(((literal.Symbol)self).item, ((literal.Symbol)that).item);
            case 6:
                // Nested lists use the same comparer for each element.
                return ((literal.LiteralList)self).item.Equals(((literal.LiteralList)that).item, comp);
            default:
                return true;
            }
        }

        /// <summary>
        /// Equality used by IEquatable and Equals(object). Its tag test guards the same-case casts.
        /// </summary>
        internal static bool EqualsSameCase(literal self, literal other) {
            if (self._tag != other._tag) {
                return false;
            }
            switch (self.Tag) {
            case 0:
                return string.Equals(((literal.StringLiteral)self).item, ((literal.StringLiteral)other).item);
            case 1: {
                double x = ((literal.NumberLiteral)self).item;
                double y = ((literal.NumberLiteral)other).item;
                if (x == y) {
                    return true;
                }
                // Two NaN payloads count as equal here, so a literal holding NaN equals itself
                // under Equals(literal), but not under Equals(object, comparer).
                return double.IsNaN(x) && double.IsNaN(y);
            }
            case 3:
                return ((literal.Integer)self).item == ((literal.Integer)other).item;
            case 4:
                return ((literal.Boolean)self).item == ((literal.Boolean)other).item;
            case 5:
                return string.Equals(((literal.Symbol)self).item, ((literal.Symbol)other).item);
            case 6:
                // Uses F#'s generic equality with the same NaN-equal rule, applied element by
                // element.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<literal>>(((literal.LiteralList)self).item, ((literal.LiteralList)other).item);
            default:
                return true;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public partial class literal : IEquatable<literal>, IStructuralEquatable, IComparable<literal>, IComparable, IStructuralComparable {
            /// <summary>
            /// Case discriminator: 0 string, 1 number, 2 null, 3 integer, 4 boolean, 5 symbol, 6
            /// list. It is set once by the constructor and drives every switch in this file.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Single shared instance for the null case, so NullLiteral needs no subclass and all
            /// nulls are reference-equal.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly literal _unique_NullLiteral = new literal(2);

            /// <summary>
            /// Internal, so code outside the assembly obtains values only through the factory
            /// methods and the NullLiteral property.
            /// </summary>
            internal literal(int _tag) {
                this._tag = _tag;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static literal NewStringLiteral(string item) => new StringLiteral(item);

            public bool IsStringLiteral => Tag == 0;

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static literal NewNumberLiteral(double item) => new NumberLiteral(item);

            public bool IsNumberLiteral => Tag == 1;

            /// <summary>
            /// Always returns the same cached object instead of allocating.
            /// </summary>
            public static literal NullLiteral {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get { return _unique_NullLiteral; }
            }

            public bool IsNullLiteral => Tag == 2;

            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static literal NewInteger(int item) => new Integer(item);

            public bool IsInteger => Tag == 3;

            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static literal NewBoolean(bool item) => new Boolean(item);

            public bool IsBoolean => Tag == 4;

            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static literal NewSymbol(string item) => new Symbol(item);

            public bool IsSymbol => Tag == 5;

            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            public static literal NewLiteralList(FSharpList<literal> item) => new LiteralList(item);

            public bool IsLiteralList => Tag == 6;

            public int Tag => _tag;

            /// <summary>
            /// Orders first by case index and then by payload. A null argument sorts before this
            /// one, giving 1.
            /// </summary>
            public int CompareTo(literal obj) {
                if (obj != null) {
                    int thisTag = _tag;
                    int thatTag = obj._tag;
                    if (thisTag == thatTag) {
                        return AST.CompareSameCase(this, obj);
                    }
                    // Different cases order by tag difference. For example, StringLiteral (0)
                    // against Integer (3) gives -3.
                    return thisTag - thatTag;
                }
                return 1;
            }

            public int CompareTo(object obj) {
                // The cast throws InvalidCastException for a non-literal argument. A null argument
                // passes through and yields 1.
                return CompareTo((literal)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(literal), but the supplied comparer reaches payload
            /// comparisons, including nested lists and NaN.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                literal other = (literal)obj;
                if (other != null) {
                    int thisTag = _tag;
                    int thatTag = other._tag;
                    if (thisTag == thatTag) {
                        return AST.CompareSameCaseWith(comp, this, other);
                    }
                    return thisTag - thatTag;
                }
                return 1;
            }

            /// <summary>
            /// Overrides and this overload share HashLiteral, so hashing stays consistent with the
            /// comparer-based equality.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                return AST.HashLiteral(comp, this);
            }

            /// <summary>
            /// Sealed so that no case subclass can change hashing away from the tag-and-payload
            /// scheme.
            /// </summary>
            public sealed override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// A non-literal or null argument gives false instead of throwing.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                literal other = obj as literal;
                if (other != null) {
                    return AST.EqualsSameCaseWith(this, other, comp);
                }
                return false;
            }

            /// <summary>
            /// Text form for each case. Strings and symbols print their payload without quotes, and
            /// null prints the word null.
            /// </summary>
            public override string ToString() {
                switch (Tag) {
                case 0:
                    return ((StringLiteral)this).item;
                case 1:
                    // double.ToString() with no format uses the current culture, so the decimal
                    // separator can vary between machines.
                    return ((NumberLiteral)this).item.ToString();
                case 2:
                    return "null";
                case 3:
                    return ((Integer)this).item.ToString();
                case 4:
                    return ((Boolean)this).item ? "true" : "false";
                case 5:
                    return ((Symbol)this).item;
                case 6:
                    // Folds over the list starting from an empty string, so an empty list prints
                    // as an empty string.
                    return ListModule.Fold<literal, string>(AST.jy.ze, string.Empty, ((LiteralList)this).item);
                default:
                    return ((StringLiteral)this).item;
                }
            }

            /// <summary>
            /// Null gives false. Otherwise this uses the NaN-equal rules of EqualsSameCase.
            /// </summary>
            public bool Equals(literal obj) {
                if (obj != null) {
                    return AST.EqualsSameCase(this, obj);
                }
                return false;
            }

            /// <summary>
            /// Routes through Equals(literal), so object equality and typed equality always agree.
            /// </summary>
            public sealed override bool Equals(object obj) {
                literal other = obj as literal;
                if (other != null) {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Case 0: holds a string payload, which may be null.
            /// </summary>
            [Serializable]
            public class StringLiteral : literal {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                internal StringLiteral(string item) : base(0) {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public string Item => item;
            }

            /// <summary>
            /// Case 1: holds a double payload, including NaN and infinities.
            /// </summary>
            [Serializable]
            public class NumberLiteral : literal {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly double item;

                internal NumberLiteral(double item) : base(1) {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public double Item => item;
            }

            /// <summary>
            /// Case 3: holds an int payload.
            /// </summary>
            [Serializable]
            public class Integer : literal {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int item;

                internal Integer(int item) : base(3) {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public int Item => item;
            }

            [Serializable]
            public partial class Boolean : literal {
                /// <summary>
                /// Case 4: holds a bool payload, which is readable within the assembly through this
                /// field.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool item;

                internal Boolean(bool item) : base(4) {
                    this.item = item;
                }
            }
        }
    }
}
