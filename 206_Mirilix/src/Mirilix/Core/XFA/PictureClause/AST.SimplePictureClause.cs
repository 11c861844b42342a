/*
 * Defines syntax-tree node types for picture clauses as F#-style tagged unions: a
 * TEXT_COMMON_TOKEN case of textToken that wraps a commonToken, the three-case globalToken with no
 * payload, and simplePictureClause, whose cases each carry an FSharpList of date, time, numeric or
 * text tokens. Every node stores an integer tag fixed when it is built. Is* properties test that
 * tag, and equality, ordering and hashing compare tags before they look at any payload. For
 * globalToken the tag is the whole value, so the public case properties hand out shared static
 * instances. For simplePictureClause, same-tag ordering and hashing go to AST helper methods, and
 * typed Equals compares the token lists itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.Core.XFA.PictureClause
{
  public static partial class AST
  {
    // Union type textToken
    public partial class textToken : IEquatable<textToken>, IStructuralEquatable, IComparable<textToken>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case of textToken with tag 5 that holds one commonToken. The debugger shows it through
      /// __DebugDisplay and expands it through TextCommonTokenDebugView.
      /// </summary>
      [DebuggerTypeProxy(typeof(TextCommonTokenDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TEXT_COMMON_TOKEN : textToken
      {
        /// <summary>
        /// Payload as passed to the constructor. It is hidden from the debugger so that the proxy's
        /// Item is shown instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly commonToken item;
        /// <summary>
        /// Internal, so code outside the assembly cannot call it. Passing 5 to the textToken base
        /// is what makes tag-based checks and comparisons treat this object as this case.
        /// </summary>
        [DebuggerNonUserCode]
        internal TEXT_COMMON_TOKEN(commonToken item) : base(5)
        {
          this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public commonToken Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Debugger proxy that exposes only Item, because the raw field of the case class is marked
      /// never-browsable.
      /// </summary>
      internal class TextCommonTokenDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TEXT_COMMON_TOKEN _obj;
        [DebuggerNonUserCode]
        public TextCommonTokenDebugView(TEXT_COMMON_TOKEN obj)
        {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public commonToken Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }
    }
    /// <summary>
    /// Union with no payload, where the tag is the entire value: 0 is GLOBAL_QUESTIONMARK, 1 is
    /// GLOBAL_ASTERISC and 2 is GLOBAL_PLUS.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class globalToken : IComparable, IComparable<globalToken>, IEquatable<globalToken>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// The only state an instance has. Ordering, equality and hashing below read nothing else.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// One shared instance per case. The public case properties return these, so two values
      /// obtained through the same property are reference-equal as well as tag-equal.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly globalToken _unique_GLOBAL_QUESTIONMARK = new globalToken(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly globalToken _unique_GLOBAL_ASTERISC = new globalToken(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly globalToken _unique_GLOBAL_PLUS = new globalToken(2);
      /// <summary>
      /// The tag is stored as given. The static fields above pass 0, 1 and 2, matching the numbers
      /// the Is* properties test.
      /// </summary>
      [DebuggerNonUserCode]
      internal globalToken(int _tag)
      {
        this._tag = _tag;
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static globalToken GLOBAL_QUESTIONMARK
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_GLOBAL_QUESTIONMARK;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsGLOBAL_QUESTIONMARK
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 0;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static globalToken GLOBAL_ASTERISC
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return _unique_GLOBAL_ASTERISC;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsGLOBAL_ASTERISC
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 1;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static globalToken GLOBAL_PLUS
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get
        {
          return _unique_GLOBAL_PLUS;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsGLOBAL_PLUS
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 2;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return this._tag;
        }
      }
      /// <summary>
      /// Produces debugger text by running F# %A-style structured formatting over this value.
      /// </summary>
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<globalToken, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.globalToken,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
      }
      /// <summary>
      /// Orders by tag alone, so QUESTIONMARK &lt; ASTERISC &lt; PLUS. For example,
      /// GLOBAL_PLUS.CompareTo(GLOBAL_QUESTIONMARK) compares 2 with 0 and returns 1.
      /// </summary>
      public int CompareTo(globalToken obj)
      {
        // Nulls are handled symmetrically: a null side sorts first, and two nulls compare as
        // equal.
        if ((object)this != null)
        {
          if ((object)obj != null)
          {
            int thisTag = this._tag;
            int tagObj = obj._tag;
            if (thisTag == tagObj)
            {
              return 0;
            }
            else
            {
              // Returns -1 or 1 rather than the tag difference, so callers see only the sign
              // convention.
              return thisTag<tagObj?-1:1;
            }
          }
          else
          {
            // A non-null value sorts after a null argument.
            return 1;
          }
        }
        else
        {
          if ((object)obj != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }
      /// <summary>
      /// Casts before delegating. An argument of another type throws InvalidCastException, while
      /// null passes through the cast and gives 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((globalToken)obj);
      }
      /// <summary>
      /// Same tag ordering as the typed CompareTo. The comparer argument is not consulted because
      /// there is no payload to hand it.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // A direct cast, so a wrong-typed argument throws here instead of returning a result.
        globalToken other = (globalToken)obj;
        if ((object)this != null)
        {
          if ((object)other != null)
          {
            int thisTag = this._tag;
            int tagObj = other._tag;
            if (thisTag == tagObj)
            {
              return 0;
            }
            else
            {
              return thisTag<tagObj?-1:1;
            }
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if ((object)other != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }
      /// <summary>
      /// The hash is the tag itself, 0, 1 or 2, so equal tags always hash alike. The comparer is
      /// not used.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if ((object)this != null)
        {
          int tag = this.Tag;
          switch (tag)
          {
            case 0:
            {
              return 0;
            }
            case 1:
            {
              return 1;
            }
            case 2:
            {
              return 2;
            }
            default:
            {
              return 0;
            }
          }
        }
        else
        {
          return 0;
        }
      }
      /// <summary>
      /// Routes through GenericEqualityComparer so that the parameterless and comparer-taking hash
      /// overloads give the same number.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Uses an as-cast, so an object of another type gives false instead of throwing. Equality is
      /// tag equality.
      /// </summary>
      public bool Equals(object obj,IEqualityComparer comp)
      {
        if ((object)this != null)
        {
          globalToken other = obj as globalToken;
          if (other != null)
          {
            int thisTag = this._tag;
            int tagObj = other._tag;
            return thisTag == tagObj;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return (object)obj == null;
        }
      }
      /// <summary>
      /// Two tokens are equal exactly when their tags match. For example, GLOBAL_ASTERISC equals
      /// any globalToken with tag 1.
      /// </summary>
      public bool Equals(globalToken obj)
      {
        if ((object)this != null)
        {
          if ((object)obj != null)
          {
            int thisTag = this._tag;
            int tagObj = obj._tag;
            return thisTag == tagObj;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return (object)obj == null;
        }
      }
      /// <summary>
      /// A null argument or one of another type returns false before the typed Equals is reached.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        globalToken other = obj as globalToken;
        if (other != null)
        {
          return this.Equals(other);
        }
        else
        {
          return false;
        }
      }
    }
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class simplePictureClause : IComparable, IComparable<simplePictureClause>, IEquatable<simplePictureClause>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Case with tag 0 that carries the dateToken list of a date clause.
      /// </summary>
      [DebuggerTypeProxy(typeof(DatePictureClauseDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class DatePictureClause : simplePictureClause
      {
        /// <summary>
        /// Stored by reference as given. Typed Equals reads this field directly, not through Item.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<dateToken> item;
        [DebuggerNonUserCode]
        internal DatePictureClause(FSharpList<dateToken> item) : base(0)
        {
          this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public FSharpList<dateToken> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Case with tag 1 that carries a list of timeToken.
      /// </summary>
      [DebuggerTypeProxy(typeof(TimePictureClauseDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TimePictureClause : simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<timeToken> item;
        [DebuggerNonUserCode]
        internal TimePictureClause(FSharpList<timeToken> item) : base(1)
        {
          this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public FSharpList<timeToken> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Case with tag 2 that carries a list of numToken.
      /// </summary>
      [DebuggerTypeProxy(typeof(NumericPictureClauseDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NumericPictureClause : simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<numToken> item;
        [DebuggerNonUserCode]
        internal NumericPictureClause(FSharpList<numToken> item) : base(2)
        {
          this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public FSharpList<numToken> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Case with tag 3 that carries a list of textToken.
      /// </summary>
      [DebuggerTypeProxy(typeof(TextPictureClauseDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TextPictureClause : simplePictureClause
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<textToken> item;
        [DebuggerNonUserCode]
        internal TextPictureClause(FSharpList<textToken> item) : base(3)
        {
          this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public FSharpList<textToken> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Case number. Date is 0, Time 1, Numeric 2 and Text 3, and the Is* properties treat 4 as
      /// Null and 5 as Zero. Comparisons order cases by this number before looking at payloads.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// Internal, and each subclass passes its own tag through this constructor.
      /// </summary>
      [DebuggerNonUserCode]
      internal simplePictureClause(int _tag)
      {
        this._tag = _tag;
      }
      /// <summary>
      /// Public way to build a Date clause, since the case constructors shown are internal. The
      /// list is stored as given, including an empty list.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static simplePictureClause NewDatePictureClause(FSharpList<dateToken> item)
      {
        return new DatePictureClause(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDatePictureClause
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 0;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static simplePictureClause NewTimePictureClause(FSharpList<timeToken> item)
      {
        return new TimePictureClause(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimePictureClause
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 1;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static simplePictureClause NewNumericPictureClause(FSharpList<numToken> item)
      {
        return new NumericPictureClause(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumericPictureClause
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 2;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static simplePictureClause NewTextPictureClause(FSharpList<textToken> item)
      {
        return new TextPictureClause(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTextPictureClause
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 3;
        }
      }
      /// <summary>
      /// The Null and Zero cases take a numToken list, the same payload type as Numeric. Because
      /// Equals and CompareTo check the tag first, identical lists under Numeric, Null and Zero
      /// still differ.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static simplePictureClause NewNullPictureClause(FSharpList<numToken> item)
      {
        return new NullPictureClause(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNullPictureClause
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 4;
        }
      }
      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static simplePictureClause NewZeroPictureClause(FSharpList<numToken> item)
      {
        return new ZeroPictureClause(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsZeroPictureClause
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 5;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return this._tag;
        }
      }
      /// <summary>
      /// Produces debugger text with F# %A-style structured formatting of the whole clause,
      /// including its token list.
      /// </summary>
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<simplePictureClause,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
      }
      /// <summary>
      /// The tag decides first. For example, a Time clause (1) against a Text clause (3) returns -1
      /// without touching either list. Only when the tags match is the pair handed to
      /// AST.CompareSameCase, with a null third argument.
      /// </summary>
      public int CompareTo(simplePictureClause obj)
      {
        if ((object)this != null)
        {
          if ((object)obj != null)
          {
            int thisTag = this._tag;
            int tagObj = obj._tag;
            if (thisTag == tagObj)
            {
              return AST.CompareSameCase(this,obj,null);
            }
            else
            {
              return thisTag<tagObj?-1:1;
            }
          }
          else
          {
            // A null argument sorts below any clause.
            return 1;
          }
        }
        else
        {
          if ((object)obj != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }
      /// <summary>
      /// Casts before delegating, so an argument of another type throws InvalidCastException, while
      /// null gives 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((simplePictureClause)obj);
      }
      /// <summary>
      /// Same tag-first ordering as the typed CompareTo. The difference is that comp is passed to
      /// AST.CompareSameCaseWith, so a caller-supplied comparer reaches the payload comparison.
      /// </summary>
      public int CompareTo(object obj,IComparer comp)
      {
        simplePictureClause other = (simplePictureClause)obj;
        if ((object)this != null)
        {
          if ((object)other != null)
          {
            int thisTag = this._tag;
            int tagObj = other._tag;
            if (thisTag == tagObj)
            {
              return AST.CompareSameCaseWith(comp,this,other,null);
            }
            else
            {
              return thisTag<tagObj?-1:1;
            }
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if ((object)other != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }
      /// <summary>
      /// Delegates to AST.GetCaseHashCode with the caller's comparer. The parameterless override
      /// below supplies GenericEqualityComparer, so both overloads agree.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if ((object)this != null)
        {
          return AST.GetCaseHashCode(comp,this,null);
        }
        else
        {
          return 0;
        }
      }
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Different tags or a non-clause argument short-circuit to false. For matching tags, the
      /// comparer is forwarded to AST.EqualsSameCase for the payload check.
      /// </summary>
      public bool Equals(object obj,IEqualityComparer comp)
      {
        if ((object)this != null)
        {
          simplePictureClause other = obj as simplePictureClause;
          if (other != null)
          {
            int thisTag = this._tag;
            int tagObj = other._tag;
            if (thisTag == tagObj)
            {
              return AST.EqualsSameCase(this,other,comp,null);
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
          return (object)obj == null;
        }
      }
      /// <summary>
      /// Typed equality does not call the AST helper. After the tags match, it casts both sides to
      /// the case class and compares their token lists with F# generic structural equality.
      /// </summary>
      public bool Equals(simplePictureClause obj)
      {
        if ((object)this != null)
        {
          if ((object)obj != null)
          {
            int thisTag = this._tag;
            int tagObj = obj._tag;
            if (thisTag == tagObj)
            {
              // The switch selects the case class whose cast is valid for this tag. Cases 4 and 5
              // compare numToken lists exactly as case 2 does, but they have already been
              // separated by the tag check.
              int tag = this.Tag;
              switch (tag)
              {
                case 0:
                {
                  DatePictureClause thisCase;
                  DatePictureClause objCase;
                  thisCase = (DatePictureClause)(object)this;
                  objCase = (DatePictureClause)(object)obj;
                  // List equality is structural, so two Date clauses built from separately created
                  // but element-wise equal lists are equal.
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<dateToken>>(thisCase.item,objCase.item);
                }
                case 1:
                {
                  TimePictureClause thisCase;
                  TimePictureClause objCase;
                  thisCase = (TimePictureClause)(object)this;
                  objCase = (TimePictureClause)(object)obj;
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<timeToken>>(thisCase.item,objCase.item);
                }
                case 2:
                {
                  NumericPictureClause thisCase;
                  NumericPictureClause objCase;
                  thisCase = (NumericPictureClause)(object)this;
                  objCase = (NumericPictureClause)(object)obj;
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<numToken>>(thisCase.item,objCase.item);
                }
                case 3:
                {
                  TextPictureClause thisCase;
                  TextPictureClause objCase;
                  thisCase = (TextPictureClause)(object)this;
                  objCase = (TextPictureClause)(object)obj;
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<textToken>>(thisCase.item,objCase.item);
                }
                case 4:
                {
                  NullPictureClause thisCase;
                  NullPictureClause objCase;
                  thisCase = (NullPictureClause)(object)this;
                  objCase = (NullPictureClause)(object)obj;
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<numToken>>(thisCase.item,objCase.item);
                }
                case 5:
                {
                  ZeroPictureClause thisCase;
                  ZeroPictureClause objCase;
                  thisCase = (ZeroPictureClause)(object)this;
                  objCase = (ZeroPictureClause)(object)obj;
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<numToken>>(thisCase.item,objCase.item);
                }
                default:
                {
                  DatePictureClause thisCase;
                  DatePictureClause objCase;
                  thisCase = (DatePictureClause)(object)this;
                  objCase = (DatePictureClause)(object)obj;
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<dateToken>>(thisCase.item,objCase.item);
                }
              }
            }
            else
            {
              // A mismatched tag means a different case, so the payloads are never compared.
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
          return (object)obj == null;
        }
      }
      /// <summary>
      /// A null argument or one of another type returns false. Otherwise the call goes to the typed
      /// Equals, which does the tag check and list comparison.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        simplePictureClause other = obj as simplePictureClause;
        if (other != null)
        {
          simplePictureClause _unique_this = other;
          return this.Equals(_unique_this);
        }
        else
        {
          return false;
        }
      }
    }
  }
}
