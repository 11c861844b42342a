  /*
   * Defines token types for the AST as tagged classes: one part of numToken covering cases 14 to
   * 20, and the whole of textToken with cases 0 to 5. An int tag picks the case. Cases without
   * data are shared singletons returned by static properties. The COMMON_TOKEN case of each type
   * is a subclass holding a commonToken item, built through NewNUM_COMMON_TOKEN or
   * NewTEXT_COMMON_TOKEN. Equality, hashing and ordering all compare tags first and look at the
   * wrapped commonToken only when both sides carry the common-token tag, so any new case must be
   * handled consistently in every one of these methods.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;

  namespace Mirilix.Core.XFA.PictureClause
  {
    public static partial class AST
    {
      public partial class numToken : IEquatable<numToken>, IStructuralEquatable, IComparable<numToken>, IComparable, IStructuralComparable
      {
        /// <summary>
        /// Common-token case of numToken: it passes tag 20 to the base constructor, and Equals,
        /// CompareTo and GetHashCode cast any tag-20 instance to this subclass to reach its item,
        /// so tag 20 must always mean this type.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(go))]
        public class NUM_COMMON_TOKEN : numToken
        {
          /// <summary>
          /// Wrapped commonToken; readonly, so it is fixed at construction and the hash and
          /// comparison results of this token stay stable.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly commonToken item;

          /// <summary>
          /// Internal, so outside code builds this case through NewNUM_COMMON_TOKEN, which returns
          /// it typed as the base numToken.
          /// </summary>
          [DebuggerNonUserCode]
          internal NUM_COMMON_TOKEN(commonToken item)
            : base(20)
          {
            this.item = item;
          }

          [DebuggerNonUserCode]
          [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
          public commonToken Item
          {
            [DebuggerNonUserCode]
            get
            {
              return item;
            }
          }
        }

        /// <summary>
        /// Debugger type proxy named by the DebuggerTypeProxy attribute above; the debugger shows
        /// its Item property in place of the hidden item field.
        /// </summary>
        [SpecialName]
        internal class go
        {
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal NUM_COMMON_TOKEN _obj;

          [DebuggerNonUserCode]
          public go(NUM_COMMON_TOKEN obj)
          {
            _obj = obj;
          }

          [DebuggerNonUserCode]
          [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
          public commonToken Item
          {
            [DebuggerNonUserCode]
            get
            {
              return _obj.item;
            }
          }
        }

        /// <summary>
        /// True for tag 14; like the other Is properties it only reads Tag and never casts.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_ClosePar
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 14;
          }
        }

        /// <summary>
        /// Returns one shared instance, so every NUM_Period is the same object; Equals still
        /// decides by tag, not by reference.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_Period
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
          get
          {
            return _unique_NUM_Period;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_Period
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 15;
          }
        }

        /// <summary>
        /// NUM_V (tag 16) and NUM_v (tag 17) are separate cases, so they compare unequal and sort V
        /// before v.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_V
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
          get
          {
            return _unique_NUM_V;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_V
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 16;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_v
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
          get
          {
            return _unique_NUM_v;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_v
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 17;
          }
        }

        /// <summary>
        /// Tag 18 singleton; the same pattern follows for NUM_PERCENT with tag 19.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_COMMA
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
          get
          {
            return _unique_NUM_COMMA;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_COMMA
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 18;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static numToken NUM_PERCENT
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
          get
          {
            return _unique_NUM_PERCENT;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_PERCENT
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 19;
          }
        }

        /// <summary>
        /// Allocates a new instance on every call, so two tokens built from equal items are
        /// distinct objects that still compare equal and hash alike.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
        public static numToken NewNUM_COMMON_TOKEN(commonToken item)
        {
          return new NUM_COMMON_TOKEN(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNUM_COMMON_TOKEN
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 20;
          }
        }

        /// <summary>
        /// Case number that drives every Is property and the equality, hash and ordering methods
        /// below.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
          [DebuggerNonUserCode]
          get
          {
            return _tag;
          }
        }

        /// <summary>
        /// Builds the debugger display string with F# structured formatting of this value.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal string __DebugDisplay()
        {
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<numToken, string>>(
            new PrintfFormat<
                            FSharpFunc<numToken, string>,
                            Unit,
                            string,
                            string,
                            string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders first by case tag and, only when both sides are tag 20, by the wrapped items
        /// using the generic comparer.
        /// </summary>
        public int CompareTo(numToken obj)
        {
          if (this == null)
          {
            return (object)obj == null ? 0 : -1;
          }
          else if ((object)obj == null)
          {
            return 1;
          }
          else
          {
            int tag1 = _tag;
            int tag2 = obj._tag;
            // Tag difference example: NUM_Period (15) against NUM_COMMA (18) gives 15 - 18 = -3,
            // so Period sorts first; equal non-20 tags give 0.
            return tag1 != tag2 ? tag1 - tag2 : (Tag == 20 ? 
              ((NUM_COMMON_TOKEN)this).item.CompareTo(
                (object)((NUM_COMMON_TOKEN)obj).item, LanguagePrimitives.GenericComparer) : 0);
          }
        }

        /// <summary>
        /// The cast throws InvalidCastException for an object that is not a numToken; a null
        /// argument casts to null and reaches the branch returning 1.
        /// </summary>
        public int CompareTo(object obj)
        {
          return CompareTo((numToken)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(numToken), but the supplied comparer is passed down to the
        /// item comparison, so structural comparison of collections uses the caller's rules.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
          numToken objB = (numToken)obj;
          if (this == null)
          {
            return (object)objB == null ? 0 : -1;
          }
          else if ((object)objB == null)
          {
            return 1;
          }
          else
          {
            int tag1 = _tag;
            int tag2 = objB._tag;
            return tag1 != tag2 ? tag1 - tag2 : (Tag == 20 ? 
              ((NUM_COMMON_TOKEN)this).item.CompareTo(
                (object)((NUM_COMMON_TOKEN)objB).item, comp) : 0);
          }
        }

        /// <summary>
        /// Data-free cases hash to their tag; the tag-20 case mixes the item hash from the given
        /// comparer with the tag.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
          if (this == null)
          {
            return 0;
          }
          else
          {
            int hashCode = 0;
            if (Tag == 20)
            {
              NUM_COMMON_TOKEN numCommonToken = (NUM_COMMON_TOKEN)this;
              int caseTag = 20;
              // Worked value: caseTag 20 gives (20 << 6) + (20 >> 2) = 1280 + 5 = 1285, so the
              // result is -1640531527 + itemHash + 1285, wrapping on overflow in the default
              // unchecked context.
              int commonTokenHash = -1640531527 + (numCommonToken.item.GetHashCode(comp) + ((caseTag << 6) + (caseTag >> 2)));
              return commonTokenHash;
            }
            // Tags 0 to 19 return the tag itself, so for example NUM_PERCENT hashes to 19 and
            // every singleton case gets a distinct hash.
            if (Tag >= 0 && Tag < 20)
            {
              hashCode = Tag;
            }
            return hashCode;
          }
        }

        /// <summary>
        /// Routes through the structural overload with the F# generic equality comparer, so the
        /// hash agrees with Equals(numToken) for equal items.
        /// </summary>
        public override sealed int GetHashCode()
        {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The as cast yields null both for null and for objects of another type, so both return
        /// false here.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
          if (this == null)
          {
            return (object)obj == null;
          }
          else
          {
            numToken numToken1 = obj as numToken;
            if (numToken1 == null)
            {
              return false;
            }
            else
            {
              int tag1 = _tag;
              int tag2 = numToken1._tag;
              // Tags must match; the item check runs only for tag 20, because for other tags the
              // short-circuit on Tag != 20 already returns true.
              return tag1 == tag2 && (Tag != 20 || ((NUM_COMMON_TOKEN)this).item.Equals(
                (object)((NUM_COMMON_TOKEN)numToken1).item, comp));
            }
          }
        }

        /// <summary>
        /// Unlike the comparer overload, this compares items with their own Equals, without a
        /// supplied comparer.
        /// </summary>
        public bool Equals(numToken obj)
        {
          if (this == null)
          {
            return (object)obj == null;
          }
          else if ((object)obj == null)
          {
            return false;
          }
          else
          {
            int tag1 = _tag;
            int tag2 = obj._tag;
            return tag1 == tag2 && (Tag != 20 || ((NUM_COMMON_TOKEN)this).item.Equals(
              ((NUM_COMMON_TOKEN)obj).item));
          }
        }

        /// <summary>
        /// Sealed so no case subclass can change equality; a null or non-numToken argument returns
        /// false before the typed Equals runs.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
          numToken numToken = obj as numToken;
          return numToken != null && this.Equals(numToken);
        }
      }

      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [CompilationMapping(SourceConstructFlags.SumType)]
      public partial class textToken : IEquatable<textToken>, IStructuralEquatable, IComparable<textToken>, IComparable, IStructuralComparable
      {
        /// <summary>
        /// Case number 0 to 5, set once by the constructor and read through Tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal; callers use the static properties or NewTEXT_COMMON_TOKEN rather than picking
        /// a tag directly.
        /// </summary>
        [DebuggerNonUserCode]
        internal textToken(int _tag)
        {
          this._tag = _tag;
        }

        /// <summary>
        /// One shared instance per data-free case, tags 0 to 4, created once when the type is
        /// initialised.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly textToken _unique_TEXT_A = new textToken(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly textToken _unique_TEXT_X = new textToken(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly textToken _unique_TEXT_O = new textToken(2);

        /// <summary>
        /// TEXT_0 (tag 3) and TEXT_O (tag 2) are distinct cases and compare unequal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly textToken _unique_TEXT_0 = new textToken(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly textToken _unique_TEXT_9 = new textToken(4);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static textToken TEXT_A
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
          get
          {
            return _unique_TEXT_A;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTEXT_A
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 0;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static textToken TEXT_X
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
          get
          {
            return _unique_TEXT_X;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTEXT_X
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 1;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static textToken TEXT_O
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
          get
          {
            return _unique_TEXT_O;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTEXT_O
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 2;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static textToken TEXT_0
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
          get
          {
            return _unique_TEXT_0;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTEXT_0
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 3;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static textToken TEXT_9
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
          get
          {
            return _unique_TEXT_9;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTEXT_9
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 4;
          }
        }

        /// <summary>
        /// Builds the tag-5 case; Equals, CompareTo and GetHashCode cast every tag-5 instance to
        /// TEXT_COMMON_TOKEN to reach its item.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static textToken NewTEXT_COMMON_TOKEN(commonToken item)
        {
          return new TEXT_COMMON_TOKEN(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTEXT_COMMON_TOKEN
        {
          [DebuggerNonUserCode]
          get
          {
            return Tag == 5;
          }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
          [DebuggerNonUserCode]
          get
          {
            return _tag;
          }
        }

        /// <summary>
        /// Same F# structured-format debugger display as numToken uses.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal string __DebugDisplay()
        {
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<textToken, string>>(
            new PrintfFormat<
                            FSharpFunc<textToken, string>,
                            Unit,
                            string,
                            string,
                            string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag, then by the wrapped item with the generic comparer when both are tag 5.
        /// </summary>
        public int CompareTo(textToken obj)
        {
          if (this == null)
          {
            return (object)obj == null ? 0 : -1;
          }
          else if ((object)obj == null)
          {
            return 1;
          }
          else
          {
            int tag1 = _tag;
            int tag2 = obj._tag;
            // Example: TEXT_A (0) against TEXT_9 (4) gives 0 - 4 = -4, so TEXT_A sorts first; any
            // singleton sorts before a common token.
            return tag1 != tag2 ? tag1 - tag2 : (Tag == 5 ? 
              ((TEXT_COMMON_TOKEN)this).item.CompareTo(
                (object)((TEXT_COMMON_TOKEN)obj).item, LanguagePrimitives.GenericComparer) : 0);
          }
        }

        /// <summary>
        /// Throws InvalidCastException for an object that is not a textToken; null returns 1
        /// through the branch below.
        /// </summary>
        public int CompareTo(object obj)
        {
          return CompareTo((textToken)obj);
        }

        /// <summary>
        /// Passes the caller's comparer down to the item comparison rather than the generic
        /// comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
          textToken objB = (textToken)obj;
          if (this == null)
          {
            return (object)objB == null ? 0 : -1;
          }
          else if ((object)objB == null)
          {
            return 1;
          }
          else
          {
            int tag1 = _tag;
            int tag2 = objB._tag;
            return tag1 != tag2 ? tag1 - tag2 : (Tag == 5 ? 
              ((TEXT_COMMON_TOKEN)this).item.CompareTo(
                (object)((TEXT_COMMON_TOKEN)objB).item, comp) : 0);
          }
        }

        /// <summary>
        /// Same scheme as numToken: a singleton hashes to its tag, and the common-token case mixes
        /// in the item hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
          if (this == null)
          {
            return 0;
          }
          else
          {
            int hashCode = 0;
            if (Tag == 5)
            {
              TEXT_COMMON_TOKEN textCommonToken = (TEXT_COMMON_TOKEN)this;
              int caseTag = 5;
              // Worked value: caseTag 5 gives (5 << 6) + (5 >> 2) = 320 + 1 = 321, so the result
              // is -1640531527 + itemHash + 321, wrapping on overflow.
              int commonTokenHash = -1640531527 + (textCommonToken.item.GetHashCode(comp) + ((caseTag << 6) + (caseTag >> 2)));
              return commonTokenHash;
            }
            // Tags 0 to 4 hash to themselves, so TEXT_9 hashes to 4.
            if (Tag >= 0 && Tag < 5)
            {
              hashCode = Tag;
            }
            return hashCode;
          }
        }

        public override sealed int GetHashCode()
        {
          // Uses the F# generic equality comparer so the hash stays consistent with Equals for
          // equal wrapped items.
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for null or a non-textToken, since the as cast yields null in both cases.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
          if (this == null)
          {
            return (object)obj == null;
          }
          else
          {
            textToken textToken1 = obj as textToken;
            if (textToken1 == null)
            {
              return false;
            }
            else
            {
              int tag1 = _tag;
              int tag2 = textToken1._tag;
              // Item equality is checked only for tag 5; matching singleton tags are equal without
              // further work.
              return tag1 == tag2 && (Tag != 5 || ((TEXT_COMMON_TOKEN)this).item.Equals(
                (object)((TEXT_COMMON_TOKEN)textToken1).item, comp));
            }
          }
        }

        public bool Equals(textToken obj)
        {
          if (this == null)
          {
            return (object)obj == null;
          }
          else if ((object)obj == null)
          {
            return false;
          }
          else
          {
            int tag1 = _tag;
            int tag2 = obj._tag;
            // Compares items with their own Equals, without the structural comparer.
            return tag1 == tag2 && (Tag != 5 || ((TEXT_COMMON_TOKEN)this).item.Equals(
              ((TEXT_COMMON_TOKEN)obj).item));
          }
        }

        /// <summary>
        /// Sealed; it checks the type with an as cast and then defers to the typed Equals.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
          textToken textToken = obj as textToken;
          return (object)textToken != null && this.Equals(textToken);
        }
      }
    }
  }
