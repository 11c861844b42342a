/*
 * Models a simple compound picture clause as a closed set of three alternatives: a wrapped clause
 * part, a comment string or a literal string. An abstract base has one nested subclass per case.
 * Factory methods build the cases, the Is properties and Tag tell them apart, and Item exposes
 * each payload. Equality, hashing and ordering all check Tag first and then compare payloads:
 * strings ordinally, and parts through the part type's own methods, optionally with a comparer the
 * caller supplies. The second partial type adds a literal case and debugger proxy classes for a
 * locale-specific variant with the same three-case shape.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
    public static partial class SyntaxTree
    {
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay7(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class simpleCompoundPictureClause : IEquatable<simpleCompoundPictureClause>, IStructuralEquatable, IComparable<simpleCompoundPictureClause>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Backs the DebuggerDisplay attribute on the base and on every case. It formats the
            /// whole object with a printf-style format and returns the resulting string, so the
            /// debugger shows one line per value.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay7()
            {
                // The format string is decoded at run time. The curried formatter is then applied
                // to this instance.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<simpleCompoundPictureClause, string>>(new PrintfFormat<FSharpFunc<simpleCompoundPictureClause, string>, Unit, string, string, string>(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
            }

            /// <summary>
            /// Case 0 of the union, the one that carries a structured clause part rather than text.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static simpleCompoundPictureClause NewSimpleCompoundPictureClause(simpleCompoundPictureClausePart item)
            {
                return new SimpleCompoundPictureClause(item);
            }

            /// <summary>
            /// The debugger shows this case through CompoundClauseProxy, so the Item payload
            /// appears instead of the hidden Part field.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(CompoundClauseProxy))]
            [DebuggerDisplay("{__DebugDisplay7(),nq}")]
            public class SimpleCompoundPictureClause : simpleCompoundPictureClause
            {
                /// <summary>
                /// Fixed at construction. Equality, hashing and ordering all read it directly.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleCompoundPictureClausePart Part;

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public simpleCompoundPictureClausePart Item => Part;

                /// <summary>
                /// Internal, so code outside the assembly must create this case through
                /// NewSimpleCompoundPictureClause.
                /// </summary>
                [DebuggerNonUserCode]
                internal SimpleCompoundPictureClause(simpleCompoundPictureClausePart item) : base()
                {
                    Part = item;
                }
            }

            /// <summary>
            /// A type test. It agrees with Tag == 0 only while the three shown subclasses are the
            /// only cases.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSimpleCompoundPictureClause => this is SimpleCompoundPictureClause;

            /// <summary>
            /// Case 1. The comment text is stored as given, and a null string is accepted here.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static simpleCompoundPictureClause NewSimpleCompoundPictureClauseComment(string item)
            {
                return new SimpleCompoundPictureClauseComment(item);
            }

            /// <summary>
            /// Holds free comment text. Comparisons treat it as an ordinal string, so "a" and "A"
            /// are unequal.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(CompoundCommentProxy))]
            [DebuggerDisplay("{__DebugDisplay7(),nq}")]
            public class SimpleCompoundPictureClauseComment : simpleCompoundPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string Text;

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item => Text;

                [DebuggerNonUserCode]
                internal SimpleCompoundPictureClauseComment(string item) : base()
                {
                    Text = item;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSimpleCompoundPictureClauseComment => this is SimpleCompoundPictureClauseComment;

            /// <summary>
            /// Case 2. This is the literal text of the clause, and it is compared ordinally just
            /// like comments.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static simpleCompoundPictureClause NewSimpleCompoundPictureClauseLiteral(string item)
            {
                return new SimpleCompoundPictureClauseLiteral(item);
            }

            /// <summary>
            /// Same shape as the comment case. Only the tag value 2 and its proxy type tell the two
            /// apart.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(CompoundLiteralProxy))]
            [DebuggerDisplay("{__DebugDisplay7(),nq}")]
            public class SimpleCompoundPictureClauseLiteral : simpleCompoundPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string Text;

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item => Text;

                [DebuggerNonUserCode]
                internal SimpleCompoundPictureClauseLiteral(string item) : base()
                {
                    Text = item;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSimpleCompoundPictureClauseLiteral => this is SimpleCompoundPictureClauseLiteral;

            /// <summary>
            /// The constructor is internal, so only types in this assembly can derive from the
            /// base. Every member below relies on an instance being one of the three nested cases.
            /// </summary>
            [DebuggerNonUserCode]
            internal simpleCompoundPictureClause()
            {
            }

            /// <summary>
            /// Numeric case index used to order cases and reject mismatched ones cheaply: Literal
            /// is 2, Comment is 1, and anything else falls through to 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    simpleCompoundPictureClause obj = this;
                    int result;
                    // Literal and Comment are tested explicitly. The clause-part case is the
                    // default branch rather than a type test.
                    if (obj is SimpleCompoundPictureClauseLiteral)
                    {
                        result = 2;
                    }
                    else if (obj is SimpleCompoundPictureClauseComment)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }
            }

            /// <summary>
            /// Orders first by case index and then by payload. A null argument sorts before every
            /// instance, so the result is 1.
            /// </summary>
            public int CompareTo(simpleCompoundPictureClause obj)
            {
                if (obj == null)
                {
                    return 1;
                }

                int tag = Tag;
                int otherTag = obj.Tag;
                if (tag != otherTag)
                {
                    // Different cases are ordered by tag difference. For example, a literal
                    // compared with a clause part gives 2 - 0 = 2, and a comment compared with a
                    // literal gives 1 - 2 = -1.
                    return tag - otherTag;
                }

                // Both sides now have the same tag, so at most one of these pattern pairs can
                // match.
                if (this is SimpleCompoundPictureClauseComment comment && obj is SimpleCompoundPictureClauseComment otherComment)
                {
                    return string.CompareOrdinal(comment.Text, otherComment.Text);
                }

                if (this is SimpleCompoundPictureClauseLiteral literal && obj is SimpleCompoundPictureClauseLiteral otherLiteral)
                {
                    return string.CompareOrdinal(literal.Text, otherLiteral.Text);
                }

                // Reached only when both tags are 0, so both casts hold for the three shown cases.
                SimpleCompoundPictureClause clause = (SimpleCompoundPictureClause)this;
                SimpleCompoundPictureClause otherClause = (SimpleCompoundPictureClause)obj;
                // The default generic comparer is used here. CompareTo(object, IComparer) passes
                // its own comparer down instead.
                return clause.Part.CompareTo(otherClause.Part, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// The argument must be null or a simpleCompoundPictureClause. Any other type makes the
            /// cast throw InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((simpleCompoundPictureClause)obj);
            }

            /// <summary>
            /// Same ordering as the typed CompareTo, except that the supplied comparer reaches the
            /// clause-part comparison. String payloads still compare ordinally and ignore it.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                simpleCompoundPictureClause other = (simpleCompoundPictureClause)obj;
                if (other == null)
                {
                    return 1;
                }

                int tag = Tag;
                int otherTag = other.Tag;
                if (tag != otherTag)
                {
                    return tag - otherTag;
                }

                if (this is SimpleCompoundPictureClauseComment comment && other is SimpleCompoundPictureClauseComment otherComment)
                {
                    return string.CompareOrdinal(comment.Text, otherComment.Text);
                }

                if (this is SimpleCompoundPictureClauseLiteral literal && other is SimpleCompoundPictureClauseLiteral otherLiteral)
                {
                    return string.CompareOrdinal(literal.Text, otherLiteral.Text);
                }

                SimpleCompoundPictureClause clause = (SimpleCompoundPictureClause)this;
                SimpleCompoundPictureClause otherClause = (SimpleCompoundPictureClause)other;
                // This is the only place in the method where comp is used.
                return clause.Part.CompareTo(otherClause.Part, comp);
            }

            /// <summary>
            /// The hash mixes a per-case seed with the payload hash, so equal payloads in different
            /// cases usually hash apart. For string cases the comparer is ignored, which matches
            /// the string.Equals check in Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num;
                if (this is SimpleCompoundPictureClauseComment comment)
                {
                    num = 1;
                    // A null comment hashes as 0, so it stays consistent with string.Equals
                    // treating two nulls as equal.
                    int textHash = comment.Text != null ? comment.Text.GetHashCode() : 0;
                    // For num = 1 the mix term is (1 << 6) + (1 >> 2) = 64 + 0 = 64, so the result
                    // is -1640531527 + textHash + 64 in unchecked int arithmetic.
                    return -1640531527 + (textHash + ((num << 6) + (num >> 2)));
                }

                if (this is SimpleCompoundPictureClauseLiteral literal)
                {
                    num = 2;
                    int textHash = literal.Text != null ? literal.Text.GetHashCode() : 0;
                    // For num = 2 the mix term is 128 + 0 = 128.
                    return -1640531527 + (textHash + ((num << 6) + (num >> 2)));
                }

                SimpleCompoundPictureClause clause = (SimpleCompoundPictureClause)this;
                num = 0;
                // For num = 0 the mix term is 0, so only the constant and the part's hash
                // contribute.
                return -1640531527 + (clause.Part.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            }

            /// <summary>
            /// Sealed so that no case can override hashing and break agreement with the sealed
            /// Equals(object).
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false for null, for non-union objects, or for a different case. After that
            /// the payloads decide: strings by ordinal string.Equals, and parts through comp.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                simpleCompoundPictureClause other = obj as simpleCompoundPictureClause;
                if (other == null)
                {
                    return false;
                }

                if (Tag != other.Tag)
                {
                    return false;
                }

                if (this is SimpleCompoundPictureClauseComment comment && other is SimpleCompoundPictureClauseComment otherComment)
                {
                    return string.Equals(comment.Text, otherComment.Text);
                }

                if (this is SimpleCompoundPictureClauseLiteral literal && other is SimpleCompoundPictureClauseLiteral otherLiteral)
                {
                    return string.Equals(literal.Text, otherLiteral.Text);
                }

                SimpleCompoundPictureClause clause = (SimpleCompoundPictureClause)this;
                SimpleCompoundPictureClause otherClause = (SimpleCompoundPictureClause)other;
                // The comparer is forwarded so structural equality applies all the way down the
                // part's tree.
                return clause.Part.Equals(otherClause.Part, comp);
            }

            /// <summary>
            /// Unlike the overload that takes a comparer, this calls the part's own Equals with no
            /// comparer.
            /// </summary>
            public bool Equals(simpleCompoundPictureClause obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (Tag != obj.Tag)
                {
                    return false;
                }

                if (this is SimpleCompoundPictureClauseComment comment && obj is SimpleCompoundPictureClauseComment otherComment)
                {
                    return string.Equals(comment.Text, otherComment.Text);
                }

                if (this is SimpleCompoundPictureClauseLiteral literal && obj is SimpleCompoundPictureClauseLiteral otherLiteral)
                {
                    return string.Equals(literal.Text, otherLiteral.Text);
                }

                SimpleCompoundPictureClause clause = (SimpleCompoundPictureClause)this;
                SimpleCompoundPictureClause otherClause = (SimpleCompoundPictureClause)obj;
                return clause.Part.Equals(otherClause.Part);
            }

            /// <summary>
            /// Routes to the typed Equals. Any object that is not a simpleCompoundPictureClause,
            /// including null, returns false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is simpleCompoundPictureClause simpleCompoundPictureClause)
                {
                    return Equals(simpleCompoundPictureClause);
                }

                return false;
            }
        }

        public abstract partial class simpleLocaleSpecificCompoundPictureClause : IEquatable<simpleLocaleSpecificCompoundPictureClause>, IStructuralEquatable, IComparable<simpleLocaleSpecificCompoundPictureClause>, IComparable, IStructuralComparable
        {
            public partial class SimpleLocaleSpecificCompoundPictureClauseComment : simpleLocaleSpecificCompoundPictureClause
            {
                /// <summary>
                /// Field index 1 marks this as the comment case of the locale-specific union. It
                /// exposes the stored comment text.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item => commentText;
            }

            /// <summary>
            /// Case 2 of the locale-specific union. It carries its text in a hidden field, which
            /// the debugger reaches through LocaleSpecificLiteralProxy.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(LocaleSpecificLiteralProxy))]
            [DebuggerDisplay("{DebugDisplay(),nq}")]
            public class SimpleLocaleSpecificCompoundPictureClauseLiteral : simpleLocaleSpecificCompoundPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string Text;

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item => Text;

                [DebuggerNonUserCode]
                internal SimpleLocaleSpecificCompoundPictureClauseLiteral(string item) : base()
                {
                    Text = item;
                }
            }

            /// <summary>
            /// The debugger shows this view in place of a locale-specific clause-part case. It
            /// holds the case object and surfaces only its payload.
            /// </summary>
            [SpecialName]
            internal class LocaleSpecificClauseProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimpleLocaleSpecificCompoundPictureClause Clause;

                [DebuggerNonUserCode]
                public LocaleSpecificClauseProxy(SimpleLocaleSpecificCompoundPictureClause obj)
                {
                    Clause = obj;
                }

                /// <summary>
                /// Exposes the wrapped locale-specific clause as Item, matching field index 0 of
                /// case 0.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public localeSpecificPictureClause Item => Clause.localeSpecificClause;
            }

            /// <summary>
            /// Debugger view for the locale-specific comment case. Its Item reads the same field as
            /// the case's own Item.
            /// </summary>
            [SpecialName]
            internal class LocaleSpecificCommentProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimpleLocaleSpecificCompoundPictureClauseComment Clause;

                [DebuggerNonUserCode]
                public LocaleSpecificCommentProxy(SimpleLocaleSpecificCompoundPictureClauseComment obj)
                {
                    Clause = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item => Clause.commentText;
            }

            /// <summary>
            /// Debugger view for the locale-specific literal case. Its Item mirrors
            /// SimpleLocaleSpecificCompoundPictureClauseLiteral.Item.
            /// </summary>
            [SpecialName]
            internal class LocaleSpecificLiteralProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimpleLocaleSpecificCompoundPictureClauseLiteral Clause;

                [DebuggerNonUserCode]
                public LocaleSpecificLiteralProxy(SimpleLocaleSpecificCompoundPictureClauseLiteral obj)
                {
                    Clause = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item => Clause.Text;
            }
        }
    }
}
