using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
  public static partial class AST
  {
    /// <summary>
    /// Orders two union values: by case tag first, then by the case's field (null for a case
    /// without one) under the given comparer, as F# structural comparison does.
    /// </summary>
    internal static int CompareCase(int tag1, object item1, int tag2, object item2, IComparer comp)
    {
      if (tag1 != tag2)
      {
        return tag1 < tag2 ? -1 : 1;
      }
      if (item1 == null || item2 == null)
      {
        return item1 == null ? (item2 == null ? 0 : -1) : 1;
      }
      return comp.Compare(item1, item2);
    }

    internal static bool EqualsCase(int tag1, object item1, int tag2, object item2, IEqualityComparer comp)
    {
      if (tag1 != tag2)
      {
        return false;
      }
      return item1 == null ? item2 == null : item2 != null && comp.Equals(item1, item2);
    }

    internal static int HashCase(int tag, object item, IEqualityComparer comp)
    {
      // A case without a field hashes to its tag; one with a field mixes the field's hash in.
      if (item == null)
      {
        return tag;
      }
      return -1640531527 + (comp.GetHashCode(item) + ((tag << 6) + (tag >> 2)));
    }

    /// <summary>
    /// Structural equality, hashing and ordering of a union: by Tag, then by the case's field.
    /// </summary>
    [Serializable]
    public abstract class Union<T> : IEquatable<T>, IStructuralEquatable, IComparable<T>, IComparable, IStructuralComparable where T : Union<T>
    {
      public abstract int Tag { get; }

      /// <summary>
      /// The field of a case that carries one; null for a case without.
      /// </summary>
      internal virtual object CaseItem
      {
        get { return null; }
      }

      internal object __DebugDisplay()
      {
        return CaseItem == null ? GetType().Name + " " + Tag : GetType().Name + " " + CaseItem;
      }

      public int CompareTo(object obj, IComparer comp)
      {
        if (obj == null)
        {
          return 1;
        }
        T other = (T) obj;
        return AST.CompareCase(this.Tag, this.CaseItem, other.Tag, other.CaseItem, comp);
      }

      public int CompareTo(T obj)
      {
        return this.CompareTo((object) obj, LanguagePrimitives.GenericComparer);
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo(obj, LanguagePrimitives.GenericComparer);
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        return AST.HashCase(this.Tag, this.CaseItem, comp);
      }

      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        T other = obj as T;
        return other != null && AST.EqualsCase(this.Tag, this.CaseItem, other.Tag, other.CaseItem, comp);
      }

      public bool Equals(T obj)
      {
        return this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
      }

      public sealed override bool Equals(object obj)
      {
        return this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// A numeric picture symbol: 8 9 z Z S s E $ $$ CR cr DB db ( ) . V v , %, or a common token.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class numToken : AST.Union<AST.numToken>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      internal numToken(int _tag)
      {
        this._tag = _tag;
      }

      public override int Tag
      {
        get { return this._tag; }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_8 = new AST.numToken(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_9 = new AST.numToken(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_z = new AST.numToken(2);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_Z = new AST.numToken(3);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_S = new AST.numToken(4);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_s = new AST.numToken(5);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_E = new AST.numToken(6);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_DOLLAR = new AST.numToken(7);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_DOUBLEDOLLAR = new AST.numToken(8);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_CR = new AST.numToken(9);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_cr = new AST.numToken(10);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_DB = new AST.numToken(11);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_db = new AST.numToken(12);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_OpenPar = new AST.numToken(13);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_ClosePar = new AST.numToken(14);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_Period = new AST.numToken(15);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_V = new AST.numToken(16);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_v = new AST.numToken(17);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_COMMA = new AST.numToken(18);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.numToken _unique_NUM_PERCENT = new AST.numToken(19);

      public static AST.numToken NUM_8
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return AST.numToken._unique_NUM_8; }
      }

      public bool IsNUM_8
      {
        get { return this.Tag == 0; }
      }

      public static AST.numToken NUM_9
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return AST.numToken._unique_NUM_9; }
      }

      public bool IsNUM_9
      {
        get { return this.Tag == 1; }
      }

      public static AST.numToken NUM_z
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return AST.numToken._unique_NUM_z; }
      }

      public bool IsNUM_z
      {
        get { return this.Tag == 2; }
      }

      public static AST.numToken NUM_Z
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return AST.numToken._unique_NUM_Z; }
      }

      public bool IsNUM_Z
      {
        get { return this.Tag == 3; }
      }

      public static AST.numToken NUM_S
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return AST.numToken._unique_NUM_S; }
      }

      public bool IsNUM_S
      {
        get { return this.Tag == 4; }
      }

      public static AST.numToken NUM_s
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get { return AST.numToken._unique_NUM_s; }
      }

      public bool IsNUM_s
      {
        get { return this.Tag == 5; }
      }

      public static AST.numToken NUM_E
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get { return AST.numToken._unique_NUM_E; }
      }

      public bool IsNUM_E
      {
        get { return this.Tag == 6; }
      }

      public static AST.numToken NUM_DOLLAR
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get { return AST.numToken._unique_NUM_DOLLAR; }
      }

      public bool IsNUM_DOLLAR
      {
        get { return this.Tag == 7; }
      }

      public static AST.numToken NUM_DOUBLEDOLLAR
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get { return AST.numToken._unique_NUM_DOUBLEDOLLAR; }
      }

      public bool IsNUM_DOUBLEDOLLAR
      {
        get { return this.Tag == 8; }
      }

      public static AST.numToken NUM_CR
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)] get { return AST.numToken._unique_NUM_CR; }
      }

      public bool IsNUM_CR
      {
        get { return this.Tag == 9; }
      }

      public static AST.numToken NUM_cr
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)] get { return AST.numToken._unique_NUM_cr; }
      }

      public bool IsNUM_cr
      {
        get { return this.Tag == 10; }
      }

      public static AST.numToken NUM_DB
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)] get { return AST.numToken._unique_NUM_DB; }
      }

      public bool IsNUM_DB
      {
        get { return this.Tag == 11; }
      }

      public static AST.numToken NUM_db
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)] get { return AST.numToken._unique_NUM_db; }
      }

      public bool IsNUM_db
      {
        get { return this.Tag == 12; }
      }

      public static AST.numToken NUM_OpenPar
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)] get { return AST.numToken._unique_NUM_OpenPar; }
      }

      public bool IsNUM_OpenPar
      {
        get { return this.Tag == 13; }
      }

      public static AST.numToken NUM_ClosePar
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)] get { return AST.numToken._unique_NUM_ClosePar; }
      }

      public bool IsNUM_ClosePar
      {
        get { return this.Tag == 14; }
      }

      public static AST.numToken NUM_Period
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)] get { return AST.numToken._unique_NUM_Period; }
      }

      public bool IsNUM_Period
      {
        get { return this.Tag == 15; }
      }

      public static AST.numToken NUM_V
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)] get { return AST.numToken._unique_NUM_V; }
      }

      public bool IsNUM_V
      {
        get { return this.Tag == 16; }
      }

      public static AST.numToken NUM_v
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 17)] get { return AST.numToken._unique_NUM_v; }
      }

      public bool IsNUM_v
      {
        get { return this.Tag == 17; }
      }

      public static AST.numToken NUM_COMMA
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 18)] get { return AST.numToken._unique_NUM_COMMA; }
      }

      public bool IsNUM_COMMA
      {
        get { return this.Tag == 18; }
      }

      public static AST.numToken NUM_PERCENT
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 19)] get { return AST.numToken._unique_NUM_PERCENT; }
      }

      public bool IsNUM_PERCENT
      {
        get { return this.Tag == 19; }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
      public static AST.numToken NewNUM_COMMON_TOKEN(AST.commonToken item)
      {
        return new AST.numToken.NUM_COMMON_TOKEN(item);
      }

      public bool IsNUM_COMMON_TOKEN
      {
        get { return this.Tag == 20; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NUM_COMMON_TOKEN : AST.numToken
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AST.commonToken item;

        internal NUM_COMMON_TOKEN(AST.commonToken item) : base(20)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
        public AST.commonToken Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      /// <summary>
      /// The tag of each case.
      /// </summary>
      public static class Tags
      {
        public const int NUM_8 = 0;
        public const int NUM_9 = 1;
        public const int NUM_z = 2;
        public const int NUM_Z = 3;
        public const int NUM_S = 4;
        public const int NUM_s = 5;
        public const int NUM_E = 6;
        public const int NUM_Dollar = 7;
        public const int NUM_DoubleDollar = 8;
        public const int NUM_CR = 9;
        public const int NUM_cr = 10;
        public const int NUM_DB = 11;
        public const int NUM_db = 12;
        public const int NUM_LeftParen = 13;
        public const int NUM_RightParen = 14;
        public const int NUM_Period = 15;
        public const int NUM_V = 16;
        public const int NUM_v = 17;
        public const int NUM_Comma = 18;
        public const int NUM_PERCENT = 19;
        public const int NUM_COMMON_TOKEN = 20;
      }
    }

    /// <summary>
    /// A text picture symbol: A X O 0 9, or a common token.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class textToken : AST.Union<AST.textToken>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      internal textToken(int _tag)
      {
        this._tag = _tag;
      }

      public override int Tag
      {
        get { return this._tag; }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.textToken _unique_TEXT_A = new AST.textToken(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.textToken _unique_TEXT_X = new AST.textToken(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.textToken _unique_TEXT_O = new AST.textToken(2);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.textToken _unique_TEXT_0 = new AST.textToken(3);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.textToken _unique_TEXT_9 = new AST.textToken(4);

      public static AST.textToken TEXT_A
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return AST.textToken._unique_TEXT_A; }
      }

      public bool IsTEXT_A
      {
        get { return this.Tag == 0; }
      }

      public static AST.textToken TEXT_X
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return AST.textToken._unique_TEXT_X; }
      }

      public bool IsTEXT_X
      {
        get { return this.Tag == 1; }
      }

      public static AST.textToken TEXT_O
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return AST.textToken._unique_TEXT_O; }
      }

      public bool IsTEXT_O
      {
        get { return this.Tag == 2; }
      }

      public static AST.textToken TEXT_0
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return AST.textToken._unique_TEXT_0; }
      }

      public bool IsTEXT_0
      {
        get { return this.Tag == 3; }
      }

      public static AST.textToken TEXT_9
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return AST.textToken._unique_TEXT_9; }
      }

      public bool IsTEXT_9
      {
        get { return this.Tag == 4; }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static AST.textToken NewTEXT_COMMON_TOKEN(AST.commonToken item)
      {
        return new AST.textToken.TEXT_COMMON_TOKEN(item);
      }

      public bool IsTEXT_COMMON_TOKEN
      {
        get { return this.Tag == 5; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TEXT_COMMON_TOKEN : AST.textToken
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AST.commonToken item;

        internal TEXT_COMMON_TOKEN(AST.commonToken item) : base(5)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        public AST.commonToken Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }
    }

    /// <summary>
    /// A symbol that any picture clause may hold: ? * +.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class globalToken : AST.Union<AST.globalToken>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      internal globalToken(int _tag)
      {
        this._tag = _tag;
      }

      public override int Tag
      {
        get { return this._tag; }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.globalToken _unique_GLOBAL_QUESTIONMARK = new AST.globalToken(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.globalToken _unique_GLOBAL_ASTERISC = new AST.globalToken(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.globalToken _unique_GLOBAL_PLUS = new AST.globalToken(2);

      public static AST.globalToken GLOBAL_QUESTIONMARK
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return AST.globalToken._unique_GLOBAL_QUESTIONMARK; }
      }

      public bool IsGLOBAL_QUESTIONMARK
      {
        get { return this.Tag == 0; }
      }

      public static AST.globalToken GLOBAL_ASTERISC
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return AST.globalToken._unique_GLOBAL_ASTERISC; }
      }

      public bool IsGLOBAL_ASTERISC
      {
        get { return this.Tag == 1; }
      }

      public static AST.globalToken GLOBAL_PLUS
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return AST.globalToken._unique_GLOBAL_PLUS; }
      }

      public bool IsGLOBAL_PLUS
      {
        get { return this.Tag == 2; }
      }
    }

    /// <summary>
    /// One date, time, numeric, text, null or zero clause with its symbols.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class simplePictureClause : AST.Union<AST.simplePictureClause>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      internal simplePictureClause(int _tag)
      {
        this._tag = _tag;
      }

      public override int Tag
      {
        get { return this._tag; }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static AST.simplePictureClause NewDatePictureClause(FSharpList<AST.dateToken> item)
      {
        return new AST.simplePictureClause.DatePictureClause(item);
      }

      public bool IsDatePictureClause
      {
        get { return this.Tag == 0; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class DatePictureClause : AST.simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.dateToken> item;

        internal DatePictureClause(FSharpList<AST.dateToken> item) : base(0)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public FSharpList<AST.dateToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static AST.simplePictureClause NewTimePictureClause(FSharpList<AST.timeToken> item)
      {
        return new AST.simplePictureClause.TimePictureClause(item);
      }

      public bool IsTimePictureClause
      {
        get { return this.Tag == 1; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TimePictureClause : AST.simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.timeToken> item;

        internal TimePictureClause(FSharpList<AST.timeToken> item) : base(1)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpList<AST.timeToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static AST.simplePictureClause NewNumericPictureClause(FSharpList<AST.numToken> item)
      {
        return new AST.simplePictureClause.NumericPictureClause(item);
      }

      public bool IsNumericPictureClause
      {
        get { return this.Tag == 2; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NumericPictureClause : AST.simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.numToken> item;

        internal NumericPictureClause(FSharpList<AST.numToken> item) : base(2)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public FSharpList<AST.numToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static AST.simplePictureClause NewTextPictureClause(FSharpList<AST.textToken> item)
      {
        return new AST.simplePictureClause.TextPictureClause(item);
      }

      public bool IsTextPictureClause
      {
        get { return this.Tag == 3; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TextPictureClause : AST.simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.textToken> item;

        internal TextPictureClause(FSharpList<AST.textToken> item) : base(3)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        public FSharpList<AST.textToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static AST.simplePictureClause NewNullPictureClause(FSharpList<AST.numToken> item)
      {
        return new AST.simplePictureClause.NullPictureClause(item);
      }

      public bool IsNullPictureClause
      {
        get { return this.Tag == 4; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NullPictureClause : AST.simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.numToken> item;

        internal NullPictureClause(FSharpList<AST.numToken> item) : base(4)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        public FSharpList<AST.numToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static AST.simplePictureClause NewZeroPictureClause(FSharpList<AST.numToken> item)
      {
        return new AST.simplePictureClause.ZeroPictureClause(item);
      }

      public bool IsZeroPictureClause
      {
        get { return this.Tag == 5; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ZeroPictureClause : AST.simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.numToken> item;

        internal ZeroPictureClause(FSharpList<AST.numToken> item) : base(5)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        public FSharpList<AST.numToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }
    }

    /// <summary>
    /// The date part or the time part of a compound date-time clause.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class simpleCompoundPictureClausePart : AST.Union<AST.simpleCompoundPictureClausePart>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      internal simpleCompoundPictureClausePart(int _tag)
      {
        this._tag = _tag;
      }

      public override int Tag
      {
        get { return this._tag; }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static AST.simpleCompoundPictureClausePart NewDateCompoundPictureClause(FSharpList<AST.dateToken> item)
      {
        return new AST.simpleCompoundPictureClausePart.DateCompoundPictureClause(item);
      }

      public bool IsDateCompoundPictureClause
      {
        get { return this.Tag == 0; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class DateCompoundPictureClause : AST.simpleCompoundPictureClausePart
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.dateToken> item;

        internal DateCompoundPictureClause(FSharpList<AST.dateToken> item) : base(0)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public FSharpList<AST.dateToken> Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static AST.simpleCompoundPictureClausePart NewTimeCompoundPictureClause(FSharpList<AST.timeToken> item)
      {
        return new AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause(item);
      }

      public bool IsTimeCompoundPictureClause
      {
        get { return this.Tag == 1; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TimeCompoundPictureClause : AST.simpleCompoundPictureClausePart
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AST.timeToken> ᐁ;

        internal TimeCompoundPictureClause(FSharpList<AST.timeToken> item) : base(1)
        {
          this.ᐁ = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpList<AST.timeToken> Item
        {
          get { return this.ᐁ; }
        }

        internal override object CaseItem
        {
          get { return this.ᐁ; }
        }
      }
    }

    public partial class timeToken : AST.Union<AST.timeToken>
    {
      public override int Tag
      {
        get { return this._tag; }
      }

      public static AST.timeToken TIME_h
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return AST.timeToken._unique_TIME_h; }
      }

      public bool IsTIME_h
      {
        get { return this.Tag == 0; }
      }
      public static AST.timeToken TIME_hh
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return AST.timeToken._unique_TIME_hh; }
      }

      public bool IsTIME_hh
      {
        get { return this.Tag == 1; }
      }
      public static AST.timeToken TIME_k
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return AST.timeToken._unique_TIME_k; }
      }

      public bool IsTIME_k
      {
        get { return this.Tag == 2; }
      }
      public static AST.timeToken TIME_kk
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return AST.timeToken._unique_TIME_kk; }
      }

      public bool IsTIME_kk
      {
        get { return this.Tag == 3; }
      }
      public static AST.timeToken TIME_H
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return AST.timeToken._unique_TIME_H; }
      }

      public bool IsTIME_H
      {
        get { return this.Tag == 4; }
      }
      public static AST.timeToken TIME_HH
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get { return AST.timeToken._unique_TIME_HH; }
      }

      public bool IsTIME_HH
      {
        get { return this.Tag == 5; }
      }
      public static AST.timeToken TIME_K
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get { return AST.timeToken._unique_TIME_K; }
      }

      public bool IsTIME_K
      {
        get { return this.Tag == 6; }
      }
      public static AST.timeToken TIME_KK
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get { return AST.timeToken._unique_TIME_KK; }
      }

      public bool IsTIME_KK
      {
        get { return this.Tag == 7; }
      }
      public static AST.timeToken TIME_M
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get { return AST.timeToken._unique_TIME_M; }
      }

      public bool IsTIME_M
      {
        get { return this.Tag == 8; }
      }
      public static AST.timeToken TIME_MM
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)] get { return AST.timeToken._unique_TIME_MM; }
      }

      public bool IsTIME_MM
      {
        get { return this.Tag == 9; }
      }
      public static AST.timeToken TIME_S
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)] get { return AST.timeToken._unique_TIME_S; }
      }

      public bool IsTIME_S
      {
        get { return this.Tag == 10; }
      }
      public static AST.timeToken TIME_SS
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)] get { return AST.timeToken._unique_TIME_SS; }
      }

      public bool IsTIME_SS
      {
        get { return this.Tag == 11; }
      }
      public static AST.timeToken TIME_FFF
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)] get { return AST.timeToken._unique_TIME_FFF; }
      }

      public bool IsTIME_FFF
      {
        get { return this.Tag == 12; }
      }
      public static AST.timeToken TIME_A
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)] get { return AST.timeToken._unique_TIME_A; }
      }

      public bool IsTIME_A
      {
        get { return this.Tag == 13; }
      }
      public static AST.timeToken TIME_Z
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)] get { return AST.timeToken._unique_TIME_Z; }
      }

      public bool IsTIME_Z
      {
        get { return this.Tag == 14; }
      }
      public static AST.timeToken TIME_z
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)] get { return AST.timeToken._unique_TIME_z; }
      }

      public bool IsTIME_z
      {
        get { return this.Tag == 15; }
      }
      public static AST.timeToken TIME_zz
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)] get { return AST.timeToken._unique_TIME_zz; }
      }

      public bool IsTIME_zz
      {
        get { return this.Tag == 16; }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
      public static AST.timeToken NewTIME_COMMON_TOKEN(AST.commonToken item)
      {
        return new AST.timeToken.TIME_COMMON_TOKEN(item);
      }

      public bool IsTIME_COMMON_TOKEN
      {
        get { return this.Tag == 17; }
      }

      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TIME_COMMON_TOKEN : AST.timeToken
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AST.commonToken item;

        internal TIME_COMMON_TOKEN(AST.commonToken item) : base(17)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
        public AST.commonToken Item
        {
          get { return this.item; }
        }

        internal override object CaseItem
        {
          get { return this.item; }
        }
      }
    }

    public abstract partial class simpleLocaleSpecificCompoundPictureClause
    {
      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class SimpleLocaleSpecificCompoundPictureClauseLiteral : AST.simpleLocaleSpecificCompoundPictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;

        internal SimpleLocaleSpecificCompoundPictureClauseLiteral(string item)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public string Item
        {
          get { return this.item; }
        }
      }

      /// <summary>
      /// Debugger view of a locale-specific case: its clause as Item.
      /// </summary>
      internal class LocaleCompoundAccessor
      {
        internal AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause _obj;

        public LocaleCompoundAccessor(AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause obj)
        {
          this._obj = obj;
        }

        public AST.localeSpecificPictureClause Item
        {
          get { return this._obj.localeSpecificClause; }
        }
      }

      /// <summary>
      /// Debugger view of a comment case: its text as Item.
      /// </summary>
      internal class LocaleCompoundCommentAccessor
      {
        internal AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment _obj;

        public LocaleCompoundCommentAccessor(AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment obj)
        {
          this._obj = obj;
        }

        public string Item
        {
          get { return this._obj.commentText; }
        }
      }
    }
  }
}
