/*
 * Represents a closed set of nineteen named picture-clause kinds, covering date, time, date-time
 * and number styles, as one class whose only state is an integer tag. Each kind exists as a single
 * shared instance created in a static field and handed out by a matching static property, and a
 * matching Is property tests an instance for it. Equality, hashing and ordering all use the tag
 * alone, so two values compare equal exactly when they are the same kind. Ordering follows
 * declaration order: dates take tags 0 to 4, times 5 to 9, date-times 10 to 14 and numbers 15 to
 * 18.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Demeanor;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
  public static partial class AST
  {
    public partial class predefinedPictureClause : IEquatable<predefinedPictureClause>, global::System.Collections.IStructuralEquatable, IComparable<predefinedPictureClause>, IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// One preallocated instance per kind, built once during static initialization. The static
      /// properties only return these fields, so code that obtains values through them sees one
      /// object per tag. Reference equality then agrees with the tag-based Equals for such values.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateShort = new predefinedPictureClause(0);
      /// <summary>
      /// The tags rise by one per field in declaration order. CompareTo relies on this order, so
      /// inserting or reordering a field shifts the sort position of every later kind.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateMedium = new predefinedPictureClause(1);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateLong = new predefinedPictureClause(2);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateFull = new predefinedPictureClause(3);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateDefault = new predefinedPictureClause(4);
      /// <summary>
      /// The time group starts here at tag 5, directly after the five date kinds, and keeps the
      /// same Short, Medium, Long, Full, Default sequence.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_TimeShort = new predefinedPictureClause(5);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_TimeMedium = new predefinedPictureClause(6);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_TimeLong = new predefinedPictureClause(7);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_TimeFull = new predefinedPictureClause(8);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_TimeDefault = new predefinedPictureClause(9);
      /// <summary>
      /// The date-time group occupies tags 10 to 14 and repeats the Short, Medium, Long, Full,
      /// Default sequence a third time.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateTimeShort = new predefinedPictureClause(10);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateTimeMedium = new predefinedPictureClause(11);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateTimeLong = new predefinedPictureClause(12);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateTimeFull = new predefinedPictureClause(13);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_DateTimeDefault = new predefinedPictureClause(14);
      /// <summary>
      /// The number group, tags 15 to 18, has four kinds instead of five, so the tag range ends at
      /// 18 rather than 19.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_NumInteger = new predefinedPictureClause(15);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_NumDecimal = new predefinedPictureClause(16);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_NumCurrency = new predefinedPictureClause(17);
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly predefinedPictureClause _unique_NumPercent = new predefinedPictureClause(18);

      /// <summary>
      /// Stores the tag, which is the entire state of an instance. The constructor is internal, so
      /// code outside the assembly can only obtain values through the static properties. Passing a
      /// tag outside 0 to 18 would give an object whose Is properties are all false and that hashes
      /// to 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal predefinedPictureClause(int _tag) { this._tag = _tag; }
      /// <summary>
      /// Returns the shared instance rather than creating a new one. The CompilationMapping
      /// attribute records union case index 0, which matches the tag stored in the field; the index
      /// and the tag must stay in step for each case.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateShort { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)] get { return _unique_DateShort; } }
      /// <summary>
      /// Tests the tag instead of object identity, so it also holds for any other instance that
      /// carries tag 0.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateShort { [DebuggerNonUserCode] get { return this.Tag == 0; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateMedium { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)] get { return _unique_DateMedium; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateMedium { [DebuggerNonUserCode] get { return this.Tag == 1; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateLong { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)] get { return _unique_DateLong; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateLong { [DebuggerNonUserCode] get { return this.Tag == 2; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateFull { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)] get { return _unique_DateFull; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateFull { [DebuggerNonUserCode] get { return this.Tag == 3; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateDefault { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)] get { return _unique_DateDefault; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateDefault { [DebuggerNonUserCode] get { return this.Tag == 4; } }
      /// <summary>
      /// The first property of the time group. Its mapping index 5 and its field's tag 5 must stay
      /// equal, as for every case.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeShort { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)] get { return _unique_TimeShort; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeShort { [DebuggerNonUserCode] get { return this.Tag == 5; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeMedium { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)] get { return _unique_TimeMedium; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeMedium { [DebuggerNonUserCode] get { return this.Tag == 6; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeLong { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)] get { return _unique_TimeLong; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeLong { [DebuggerNonUserCode] get { return this.Tag == 7; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeFull { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)] get { return _unique_TimeFull; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeFull { [DebuggerNonUserCode] get { return this.Tag == 8; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeDefault { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)] get { return _unique_TimeDefault; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeDefault { [DebuggerNonUserCode] get { return this.Tag == 9; } }
      /// <summary>
      /// The first date-time property, at case index 10. Its Is check below compares the tag
      /// against the same number.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeShort { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)] get { return _unique_DateTimeShort; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeShort { [DebuggerNonUserCode] get { return this.Tag == 10; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeMedium { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)] get { return _unique_DateTimeMedium; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeMedium { [DebuggerNonUserCode] get { return this.Tag == 11; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeLong { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)] get { return _unique_DateTimeLong; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeLong { [DebuggerNonUserCode] get { return this.Tag == 12; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeFull { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)] get { return _unique_DateTimeFull; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeFull { [DebuggerNonUserCode] get { return this.Tag == 13; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeDefault { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)] get { return _unique_DateTimeDefault; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeDefault { [DebuggerNonUserCode] get { return this.Tag == 14; } }
      /// <summary>
      /// The first number property, at case index 15. The integer, decimal, currency and percent
      /// kinds follow at 15, 16, 17 and 18.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumInteger { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)] get { return _unique_NumInteger; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumInteger { [DebuggerNonUserCode] get { return this.Tag == 15; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumDecimal { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 16)] get { return _unique_NumDecimal; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumDecimal { [DebuggerNonUserCode] get { return this.Tag == 16; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumCurrency { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 17)] get { return _unique_NumCurrency; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumCurrency { [DebuggerNonUserCode] get { return this.Tag == 17; } }
      /// <summary>
      /// The last case and the highest tag, 18. It sorts after every other kind and is the largest
      /// hash value that GetHashCode returns.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumPercent { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 18)] get { return _unique_NumPercent; } }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumPercent { [DebuggerNonUserCode] get { return this.Tag == 18; } }
      /// <summary>
      /// Read-only access to the stored tag. It drives every Is property and the hash switch, while
      /// the comparison and equality methods read the field directly.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag { [DebuggerNonUserCode] get { return _tag; } }
      /// <summary>
      /// Builds a display string by running a printf-style format, whose text is decrypted at run
      /// time, through PrintFormatToString and applying the resulting function to this instance.
      /// The DebuggerNonUserCode attribute keeps the debugger from stepping into it.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AST.predefinedPictureClause, string>>(new PrintfFormat<FSharpFunc<AST.predefinedPictureClause, string>, Unit, string, string>(StringEncryptor.Decrypt("ᒎᒔᒙᒗᒡᒪ"))).Invoke((AST.predefinedPictureClause)this); }
      /// <summary>
      /// Orders values by tag, so the result follows declaration order. Example: DateShort (0)
      /// against NumPercent (18) gives 0 - 18 = -18, meaning DateShort sorts first. Only the sign
      /// carries meaning. With tags between 0 and 18 the subtraction cannot overflow.
      /// </summary>
      public int CompareTo(AST.predefinedPictureClause obj)
      {
        // Handles a null receiver: two nulls compare equal, and null against a value sorts first.
        if (object.ReferenceEquals(this, (object)null))
        {
          if (object.ReferenceEquals((object)obj, (object)null))
            return 0;
          else
            return -1;
        }
        // A non-null value against a null argument returns 1, so null sorts before every kind.
        if (object.ReferenceEquals((object)obj, (object)null))
          return 1;
        int num1 = this._tag;
        int num2 = obj._tag;
        // Equal tags give 0; otherwise the tag difference is returned, for example TimeLong (7)
        // against DateFull (3) gives 4.
        if (num1 == num2)
          return 0;
        else
          return num1 - num2;
      }
      /// <summary>
      /// The explicit cast throws InvalidCastException when the argument is some other type. A null
      /// argument passes the cast and reaches the null branch of the typed overload, which returns
      /// 1.
      /// </summary>
      public int CompareTo(object obj) { return this.CompareTo((AST.predefinedPictureClause)obj); }
      /// <summary>
      /// Applies the same tag ordering as the typed CompareTo, so sorting through a structural
      /// comparer agrees with direct comparison.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        // Casts up front, so an argument of another type throws InvalidCastException before any
        // comparison, while null passes through to the null checks.
        AST.predefinedPictureClause fsObj = (AST.predefinedPictureClause)obj;
        if (object.ReferenceEquals(this, (object)null))
        {
          if (object.ReferenceEquals((object)fsObj, (object)null))
            return 0;
          else
            return -1;
        }
        if (object.ReferenceEquals((object)fsObj, (object)null))
          return 1;
        int num1 = this._tag;
        int num2 = fsObj._tag;
        if (num1 == num2)
          return 0;
        else
          return num1 - num2;
      }
      /// <summary>
      /// Uses the tag itself as the hash. Example: NumCurrency hashes to 17 and TimeFull to 8. This
      /// keeps the hash consistent with Equals, because equal values share a tag.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
        if (!object.ReferenceEquals(this, (object)null))
          {
          // Each listed case returns its own tag. Adding a kind without adding a case here would
          // send it to the default branch.
          switch (this.Tag)
          {
            case 1:
              {
                return 1;
              }
            case 2:
              {
                return 2;
              }
            case 3:
              {
                return 3;
              }
            case 4:
              {
                return 4;
              }
            case 5:
              {
                return 5;
              }
            case 6:
              {
                return 6;
              }
            case 7:
              {
                return 7;
              }
            case 8:
              {
                return 8;
              }
            case 9:
              {
                return 9;
              }
            case 10:
              {
                return 10;
              }
            case 11:
              {
                return 11;
              }
            case 12:
              {
                return 12;
              }
            case 13:
              {
                return 13;
              }
            case 14:
              {
                return 14;
              }
            case 15:
              {
                return 15;
              }
            case 16:
              {
                return 16;
              }
            case 17:
              {
                return 17;
              }
            case 18:
              {
                return 18;
              }
            // Reached by tag 0, DateShort, which therefore hashes to 0, the same value the null
            // branch below returns. Any tag outside 1 to 18 also lands here.
            default:
              {
                return 0;
              }
          }
        }
        else
          return 0;
      }
      /// <summary>
      /// Delegates to the structural overload with the library's generic equality comparer, so both
      /// hashing paths return the same tag-based value. The sealed modifier stops subclasses from
      /// changing hashing apart from Equals.
      /// </summary>
      public sealed override int GetHashCode() { return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Structural equality by tag alone. A null argument, or an object of another type, gives
      /// false when the receiver is non-null.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (object.ReferenceEquals(this, (object)null))
          return object.ReferenceEquals((object)obj, (object)null);
        // The as-cast yields null for any other type, which falls through to the false branch
        // instead of throwing, unlike CompareTo(object).
        var obj1 = obj as AST.predefinedPictureClause;
        if (obj1 != null)
        {
          if (this._tag == obj1._tag)
            return true;
          else
            return false;
        }
        else
          return false;
      }
      /// <summary>
      /// Typed equality. A null argument returns false, and otherwise two values are equal exactly
      /// when their tags match.
      /// </summary>
      public bool Equals(AST.predefinedPictureClause obj)
      {
        if (object.ReferenceEquals(this, (object)null))
          return object.ReferenceEquals((object)obj, (object)null);
        if (object.ReferenceEquals((object)obj, (object)null))
          return false;
        // Comparing tags is enough because the tag is the only field, so two instances with the
        // same tag cannot differ in any other state.
        if (this._tag == obj._tag)
          return true;
        else
          return false;
      }
    }
  }
}
