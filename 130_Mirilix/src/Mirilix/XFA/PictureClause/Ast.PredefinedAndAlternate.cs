/*
 * Gives a three-case union of picture clauses (simple, predefined and locale-specific) value
 * equality, ordering and hashing, and adds an object Equals override to predefinedPictureClause
 * plus a one-case locale-specific compound union. Each case is a nested subclass holding one
 * readonly item, built through a static New… factory and recognised through an Is… property. Tag
 * numbers the cases 0, 1 and 2. Every comparison, equality test and hash first reads Tag and then
 * casts both operands to the matching subclass to reach the wrapped item. Ordering and structural
 * equality pass the caller's comparer down to that item.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
    public static partial class AST
    {
        public partial class predefinedPictureClause : IEquatable<predefinedPictureClause>, IStructuralEquatable, IComparable<predefinedPictureClause>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// A type test through as makes null and any other type yield false without throwing; a
            /// match goes to the typed Equals overload.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                predefinedPictureClause other = obj as predefinedPictureClause;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        [Serializable]
        public abstract class simpleAlternatePictureClause : IEquatable<simpleAlternatePictureClause>, IStructuralEquatable, IComparable<simpleAlternatePictureClause>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The internal constructor blocks derivation outside this assembly, so instances come
            /// from the New… factories below.
            /// </summary>
            internal simpleAlternatePictureClause()
            {
            }

            /// <summary>
            /// The factory returns the base type, so callers work with the union and use Tag or the
            /// Is… properties to tell cases apart.
            /// </summary>
            public static simpleAlternatePictureClause NewSimpleAlternatePictureClause(simplePictureClause item)
            {
                return new SimpleAlternatePictureClause(item);
            }

            public bool IsSimpleAlternatePictureClause
            {
                get { return this is SimpleAlternatePictureClause; }
            }

            public static simpleAlternatePictureClause NewSimpleAlternatePredefinedPictureClause(predefinedPictureClause item)
            {
                return new SimpleAlternatePredefinedPictureClause(item);
            }

            public bool IsSimpleAlternatePredefinedPictureClause
            {
                get { return this is SimpleAlternatePredefinedPictureClause; }
            }

            public static simpleAlternatePictureClause NewSimpleAlternateLocaleSpecificPictureClause(localeSpecificPictureClause item)
            {
                return new SimpleAlternateLocaleSpecificPictureClause(item);
            }

            public bool IsSimpleAlternateLocaleSpecificPictureClause
            {
                get { return this is SimpleAlternateLocaleSpecificPictureClause; }
            }

            /// <summary>
            /// Any instance that is neither a locale-specific nor a predefined case maps to 0, and
            /// the switches below send 0 to the simple-clause cast.
            /// </summary>
            public int Tag
            {
                get
                {
                    if (this is SimpleAlternateLocaleSpecificPictureClause)
                    {
                        return 2;
                    }
                    if (this is SimpleAlternatePredefinedPictureClause)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// The typed overload routes through the structural overload with the F# generic
            /// comparer, so direct and structural comparisons follow the same path.
            /// </summary>
            public int CompareTo(simpleAlternatePictureClause obj)
            {
                return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// The cast throws InvalidCastException for an object of another type, while null
            /// passes the cast and the structural overload returns 1 for it.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((simpleAlternatePictureClause)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                simpleAlternatePictureClause other = (simpleAlternatePictureClause)obj;
                // Null sorts before every instance, so comparing against null always gives 1.
                if (other == null)
                {
                    return 1;
                }
                int thisTag = Tag;
                int otherTag = other.Tag;
                if (thisTag != otherTag)
                {
                    // Different cases order by tag alone, whatever the items hold. For example,
                    // predefined (1) against locale-specific (2) returns -1, which gives simple <
                    // predefined < locale-specific.
                    return thisTag - otherTag;
                }
                // Both tags are equal here, so both casts in each branch hit the same subclass and
                // cannot fail.
                switch (thisTag)
                {
                    case 1:
                        return ((SimpleAlternatePredefinedPictureClause)this).item.CompareTo(
                            (object)((SimpleAlternatePredefinedPictureClause)other).item, comp);
                    case 2:
                        return ((SimpleAlternateLocaleSpecificPictureClause)this).item.CompareTo(
                            (object)((SimpleAlternateLocaleSpecificPictureClause)other).item, comp);
                    default:
                        return ((SimpleAlternatePictureClause)this).item.CompareTo(
                            (object)((SimpleAlternatePictureClause)other).item, comp);
                }
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int tag = Tag;
                int itemHash;
                switch (tag)
                {
                    case 1:
                        itemHash = ((SimpleAlternatePredefinedPictureClause)this).item.GetHashCode(comp);
                        break;
                    case 2:
                        itemHash = ((SimpleAlternateLocaleSpecificPictureClause)this).item.GetHashCode(comp);
                        break;
                    default:
                        itemHash = ((SimpleAlternatePictureClause)this).item.GetHashCode(comp);
                        break;
                }
                // The tag is mixed into the item hash so that equal items in different cases
                // usually hash apart. With tag 2, (2 << 6) + (2 >> 2) = 128 + 0 = 128, so the
                // result is -1640531527 + itemHash + 128. Tag 0 adds nothing, and overflow wraps
                // in the default unchecked context.
                return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
            }

            /// <summary>
            /// Using the F# generic equality comparer keeps this hash in step with the
            /// comparer-based Equals, so equal values land in the same dictionary bucket.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// This returns false for null, for other types and for a different case. Only matching
            /// cases compare their items, and they pass comp so nested structures use the same
            /// equality.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                simpleAlternatePictureClause other = obj as simpleAlternatePictureClause;
                if (other == null)
                {
                    return false;
                }
                int thisTag = Tag;
                if (thisTag != other.Tag)
                {
                    return false;
                }
                switch (thisTag)
                {
                    case 1:
                        return ((SimpleAlternatePredefinedPictureClause)this).item.Equals(
                            (object)((SimpleAlternatePredefinedPictureClause)other).item, comp);
                    case 2:
                        return ((SimpleAlternateLocaleSpecificPictureClause)this).item.Equals(
                            (object)((SimpleAlternateLocaleSpecificPictureClause)other).item, comp);
                    default:
                        return ((SimpleAlternatePictureClause)this).item.Equals(
                            (object)((SimpleAlternatePictureClause)other).item, comp);
                }
            }

            /// <summary>
            /// Unlike the structural overload, this calls each item's own Equals without a
            /// comparer, after the same null and tag checks.
            /// </summary>
            public bool Equals(simpleAlternatePictureClause obj)
            {
                if (obj == null)
                {
                    return false;
                }
                int thisTag = Tag;
                if (thisTag != obj.Tag)
                {
                    return false;
                }
                switch (thisTag)
                {
                    case 1:
                        return ((SimpleAlternatePredefinedPictureClause)this).item.Equals(
                            ((SimpleAlternatePredefinedPictureClause)obj).item);
                    case 2:
                        return ((SimpleAlternateLocaleSpecificPictureClause)this).item.Equals(
                            ((SimpleAlternateLocaleSpecificPictureClause)obj).item);
                    default:
                        return ((SimpleAlternatePictureClause)this).item.Equals(
                            ((SimpleAlternatePictureClause)obj).item);
                }
            }

            /// <summary>
            /// This repeats the type-test pattern so that object-typed callers such as collections
            /// reach the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                simpleAlternatePictureClause other = obj as simpleAlternatePictureClause;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            [Serializable]
            public class SimpleAlternatePictureClause : simpleAlternatePictureClause
            {
                /// <summary>
                /// The comparison and hash code in the base class read this field directly through
                /// casts. It is readonly, so the wrapped reference cannot change after
                /// construction.
                /// </summary>
                internal readonly simplePictureClause item;

                internal SimpleAlternatePictureClause(simplePictureClause item)
                {
                    this.item = item;
                }

                public simplePictureClause Item
                {
                    get { return item; }
                }
            }

            [Serializable]
            public class SimpleAlternatePredefinedPictureClause : simpleAlternatePictureClause
            {
                /// <summary>
                /// The predefined case wraps a predefinedPictureClause. Its object Equals override
                /// above is what this union's typed Equals reaches for tag 1.
                /// </summary>
                internal readonly predefinedPictureClause item;

                internal SimpleAlternatePredefinedPictureClause(predefinedPictureClause item)
                {
                    this.item = item;
                }

                public predefinedPictureClause Item
                {
                    get { return item; }
                }
            }

            [Serializable]
            public class SimpleAlternateLocaleSpecificPictureClause : simpleAlternatePictureClause
            {
                /// <summary>
                /// The locale-specific case holds tag 2, which sorts after both other cases.
                /// </summary>
                internal readonly localeSpecificPictureClause item;

                internal SimpleAlternateLocaleSpecificPictureClause(localeSpecificPictureClause item)
                {
                    this.item = item;
                }

                public localeSpecificPictureClause Item
                {
                    get { return item; }
                }
            }
        }

        [Serializable]
        public abstract partial class simpleLocaleSpecificCompoundPictureClause : IEquatable<simpleLocaleSpecificCompoundPictureClause>, IStructuralEquatable, IComparable<simpleLocaleSpecificCompoundPictureClause>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The internal constructor keeps new cases of this union inside the assembly, so the
            /// factory below is the way callers create instances.
            /// </summary>
            internal simpleLocaleSpecificCompoundPictureClause()
            {
            }

            /// <summary>
            /// This returns the base type that wraps the given locale-specific clause. Only one
            /// case is declared here, so the Is… property below distinguishes it from nothing else
            /// shown.
            /// </summary>
            public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClause(localeSpecificPictureClause item)
            {
                return new SimpleLocaleSpecificCompoundPictureClause(item);
            }

            public bool IsSimpleLocaleSpecificCompoundPictureClause
            {
                get { return this is SimpleLocaleSpecificCompoundPictureClause; }
            }
        }
    }
}
