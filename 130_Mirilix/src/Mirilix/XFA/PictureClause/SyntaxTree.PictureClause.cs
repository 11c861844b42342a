/*
 * Holds the parse result of an XFA picture clause as a five-case tagged union: simple, predefined,
 * compound, locale-specific compound and alternate, tagged 0 to 4. The abstract base class
 * pictureClause holds the integer tag, and each nested sealed-off subclass carries one payload: a
 * single clause for the first two cases, or an FSharpList of sub-clauses for the other three.
 * Equality, hashing and ordering all follow one pattern: compare tags first, and only when the
 * tags match cast both sides to the same case class and defer to the payload. The debug-view
 * classes only expose that payload to the debugger.
 */
namespace Mirilix.XFA.PictureClause
{
  using System;
  using System.Collections;
  using System.Diagnostics;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;

  /// <summary>
  /// This module contains the types to describe the parse result of an XFA picture-clause.
  /// 
  /// This module contain only the result of the picture-clause parsing (abstract syntax tree).
  /// </summary>
  public static partial class SyntaxTree
  {
    public abstract partial class pictureClause : IEquatable<pictureClause>, IComparable<pictureClause>, IStructuralEquatable, IStructuralComparable, IComparable
    {
      /// <summary>
      /// Case number fixed at construction by each subclass and never changed; every Is* property,
      /// the Tag property and all switch statements below read it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int caseTag;

      /// <summary>
      /// True only for CompoundPictureClause instances, whose constructor passes tag 2.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsCompoundPictureClause
      {
        [DebuggerNonUserCode]
        get { return (Tag == 2); }
      }

      /// <summary>
      /// Wraps a list of locale-specific sub-clauses into the tag-3 case; the list is stored as
      /// given, so an empty list yields a valid case with no items.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static pictureClause NewLocaleSpecificCompoundPictureClause(FSharpList<simpleLocaleSpecificCompoundPictureClause> item)
      {
        return new LocaleSpecificCompoundPictureClause(item);
      }

      /// <summary>
      /// True only for LocaleSpecificCompoundPictureClause, built with tag 3 by
      /// NewLocaleSpecificCompoundPictureClause.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsLocaleSpecificCompoundPictureClause
      {
        [DebuggerNonUserCode]
        get { return (Tag == 3); }
      }

      /// <summary>
      /// Wraps a list of alternate sub-clauses into the tag-4 case, storing the list as given.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static pictureClause NewAlternatePictureClause(FSharpList<simpleAlternatePictureClause> item)
      {
        return new AlternatePictureClause(item);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsAlternatePictureClause
      {
        [DebuggerNonUserCode]
        get { return (Tag == 4); }
      }

      /// <summary>
      /// Public view of caseTag; the switches in CompareTo, GetHashCode and Equals branch on this
      /// value, so it must stay in step with the constructor arguments 0 to 4.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode]
        get { return caseTag; }
      }

      /// <summary>
      /// Target of the DebuggerDisplay attribute on every case class, so the debugger shows a
      /// formatted string instead of the raw type name.
      /// </summary>
      [DebuggerNonUserCode]
      internal object DebugDisplay()
      {
        // Builds an F# printf format from the decoded string and applies it to this instance,
        // producing the display text.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<pictureClause, string>, Unit, string, string, string>(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
      }

      /// <summary>
      /// Orders two clauses by tag first and then by payload, so all simple clauses sort before all
      /// predefined ones, and so on up to the alternate case.
      /// </summary>
      public int CompareTo(pictureClause obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // Both tags are read up front so the same values serve the equality test and the
            // tag-difference result below.
            int num = caseTag;
            int num2 = obj.caseTag;
            // Payloads are compared only when the tags match, which is what makes the casts inside
            // each case legal.
            if (num == num2)
            {
              switch (Tag)
              {
                // Tag 0: both operands are SimplePictureClause, so their single simpleClause
                // values are compared.
                case 0:
                  {
                    SimplePictureClause simplePictureClause = (SimplePictureClause)(object)this;
                    SimplePictureClause simplePictureClause2 = (SimplePictureClause)(object)obj;
                    // The F# generic comparer gives structural ordering for the nested payload,
                    // matching the comparer passed explicitly in the IComparer overload.
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    var pictureClause = simplePictureClause.simpleClause;
                    var pictureClause2 = simplePictureClause2.simpleClause;
                    return pictureClause.CompareTo(pictureClause2, genericComparer);
                  }
                case 1:
                  {
                    PredefinedPictureClause predefinedPictureClause = (PredefinedPictureClause)(object)this;
                    PredefinedPictureClause predefinedPictureClause2 = (PredefinedPictureClause)(object)obj;
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    var pictureClause3 = predefinedPictureClause.predefinedClause;
                    var pictureClause4 = predefinedPictureClause2.predefinedClause;
                    return pictureClause3.CompareTo(pictureClause4, genericComparer);
                  }
                // Tags 2 to 4 hold lists, so ordering is the list's own structural comparison,
                // element by element with the shorter prefix first.
                case 2:
                  {
                    CompoundPictureClause compoundPictureClause = (CompoundPictureClause)(object)this;
                    CompoundPictureClause compoundPictureClause2 = (CompoundPictureClause)(object)obj;
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    FSharpList<simpleCompoundPictureClause> fSharpList = compoundPictureClause.compoundClauses;
                    FSharpList<simpleCompoundPictureClause> fSharpList2 = compoundPictureClause2.compoundClauses;
                    return fSharpList.CompareTo(fSharpList2, genericComparer);
                  }
                case 3:
                  {
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause = (LocaleSpecificCompoundPictureClause)(object)this;
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause2 = (LocaleSpecificCompoundPictureClause)(object)obj;
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    FSharpList<simpleLocaleSpecificCompoundPictureClause> fSharpList3 = localeSpecificCompoundPictureClause.localeSpecificClauses;
                    FSharpList<simpleLocaleSpecificCompoundPictureClause> fSharpList4 = localeSpecificCompoundPictureClause2.localeSpecificClauses;
                    return fSharpList3.CompareTo(fSharpList4, genericComparer);
                  }
                case 4:
                  {
                    AlternatePictureClause alternatePictureClause = (AlternatePictureClause)(object)this;
                    AlternatePictureClause alternatePictureClause2 = (AlternatePictureClause)(object)obj;
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    FSharpList<simpleAlternatePictureClause> fSharpList5 = alternatePictureClause.alternateClauses;
                    FSharpList<simpleAlternatePictureClause> fSharpList6 = alternatePictureClause2.alternateClauses;
                    return fSharpList5.CompareTo(fSharpList6, genericComparer);
                  }
              }
            }
            // Different cases: the result is the tag difference, e.g. compound (2) against simple
            // (0) gives 2, so only the sign is meaningful.
            return num - num2;
          }
          // A non-null clause sorts after a null one.
          return 1;
        }
        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Non-generic IComparable entry point; obj must be a pictureClause or null, since any other
      /// type makes the cast throw before comparison starts.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((pictureClause)obj);
      }

      /// <summary>
      /// Same tag-then-payload ordering as CompareTo(pictureClause), but the caller's comparer is
      /// passed down to every nested payload comparison instead of the F# generic comparer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        pictureClause pictureClause = (pictureClause)obj;
        if (this != null)
        {
          if ((pictureClause)obj != null)
          {
            int num = caseTag;
            int num2 = pictureClause.caseTag;
            if (num == num2)
            {
              // Each case casts both operands to its case class; this relies on the tag check just
              // above.
              switch (Tag)
              {
                case 0:
                  {
                    SimplePictureClause simplePictureClause = (SimplePictureClause)(object)this;
                    SimplePictureClause simplePictureClause2 = (SimplePictureClause)(object)pictureClause;
                    var pictureClause2 = simplePictureClause.simpleClause;
                    var pictureClause3 = simplePictureClause2.simpleClause;
                    return pictureClause2.CompareTo(pictureClause3, comp);
                  }
                case 1:
                  {
                    PredefinedPictureClause predefinedPictureClause = (PredefinedPictureClause)(object)this;
                    PredefinedPictureClause predefinedPictureClause2 = (PredefinedPictureClause)(object)pictureClause;
                    var pictureClause4 = predefinedPictureClause.predefinedClause;
                    var pictureClause5 = predefinedPictureClause2.predefinedClause;
                    return pictureClause4.CompareTo(pictureClause5, comp);
                  }
                case 2:
                  {
                    CompoundPictureClause compoundPictureClause = (CompoundPictureClause)(object)this;
                    CompoundPictureClause compoundPictureClause2 = (CompoundPictureClause)(object)pictureClause;
                    FSharpList<simpleCompoundPictureClause> fSharpList = compoundPictureClause.compoundClauses;
                    FSharpList<simpleCompoundPictureClause> fSharpList2 = compoundPictureClause2.compoundClauses;
                    return fSharpList.CompareTo(fSharpList2, comp);
                  }
                case 3:
                  {
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause = (LocaleSpecificCompoundPictureClause)(object)this;
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause2 = (LocaleSpecificCompoundPictureClause)(object)pictureClause;
                    FSharpList<simpleLocaleSpecificCompoundPictureClause> fSharpList3 = localeSpecificCompoundPictureClause.localeSpecificClauses;
                    FSharpList<simpleLocaleSpecificCompoundPictureClause> fSharpList4 = localeSpecificCompoundPictureClause2.localeSpecificClauses;
                    return fSharpList3.CompareTo(fSharpList4, comp);
                  }
                case 4:
                  {
                    AlternatePictureClause alternatePictureClause = (AlternatePictureClause)(object)this;
                    AlternatePictureClause alternatePictureClause2 = (AlternatePictureClause)(object)pictureClause;
                    FSharpList<simpleAlternatePictureClause> fSharpList5 = alternatePictureClause.alternateClauses;
                    FSharpList<simpleAlternatePictureClause> fSharpList6 = alternatePictureClause2.alternateClauses;
                    return fSharpList5.CompareTo(fSharpList6, comp);
                  }
              }
            }
            // Cases with different tags are ordered by tag difference, exactly as in the generic
            // overload.
            return num - num2;
          }
          return 1;
        }
        if ((pictureClause)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Mixes the case tag with the payload hash so equal payloads under different cases still
      /// tend to hash apart; comp is passed to the payload so hashing agrees with Equals(object,
      /// IEqualityComparer).
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          // The accumulator is seeded with the tag in each case before being mixed with the
          // payload.
          int num = 0;
          switch (Tag)
          {
            case 0:
              {
                SimplePictureClause simplePictureClause = (SimplePictureClause)(object)this;
                // For tag 0 the shift term (0 << 6) + (0 >> 2) is 0, so the hash is the constant
                // -1640531527 plus the payload hash.
                num = 0;
                // Integer arithmetic is unchecked by default in C#, so the sum may wrap around
                // without throwing.
                num = -1640531527 + (simplePictureClause.simpleClause.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                break;
              }
            case 1:
              {
                PredefinedPictureClause predefinedPictureClause = (PredefinedPictureClause)(object)this;
                num = 1;
                // For tag 1 the shift term is (1 << 6) + (1 >> 2) = 64 + 0 = 64.
                num = -1640531527 + (predefinedPictureClause.predefinedClause.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                break;
              }
            case 2:
              {
                CompoundPictureClause compoundPictureClause = (CompoundPictureClause)(object)this;
                num = 2;
                // For tag 2 the shift term is 128 + 0 = 128.
                num = -1640531527 + (compoundPictureClause.compoundClauses.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                break;
              }
            case 3:
              {
                LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause = (LocaleSpecificCompoundPictureClause)(object)this;
                num = 3;
                // For tag 3 the shift term is 192 + 0 = 192, so the hash is -1640531527 +
                // payloadHash + 192.
                num = -1640531527 + (localeSpecificCompoundPictureClause.localeSpecificClauses.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                break;
              }
            case 4:
              {
                AlternatePictureClause alternatePictureClause = (AlternatePictureClause)(object)this;
                num = 4;
                // For tag 4 the shift term is 256 + 1 = 257, the only case where the right shift
                // contributes.
                num = -1640531527 + (alternatePictureClause.alternateClauses.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                break;
              }
          }
          // Each of the five tags sets num in its case, so the value returned is always the mixed
          // hash.
          return num;
        }
        return 0;
      }

      /// <summary>
      /// Sealed so no case class can break the pairing with Equals; it routes through the
      /// structural overload with the F# generic equality comparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality under the caller's comparer: both sides must be pictureClause with the
      /// same tag, and then the payloads are compared with comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          // The as-cast turns any non-pictureClause argument into null, which falls through to
          // false below.
          pictureClause pictureClause = obj as pictureClause;
          if (pictureClause != null)
          {
            int num = caseTag;
            int num2 = pictureClause.caseTag;
            // A tag mismatch means different cases, which are never equal regardless of payload.
            if (num == num2)
            {
              switch (Tag)
              {
                case 0:
                  {
                    SimplePictureClause simplePictureClause = (SimplePictureClause)(object)this;
                    SimplePictureClause simplePictureClause2 = (SimplePictureClause)(object)pictureClause;
                    var pictureClause2 = simplePictureClause.simpleClause;
                    var pictureClause3 = simplePictureClause2.simpleClause;
                    return pictureClause2.Equals((object)pictureClause3, comp);
                  }
                case 1:
                  {
                    PredefinedPictureClause predefinedPictureClause = (PredefinedPictureClause)(object)this;
                    PredefinedPictureClause predefinedPictureClause2 = (PredefinedPictureClause)(object)pictureClause;
                    var pictureClause4 = predefinedPictureClause.predefinedClause;
                    var pictureClause5 = predefinedPictureClause2.predefinedClause;
                    return pictureClause4.Equals((object)pictureClause5, comp);
                  }
                case 2:
                  {
                    CompoundPictureClause compoundPictureClause = (CompoundPictureClause)(object)this;
                    CompoundPictureClause compoundPictureClause2 = (CompoundPictureClause)(object)pictureClause;
                    FSharpList<simpleCompoundPictureClause> fSharpList = compoundPictureClause.compoundClauses;
                    FSharpList<simpleCompoundPictureClause> fSharpList2 = compoundPictureClause2.compoundClauses;
                    return fSharpList.Equals((object)fSharpList2, comp);
                  }
                case 3:
                  {
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause = (LocaleSpecificCompoundPictureClause)(object)this;
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause2 = (LocaleSpecificCompoundPictureClause)(object)pictureClause;
                    FSharpList<simpleLocaleSpecificCompoundPictureClause> fSharpList3 = localeSpecificCompoundPictureClause.localeSpecificClauses;
                    FSharpList<simpleLocaleSpecificCompoundPictureClause> fSharpList4 = localeSpecificCompoundPictureClause2.localeSpecificClauses;
                    return fSharpList3.Equals((object)fSharpList4, comp);
                  }
                case 4:
                  {
                    AlternatePictureClause alternatePictureClause = (AlternatePictureClause)(object)this;
                    AlternatePictureClause alternatePictureClause2 = (AlternatePictureClause)(object)pictureClause;
                    FSharpList<simpleAlternatePictureClause> fSharpList5 = alternatePictureClause.alternateClauses;
                    FSharpList<simpleAlternatePictureClause> fSharpList6 = alternatePictureClause2.alternateClauses;
                    return fSharpList5.Equals((object)fSharpList6, comp);
                  }
              }
            }
            // Same type but different tags.
            return false;
          }
          // obj is null or is not a pictureClause.
          return false;
        }
        // Only reached when this is null, in which case equality holds only for a null argument.
        return obj == null;
      }

      /// <summary>
      /// Typed equality without an external comparer; the single-value cases call the payload's own
      /// Equals, while the list cases use F# generic equality on the lists.
      /// </summary>
      public bool Equals(pictureClause obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num = caseTag;
            int num2 = obj.caseTag;
            if (num == num2)
            {
              switch (Tag)
              {
                case 0:
                  {
                    SimplePictureClause simplePictureClause = (SimplePictureClause)(object)this;
                    SimplePictureClause simplePictureClause2 = (SimplePictureClause)(object)obj;
                    // Simple case: equality is delegated to the wrapped simpleClause.
                    return simplePictureClause.simpleClause.Equals(simplePictureClause2.simpleClause);
                  }
                case 1:
                  {
                    PredefinedPictureClause predefinedPictureClause = (PredefinedPictureClause)(object)this;
                    PredefinedPictureClause predefinedPictureClause2 = (PredefinedPictureClause)(object)obj;
                    return predefinedPictureClause.predefinedClause.Equals(predefinedPictureClause2.predefinedClause);
                  }
                case 2:
                  {
                    CompoundPictureClause compoundPictureClause = (CompoundPictureClause)(object)this;
                    CompoundPictureClause compoundPictureClause2 = (CompoundPictureClause)(object)obj;
                    // List cases compare element by element with F# generic equality, so two lists
                    // are equal only if they have the same length and pairwise equal items.
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(compoundPictureClause.compoundClauses, compoundPictureClause2.compoundClauses);
                  }
                case 3:
                  {
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause = (LocaleSpecificCompoundPictureClause)(object)this;
                    LocaleSpecificCompoundPictureClause localeSpecificCompoundPictureClause2 = (LocaleSpecificCompoundPictureClause)(object)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(localeSpecificCompoundPictureClause.localeSpecificClauses, localeSpecificCompoundPictureClause2.localeSpecificClauses);
                  }
                case 4:
                  {
                    AlternatePictureClause alternatePictureClause = (AlternatePictureClause)(object)this;
                    AlternatePictureClause alternatePictureClause2 = (AlternatePictureClause)(object)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(alternatePictureClause.alternateClauses, alternatePictureClause2.alternateClauses);
                  }
              }
            }
            // Tags differ, so the clauses are different cases.
            return false;
          }
          return false;
        }
        // Only reached when this is null, in which case equality holds only for a null argument.
        return obj == null;
      }

      /// <summary>
      /// Sealed override that agrees with GetHashCode; any argument that is not a pictureClause,
      /// including null, yields false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        pictureClause pictureClause = obj as pictureClause;
        if (pictureClause != null)
        {
          return Equals(pictureClause);
        }
        return false;
      }

      /// <summary>
      /// Tag-0 case holding one simple clause; the debugger shows it through
      /// SimplePictureClauseDebugView.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(SimplePictureClauseDebugView))]
      [DebuggerDisplay("{DebugDisplay(),nq}")]
      public class SimplePictureClause : pictureClause
      {
        /// <summary>
        /// Payload read by Item, the debug view and every comparison and hash switch under tag 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly simplePictureClause simpleClause;

        /// <summary>
        /// Internal constructor, so outside code cannot create a case whose tag disagrees with its
        /// class; base(0) fixes the tag.
        /// </summary>
        [DebuggerNonUserCode]
        internal SimplePictureClause(simplePictureClause item)
          : base(0)
        {
          simpleClause = item;
        }

        /// <summary>
        /// Read-only accessor for the single payload; the clause cannot be changed after
        /// construction.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public simplePictureClause Item
        {
          [DebuggerNonUserCode]
          get { return simpleClause; }
        }
      }

      /// <summary>
      /// Tag-1 case wrapping one predefined clause; the constructor passes 1 to the base.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(PredefinedPictureClauseDebugView))]
      [DebuggerDisplay("{DebugDisplay(),nq}")]
      public class PredefinedPictureClause : pictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly predefinedPictureClause predefinedClause;

        [DebuggerNonUserCode]
        internal PredefinedPictureClause(predefinedPictureClause item)
          : base(1)
        {
          predefinedClause = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public predefinedPictureClause Item
        {
          [DebuggerNonUserCode]
          get { return predefinedClause; }
        }
      }

      /// <summary>
      /// Tag-2 case; its payload is a list of simpleCompoundPictureClause items.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(CompoundPictureClauseDebugView))]
      [DebuggerDisplay("{DebugDisplay(),nq}")]
      public class CompoundPictureClause : pictureClause
      {
        /// <summary>
        /// Stored as an immutable F# list, so sharing it with callers through Item cannot change
        /// this clause.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<simpleCompoundPictureClause> compoundClauses;

        [DebuggerNonUserCode]
        internal CompoundPictureClause(FSharpList<simpleCompoundPictureClause> item)
          : base(2)
        {
          compoundClauses = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public FSharpList<simpleCompoundPictureClause> Item
        {
          [DebuggerNonUserCode]
          get { return compoundClauses; }
        }
      }

      /// <summary>
      /// Tag-3 case built by NewLocaleSpecificCompoundPictureClause; its debugger proxy is
      /// LocaleSpecificCompoundItemsAccessor.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(LocaleSpecificCompoundItemsAccessor))]
      [DebuggerDisplay("{DebugDisplay(),nq}")]
      public class LocaleSpecificCompoundPictureClause : pictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<simpleLocaleSpecificCompoundPictureClause> localeSpecificClauses;

        [DebuggerNonUserCode]
        internal LocaleSpecificCompoundPictureClause(FSharpList<simpleLocaleSpecificCompoundPictureClause> item)
          : base(3)
        {
          localeSpecificClauses = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public FSharpList<simpleLocaleSpecificCompoundPictureClause> Item
        {
          [DebuggerNonUserCode]
          get { return localeSpecificClauses; }
        }
      }

      /// <summary>
      /// Tag-4 case built by NewAlternatePictureClause, holding the list of alternate sub-clauses.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(AlternatePictureClauseAccessor))]
      [DebuggerDisplay("{DebugDisplay(),nq}")]
      public class AlternatePictureClause : pictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<simpleAlternatePictureClause> alternateClauses;

        [DebuggerNonUserCode]
        internal AlternatePictureClause(FSharpList<simpleAlternatePictureClause> item)
          : base(4)
        {
          alternateClauses = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public FSharpList<simpleAlternatePictureClause> Item
        {
          [DebuggerNonUserCode]
          get { return alternateClauses; }
        }
      }

      /// <summary>
      /// Debugger proxy for SimplePictureClause that exposes only the payload and hides the
      /// internal fields.
      /// </summary>
      internal class SimplePictureClauseDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SimplePictureClause source;

        [DebuggerNonUserCode]
        public SimplePictureClauseDebugView(SimplePictureClause obj)
        {
          source = obj;
        }

        /// <summary>
        /// Returns the wrapped clause straight from the source instance, so the view always shows
        /// current data.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public simplePictureClause Item
        {
          [DebuggerNonUserCode]
          get { return source.simpleClause; }
        }
      }

      /// <summary>
      /// Debugger proxy for the tag-1 case, exposing its predefined clause as Item.
      /// </summary>
      internal class PredefinedPictureClauseDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PredefinedPictureClause source;

        [DebuggerNonUserCode]
        public PredefinedPictureClauseDebugView(PredefinedPictureClause obj)
        {
          source = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public predefinedPictureClause Item
        {
          [DebuggerNonUserCode]
          get { return source.predefinedClause; }
        }
      }

      /// <summary>
      /// Debugger proxy for the tag-2 case, exposing the compound sub-clause list as Item.
      /// </summary>
      internal class CompoundPictureClauseDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CompoundPictureClause source;

        [DebuggerNonUserCode]
        public CompoundPictureClauseDebugView(CompoundPictureClause obj)
        {
          source = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public FSharpList<simpleCompoundPictureClause> Item
        {
          [DebuggerNonUserCode]
          get { return source.compoundClauses; }
        }
      }

      internal partial class LocaleSpecificCompoundItemsAccessor
      {
        /// <summary>
        /// Instance being inspected; hidden from the debugger so only the members this accessor
        /// exposes appear.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LocaleSpecificCompoundPictureClause localeCompoundClause;

        /// <summary>
        /// Called by the debugger with the LocaleSpecificCompoundPictureClause being shown, as
        /// named in that class's DebuggerTypeProxy attribute.
        /// </summary>
        [DebuggerNonUserCode]
        public LocaleSpecificCompoundItemsAccessor(LocaleSpecificCompoundPictureClause obj)
        {
          localeCompoundClause = obj;
        }
      }
    }
  }
}
