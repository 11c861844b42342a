/*
 * Gives two tagged token types in the picture-clause syntax tree their value equality, hashing and
 * case constructors. A dateToken is identified by an integer tag: tags 0 to 16 carry no data, and
 * tag 17 is the DATE_COMMON_TOKEN subclass, which wraps a commonToken. Equality and hashing look
 * past the tag only for that one case. The overloads that take an IEqualityComparer pass it down
 * to the wrapped item; the plain overloads use F#'s GenericEqualityComparer or the item's own
 * Equals instead. timeToken uses the same layout: one shared static instance for each payload-free
 * case 0 to 16, Is* properties that test Tag, and a factory that builds the tag-17 case around a
 * commonToken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
  public static partial class SyntaxTree
  {
    public partial class dateToken : IEquatable<dateToken>, IStructuralEquatable, IComparable<dateToken>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Builds a hash from the tag alone for payload-free cases and mixes in the wrapped item's
      /// hash, computed with comp, for tag 17. Equal tokens under Equals therefore get equal
      /// hashes, as long as comp hashes equal items alike.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          var hash = 0;
          // An unknown tag matches no case and leaves hash at 0. Every tag this type defines is
          // listed, so that happens only if a tag outside 0 to 17 were ever constructed.
          switch (Tag)
          {
            // Tags 0 to 16 have no payload, so the tag itself is the whole hash: a tag-5 token
            // hashes to 5, and all tokens of one case share one hash.
            case 0:
              hash = 0;
              break;
            case 1:
              hash = 1;
              break;
            case 2:
              hash = 2;
              break;
            case 3:
              hash = 3;
              break;
            case 4:
              hash = 4;
              break;
            case 5:
              hash = 5;
              break;
            case 6:
              hash = 6;
              break;
            case 7:
              hash = 7;
              break;
            case 8:
              hash = 8;
              break;
            case 9:
              hash = 9;
              break;
            case 10:
              hash = 10;
              break;
            case 11:
              hash = 11;
              break;
            case 12:
              hash = 12;
              break;
            case 13:
              hash = 13;
              break;
            case 14:
              hash = 14;
              break;
            case 15:
              hash = 15;
              break;
            case 16:
              hash = 16;
              break;
            case 17:
              {
                // The cast relies on tag 17 only ever being set by the DATE_COMMON_TOKEN
                // constructor. Any other type carrying that tag would make this throw
                // InvalidCastException.
                var commonCase = (DATE_COMMON_TOKEN)this;
                hash = 17;
                // Seeds with the tag, then adds a shifted copy of it and the item hash to a fixed
                // offset. For an item hash of 100: (17 << 6) + (17 >> 2) = 1088 + 4 = 1092; plus
                // 100 gives 1192; and -1640531527 + 1192 = -1640530335.
                hash = (-1640531527 + ((hash << 6) + (hash >> 2) + commonCase.Item.GetHashCode(comp)));
              }
              break;
          }
          return hash;
        }

        return 0;
      }

      /// <summary>
      /// Uses F#'s generic equality comparer, so the tag-17 item is hashed structurally. The result
      /// then matches the comparer-free Equals(dateToken) whenever the item's own Equals agrees
      /// with structural equality.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality used by IStructuralEquatable callers. It returns false for null or a
      /// non-dateToken argument and false for different tags. Equal tags decide the result
      /// outright, except for tag 17, where the wrapped items are compared with the same comp.
      /// </summary>
      public bool Equals(Object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          var otherToken = obj as dateToken;
          if (object.ReferenceEquals(otherToken, null) == false)
          {
            // Reads tagValue directly on both sides; the switch and the case test below read the
            // Tag property instead.
            var thisTag = tagValue;
            var otherTag = otherToken.tagValue;
            if (thisTag == otherTag)
            {
              if (Tag == 17)
              {
                var thisCase = (DATE_COMMON_TOKEN)this;
                var otherCase = (DATE_COMMON_TOKEN)otherToken;
                return thisCase.Item.Equals(otherCase.Item, comp);
              }
              else
              {
                // Two tokens with the same payload-free tag are interchangeable, so nothing beyond
                // the tag needs comparing.
                return true;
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
          // Mirrors the null handling of the typed overload below: a null receiver counts as equal
          // only to null.
          return object.ReferenceEquals(obj, null);
        }
      }

      /// <summary>
      /// Typed equality with the same shape as the comparer overload. For tag 17 it calls the
      /// item's own Equals, without a comparer, so its result can differ from the comparer overload
      /// if the item's two Equals forms disagree.
      /// </summary>
      public bool Equals(dateToken obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            var thisTag = tagValue;
            var otherTag = obj.tagValue;
            if (thisTag == otherTag)
            {
              if (Tag == 17)
              {
                var thisCase = (DATE_COMMON_TOKEN)this;
                var otherCase = (DATE_COMMON_TOKEN)obj;
                // Both casts hold because equal tags were just confirmed and tag 17 belongs only
                // to DATE_COMMON_TOKEN.
                return thisCase.Item.Equals(otherCase.Item);
              }
              else
              {
                return true;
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
          return object.ReferenceEquals(obj, null);
        }
      }

      /// <summary>
      /// Object equality that filters out null and foreign types first, then defers to the typed
      /// overload, so both forms give the same answer for dateToken arguments.
      /// </summary>
      public sealed override bool Equals(Object obj)
      {
        var otherToken = obj as dateToken;
        if (object.ReferenceEquals(otherToken, null) == false)
        {
          return this.Equals(otherToken);
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// The single dateToken case with a payload: a fixed tag of 17 plus one commonToken. The
      /// debugger attributes show Item through the proxy below instead of the hidden field.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(DateCommonTokenProxy))]
      [DebuggerDisplay("{__DebugDisplay5(),nq}")]
      public class DATE_COMMON_TOKEN : dateToken
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly commonToken CommonToken;
        [DebuggerNonUserCode]
        internal DATE_COMMON_TOKEN(commonToken item) : base(17)
        {
          this.CommonToken = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
        [DebuggerNonUserCode]
        public commonToken Item => CommonToken;
      }

      /// <summary>
      /// Debugger display helper for DATE_COMMON_TOKEN: it holds the token and exposes only its
      /// Item, so inspecting a token shows its commonToken without the hidden fields.
      /// </summary>
      [SpecialName]
      internal class DateCommonTokenProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DATE_COMMON_TOKEN Token;

        [DebuggerNonUserCode]
        public DateCommonTokenProxy(DATE_COMMON_TOKEN obj)
        {
          this.Token = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
        [DebuggerNonUserCode]
        public commonToken Item => Token.CommonToken;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class timeToken : IEquatable<timeToken>, IStructuralEquatable, IComparable<timeToken>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int tagValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeHToken = new timeToken(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeHhToken = new timeToken(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeKToken = new timeToken(2);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeKkToken = new timeToken(3);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeUpperHToken = new timeToken(4);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeUpperHhToken = new timeToken(5);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeUpperKToken = new timeToken(6);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeUpperKkToken = new timeToken(7);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeMToken = new timeToken(8);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeMmToken = new timeToken(9);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeSToken = new timeToken(10);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeSsToken = new timeToken(11);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeFffToken = new timeToken(12);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeAToken = new timeToken(13);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeZToken = new timeToken(14);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeZLowerToken = new timeToken(15);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly timeToken TimeZzToken = new timeToken(16);


      [DebuggerNonUserCode]
      internal timeToken(int _tag)
      {
        tagValue = _tag;
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_h
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return TimeHToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_h
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 0;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_hh
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return TimeHhToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_hh
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_k
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get
        {
          return TimeKToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_k
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_kk
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get
        {
          return TimeKkToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_kk
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 3;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_H
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        get
        {
          return TimeUpperHToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_H
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 4;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_HH
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        get
        {
          return TimeUpperHhToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_HH
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 5;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_K
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        get
        {
          return TimeUpperKToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_K
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 6;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_KK
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
        get
        {
          return TimeUpperKkToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_KK
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 7;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_M
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        get
        {
          return TimeMToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_M
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 8;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_MM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        get
        {
          return TimeMmToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_MM
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 9;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_S
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
        get
        {
          return TimeSToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_S
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 10;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_SS
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
        get
        {
          return TimeSsToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_SS
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 11;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_FFF
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
        get
        {
          return TimeFffToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_FFF
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 12;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_A
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
        get
        {
          return TimeAToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_A
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 13;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_Z
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
        get
        {
          return TimeZToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_Z
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 14;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_z
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
        get
        {
          return TimeZLowerToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_z
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 15;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static timeToken TIME_zz
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
        get
        {
          return TimeZzToken;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_zz
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 16;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
      public static timeToken NewTIME_COMMON_TOKEN(commonToken item)
      {
        return new TIME_COMMON_TOKEN(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTIME_COMMON_TOKEN
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 17;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return tagValue;
        }
      }
    }
  }
}
