/*
 * Gives the five cases of the pictureClause union structural equality, hashing and ordering in the
 * style of an F# discriminated union. Each case class holds one readonly item and passes a fixed
 * tag from 0 to 4 to the base constructor. CompareTo, GetHashCode and both Equals overloads first
 * settle on the case by tag, then cast both sides to that case and hand the work to the item. The
 * parameterless GetHashCode and Equals(object) forward to the comparer-taking and typed overloads.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
    public static partial class AST
    {
        public abstract partial class pictureClause : IEquatable<pictureClause>, IStructuralEquatable, IComparable<pictureClause>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Orders first by case tag, then by item within the same case, using the supplied
            /// comparer for the item comparison.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // A direct cast, so a non-null argument of another type throws
                // InvalidCastException, while null passes through to the check below.
                pictureClause other = (pictureClause)obj;
                // Any instance sorts after null.
                if (other == null)
                {
                    return 1;
                }

                int thisTag = _tag;
                int otherTag = other._tag;
                if (thisTag != otherTag)
                {
                    // Cases order by tag, so Simple (0) before Predefined (1) before Compound,
                    // LocaleSpecific and Alternate (4); for example Simple against Alternate gives
                    // 0 - 4 = -4.
                    return thisTag - otherTag;
                }

                // Tags already match here, so both casts in each branch hit the same case class;
                // the default branch serves tag 0, the SimplePictureClause case.
                switch (Tag)
                {
                    case 1:
                        return ((PredefinedPictureClause)this).item.CompareTo(((PredefinedPictureClause)other).item, comp);
                    case 2:
                        return ((CompoundPictureClause)this).item.CompareTo(((CompoundPictureClause)other).item, comp);
                    case 3:
                        return ((LocaleSpecificCompoundPictureClause)this).item.CompareTo(((LocaleSpecificCompoundPictureClause)other).item, comp);
                    case 4:
                        return ((AlternatePictureClause)this).item.CompareTo(((AlternatePictureClause)other).item, comp);
                    default:
                        return ((SimplePictureClause)this).item.CompareTo(((SimplePictureClause)other).item, comp);
                }
            }

            /// <summary>
            /// Mixes the case tag into the item hash so that equal items under different cases
            /// usually hash apart.
            /// </summary>
            private static int CombineHash(int tag, int itemHash)
            {
                // For tag 2 the shift terms give (2 << 6) + (2 >> 2) = 128 + 0, so the result is
                // -1640531527 + itemHash + 128; for tag 0 only the constant is added, and sums
                // wrap in the default unchecked context.
                return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
            }

            /// <summary>
            /// Tags passed to CombineHash match the tags the case constructors give the base class.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                switch (Tag)
                {
                    case 1:
                        return CombineHash(1, ((PredefinedPictureClause)this).item.GetHashCode(comp));
                    case 2:
                        return CombineHash(2, ((CompoundPictureClause)this).item.GetHashCode(comp));
                    case 3:
                        return CombineHash(3, ((LocaleSpecificCompoundPictureClause)this).item.GetHashCode(comp));
                    case 4:
                        return CombineHash(4, ((AlternatePictureClause)this).item.GetHashCode(comp));
                    default:
                        return CombineHash(0, ((SimplePictureClause)this).item.GetHashCode(comp));
                }
            }

            public sealed override int GetHashCode()
            {
                // Uses the F# generic equality comparer as the default for item hashing.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Unlike CompareTo, this uses an as-cast, so a wrong type or null yields false instead
            /// of throwing.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                pictureClause other = obj as pictureClause;
                if (other == null || _tag != other._tag)
                {
                    return false;
                }

                switch (Tag)
                {
                    case 1:
                        return ((PredefinedPictureClause)this).item.Equals(((PredefinedPictureClause)other).item, comp);
                    case 2:
                        return ((CompoundPictureClause)this).item.Equals(((CompoundPictureClause)other).item, comp);
                    case 3:
                        return ((LocaleSpecificCompoundPictureClause)this).item.Equals(((LocaleSpecificCompoundPictureClause)other).item, comp);
                    case 4:
                        return ((AlternatePictureClause)this).item.Equals(((AlternatePictureClause)other).item, comp);
                    default:
                        return ((SimplePictureClause)this).item.Equals(((SimplePictureClause)other).item, comp);
                }
            }

            /// <summary>
            /// Single-item cases use the item's own Equals, while list cases go through F# generic
            /// equality, which compares the lists element by element.
            /// </summary>
            public bool Equals(pictureClause obj)
            {
                if (obj == null || _tag != obj._tag)
                {
                    return false;
                }

                switch (Tag)
                {
                    case 1:
                        return ((PredefinedPictureClause)this).item.Equals(((PredefinedPictureClause)obj).item);
                    case 2:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<simpleCompoundPictureClause>>(
                            ((CompoundPictureClause)this).item, ((CompoundPictureClause)obj).item);
                    case 3:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<simpleLocaleSpecificCompoundPictureClause>>(
                            ((LocaleSpecificCompoundPictureClause)this).item, ((LocaleSpecificCompoundPictureClause)obj).item);
                    case 4:
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<simpleAlternatePictureClause>>(
                            ((AlternatePictureClause)this).item, ((AlternatePictureClause)obj).item);
                    default:
                        return ((SimplePictureClause)this).item.Equals(((SimplePictureClause)obj).item);
                }
            }

            /// <summary>
            /// Any object that is not a pictureClause, including null, is unequal; others go to the
            /// typed overload.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                pictureClause other = obj as pictureClause;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Case with tag 0, wrapping one simplePictureClause.
            /// </summary>
            [Serializable]
            public class SimplePictureClause : pictureClause
            {
                internal readonly simplePictureClause item;

                /// <summary>
                /// Constructors are internal, so only this assembly can build cases and choose
                /// their tags.
                /// </summary>
                internal SimplePictureClause(simplePictureClause item) : base(0)
                {
                    this.item = item;
                }

                public simplePictureClause Item
                {
                    get { return item; }
                }
            }

            /// <summary>
            /// Case with tag 1, wrapping one predefinedPictureClause.
            /// </summary>
            [Serializable]
            public class PredefinedPictureClause : pictureClause
            {
                internal readonly predefinedPictureClause item;

                internal PredefinedPictureClause(predefinedPictureClause item) : base(1)
                {
                    this.item = item;
                }

                public predefinedPictureClause Item
                {
                    get { return item; }
                }
            }

            /// <summary>
            /// Case with tag 2, holding a list of simpleCompoundPictureClause values that equality
            /// and ordering compare as a whole.
            /// </summary>
            [Serializable]
            public class CompoundPictureClause : pictureClause
            {
                internal readonly FSharpList<simpleCompoundPictureClause> item;

                internal CompoundPictureClause(FSharpList<simpleCompoundPictureClause> item) : base(2)
                {
                    this.item = item;
                }

                public FSharpList<simpleCompoundPictureClause> Item
                {
                    get { return item; }
                }
            }

            /// <summary>
            /// Case with tag 3, holding a list of locale-specific compound parts.
            /// </summary>
            [Serializable]
            public class LocaleSpecificCompoundPictureClause : pictureClause
            {
                internal readonly FSharpList<simpleLocaleSpecificCompoundPictureClause> item;

                internal LocaleSpecificCompoundPictureClause(FSharpList<simpleLocaleSpecificCompoundPictureClause> item) : base(3)
                {
                    this.item = item;
                }

                public FSharpList<simpleLocaleSpecificCompoundPictureClause> Item
                {
                    get { return item; }
                }
            }

            /// <summary>
            /// Case with tag 4, holding a list of simpleAlternatePictureClause values.
            /// </summary>
            [Serializable]
            public class AlternatePictureClause : pictureClause
            {
                internal readonly FSharpList<simpleAlternatePictureClause> item;

                internal AlternatePictureClause(FSharpList<simpleAlternatePictureClause> item) : base(4)
                {
                    this.item = item;
                }

                public FSharpList<simpleAlternatePictureClause> Item
                {
                    get { return item; }
                }
            }
        }
    }
}
