/*
 * Models the fixed set of predefined picture-clause kinds as nineteen shared instances of one
 * class, each told apart only by an integer tag from 0 to 18: five date, five time, five date-time
 * and four number kinds. Static properties hand out those shared instances and the Is properties
 * test the tag, so callers pick a kind through a static property and later branch on Tag or on an
 * Is check. Ordering compares tags, so the order in which the cases are numbered is also their
 * sort order. A small nested wrapper, TimeClauseTokens, holds a time compound clause and exposes
 * that clause's list of time tokens through Item.
 */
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
    public abstract partial class simpleCompoundPictureClausePart : IEquatable<simpleCompoundPictureClausePart>, IStructuralEquatable, IComparable<simpleCompoundPictureClausePart>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Wraps a TimeCompoundPictureClause so its token list can be read through Item; it keeps a
      /// reference to the clause rather than a list of its own, and reads through that clause on
      /// each access.
      /// </summary>
      [SpecialName]
      internal class TimeClauseTokens
      {
        /// <summary>
        /// The wrapped clause, set by the constructor and read by Item; hidden from debugger views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause clause;

        /// <summary>
        /// Stores the given clause without checking it; a null clause is accepted here and would
        /// only fail, with a NullReferenceException, when Item is read.
        /// </summary>
        [DebuggerNonUserCode]
        public TimeClauseTokens(AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause obj)
        {
          this.clause = obj;
        }

        /// <summary>
        /// The single exposed value, the time-token list of the wrapped clause; the
        /// CompilationMapping attribute maps it to field 0 of union case 1 for F# reflection.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpList<AST.timeToken> Item
        {
          [DebuggerNonUserCode]
          get
          {
            // Reads the clause's ᐁ field on every access, so no copy of the list is held here;
            // FSharpList is immutable, so callers cannot alter the clause's tokens through the
            // returned list.
            return this.clause.ᐁ;
          }
        }
      }
    }

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class predefinedPictureClause : IEquatable<predefinedPictureClause>, IStructuralEquatable, IComparable<predefinedPictureClause>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// The only per-instance state: the case number that Tag returns and that every Is check and
      /// both comparison paths read. It is readonly, so an instance never changes case after
      /// construction.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int caseIndex;

      /// <summary>
      /// Date kinds take tags 0 to 4 in short, medium, long, full, default order. Each case object
      /// is built once when the type is initialised, and the matching static property returns that
      /// same object on every call.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateShortCase = new AST.predefinedPictureClause(0);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateMediumCase = new AST.predefinedPictureClause(1);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateLongCase = new AST.predefinedPictureClause(2);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateFullCase = new AST.predefinedPictureClause(3);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateDefaultCase = new AST.predefinedPictureClause(4);

      /// <summary>
      /// Time kinds follow at tags 5 to 9 in the same short, medium, long, full, default order, so
      /// a time tag is its date counterpart plus 5; for example TimeLong is 7 = DateLong 2 + 5.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause timeShortCase = new AST.predefinedPictureClause(5);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause timeMediumCase = new AST.predefinedPictureClause(6);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause timeLongCase = new AST.predefinedPictureClause(7);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause timeFullCase = new AST.predefinedPictureClause(8);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause timeDefaultCase = new AST.predefinedPictureClause(9);

      /// <summary>
      /// Date-time kinds occupy tags 10 to 14, again in short, medium, long, full, default order,
      /// so DateTimeFull is 13 = DateFull 3 + 10.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateTimeShortCase = new AST.predefinedPictureClause(10);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateTimeMediumCase = new AST.predefinedPictureClause(11);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateTimeLongCase = new AST.predefinedPictureClause(12);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateTimeFullCase = new AST.predefinedPictureClause(13);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause dateTimeDefaultCase = new AST.predefinedPictureClause(14);

      /// <summary>
      /// Number kinds come last at tags 15 to 18 and have no default member, so there are four of
      /// them rather than five; being last, they sort after every date, time and date-time kind.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause numIntegerCase = new AST.predefinedPictureClause(15);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause numDecimalCase = new AST.predefinedPictureClause(16);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause numCurrencyCase = new AST.predefinedPictureClause(17);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AST.predefinedPictureClause numPercentCase = new AST.predefinedPictureClause(18);

      /// <summary>
      /// Internal, so only code in this assembly can create a case; the tag passed in has to match
      /// the numbering used by the static fields, because Tag, the Is checks and CompareTo all read
      /// it directly.
      /// </summary>
      [DebuggerNonUserCode]
      internal predefinedPictureClause(int _tag)
      {
        this.caseIndex = _tag;
      }

      /// <summary>
      /// Returns the shared DateShort instance; the UnionCase mapping on the getter records it as
      /// case 0 for F# reflection. Each case property below follows this pattern with its own
      /// number.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateShort
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get
        {
          return dateShortCase;
        }
      }

      /// <summary>
      /// True only for tag 0; it tests the tag rather than object identity, so it also holds for
      /// any other instance built with tag 0.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateShort
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 0;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateMedium
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get
        {
          return dateMediumCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateMedium
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 1;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateLong
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get
        {
          return dateLongCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateLong
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 2;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateFull
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get
        {
          return dateFullCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateFull
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 3;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateDefault
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get
        {
          return dateDefaultCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateDefault
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 4;
        }
      }

      /// <summary>
      /// First time case; its mapping number 5 matches the tag stored in timeShortCase, and
      /// IsTimeShort below checks for that same value.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeShort
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get
        {
          return timeShortCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeShort
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 5;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeMedium
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get
        {
          return timeMediumCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeMedium
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 6;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeLong
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get
        {
          return timeLongCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeLong
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 7;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeFull
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get
        {
          return timeFullCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeFull
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 8;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause TimeDefault
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)] get
        {
          return timeDefaultCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimeDefault
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 9;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeShort
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)] get
        {
          return dateTimeShortCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeShort
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 10;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeMedium
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)] get
        {
          return dateTimeMediumCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeMedium
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 11;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeLong
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)] get
        {
          return dateTimeLongCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeLong
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 12;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeFull
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)] get
        {
          return dateTimeFullCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeFull
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 13;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause DateTimeDefault
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)] get
        {
          return dateTimeDefaultCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDateTimeDefault
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 14;
        }
      }

      /// <summary>
      /// NumInteger starts the number family at tag 15; IsNumInteger below checks for that value.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumInteger
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)] get
        {
          return numIntegerCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumInteger
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 15;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumDecimal
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)] get
        {
          return numDecimalCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumDecimal
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 16;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumCurrency
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 17)] get
        {
          return numCurrencyCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumCurrency
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 17;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AST.predefinedPictureClause NumPercent
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 18)] get
        {
          return numPercentCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNumPercent
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 18;
        }
      }

      /// <summary>
      /// Exposes caseIndex; code that branches over kinds can switch on this number, and the shared
      /// instances carry only the values 0 to 18.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return this.caseIndex;
        }
      }

      /// <summary>
      /// Builds the text shown for an instance by formatting this value with an F# printf-style
      /// format.
      /// </summary>
      [DebuggerNonUserCode]
      [SpecialName]
      internal object __DebugDisplay2()
      {
        // The format string is produced at run time by StringDecoder.Decode and is then applied to
        // this instance through the curried function that PrintFormatToString returns.
        return (object) ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<predefinedPictureClause, string>>(new PrintfFormat<FSharpFunc<predefinedPictureClause, string>, Unit, string, string, string>(global::StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
      }

      /// <summary>
      /// Orders kinds by tag, so date kinds sort before time, date-time and number kinds in that
      /// order. A null argument sorts before any instance, which gives 1 here.
      /// </summary>
      public int CompareTo(predefinedPictureClause obj)
      {
        if (this == null)
          return !(obj == null) ? -1 : 0;
        if (obj == null)
          return 1;
        int n1 = this.caseIndex;
        int n2 = obj.caseIndex;
        // Equal tags mean the same kind, so the result is 0 whichever instances carrying that tag
        // are compared.
        if (n1 == n2)
          return 0;
        // Only the sign of the result is meaningful. For example, DateLong (2) against TimeShort
        // (5) gives 2 - 5 = -3, so DateLong sorts first.
        return n1 - n2;
      }

      /// <summary>
      /// Non-generic comparison. The cast means a non-null object of another type throws
      /// InvalidCastException, while null casts without error and then sorts before this instance.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((predefinedPictureClause) obj);
      }

      /// <summary>
      /// Structural comparison; it orders by tag in the same way as the generic CompareTo.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // The cast happens first, so an argument of another type throws InvalidCastException
        // before any tag is read.
        predefinedPictureClause predefinedPictureClause = (predefinedPictureClause) obj;
        if (this == null)
          return !(obj == null) ? -1 : 0;
        if (obj == null)
          return 1;
        int n1 = this.caseIndex;
        int n2 = predefinedPictureClause.caseIndex;
        if (n1 == n2)
          return 0;
        // Same subtraction as the generic overload; for example, NumPercent (18) against DateShort
        // (0) gives 18, so the number kind sorts after the date kind.
        return n1 - n2;
      }
    }
  }
}
