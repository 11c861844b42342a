// The pieces of the picture-clause syntax tree that the callers (InputParser, OutputFormatter, NumericFormatter.2,
// TimeFormatter, PictureClause.cs, TranslatePredefined, 206's AST files and PictureClauseParser, the Parser) read,
// beside those of 206_Mirilix (commonToken, timeToken, numToken, textToken, globalToken, simplePictureClause and
// simpleLocaleSpecificCompoundPictureClause), laid out like the other decompiled F# unions (Tag, Tags, Is*, New*,
// item fields / Item):
//  - timeToken's tag field, nullary cases and Tags (case order h hh k kk H HH K KK M MM S SS FFF A Z z zz, common token
//    last = 17, as InputParser.inputParseTimeToken switches on them; the Tags names are the ones TimeFormatter reads),
//    numToken's Tags (NumericFormatter.2's names),
//  - simplePictureClause's Null/Zero cases and the debug proxies 206's AST files name (gk, gl, hf, *DebugView),
//  - dateToken, predefinedPictureClause, simpleCompoundPictureClausePart, simpleCompoundPictureClause,
//    simpleAlternatePictureClause, localeSpecificPictureClause, pictureClause,
//  - AST.CompareSameCase / CompareSameCaseWith / EqualsSameCase / GetCaseHashCode, which 206's simplePictureClause
//    calls: F# structural comparison of two values of the same case, field by field (item, item1, item2 ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class AST
    {
        /// <summary>The case fields item, item1, item2 ... of a union value, in that order.</summary>
        internal static object[] CaseFields(object value)
        {
            var fields = new List<FieldInfo>();
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name.StartsWith("item", StringComparison.Ordinal))
                        fields.Add(f);
            fields.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return fields.ConvertAll(f => f.GetValue(value)).ToArray();
        }

        internal static int CompareSameCase(object x, object y, object unused)
        {
            return CompareSameCaseWith(LanguagePrimitives.GenericComparer, x, y, unused);
        }

        internal static int CompareSameCaseWith(IComparer comp, object x, object y, object unused)
        {
            object[] a = CaseFields(x), b = CaseFields(y);
            for (int i = 0; i < a.Length; i++)
            {
                int c = comp.Compare(a[i], b[i]);
                if (c != 0)
                    return c;
            }
            return 0;
        }

        internal static bool EqualsSameCase(object x, object y, IEqualityComparer comp, object unused)
        {
            object[] a = CaseFields(x), b = CaseFields(y);
            for (int i = 0; i < a.Length; i++)
                if (!comp.Equals(a[i], b[i]))
                    return false;
            return true;
        }

        internal static int GetCaseHashCode(IEqualityComparer comp, object x, object unused)
        {
            int hash = 0;
            foreach (object f in CaseFields(x))
                hash = -1640531527 + (comp.GetHashCode(f) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>Structural equality, hashing and ordering of the unions of this file: tag first, then the case fields.</summary>
        [Serializable]
        public abstract class Union<T> : IEquatable<T>, IStructuralEquatable, IComparable<T>, IComparable, IStructuralComparable where T : Union<T>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            internal Union(int _tag)
            {
                this._tag = _tag;
            }

            public int Tag => _tag;

            public int CompareTo(object obj, IComparer comp)
            {
                if (obj == null)
                    return 1;
                var other = (Union<T>)obj;
                return _tag != other._tag ? (_tag < other._tag ? -1 : 1) : CompareSameCaseWith(comp, this, other, null);
            }

            public int CompareTo(T obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as Union<T>;
                return other != null && _tag == other._tag && EqualsSameCase(this, other, comp, null);
            }

            public bool Equals(T obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public sealed override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public int GetHashCode(IEqualityComparer comp) => _tag + 31 * GetCaseHashCode(comp, this, null);

            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public partial class timeToken
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            internal timeToken(int _tag)
            {
                this._tag = _tag;
            }

            public int Tag => _tag;

            public static timeToken NewTIME_COMMON_TOKEN(commonToken item) => new TIME_COMMON_TOKEN(item);

            public bool IsTIME_COMMON_TOKEN => Tag == 17;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_h = new timeToken(0);
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static timeToken TIME_h => _unique_TIME_h;
            public bool IsTIME_h => Tag == 0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_hh = new timeToken(1);
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static timeToken TIME_hh => _unique_TIME_hh;
            public bool IsTIME_hh => Tag == 1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_k = new timeToken(2);
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static timeToken TIME_k => _unique_TIME_k;
            public bool IsTIME_k => Tag == 2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_kk = new timeToken(3);
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static timeToken TIME_kk => _unique_TIME_kk;
            public bool IsTIME_kk => Tag == 3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_H = new timeToken(4);
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static timeToken TIME_H => _unique_TIME_H;
            public bool IsTIME_H => Tag == 4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_HH = new timeToken(5);
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static timeToken TIME_HH => _unique_TIME_HH;
            public bool IsTIME_HH => Tag == 5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_K = new timeToken(6);
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            public static timeToken TIME_K => _unique_TIME_K;
            public bool IsTIME_K => Tag == 6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_KK = new timeToken(7);
            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            public static timeToken TIME_KK => _unique_TIME_KK;
            public bool IsTIME_KK => Tag == 7;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_M = new timeToken(8);
            [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
            public static timeToken TIME_M => _unique_TIME_M;
            public bool IsTIME_M => Tag == 8;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_MM = new timeToken(9);
            [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
            public static timeToken TIME_MM => _unique_TIME_MM;
            public bool IsTIME_MM => Tag == 9;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_S = new timeToken(10);
            [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
            public static timeToken TIME_S => _unique_TIME_S;
            public bool IsTIME_S => Tag == 10;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_SS = new timeToken(11);
            [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
            public static timeToken TIME_SS => _unique_TIME_SS;
            public bool IsTIME_SS => Tag == 11;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_FFF = new timeToken(12);
            [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
            public static timeToken TIME_FFF => _unique_TIME_FFF;
            public bool IsTIME_FFF => Tag == 12;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_A = new timeToken(13);
            [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
            public static timeToken TIME_A => _unique_TIME_A;
            public bool IsTIME_A => Tag == 13;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_Z = new timeToken(14);
            [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
            public static timeToken TIME_Z => _unique_TIME_Z;
            public bool IsTIME_Z => Tag == 14;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_z = new timeToken(15);
            [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
            public static timeToken TIME_z => _unique_TIME_z;
            public bool IsTIME_z => Tag == 15;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly timeToken _unique_TIME_zz = new timeToken(16);
            [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
            public static timeToken TIME_zz => _unique_TIME_zz;
            public bool IsTIME_zz => Tag == 16;
            public static class Tags
            {
                public const int TIME_HH1212_LOWER = 0;
                public const int TIME_HH12_LOWER = 1;
                public const int TIME_HH1212_UPPER = 2;
                public const int TIME_HH12_UPPER = 3;
                public const int TIME_HH2423_LOWER = 4;
                public const int TIME_HH24_LOWER = 5;
                public const int TIME_HH2423_UPPER = 6;
                public const int TIME_HH24_UPPER = 7;
                public const int TIME_mm_LOWER = 8;
                public const int TIME_mm_UPPER = 9;
                public const int TIME_SS_LOWER = 10;
                public const int TIME_SS_UPPER = 11;
                public const int TIME_SSS_UPPER = 12;
                public const int TIME_AM_PM_UPPER = 13;
                public const int TIME_ZONE_LOWER = 14;
                public const int TIME_ZONE_UPPER = 15;
                public const int TIME_AM_PM_LOWER = 16;
                public const int TIME_COMMON_TOKEN = 17;
            }
        }

        public partial class numToken
        {
            public static class Tags
            {
                public const int NUM_8 = 0;
                public const int NUM_9 = 1;
                public const int NUM_z = 2;
                public const int NUM_Z = 3;
                public const int NUM_NEGSIGN_LEADING = 4;
                public const int NUM_NEGSIGN_TRAILING = 5;
                public const int NUM_E = 6;
                public const int NUM_DOLLAR_LEADING = 7;
                public const int NUM_DOLLAR_TRAILING = 8;
                public const int NUM_CR_LEADING = 9;
                public const int NUM_CR_TRAIING = 10;
                public const int NUM_DB_LEADING = 11;
                public const int NUM_DB_TRAILING = 12;
                public const int NUM_PARENTHESES_LEADING = 13;
                public const int NUM_PARENTHESES_TRAILING = 14;
                public const int NUM_Period = 15;
                public const int NUM_V = 16;
                public const int NUM_v = 17;
                public const int NUM_COMMA = 18;
                public const int NUM_PERCENT = 19;
                public const int NUM_COMMON_TOKEN = 20;
            }
        }

        public abstract partial class simplePictureClause
        {
            public class NullPictureClause : simplePictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<numToken> item;

                internal NullPictureClause(FSharpList<numToken> item) : base(4)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public FSharpList<numToken> Item => item;
            }

            public class ZeroPictureClause : simplePictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<numToken> item;

                internal ZeroPictureClause(FSharpList<numToken> item) : base(5)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
                public FSharpList<numToken> Item => item;
            }
        }

        [Serializable]
        public class dateToken : Union<dateToken>
        {
            internal dateToken(int _tag) : base(_tag)
            {
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_D = new dateToken(0);
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static dateToken DATE_D => _unique_DATE_D;
            public bool IsDATE_D => Tag == 0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_DD = new dateToken(1);
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static dateToken DATE_DD => _unique_DATE_DD;
            public bool IsDATE_DD => Tag == 1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_J = new dateToken(2);
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static dateToken DATE_J => _unique_DATE_J;
            public bool IsDATE_J => Tag == 2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_JJJ = new dateToken(3);
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static dateToken DATE_JJJ => _unique_DATE_JJJ;
            public bool IsDATE_JJJ => Tag == 3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_M = new dateToken(4);
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static dateToken DATE_M => _unique_DATE_M;
            public bool IsDATE_M => Tag == 4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_MM = new dateToken(5);
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static dateToken DATE_MM => _unique_DATE_MM;
            public bool IsDATE_MM => Tag == 5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_MMM = new dateToken(6);
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            public static dateToken DATE_MMM => _unique_DATE_MMM;
            public bool IsDATE_MMM => Tag == 6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_MMMM = new dateToken(7);
            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            public static dateToken DATE_MMMM => _unique_DATE_MMMM;
            public bool IsDATE_MMMM => Tag == 7;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_E = new dateToken(8);
            [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
            public static dateToken DATE_E => _unique_DATE_E;
            public bool IsDATE_E => Tag == 8;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_EEE = new dateToken(9);
            [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
            public static dateToken DATE_EEE => _unique_DATE_EEE;
            public bool IsDATE_EEE => Tag == 9;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_EEEE = new dateToken(10);
            [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
            public static dateToken DATE_EEEE => _unique_DATE_EEEE;
            public bool IsDATE_EEEE => Tag == 10;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_e = new dateToken(11);
            [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
            public static dateToken DATE_e => _unique_DATE_e;
            public bool IsDATE_e => Tag == 11;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_G = new dateToken(12);
            [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
            public static dateToken DATE_G => _unique_DATE_G;
            public bool IsDATE_G => Tag == 12;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_YY = new dateToken(13);
            [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
            public static dateToken DATE_YY => _unique_DATE_YY;
            public bool IsDATE_YY => Tag == 13;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_YYYY = new dateToken(14);
            [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
            public static dateToken DATE_YYYY => _unique_DATE_YYYY;
            public bool IsDATE_YYYY => Tag == 14;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_w = new dateToken(15);
            [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
            public static dateToken DATE_w => _unique_DATE_w;
            public bool IsDATE_w => Tag == 15;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly dateToken _unique_DATE_WW = new dateToken(16);
            [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
            public static dateToken DATE_WW => _unique_DATE_WW;
            public bool IsDATE_WW => Tag == 16;
            public static dateToken NewDATE_COMMON_TOKEN(commonToken item) => new DATE_COMMON_TOKEN(item);

            public bool IsDATE_COMMON_TOKEN => Tag == 17;

            public class DATE_COMMON_TOKEN : dateToken
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly commonToken item;

                internal DATE_COMMON_TOKEN(commonToken item) : base(17)
                {
                    this.item = item;
                }

                public commonToken Item => item;
            }
        }

        [Serializable]
        public class predefinedPictureClause : Union<predefinedPictureClause>
        {
            internal predefinedPictureClause(int _tag) : base(_tag)
            {
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateShort = new predefinedPictureClause(0);
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static predefinedPictureClause DateShort => _unique_DateShort;
            public bool IsDateShort => Tag == 0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateMedium = new predefinedPictureClause(1);
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static predefinedPictureClause DateMedium => _unique_DateMedium;
            public bool IsDateMedium => Tag == 1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateLong = new predefinedPictureClause(2);
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static predefinedPictureClause DateLong => _unique_DateLong;
            public bool IsDateLong => Tag == 2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateFull = new predefinedPictureClause(3);
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static predefinedPictureClause DateFull => _unique_DateFull;
            public bool IsDateFull => Tag == 3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateDefault = new predefinedPictureClause(4);
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static predefinedPictureClause DateDefault => _unique_DateDefault;
            public bool IsDateDefault => Tag == 4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_TimeShort = new predefinedPictureClause(5);
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static predefinedPictureClause TimeShort => _unique_TimeShort;
            public bool IsTimeShort => Tag == 5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_TimeMedium = new predefinedPictureClause(6);
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            public static predefinedPictureClause TimeMedium => _unique_TimeMedium;
            public bool IsTimeMedium => Tag == 6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_TimeLong = new predefinedPictureClause(7);
            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            public static predefinedPictureClause TimeLong => _unique_TimeLong;
            public bool IsTimeLong => Tag == 7;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_TimeFull = new predefinedPictureClause(8);
            [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
            public static predefinedPictureClause TimeFull => _unique_TimeFull;
            public bool IsTimeFull => Tag == 8;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_TimeDefault = new predefinedPictureClause(9);
            [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
            public static predefinedPictureClause TimeDefault => _unique_TimeDefault;
            public bool IsTimeDefault => Tag == 9;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateTimeShort = new predefinedPictureClause(10);
            [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
            public static predefinedPictureClause DateTimeShort => _unique_DateTimeShort;
            public bool IsDateTimeShort => Tag == 10;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateTimeMedium = new predefinedPictureClause(11);
            [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
            public static predefinedPictureClause DateTimeMedium => _unique_DateTimeMedium;
            public bool IsDateTimeMedium => Tag == 11;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateTimeLong = new predefinedPictureClause(12);
            [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
            public static predefinedPictureClause DateTimeLong => _unique_DateTimeLong;
            public bool IsDateTimeLong => Tag == 12;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateTimeFull = new predefinedPictureClause(13);
            [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
            public static predefinedPictureClause DateTimeFull => _unique_DateTimeFull;
            public bool IsDateTimeFull => Tag == 13;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_DateTimeDefault = new predefinedPictureClause(14);
            [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
            public static predefinedPictureClause DateTimeDefault => _unique_DateTimeDefault;
            public bool IsDateTimeDefault => Tag == 14;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_NumInteger = new predefinedPictureClause(15);
            [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
            public static predefinedPictureClause NumInteger => _unique_NumInteger;
            public bool IsNumInteger => Tag == 15;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_NumDecimal = new predefinedPictureClause(16);
            [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
            public static predefinedPictureClause NumDecimal => _unique_NumDecimal;
            public bool IsNumDecimal => Tag == 16;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_NumCurrency = new predefinedPictureClause(17);
            [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
            public static predefinedPictureClause NumCurrency => _unique_NumCurrency;
            public bool IsNumCurrency => Tag == 17;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly predefinedPictureClause _unique_NumPercent = new predefinedPictureClause(18);
            [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
            public static predefinedPictureClause NumPercent => _unique_NumPercent;
            public bool IsNumPercent => Tag == 18;
        }

        [Serializable]
        public abstract class simpleCompoundPictureClausePart : Union<simpleCompoundPictureClausePart>
        {
            internal simpleCompoundPictureClausePart(int _tag) : base(_tag)
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static simpleCompoundPictureClausePart NewDateCompoundPictureClause(FSharpList<dateToken> item) => new DateCompoundPictureClause(item);

            public bool IsDateCompoundPictureClause => Tag == 0;

            public class DateCompoundPictureClause : simpleCompoundPictureClausePart
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<dateToken> item;

                internal DateCompoundPictureClause(FSharpList<dateToken> item) : base(0)
                {
                    this.item = item;
                }

                public FSharpList<dateToken> Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static simpleCompoundPictureClausePart NewTimeCompoundPictureClause(FSharpList<timeToken> item) => new TimeCompoundPictureClause(item);

            public bool IsTimeCompoundPictureClause => Tag == 1;

            public class TimeCompoundPictureClause : simpleCompoundPictureClausePart
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<timeToken> item;

                internal TimeCompoundPictureClause(FSharpList<timeToken> item) : base(1)
                {
                    this.item = item;
                }

                public FSharpList<timeToken> Item => item;
            }
        }

        [Serializable]
        public abstract class simpleCompoundPictureClause : Union<simpleCompoundPictureClause>
        {
            internal simpleCompoundPictureClause(int _tag) : base(_tag)
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static simpleCompoundPictureClause NewSimpleCompoundPictureClause(simpleCompoundPictureClausePart item) => new SimpleCompoundPictureClause(item);

            public bool IsSimpleCompoundPictureClause => Tag == 0;

            public class SimpleCompoundPictureClause : simpleCompoundPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simpleCompoundPictureClausePart item;

                internal SimpleCompoundPictureClause(simpleCompoundPictureClausePart item) : base(0)
                {
                    this.item = item;
                }

                public simpleCompoundPictureClausePart Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static simpleCompoundPictureClause NewSimpleCompoundPictureClauseComment(string item) => new SimpleCompoundPictureClauseComment(item);

            public bool IsSimpleCompoundPictureClauseComment => Tag == 1;

            public class SimpleCompoundPictureClauseComment : simpleCompoundPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                internal SimpleCompoundPictureClauseComment(string item) : base(1)
                {
                    this.item = item;
                }

                public string Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static simpleCompoundPictureClause NewSimpleCompoundPictureClauseLiteral(string item) => new SimpleCompoundPictureClauseLiteral(item);

            public bool IsSimpleCompoundPictureClauseLiteral => Tag == 2;

            public class SimpleCompoundPictureClauseLiteral : simpleCompoundPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item;

                internal SimpleCompoundPictureClauseLiteral(string item) : base(2)
                {
                    this.item = item;
                }

                public string Item => item;
            }
        }

        [Serializable]
        public abstract class localeSpecificPictureClause : Union<localeSpecificPictureClause>
        {
            internal localeSpecificPictureClause(int _tag) : base(_tag)
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static localeSpecificPictureClause NewLocaleSpecificSimplePictureClause(string item1, simplePictureClause item2) => new LocaleSpecificSimplePictureClause(item1, item2);

            public bool IsLocaleSpecificSimplePictureClause => Tag == 0;

            public class LocaleSpecificSimplePictureClause : localeSpecificPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simplePictureClause item2;

                internal LocaleSpecificSimplePictureClause(string item1, simplePictureClause item2) : base(0)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public string Item1 => item1;
                public simplePictureClause Item2 => item2;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static localeSpecificPictureClause NewLocaleSpecificPredefinedPictureClause(predefinedPictureClause item1, string item2) => new LocaleSpecificPredefinedPictureClause(item1, item2);

            public bool IsLocaleSpecificPredefinedPictureClause => Tag == 1;

            public class LocaleSpecificPredefinedPictureClause : localeSpecificPictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly predefinedPictureClause item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item2;

                internal LocaleSpecificPredefinedPictureClause(predefinedPictureClause item1, string item2) : base(1)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public predefinedPictureClause Item1 => item1;
                public string Item2 => item2;
            }
        }

        [Serializable]
        public abstract class simpleAlternatePictureClause : Union<simpleAlternatePictureClause>
        {
            internal simpleAlternatePictureClause(int _tag) : base(_tag)
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static simpleAlternatePictureClause NewSimpleAlternatePictureClause(simplePictureClause item) => new SimpleAlternatePictureClause(item);

            public bool IsSimpleAlternatePictureClause => Tag == 0;

            public class SimpleAlternatePictureClause : simpleAlternatePictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simplePictureClause item;

                internal SimpleAlternatePictureClause(simplePictureClause item) : base(0)
                {
                    this.item = item;
                }

                public simplePictureClause Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static simpleAlternatePictureClause NewSimpleAlternateCompoundPictureClause(FSharpList<simpleCompoundPictureClause> item) => new SimpleAlternateCompoundPictureClause(item);

            public bool IsSimpleAlternateCompoundPictureClause => Tag == 1;

            public class SimpleAlternateCompoundPictureClause : simpleAlternatePictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<simpleCompoundPictureClause> item;

                internal SimpleAlternateCompoundPictureClause(FSharpList<simpleCompoundPictureClause> item) : base(1)
                {
                    this.item = item;
                }

                public FSharpList<simpleCompoundPictureClause> Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static simpleAlternatePictureClause NewSimpleAlternatePredefinedPictureClause(predefinedPictureClause item) => new SimpleAlternatePredefinedPictureClause(item);

            public bool IsSimpleAlternatePredefinedPictureClause => Tag == 2;

            public class SimpleAlternatePredefinedPictureClause : simpleAlternatePictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly predefinedPictureClause item;

                internal SimpleAlternatePredefinedPictureClause(predefinedPictureClause item) : base(2)
                {
                    this.item = item;
                }

                public predefinedPictureClause Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static simpleAlternatePictureClause NewSimpleAlternateLocaleSpecificPictureClause(localeSpecificPictureClause item) => new SimpleAlternateLocaleSpecificPictureClause(item);

            public bool IsSimpleAlternateLocaleSpecificPictureClause => Tag == 3;

            public class SimpleAlternateLocaleSpecificPictureClause : simpleAlternatePictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly localeSpecificPictureClause item;

                internal SimpleAlternateLocaleSpecificPictureClause(localeSpecificPictureClause item) : base(3)
                {
                    this.item = item;
                }

                public localeSpecificPictureClause Item => item;
            }
        }

        [Serializable]
        public abstract class pictureClause : Union<pictureClause>
        {
            internal pictureClause(int _tag) : base(_tag)
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static pictureClause NewSimplePictureClause(simplePictureClause item) => new SimplePictureClause(item);

            public bool IsSimplePictureClause => Tag == 0;

            public class SimplePictureClause : pictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly simplePictureClause item;

                internal SimplePictureClause(simplePictureClause item) : base(0)
                {
                    this.item = item;
                }

                public simplePictureClause Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static pictureClause NewPredefinedPictureClause(predefinedPictureClause item) => new PredefinedPictureClause(item);

            public bool IsPredefinedPictureClause => Tag == 1;

            public class PredefinedPictureClause : pictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly predefinedPictureClause item;

                internal PredefinedPictureClause(predefinedPictureClause item) : base(1)
                {
                    this.item = item;
                }

                public predefinedPictureClause Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static pictureClause NewCompoundPictureClause(FSharpList<simpleCompoundPictureClause> item) => new CompoundPictureClause(item);

            public bool IsCompoundPictureClause => Tag == 2;

            public class CompoundPictureClause : pictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<simpleCompoundPictureClause> item;

                internal CompoundPictureClause(FSharpList<simpleCompoundPictureClause> item) : base(2)
                {
                    this.item = item;
                }

                public FSharpList<simpleCompoundPictureClause> Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static pictureClause NewLocaleSpecificCompoundPictureClause(FSharpList<simpleLocaleSpecificCompoundPictureClause> item) => new LocaleSpecificCompoundPictureClause(item);

            public bool IsLocaleSpecificCompoundPictureClause => Tag == 3;

            public class LocaleSpecificCompoundPictureClause : pictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<simpleLocaleSpecificCompoundPictureClause> item;

                internal LocaleSpecificCompoundPictureClause(FSharpList<simpleLocaleSpecificCompoundPictureClause> item) : base(3)
                {
                    this.item = item;
                }

                public FSharpList<simpleLocaleSpecificCompoundPictureClause> Item => item;
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static pictureClause NewAlternatePictureClause(FSharpList<simpleAlternatePictureClause> item) => new AlternatePictureClause(item);

            public bool IsAlternatePictureClause => Tag == 4;

            public class AlternatePictureClause : pictureClause
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<simpleAlternatePictureClause> item;

                internal AlternatePictureClause(FSharpList<simpleAlternatePictureClause> item) : base(4)
                {
                    this.item = item;
                }

                public FSharpList<simpleAlternatePictureClause> Item => item;
            }
        }

        // Debugger proxies that 206's AST files name in DebuggerTypeProxy attributes.
        internal class gk
        {
            internal commonToken.COMMENT _obj;
            public gk(commonToken.COMMENT obj) { _obj = obj; }
            public string Item => _obj.item;
        }

        internal class gl
        {
            internal commonToken.LITERAL _obj;
            public gl(commonToken.LITERAL obj) { _obj = obj; }
            public string Item => _obj.item;
        }

        internal class hf
        {
            internal simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral _obj;
            public hf(simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral obj) { _obj = obj; }
            public string Item => _obj.item;
        }

        internal class DatePictureClauseDebugView
        {
            internal simplePictureClause.DatePictureClause _obj;
            public DatePictureClauseDebugView(simplePictureClause.DatePictureClause obj) { _obj = obj; }
            public FSharpList<dateToken> Item => _obj.item;
        }

        internal class TimePictureClauseDebugView
        {
            internal simplePictureClause.TimePictureClause _obj;
            public TimePictureClauseDebugView(simplePictureClause.TimePictureClause obj) { _obj = obj; }
            public FSharpList<timeToken> Item => _obj.item;
        }

        internal class NumericPictureClauseDebugView
        {
            internal simplePictureClause.NumericPictureClause _obj;
            public NumericPictureClauseDebugView(simplePictureClause.NumericPictureClause obj) { _obj = obj; }
            public FSharpList<numToken> Item => _obj.item;
        }

        internal class TextPictureClauseDebugView
        {
            internal simplePictureClause.TextPictureClause _obj;
            public TextPictureClauseDebugView(simplePictureClause.TextPictureClause obj) { _obj = obj; }
            public FSharpList<textToken> Item => _obj.item;
        }
    }
}
