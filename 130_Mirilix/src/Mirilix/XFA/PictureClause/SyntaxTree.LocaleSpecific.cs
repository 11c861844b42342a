/*
 * Defines part of a syntax tree for picture clauses as F#-style tagged unions. Each union has an
 * abstract base with a fixed set of nested case classes, static factory methods, case tests, and
 * debugger proxy views that expose each case's fields. The locale-specific clause pairs a locale
 * string with either a simple or a predefined picture clause. It gives that pair structural
 * equality, a total ordering and hashing, all keyed on the case first and then the case's fields.
 * Equality, ordering and hashing all look at the same two fields per case, so a change to a case's
 * fields has to be made in every one of those methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
    public static partial class SyntaxTree
    {
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class pictureClause : IEquatable<pictureClause>, IStructuralEquatable, IComparable<pictureClause>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Set once by the constructor and never changed, so an instance cannot switch union
            /// cases after it is built.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int caseTag;

            /// <summary>
            /// Each case subclass passes its own case number here, and that number must match the
            /// index in its UnionCase mapping.
            /// </summary>
            [DebuggerNonUserCode]
            internal pictureClause(int _tag)
            {
                this.caseTag = _tag;
            }

            /// <summary>
            /// Factory for case 0, which wraps one simple clause in a new SimplePictureClause
            /// instance.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static pictureClause NewSimplePictureClause(simplePictureClause item) => new SimplePictureClause(item);

            /// <summary>
            /// True only when the tag is 0, the same index given to the simple case in the mapping
            /// on its factory.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSimplePictureClause => Tag == 0;

            /// <summary>
            /// Factory for case 1, which wraps one predefined clause.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static pictureClause NewPredefinedPictureClause(predefinedPictureClause item) => new PredefinedPictureClause(item);

            /// <summary>
            /// Tag 1 matches the UnionCase index 1 on the predefined factory above.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPredefinedPictureClause => Tag == 1;

            /// <summary>
            /// Case 2 carries an immutable F# list of compound parts, so it can hold any number of
            /// parts, including none.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static pictureClause NewCompoundPictureClause(FSharpList<simpleCompoundPictureClause> item) => new CompoundPictureClause(item);
        }

        public abstract partial class simpleCompoundPictureClause : IEquatable<simpleCompoundPictureClause>, IStructuralEquatable, IComparable<simpleCompoundPictureClause>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Debugger view for the clause-part case of a compound clause, showing its Part under
            /// the name Item.
            /// </summary>
            [SpecialName]
            internal class CompoundClauseProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly SimpleCompoundPictureClause Case;

                [DebuggerNonUserCode]
                public CompoundClauseProxy(SimpleCompoundPictureClause obj) => this.Case = obj;

                /// <summary>
                /// Mapping (0, 0) reads as case 0, field 0, which ties Item to the only field of
                /// the first compound case.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public simpleCompoundPictureClausePart Item => Case.Part;
            }

            /// <summary>
            /// Debugger view for the comment case, which shows the raw comment text as Item.
            /// </summary>
            [SpecialName]
            internal class CompoundCommentProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly SimpleCompoundPictureClauseComment Case;

                [DebuggerNonUserCode]
                public CompoundCommentProxy(SimpleCompoundPictureClauseComment obj) => this.Case = obj;

                /// <summary>
                /// Mapping (1, 0) marks this as field 0 of compound case 1.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item => Case.Text;
            }

            /// <summary>
            /// Debugger view for the literal case, which shows its literal text as Item.
            /// </summary>
            [SpecialName]
            internal class CompoundLiteralProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly SimpleCompoundPictureClauseLiteral Case;

                [DebuggerNonUserCode]
                public CompoundLiteralProxy(SimpleCompoundPictureClauseLiteral obj) => this.Case = obj;

                /// <summary>
                /// Mapping (2, 0) marks this as field 0 of compound case 2.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item => Case.Text;
            }
        }

        /// <summary>
        /// The debugger shows each value through __DebugDisplay6, and both nested case classes
        /// carry the same display setting.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay6(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class localeSpecificPictureClause : IEquatable<localeSpecificPictureClause>, IStructuralEquatable, IComparable<localeSpecificPictureClause>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// The constructor is internal and has no body, so instances come only from the two
            /// nested case classes through the factories.
            /// </summary>
            [DebuggerNonUserCode]
            internal localeSpecificPictureClause()
            {
            }

            /// <summary>
            /// Case 0 takes the locale string first and the simple clause second.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static localeSpecificPictureClause NewLocaleSpecificSimplePictureClause(string item1, simplePictureClause item2) =>
                new LocaleSpecificSimplePictureClause(item1, item2);

            /// <summary>
            /// Case 1 takes its arguments in the opposite order: the predefined clause first, then
            /// the locale. Item1 and Item2 therefore hold different kinds of value in each case.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static localeSpecificPictureClause NewLocaleSpecificPredefinedPictureClause(predefinedPictureClause item1, string item2) => new LocaleSpecificPredefinedPictureClause(item1, item2);

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsLocaleSpecificSimplePictureClause => this is LocaleSpecificSimplePictureClause;

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsLocaleSpecificPredefinedPictureClause => this is LocaleSpecificPredefinedPictureClause;

            /// <summary>
            /// The tag comes from the runtime type rather than a stored field: 1 for the predefined
            /// case and 0 otherwise. This matches the UnionCase indices and the case ranking used
            /// in CompareTo.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag => this is LocaleSpecificPredefinedPictureClause ? 1 : 0;

            /// <summary>
            /// Builds the debugger text by running an F# printf format over this value. The format
            /// string is produced at run time by StringDecoder.Decode.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay6() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<localeSpecificPictureClause, string>, Unit, string, string, string>(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);

            /// <summary>
            /// Case 0: a locale together with a simple picture clause.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(LocaleSimpleCaseView))]
            [DebuggerDisplay("{__DebugDisplay6(),nq}")]
            public class LocaleSpecificSimplePictureClause : localeSpecificPictureClause
            {
                /// <summary>
                /// The locale is kept as a plain string and is compared ordinally everywhere in
                /// this type.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string Locale;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simplePictureClause Clause;

                /// <summary>
                /// Both fields are readonly and assigned only here, so a case value is immutable
                /// once it is built.
                /// </summary>
                [DebuggerNonUserCode]
                internal LocaleSpecificSimplePictureClause(string item1, simplePictureClause item2)
                {
                    this.Locale = item1;
                    this.Clause = item2;
                }

                /// <summary>
                /// Mapping (0, 1) would be the clause, so this (0, 0) entry marks the locale as
                /// field 0 of case 0.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public string Item1 => this.Locale;

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public simplePictureClause Item2 => this.Clause;
            }


            /// <summary>
            /// Case 1: a predefined picture clause together with a locale.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(LocalePredefinedCaseView))]
            [DebuggerDisplay("{__DebugDisplay6(),nq}")]
            public class LocaleSpecificPredefinedPictureClause : localeSpecificPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly predefinedPictureClause Predefined;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string Locale;

                [DebuggerNonUserCode]
                internal LocaleSpecificPredefinedPictureClause(predefinedPictureClause item1, string item2)
                {
                    this.Predefined = item1;
                    this.Locale = item2;
                }

                /// <summary>
                /// In this case the predefined clause is field 0, unlike case 0, where the locale
                /// comes first.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public predefinedPictureClause Item1 => this.Predefined;

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public string Item2 => this.Locale;
            }

            /// <summary>
            /// Debugger type proxy that reads the simple case's internal fields directly, so the
            /// debugger shows Item1 and Item2 instead of the hidden fields.
            /// </summary>
            [SpecialName]
            internal class LocaleSimpleCaseView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly LocaleSpecificSimplePictureClause Case;

                [DebuggerNonUserCode]
                public LocaleSimpleCaseView(LocaleSpecificSimplePictureClause obj) => this.Case = obj;

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public string Item1 => Case.Locale;

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public simplePictureClause Item2 => Case.Clause;
            }

            /// <summary>
            /// Debugger type proxy for the predefined case, which keeps that case's field order:
            /// predefined clause, then locale.
            /// </summary>
            [SpecialName]
            internal class LocalePredefinedCaseView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly LocaleSpecificPredefinedPictureClause Case;

                [DebuggerNonUserCode]
                public LocalePredefinedCaseView(LocaleSpecificPredefinedPictureClause obj) => this.Case = obj;

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public predefinedPictureClause Item1 => Case.Predefined;

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public string Item2 => Case.Locale;
            }

            /// <summary>
            /// Orders values by case first and then by fields in declaration order. For example, a
            /// simple value compared with a predefined one gives thisIdx 0 and otherIdx 1, so
            /// 0.CompareTo(1) returns -1. Every simple value therefore sorts before every
            /// predefined value, whatever their fields are.
            /// </summary>
            public int CompareTo(localeSpecificPictureClause obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int thisIdx = (this is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        int otherIdx = (obj is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        if (thisIdx == otherIdx)
                        {
                            if (this is LocaleSpecificSimplePictureClause)
                            {
                                LocaleSpecificSimplePictureClause x = (LocaleSpecificSimplePictureClause)(object)this,
                                                                  y = (LocaleSpecificSimplePictureClause)(object)obj;
                                var comp = LanguagePrimitives.GenericComparer;
                                // The ordinal comparison is case-sensitive and by code unit. "en"
                                // against "fr" is negative because 'e' comes before 'f', and that
                                // result is returned without looking at the clauses. Callers
                                // should rely only on the sign, not the size, of the result.
                                int c = String.CompareOrdinal(x.Locale, y.Locale);
                                if (c < 0) return c;
                                if (c > 0) return c;
                                comp = LanguagePrimitives.GenericComparer;
                                // The clauses are compared only when the locales are ordinally
                                // equal, and the nested comparison uses F#'s generic comparer.
                                return x.Clause.CompareTo(y.Clause, comp);
                            }
                            else
                            {
                                LocaleSpecificPredefinedPictureClause x = (LocaleSpecificPredefinedPictureClause)(object)this,
                                                                      y = (LocaleSpecificPredefinedPictureClause)(object)obj;
                                var comp = LanguagePrimitives.GenericComparer;
                                // The predefined case compares its clause first and uses the
                                // locale only to break ties, which follows this case's field
                                // order.
                                int c = x.Predefined.CompareTo(y.Predefined, comp);
                                if (c < 0) return c;
                                if (c > 0) return c;
                                comp = LanguagePrimitives.GenericComparer;
                                return String.CompareOrdinal(x.Locale, y.Locale);
                            }
                        }
                        else
                        {
                            return thisIdx.CompareTo(otherIdx);
                        }
                    }
                    else
                    {
                        // A non-null argument is missing here, so this value sorts after null.
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                        return -1;
                    else
                        return 0;
                }
            }

            /// <summary>
            /// The argument must be a localeSpecificPictureClause or null. A null argument reaches
            /// the typed overload as null and gives 1.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((localeSpecificPictureClause)obj);

            /// <summary>
            /// Works the same as the typed overload, but passes the caller's comparer into the
            /// nested clause comparison. Locale strings are still compared ordinally, whatever
            /// comparer is passed.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                localeSpecificPictureClause objTyped = (localeSpecificPictureClause)obj;

                if (this != null)
                {
                    if ((localeSpecificPictureClause)obj != null)
                    {
                        int thisIdx = (this is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        int otherIdx = (objTyped is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        if (thisIdx == otherIdx)
                        {
                            if (this is LocaleSpecificSimplePictureClause)
                            {
                                LocaleSpecificSimplePictureClause x = (LocaleSpecificSimplePictureClause)(object)this,
                                                                  y = (LocaleSpecificSimplePictureClause)(object)objTyped;
                                // The locale is the primary key for the simple case, and the
                                // comparer is used only when the locales tie.
                                int c = String.CompareOrdinal(x.Locale, y.Locale);
                                if (c < 0) return c;
                                if (c > 0) return c;
                                return x.Clause.CompareTo(y.Clause, comp);
                            }
                            else
                            {
                                LocaleSpecificPredefinedPictureClause x = (LocaleSpecificPredefinedPictureClause)(object)this,
                                                                      y = (LocaleSpecificPredefinedPictureClause)(object)objTyped;
                                // For the predefined case, the supplied comparer decides first,
                                // and the locale only breaks ties.
                                int c = x.Predefined.CompareTo(y.Predefined, comp);
                                if (c < 0) return c;
                                if (c > 0) return c;
                                return String.CompareOrdinal(x.Locale, y.Locale);
                            }
                        }
                        else
                        {
                            return thisIdx.CompareTo(otherIdx);
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((localeSpecificPictureClause)obj != null)
                        return -1;
                    else
                        return 0;
                }
            }

            /// <summary>
            /// Starts from the case index (0 or 1) and folds each field in with h = -1640531527 +
            /// (fieldHash + (h &lt;&lt; 6) + (h &gt;&gt; 2)). Starting from the case index makes
            /// the two cases mix differently even when they hold equal fields. Overflow wraps
            /// because the block is unchecked.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                unchecked
                {
                    if (this != null)
                    {
                        int combinedHash = 0;
                        if (this is LocaleSpecificSimplePictureClause)
                        {
                            LocaleSpecificSimplePictureClause x = (LocaleSpecificSimplePictureClause)(object)this;
                            combinedHash = 0;
                            // With seed 0, both shift terms are 0, so after this step h is simply
                            // -1640531527 plus the clause hash. The clause is hashed before the
                            // locale here, the reverse of the field order.
                            combinedHash = -1640531527 + (x.Clause.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2)));
                            // A null locale adds 0 instead of throwing. The string hash matches
                            // the ordinal String.Equals used by the equality methods.
                            combinedHash = -1640531527 + ((x.Locale != null ? x.Locale.GetHashCode() : 0) + ((combinedHash << 6) + (combinedHash >> 2)));
                            return combinedHash;
                        }
                        else
                        {
                            LocaleSpecificPredefinedPictureClause x = (LocaleSpecificPredefinedPictureClause)(object)this;
                            // With seed 1, (1 << 6) + (1 >> 2) is 64 + 0. After the next line, h
                            // is -1640531527 + localeHash + 64.
                            combinedHash = 1;
                            combinedHash = -1640531527 + ((x.Locale != null ? x.Locale.GetHashCode() : 0) + ((combinedHash << 6) + (combinedHash >> 2)));
                            // The predefined clause is folded in last, using the caller's
                            // comparer, just as the clause is compared in Equals with a comparer.
                            combinedHash = -1640531527 + (x.Predefined.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2)));
                            return combinedHash;
                        }
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Sealed so both cases share one hash, computed with F#'s generic equality comparer
            /// through the structural overload.
            /// </summary>
            public sealed override int GetHashCode() => ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Any value that is not a localeSpecificPictureClause, including null, fails the
            /// as-cast and gives false.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    localeSpecificPictureClause that = obj as localeSpecificPictureClause;

                    if (that != null)
                    {
                        int thisIdx = (this is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        int otherIdx = (that is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        // Values from different cases are never equal, even when their fields
                        // would match.
                        if (thisIdx == otherIdx)
                        {
                            if (this is LocaleSpecificSimplePictureClause)
                            {
                                LocaleSpecificSimplePictureClause x = (LocaleSpecificSimplePictureClause)(object)this,
                                                                  y = (LocaleSpecificSimplePictureClause)(object)that;
                                // The && short-circuits, so the clauses are compared with the
                                // given comparer only after the locales match ordinally.
                                return String.Equals(x.Locale, y.Locale) && (x.Clause.Equals(y.Clause, comp));
                            }
                            else
                            {
                                LocaleSpecificPredefinedPictureClause x = (LocaleSpecificPredefinedPictureClause)(object)this,
                                                                      y = (LocaleSpecificPredefinedPictureClause)(object)that;
                                // Same test for the predefined case, but the clause is checked
                                // before the locale.
                                return x.Predefined.Equals(y.Predefined, comp) && (String.Equals(x.Locale, y.Locale));
                            }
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
                    return (obj == null);
                }
            }

            /// <summary>
            /// Follows the same rules as the comparer overload, but each nested clause uses its own
            /// Equals without a comparer.
            /// </summary>
            public bool Equals(localeSpecificPictureClause obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int thisIdx = (this is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        int otherIdx = (obj is LocaleSpecificPredefinedPictureClause) ? 1 : 0;
                        if (thisIdx == otherIdx)
                        {
                            if (this is LocaleSpecificSimplePictureClause)
                            {
                                LocaleSpecificSimplePictureClause x = (LocaleSpecificSimplePictureClause)(object)this,
                                                                  y = (LocaleSpecificSimplePictureClause)(object)obj;
                                // String.Equals treats two null locales as equal and one null
                                // locale as unequal.
                                return String.Equals(x.Locale, y.Locale) && (x.Clause.Equals(y.Clause));
                            }
                            else
                            {
                                LocaleSpecificPredefinedPictureClause x = (LocaleSpecificPredefinedPictureClause)(object)this,
                                                                      y = (LocaleSpecificPredefinedPictureClause)(object)obj;
                                return x.Predefined.Equals(y.Predefined) && (String.Equals(x.Locale, y.Locale));
                            }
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
                    return (obj == null);
                }
            }

            /// <summary>
            /// Sealed so that both cases share this logic. A null argument or one of any other type
            /// gives false, and everything else goes to the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj) {
                localeSpecificPictureClause localeSpecificPictureClause = obj as localeSpecificPictureClause;
                return localeSpecificPictureClause != null && Equals(localeSpecificPictureClause);
            }
        }
    }
}
