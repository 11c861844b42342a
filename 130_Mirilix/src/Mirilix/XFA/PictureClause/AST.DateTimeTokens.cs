/*
 * Defines the date-token cases of the picture-clause syntax tree as a tagged union, followed by
 * the start of the time-token union. Each payload-free case is a single shared static instance
 * told apart only by an integer tag, and each IsX property tests that tag. Only the common-token
 * case, tag 17, carries data; it is a subclass that wraps an AST.commonToken and is built fresh by
 * its factory. Equality, hashing and ordering all compare tags first and look at the wrapped
 * commonToken only when both sides are tag 17, so all three must change together when a case is
 * added. The time-token part creates one shared instance for each of the tags 0 through 16.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
  public static partial class AST
  {
    public partial class dateToken : IEquatable<AST.dateToken>, IStructuralEquatable, IComparable<AST.dateToken>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Returns the one shared instance for this case, so every use of DATE_JJJ is the same
      /// reference. Each payload-free case below follows this pattern, and the number in its
      /// CompilationMapping attribute matches the tag its IsX property tests.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_JJJ
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get
        {
          return AST.dateToken._unique_DATE_JJJ;
        }
      }

      /// <summary>
      /// Tests the tag rather than the runtime type. This works because payload-free cases are
      /// plain dateToken instances that differ only in _tag.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_JJJ
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 3;
        }
      }

      /// <summary>
      /// Tag 4. Tags follow declaration order, and CompareTo orders tokens by subtracting tags, so
      /// renumbering a case changes how tokens sort.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_M
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get
        {
          return AST.dateToken._unique_DATE_M;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_M
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 4;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_MM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get
        {
          return AST.dateToken._unique_DATE_MM;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_MM
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 5;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_MMM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get
        {
          return AST.dateToken._unique_DATE_MMM;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_MMM
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 6;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_MMMM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get
        {
          return AST.dateToken._unique_DATE_MMMM;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_MMMM
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 7;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_E
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get
        {
          return AST.dateToken._unique_DATE_E;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_E
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 8;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_EEE
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)] get
        {
          return AST.dateToken._unique_DATE_EEE;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_EEE
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 9;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_EEEE
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)] get
        {
          return AST.dateToken._unique_DATE_EEEE;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_EEEE
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 10;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_e
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)] get
        {
          return AST.dateToken._unique_DATE_e;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_e
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 11;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_G
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)] get
        {
          return AST.dateToken._unique_DATE_G;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_G
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 12;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_YY
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)] get
        {
          return AST.dateToken._unique_DATE_YY;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_YY
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 13;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_YYYY
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)] get
        {
          return AST.dateToken._unique_DATE_YYYY;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_YYYY
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 14;
        }
      }

      /// <summary>
      /// Lower-case w and upper-case WW are separate cases with tags 15 and 16. Code that matches
      /// tokens must tell them apart by tag, not by a case-insensitive name.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_w
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)] get
        {
          return AST.dateToken._unique_DATE_w;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_w
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 15;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.dateToken DATE_WW
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)] get
        {
          return AST.dateToken._unique_DATE_WW;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_WW
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 16;
        }
      }

      /// <summary>
      /// Unlike the payload-free cases, each call allocates a new DATE_COMMON_TOKEN. Two calls with
      /// equal items give distinct references that Equals still reports as equal.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
      public static AST.dateToken NewDATE_COMMON_TOKEN(AST.commonToken item)
      {
        return (AST.dateToken) new AST.dateToken.DATE_COMMON_TOKEN(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDATE_COMMON_TOKEN
      {
        [DebuggerNonUserCode] get
        {
          return this.Tag == 17;
        }
      }

      /// <summary>
      /// The tag drives every IsX test and every branch in CompareTo, GetHashCode and Equals. Tag
      /// 17 is the only value for which those methods cast to DATE_COMMON_TOKEN.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode] get
        {
          return this._tag;
        }
      }

      /// <summary>
      /// Builds the debugger display text by passing this token through a printf-style formatter
      /// whose format string is resolved at run time. The DebuggerDisplay attribute on
      /// DATE_COMMON_TOKEN calls this method.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AST.dateToken, string>>((PrintfFormat<FSharpFunc<AST.dateToken, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<AST.dateToken, string>, Unit, string, string, string>(Demeanor.StringEncryptor.Decrypt("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
      }

      /// <summary>
      /// Orders by tag, then by payload for common tokens. A negative result means this token sorts
      /// first, zero means equal and a positive result means it sorts after.
      /// </summary>
      public int CompareTo(AST.dateToken obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag = this._tag;
            int tag1 = obj._tag;
            if (thisTag == tag1)
            {
              if (this.Tag == 17)
              {
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken1 = (AST.dateToken.DATE_COMMON_TOKEN) this;
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken2 = (AST.dateToken.DATE_COMMON_TOKEN) obj;
                // Payloads are compared with the generic comparer here, whereas the IComparer
                // overload below uses whatever comparer the caller supplies.
                IComparer structuralComparer = LanguagePrimitives.GenericComparer;
                AST.commonToken local = dateCommonToken1.item;
                AST.commonToken otherItem = dateCommonToken2.item;
                return local.CompareTo((object) otherItem, structuralComparer);
              }
              // Two payload-free tokens with the same tag are the same case, so nothing else needs
              // comparing.
              return 0;
            }
            // The result is the tag difference. For example, DATE_M (4) against DATE_YYYY (14)
            // gives 4 - 14 = -10, so DATE_M sorts first.
            return thisTag - tag1;
          }
          // A non-null token sorts after a null argument.
          return 1;
        }
        if (obj != null)
          return -1;
        return 0;
      }

      /// <summary>
      /// The cast throws InvalidCastException for an argument that is not a dateToken. A null
      /// argument passes the cast and takes the null branch, which returns 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((AST.dateToken) obj);
      }

      /// <summary>
      /// Same ordering rules as the typed CompareTo, but the supplied comparer is passed down to
      /// the commonToken comparison, so a structural sort applies one comparer throughout.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        AST.dateToken t = (AST.dateToken) obj;
        if (this != null)
        {
          if ((AST.dateToken) obj != null)
          {
            int thisTag = this._tag;
            int tag1 = t._tag;
            if (thisTag == tag1)
            {
              if (this.Tag == 17)
              {
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken1 = (AST.dateToken.DATE_COMMON_TOKEN) this;
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken2 = (AST.dateToken.DATE_COMMON_TOKEN) t;
                AST.commonToken local = dateCommonToken1.item;
                AST.commonToken otherItem = dateCommonToken2.item;
                return local.CompareTo((object) otherItem, comp);
              }
              return 0;
            }
            return thisTag - tag1;
          }
          return 1;
        }
        if ((AST.dateToken) obj != null)
          return -1;
        return 0;
      }

      /// <summary>
      /// Payload-free cases hash to their own tag, so equal tokens get equal hashes, which Equals
      /// requires. Only tag 17 mixes in the hash of the wrapped item.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int hashCode = 0;
          switch (this.Tag)
          {
            case 0:
              hashCode = 0;
              break;
            case 1:
              hashCode = 1;
              break;
            case 2:
              hashCode = 2;
              break;
            case 3:
              hashCode = 3;
              break;
            case 4:
              hashCode = 4;
              break;
            case 5:
              hashCode = 5;
              break;
            case 6:
              hashCode = 6;
              break;
            case 7:
              hashCode = 7;
              break;
            case 8:
              hashCode = 8;
              break;
            case 9:
              hashCode = 9;
              break;
            case 10:
              hashCode = 10;
              break;
            case 11:
              hashCode = 11;
              break;
            case 12:
              hashCode = 12;
              break;
            case 13:
              hashCode = 13;
              break;
            case 14:
              hashCode = 14;
              break;
            case 15:
              hashCode = 15;
              break;
            case 16:
              hashCode = 16;
              break;
            case 17:
              AST.dateToken.DATE_COMMON_TOKEN dateCommonToken = (AST.dateToken.DATE_COMMON_TOKEN) this;
              int caseTag = 17;
              // The tag term is (17 << 6) + (17 >> 2) = 1088 + 4 = 1092. The result is -1640531527
              // + itemHash + 1092, so common tokens with equal items hash alike.
              hashCode = -1640531527 + (dateCommonToken.item.GetHashCode(comp) + ((caseTag << 6) + (caseTag >> 2)));
              break;
          }
          return hashCode;
        }
        return 0;
      }

      /// <summary>
      /// Uses the generic equality comparer, matching how the typed Equals compares payloads.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality. The as-cast makes any non-dateToken argument, including null, return
      /// false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          AST.dateToken dateToken = obj as AST.dateToken;
          if (dateToken != null)
          {
            int thisTag = this._tag;
            int tag = dateToken._tag;
            if (thisTag == tag)
            {
              // Only tag 17 has a payload. Other cases with matching tags are equal with no
              // further check.
              if (this.Tag == 17)
              {
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken1 = (AST.dateToken.DATE_COMMON_TOKEN) this;
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken2 = (AST.dateToken.DATE_COMMON_TOKEN) dateToken;
                AST.commonToken local = dateCommonToken1.item;
                AST.commonToken otherItem = dateCommonToken2.item;
                return local.Equals((object) otherItem, comp);
              }
              return true;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      /// <summary>
      /// Same tag rules as the structural overload, but it compares payloads with
      /// commonToken.Equals directly rather than through a supplied comparer.
      /// </summary>
      public bool Equals(AST.dateToken obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag = this._tag;
            int tag1 = obj._tag;
            if (thisTag == tag1)
            {
              if (this.Tag == 17)
              {
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken1 = (AST.dateToken.DATE_COMMON_TOKEN) this;
                AST.dateToken.DATE_COMMON_TOKEN dateCommonToken2 = (AST.dateToken.DATE_COMMON_TOKEN) obj;
                return dateCommonToken1.item.Equals(dateCommonToken2.item);
              }
              return true;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      /// <summary>
      /// A null argument or one of another type fails the as-cast and returns false without
      /// reaching the typed Equals.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        AST.dateToken dateToken = obj as AST.dateToken;
        if (dateToken != null)
          return this.Equals(dateToken);
        return false;
      }

      /// <summary>
      /// The one data-carrying case. The DebuggerTypeProxy shows Item in the debugger in place of
      /// the hidden field.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof (AST.dateToken.DateCommonTokenDebugProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class DATE_COMMON_TOKEN : AST.dateToken
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AST.commonToken item;

        /// <summary>
        /// Passing 17 to the base constructor fixes the tag that every IsDATE_COMMON_TOKEN check
        /// and equality branch relies on. The constructor is internal, so outside code builds this
        /// case through NewDATE_COMMON_TOKEN.
        /// </summary>
        [DebuggerNonUserCode]
        internal DATE_COMMON_TOKEN(AST.commonToken item)
          : base(17)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
        [DebuggerNonUserCode]
        public AST.commonToken Item
        {
          [DebuggerNonUserCode] get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// The debugger shows this proxy in place of a DATE_COMMON_TOKEN, so the wrapped item appears
      /// as a single Item property.
      /// </summary>
      [SpecialName]
      internal class DateCommonTokenDebugProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AST.dateToken.DATE_COMMON_TOKEN _this;

        [DebuggerNonUserCode]
        public DateCommonTokenDebugProxy(AST.dateToken.DATE_COMMON_TOKEN obj)
        {
          this._this = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
        [DebuggerNonUserCode]
        public AST.commonToken Item
        {
          [DebuggerNonUserCode] get
          {
            return this._this.item;
          }
        }
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class timeToken : IEquatable<AST.timeToken>, IStructuralEquatable, IComparable<AST.timeToken>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Holds the case number, set once in the constructor. The timeToken instances below are
      /// distinguished only by this value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_h = new AST.timeToken(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_hh = new AST.timeToken(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_k = new AST.timeToken(2);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_kk = new AST.timeToken(3);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_H = new AST.timeToken(4);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_HH = new AST.timeToken(5);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_K = new AST.timeToken(6);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_KK = new AST.timeToken(7);
      /// <summary>
      /// Tags 8 and 9 are the minute cases; the MM field name also appears among the date tokens,
      /// but in this union it maps to its own tag.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_M = new AST.timeToken(8);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_MM = new AST.timeToken(9);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_S = new AST.timeToken(10);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_SS = new AST.timeToken(11);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_FFF = new AST.timeToken(12);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_A = new AST.timeToken(13);
      /// <summary>
      /// Upper-case Z and lower-case z/zz are separate cases with tags 14, 15 and 16.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_Z = new AST.timeToken(14);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_z = new AST.timeToken(15);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.timeToken _unique_TIME_zz = new AST.timeToken(16);

      /// <summary>
      /// Internal, so new time tokens come only from these shared instances. Reusing a tag would
      /// make two fields indistinguishable by tag.
      /// </summary>
      [DebuggerNonUserCode]
      internal timeToken(int _tag)
      {
        this._tag = _tag;
      }
    }
  }
}
