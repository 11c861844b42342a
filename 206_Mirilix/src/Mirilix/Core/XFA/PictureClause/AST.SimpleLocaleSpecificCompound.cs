/*
 * Models one simple locale-specific compound picture clause as a three-case union laid out the way
 * FSharp.Core expects: one case wraps a localeSpecificPictureClause, and the comment and literal
 * cases each hold a string. Callers build values only through the three New* factory methods, then
 * inspect them through the Is* properties, Tag, or a type test on the nested case classes and
 * their Item property. Equality, hashing and ordering first reduce each value to its case rank (0,
 * 1 or 2) and look at payloads only when both ranks match, so values of different cases are never
 * equal and order by rank alone. String payloads use string.Equals, and string.CompareOrdinal in
 * the comparer overload, while the wrapped clause defers to its own Equals, GetHashCode and
 * CompareTo. Debugger views come from __DebugDisplay and per-case proxy classes that expose the
 * hidden payload fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class AST
    {
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class simpleLocaleSpecificCompoundPictureClause : IEquatable<simpleLocaleSpecificCompoundPictureClause>, IStructuralEquatable, IComparable<simpleLocaleSpecificCompoundPictureClause>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The constructor is internal, so code outside this assembly cannot add new cases. The
            /// three nested classes below are the only subclasses, and every rank computation in
            /// this type relies on that closed set.
            /// </summary>
            [DebuggerNonUserCode]
            internal simpleLocaleSpecificCompoundPictureClause()
            {
            }

            /// <summary>
            /// Builds the rank-0 case around the given clause. A null argument is stored as it is,
            /// with no check.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClause(localeSpecificPictureClause item)
            {
                return new SimpleLocaleSpecificCompoundPictureClause(item);
            }

            /// <summary>
            /// True only for the rank-0 case. The test is a plain type check, so it never looks at
            /// the payload.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSimpleLocaleSpecificCompoundPictureClause => this is SimpleLocaleSpecificCompoundPictureClause;

            /// <summary>
            /// Builds the rank-1 comment case around the given string, without checking it for
            /// null.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClauseComment(string item)
            {
                return new SimpleLocaleSpecificCompoundPictureClauseComment(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSimpleLocaleSpecificCompoundPictureClauseComment => this is SimpleLocaleSpecificCompoundPictureClauseComment;

            /// <summary>
            /// Builds the rank-2 literal case around the given string, without checking it for
            /// null.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClauseLiteral(string item)
            {
                return new SimpleLocaleSpecificCompoundPictureClauseLiteral(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSimpleLocaleSpecificCompoundPictureClauseLiteral => this is SimpleLocaleSpecificCompoundPictureClauseLiteral;

            /// <summary>
            /// Works out the case rank by testing for the literal case first, then the comment
            /// case, and falls back to 0. This matches the order hard-coded in CompareTo, Equals
            /// and GetHashCode, so any new case would need updating in all of those places
            /// together.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag => this is SimpleLocaleSpecificCompoundPictureClauseLiteral ? 2 : this is SimpleLocaleSpecificCompoundPictureClauseComment ? 1 : 0;

            /// <summary>
            /// Serves as the DebuggerDisplay text for the base type and for each case class. It
            /// formats the value with FSharp.Core's structured "%A" printing.
            /// </summary>
            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<simpleLocaleSpecificCompoundPictureClause, string>, Unit, string, string>("%+0.8A")).Invoke((simpleLocaleSpecificCompoundPictureClause)this);
            }

            /// <summary>
            /// Orders first by case rank and then by payload within the same case. As a worked
            /// example, a literal compared with a rank-0 clause returns 2 - 0 = 2, whatever the
            /// payloads are. A non-null value always sorts after null.
            /// </summary>
            public int CompareTo(simpleLocaleSpecificCompoundPictureClause obj)
            {
                simpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause = this;
                if (simpleLocaleSpecificCompoundPictureClause == null)
                {
                    return (obj == null) ? 0 : (-1);
                }
                if (obj == null)
                {
                    return 1;
                }

                // Rank rule: a literal scores 2, a comment scores 1, and anything else scores 0,
                // the same as Tag.
                int thisRank = (!(this is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(this is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                int otherRank = (!(obj is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(obj is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                // When the ranks are equal, both operands are the same case class, so the casts
                // below cannot fail.
                if (thisRank == otherRank)
                {
                    simpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause2 = this;
                    if (simpleLocaleSpecificCompoundPictureClause2 is SimpleLocaleSpecificCompoundPictureClause)
                    {
                        SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause3 = (SimpleLocaleSpecificCompoundPictureClause)(object)this;
                        SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause4 = (SimpleLocaleSpecificCompoundPictureClause)(object)obj;
                        // Same-case payloads are compared with FSharp.Core generic comparison. For
                        // the wrapped clause, this reaches that type's own comparison support.
                        return LanguagePrimitives.GenericComparer.Compare(simpleLocaleSpecificCompoundPictureClause3.item, simpleLocaleSpecificCompoundPictureClause4.item);
                    }
                    if (simpleLocaleSpecificCompoundPictureClause2 is SimpleLocaleSpecificCompoundPictureClauseComment)
                    {
                        SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)this;
                        SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment2 = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)obj;
                        return LanguagePrimitives.GenericComparer.Compare(simpleLocaleSpecificCompoundPictureClauseComment.item, simpleLocaleSpecificCompoundPictureClauseComment2.item);
                    }
                    SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)this;
                    SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral2 = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)obj;
                    return LanguagePrimitives.GenericComparer.Compare(simpleLocaleSpecificCompoundPictureClauseLiteral.item, simpleLocaleSpecificCompoundPictureClauseLiteral2.item);
                }
                // The sign and size come from the rank difference, so results can be -2, -1, 1 or
                // 2, not just -1 and 1.
                return thisRank - otherRank;
            }

            /// <summary>
            /// Forwards to the typed overload. A non-null argument of any other type throws
            /// InvalidCastException at the cast instead of returning a result.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((simpleLocaleSpecificCompoundPictureClause)obj);
            }

            /// <summary>
            /// Structural comparison overload with the same rank-then-payload rule. The supplied
            /// comparer is passed on only to the wrapped clause, while string cases use ordinal
            /// comparison and ignore it. The cast at the top throws InvalidCastException for a
            /// non-null argument of another type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                simpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause = (simpleLocaleSpecificCompoundPictureClause)obj;
                simpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause2 = this;
                if (simpleLocaleSpecificCompoundPictureClause2 == null)
                {
                    return ((simpleLocaleSpecificCompoundPictureClause == null) ? 0 : (-1));
                }
                if (simpleLocaleSpecificCompoundPictureClause == null)
                {
                    return 1;
                }
                int thisRank = (!(this is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(this is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                int otherRank = (!(simpleLocaleSpecificCompoundPictureClause is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(simpleLocaleSpecificCompoundPictureClause is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                if (thisRank == otherRank)
                {
                    simpleLocaleSpecificCompoundPictureClause2 = this;
                    if (simpleLocaleSpecificCompoundPictureClause2 is SimpleLocaleSpecificCompoundPictureClause)
                    {
                        SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause3 = (SimpleLocaleSpecificCompoundPictureClause)(object)this;
                        SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause4 = simpleLocaleSpecificCompoundPictureClause as SimpleLocaleSpecificCompoundPictureClause;
                        // Delegates to the wrapped clause's CompareTo, passing the caller's
                        // comparer through.
                        return simpleLocaleSpecificCompoundPictureClause3.item.CompareTo(simpleLocaleSpecificCompoundPictureClause4.item, comp);
                    }
                    if (simpleLocaleSpecificCompoundPictureClause2 is SimpleLocaleSpecificCompoundPictureClauseComment)
                    {
                        SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)this;
                        SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment2 = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)simpleLocaleSpecificCompoundPictureClause;
                        // Comments compare by ordinal character code, so the result does not
                        // depend on culture or on the comparer argument.
                        return string.CompareOrdinal(simpleLocaleSpecificCompoundPictureClauseComment.item, simpleLocaleSpecificCompoundPictureClauseComment2.item);
                    }
                    SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)this;
                    SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral2 = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)simpleLocaleSpecificCompoundPictureClause;
                    // Literals use the same ordinal rule as comments.
                    return string.CompareOrdinal(simpleLocaleSpecificCompoundPictureClauseLiteral.item, simpleLocaleSpecificCompoundPictureClauseLiteral2.item);
                }
                return thisRank - otherRank;
            }

            /// <summary>
            /// Seeds the hash with the case rank and mixes in the payload hash as -1640531527 +
            /// (payloadHash + (rank &lt;&lt; 6) + (rank &gt;&gt; 2)). Worked examples: a literal
            /// (rank 2) adds 128 + 0 = 128, a comment (rank 1) adds 64 + 0 = 64, and the rank-0
            /// case adds 0. This keeps equal payloads in different cases apart.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                object self;
                int hashCode = 0;
                if ((self = this) == null)
                {
                    hashCode = 0;
                }
                else if (!(self is SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause))
                {
                    if (!(self is SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment))
                    {
                        if (self is SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral)
                        {
                            hashCode = 2;
                            // A null literal string contributes 0 as its payload hash, so it
                            // hashes as -1640531527 + 128.
                            hashCode = -1640531527 + (((simpleLocaleSpecificCompoundPictureClauseLiteral.item != null) ? simpleLocaleSpecificCompoundPictureClauseLiteral.item.GetHashCode() : 0) + ((hashCode << 6) + (hashCode >> 2)));
                        }
                    }
                    else
                    {
                        hashCode = 1;
                        // A null comment string contributes 0 as its payload hash, so it hashes as
                        // -1640531527 + 64.
                        hashCode = -1640531527 + (((simpleLocaleSpecificCompoundPictureClauseComment.item != null) ? simpleLocaleSpecificCompoundPictureClauseComment.item.GetHashCode() : 0) + ((hashCode << 6) + (hashCode >> 2)));
                    }
                }
                else
                {
                    hashCode = 0;
                    // The wrapped clause hashes itself with the caller's comparer, so the comparer
                    // flows down into the nested structure.
                    hashCode = -1640531527 + (simpleLocaleSpecificCompoundPictureClause.item.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                }

                return hashCode;
            }

            /// <summary>
            /// Uses FSharp.Core's generic equality comparer, so dictionaries and hash sets get the
            /// same hash as the structural overload called with that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality: the argument must be this union type, must have the same case
            /// rank, and must hold an equal payload. String cases use ordinal string.Equals, and
            /// only the wrapped clause receives the comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                object self;
                if ((self = this) != null)
                {
                    // The 'as' cast turns an argument of another type into null, which falls
                    // through to the final false.
                    object other = obj as simpleLocaleSpecificCompoundPictureClause;
                    if (other != null)
                    {
                        int thisRank = (!(this is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(this is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                        int otherRank = (!(other is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(other is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                        // With differing ranks the method returns false without touching either
                        // payload.
                        if (thisRank == otherRank)
                        {
                            if (!(self is SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause))
                            {
                                if (self is SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment)
                                {
                                    SimpleLocaleSpecificCompoundPictureClauseComment item = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)other;
                                    // The cast cannot fail here, because equal ranks guarantee
                                    // that the argument is also a comment.
                                    return string.Equals(simpleLocaleSpecificCompoundPictureClauseComment.item, item.item);
                                }
                                SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral = (SimpleLocaleSpecificCompoundPictureClauseLiteral)self;
                                SimpleLocaleSpecificCompoundPictureClauseLiteral item2 = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)other;
                                return string.Equals(simpleLocaleSpecificCompoundPictureClauseLiteral.item, item2.item);
                            }
                            SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause2 = (SimpleLocaleSpecificCompoundPictureClause)(object)other;
                            // Passes the comparer to the wrapped clause's own structural Equals.
                            return ((SimpleLocaleSpecificCompoundPictureClause)self).item.Equals(simpleLocaleSpecificCompoundPictureClause2.item, comp);
                        }
                    }
                    return false;
                }
                // Reached only when the receiver is null: two nulls count as equal.
                return obj == null;
            }

            /// <summary>
            /// Typed equality with the same rank-then-payload rule. Unlike the comparer overload,
            /// the rank-0 case calls the wrapped clause's plain Equals, so nested comparisons use
            /// each type's default equality.
            /// </summary>
            public bool Equals(simpleLocaleSpecificCompoundPictureClause obj)
            {
                simpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause = this;
                if (simpleLocaleSpecificCompoundPictureClause != null)
                {
                    if (obj != null)
                    {
                        int thisRank = (!(this is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(this is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                        int otherRank = (!(obj is SimpleLocaleSpecificCompoundPictureClauseLiteral)) ? ((!(obj is SimpleLocaleSpecificCompoundPictureClauseComment)) ? 0 : 1) : 2;
                        if (thisRank == otherRank)
                        {
                            simpleLocaleSpecificCompoundPictureClause = this;
                            if (!(simpleLocaleSpecificCompoundPictureClause is SimpleLocaleSpecificCompoundPictureClause))
                            {
                                if (simpleLocaleSpecificCompoundPictureClause is SimpleLocaleSpecificCompoundPictureClauseComment)
                                {
                                    SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)this;
                                    SimpleLocaleSpecificCompoundPictureClauseComment simpleLocaleSpecificCompoundPictureClauseComment2 = (SimpleLocaleSpecificCompoundPictureClauseComment)(object)obj;
                                    return string.Equals(simpleLocaleSpecificCompoundPictureClauseComment.item, simpleLocaleSpecificCompoundPictureClauseComment2.item);
                                }
                                SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)this;
                                SimpleLocaleSpecificCompoundPictureClauseLiteral simpleLocaleSpecificCompoundPictureClauseLiteral2 = (SimpleLocaleSpecificCompoundPictureClauseLiteral)(object)obj;
                                return string.Equals(simpleLocaleSpecificCompoundPictureClauseLiteral.item, simpleLocaleSpecificCompoundPictureClauseLiteral2.item);
                            }

                            SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause2 = (SimpleLocaleSpecificCompoundPictureClause)(object)this;
                            SimpleLocaleSpecificCompoundPictureClause simpleLocaleSpecificCompoundPictureClause3 = (SimpleLocaleSpecificCompoundPictureClause)(object)obj;
                            // The wrapped payload is dereferenced directly, so the result depends
                            // on that clause's own Equals implementation.
                            return simpleLocaleSpecificCompoundPictureClause2.item.Equals(simpleLocaleSpecificCompoundPictureClause3.item);
                        }
                    }
                    return false;
                }
                // Reached only when the receiver is null: two nulls count as equal.
                return obj == null;
            }

            /// <summary>
            /// Returns false for null or any object of another type. Otherwise it forwards to the
            /// typed Equals, keeping it consistent with the sealed GetHashCode above.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                object other = obj as simpleLocaleSpecificCompoundPictureClause;
                if (other != null)
                {
                    return Equals((simpleLocaleSpecificCompoundPictureClause)other);
                }
                return false;
            }

            /// <summary>
            /// The rank-0 case, holding a locale-specific clause. Its constructor is internal, so
            /// outside code obtains it only from NewSimpleLocaleSpecificCompoundPictureClause.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(SimpleLocaleSpecificCompoundPictureClauseDebugTypeProxy))]
            [SpecialName]
            public class SimpleLocaleSpecificCompoundPictureClause : simpleLocaleSpecificCompoundPictureClause
            {
                /// <summary>
                /// The payload is readonly, so a case value never changes after construction. The
                /// field is hidden from the debugger, which shows it through the proxy instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly localeSpecificPictureClause item;

                [DebuggerNonUserCode]
                internal SimpleLocaleSpecificCompoundPictureClause(localeSpecificPictureClause item)
                    : base()
                {
                    this.item = item;
                }

                /// <summary>
                /// Read-only accessor for the payload. Its mapping attribute marks it as field 0 of
                /// case 0.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public localeSpecificPictureClause Item => item;
            }

            /// <summary>
            /// The rank-1 comment case. Its string payload takes part in equality, hashing and
            /// ordering through ordinal string operations.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(SimpleLocaleSpecificCompoundPictureClauseCommentDebugTypeProxy))]
            [SpecialName]
            public class SimpleLocaleSpecificCompoundPictureClauseComment : simpleLocaleSpecificCompoundPictureClause
            {
                /// <summary>
                /// Readonly and hidden from the debugger, so a comment value never changes after
                /// construction and the debugger shows its text through the proxy.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                [DebuggerNonUserCode]
                internal SimpleLocaleSpecificCompoundPictureClauseComment(string item)
                    : base()
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item => item;
            }

            /// <summary>
            /// The rank-2 literal case. It is handled exactly like the comment case, except that
            /// its rank places it after comments when sorting.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(hf))]
            [SpecialName]
            public class SimpleLocaleSpecificCompoundPictureClauseLiteral : simpleLocaleSpecificCompoundPictureClause
            {
                /// <summary>
                /// Readonly and hidden from the debugger; the Item property below is the public way
                /// to read it.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                [DebuggerNonUserCode]
                internal SimpleLocaleSpecificCompoundPictureClauseLiteral(string item)
                    : base()
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item => item;
            }

            /// <summary>
            /// Debugger view for the rank-0 case. It reads the hidden item field directly so the
            /// payload appears as Item when the value is expanded.
            /// </summary>
            [SpecialName]
            internal class SimpleLocaleSpecificCompoundPictureClauseDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimpleLocaleSpecificCompoundPictureClause _obj;

                [DebuggerNonUserCode]
                public SimpleLocaleSpecificCompoundPictureClauseDebugTypeProxy(SimpleLocaleSpecificCompoundPictureClause obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public localeSpecificPictureClause Item => _obj.item;
            }

            /// <summary>
            /// Debugger view for the comment case. It exposes the hidden string as Item.
            /// </summary>
            [SpecialName]
            internal class SimpleLocaleSpecificCompoundPictureClauseCommentDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimpleLocaleSpecificCompoundPictureClauseComment _obj;

                [DebuggerNonUserCode]
                public SimpleLocaleSpecificCompoundPictureClauseCommentDebugTypeProxy(SimpleLocaleSpecificCompoundPictureClauseComment obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item => _obj.item;
            }
        }
    }
}
