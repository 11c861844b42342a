/*
 * Defines the case holders of the commonToken union and the dateToken union, which marks each
 * token with an integer tag from 0 to 17. Tags 0 through 16 carry no data, so each is one shared
 * static instance returned by its DATE_ property, and callers tell them apart with the matching Is
 * property or with Tag. Tag 17 wraps a commonToken and is built fresh by NewDATE_COMMON_TOKEN.
 * Comparison first orders by tag, so tokens sort in the order their cases are numbered. Only when
 * both sides have tag 17 does it descend into the wrapped commonToken's own comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
    public static partial class SyntaxTree
    {
        public abstract partial class commonToken
            : global::System.IEquatable<global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Holder for the commonToken case numbered 0 in its mapping attribute. It keeps the
            /// GlobalToken instance it was built from and reads the payload through that instance
            /// each time Item is asked for.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            internal class GlobalTokenCase
            {
                /// <summary>
                /// Assigned only by the constructor below. If it is null, reading Item throws
                /// NullReferenceException.
                /// </summary>
                [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
                internal global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken.GlobalToken Token;

                /// <summary>
                /// Wraps an existing GlobalToken without checking obj, so a null is accepted here
                /// and only fails later, when Item is read.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public GlobalTokenCase(global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken.GlobalToken obj)
                {
                    this.Token = obj;
                }

                /// <summary>
                /// Field 0 of case 0 in the mapping attribute. It returns the wrapped instance's
                /// globalToken field on every read rather than a value captured at construction.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public global::Mirilix.XFA.PictureClause.SyntaxTree.globalToken Item
                {
                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                    get { return Token.globalToken; }
                }
            }

            /// <summary>
            /// Holder for commonToken case 1. Its single string payload is the text field of the
            /// wrapped COMMENT instance.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            internal class CommentCase
            {
                /// <summary>
                /// Set once by the constructor. Item dereferences it on every read.
                /// </summary>
                [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
                internal global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken.COMMENT Token;

                /// <summary>
                /// Stores obj as given. A null obj makes a later Item read throw.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public CommentCase(global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken.COMMENT obj)
                {
                    this.Token = obj;
                }

                /// <summary>
                /// Field 0 of case 1. It returns the wrapped COMMENT's text unchanged, with no
                /// trimming or copying in this getter.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public string Item
                {
                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                    get { return Token.text; }
                }
            }

            /// <summary>
            /// Holder for commonToken case 2. It has the same shape as CommentCase but wraps a
            /// LITERAL, so these two string payloads are told apart only by which holder type wraps
            /// them.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            internal class LiteralCase
            {
                /// <summary>
                /// Set once by the constructor and read by Item.
                /// </summary>
                [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
                internal global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken.LITERAL Token;

                /// <summary>
                /// Stores obj without a check, in the same way as the other two holders.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public LiteralCase(global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken.LITERAL obj)
                {
                    this.Token = obj;
                }

                /// <summary>
                /// Field 0 of case 2: the LITERAL instance's text, returned unchanged.
                /// </summary>
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                public string Item
                {
                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                    get { return Token.text; }
                }
            }
        }

        [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public partial class dateToken
            : global::System.IEquatable<global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Case number fixed at construction and never reassigned, since the field is readonly.
            /// Tag, every Is property and both CompareTo overloads branch on this value alone, so
            /// it alone decides which case an instance is.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int tagValue;

            /// <summary>
            /// Singleton for tag 0, returned by DATE_D. Because the data-free cases reuse one
            /// instance each, two values read from DATE_D are the same object.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DayDigitCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(0);

            /// <summary>
            /// Singleton for tag 1, returned by DATE_DD. It sorts directly after tag 0.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DayPaddedCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(1);

            /// <summary>
            /// Singleton for tag 2, returned by DATE_J.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DayOfYearCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(2);

            /// <summary>
            /// Singleton for tag 3, returned by DATE_JJJ.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DayOfYearPaddedCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(3);

            /// <summary>
            /// Singleton for tag 4, returned by DATE_M.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken MonthDigitCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(4);

            /// <summary>
            /// Singleton for tag 5, returned by DATE_MM.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken MonthPaddedCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(5);

            /// <summary>
            /// Singleton for tag 6, returned by DATE_MMM.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken MonthAbbrevCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(6);

            /// <summary>
            /// Singleton for tag 7, returned by DATE_MMMM.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken MonthNameCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(7);

            /// <summary>
            /// Singleton for tag 8, returned by DATE_E.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken WeekdaySingleCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(8);

            /// <summary>
            /// Singleton for tag 9, returned by DATE_EEE.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken WeekdayAbbrevCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(9);

            /// <summary>
            /// Singleton for tag 10, returned by DATE_EEEE.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken WeekdayNameCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(10);

            /// <summary>
            /// Singleton for tag 11, returned by DATE_e. The name differs from DATE_E only by case,
            /// and the tags are 11 and 8.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken WeekdayNumberCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(11);

            /// <summary>
            /// Singleton for tag 12, returned by DATE_G.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken EraCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(12);

            /// <summary>
            /// Singleton for tag 13, returned by DATE_YY.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken YearTwoDigitCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(13);

            /// <summary>
            /// Singleton for tag 14, returned by DATE_YYYY. It compares greater than DATE_YY by 14
            /// - 13 = 1.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken YearFullCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(14);

            /// <summary>
            /// Singleton for tag 15, returned by DATE_w.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken WeekOfYearCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(15);

            /// <summary>
            /// Singleton for tag 16, the highest data-free tag, returned by DATE_WW. Tag 17 is
            /// reserved for the wrapping case.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken WeekOfYearPaddedCase = new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken(16);

            /// <summary>
            /// This file calls it only with 0 through 16, to build the shared instances. Because it
            /// is internal, code outside the assembly cannot create further data-free instances and
            /// must go through the static properties.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal dateToken(int _tag)
            {
                tagValue = _tag;
            }

            /// <summary>
            /// Returns the shared tag 0 instance, not a new object, so repeated reads are equal by
            /// reference as well as by CompareTo.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_D
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                get { return DayDigitCase; }
            }

            /// <summary>
            /// Tests the tag, not the reference, so any instance carrying tag 0 matches.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_D
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 0); }
            }

            /// <summary>
            /// Returns the shared tag 1 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_DD
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                get { return DayPaddedCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_DD
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 1); }
            }

            /// <summary>
            /// Returns the shared tag 2 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_J
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
                get { return DayOfYearCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_J
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 2); }
            }

            /// <summary>
            /// Returns the shared tag 3 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_JJJ
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
                get { return DayOfYearPaddedCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_JJJ
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 3); }
            }

            /// <summary>
            /// Returns the shared tag 4 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_M
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
                get { return MonthDigitCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_M
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 4); }
            }

            /// <summary>
            /// Returns the shared tag 5 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_MM
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
                get { return MonthPaddedCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_MM
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 5); }
            }

            /// <summary>
            /// Returns the shared tag 6 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_MMM
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
                get { return MonthAbbrevCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_MMM
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 6); }
            }

            /// <summary>
            /// Returns the shared tag 7 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_MMMM
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
                get { return MonthNameCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_MMMM
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 7); }
            }

            /// <summary>
            /// Returns the shared tag 8 instance. It is distinct from DATE_e, which returns the tag
            /// 11 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_E
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
                get { return WeekdaySingleCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_E
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 8); }
            }

            /// <summary>
            /// Returns the shared tag 9 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_EEE
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
                get { return WeekdayAbbrevCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_EEE
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 9); }
            }

            /// <summary>
            /// Returns the shared tag 10 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_EEEE
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)]
                get { return WeekdayNameCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_EEEE
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 10); }
            }

            /// <summary>
            /// Returns the shared tag 11 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_e
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)]
                get { return WeekdayNumberCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_e
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 11); }
            }

            /// <summary>
            /// Returns the shared tag 12 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_G
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)]
                get { return EraCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_G
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 12); }
            }

            /// <summary>
            /// Returns the shared tag 13 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_YY
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)]
                get { return YearTwoDigitCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_YY
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 13); }
            }

            /// <summary>
            /// Returns the shared tag 14 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_YYYY
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)]
                get { return YearFullCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_YYYY
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 14); }
            }

            /// <summary>
            /// Returns the shared tag 15 instance. It is distinct from DATE_WW, whose tag is 16.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_w
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)]
                get { return WeekOfYearCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_w
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 15); }
            }

            /// <summary>
            /// Returns the shared tag 16 instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken DATE_WW
            {
                [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 16)]
                get { return WeekOfYearPaddedCase; }
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_WW
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 16); }
            }

            /// <summary>
            /// Unlike tags 0 to 16, this case carries data, so each call allocates a new
            /// DATE_COMMON_TOKEN around item instead of returning a shared instance. No null check
            /// on item is made here.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 17)]
            public static global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken NewDATE_COMMON_TOKEN(global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken item)
            {
                return new global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken.DATE_COMMON_TOKEN(item);
            }

            /// <summary>
            /// Tag 17 marks the wrapping case. Both CompareTo overloads rely on this tag to decide
            /// when to cast to DATE_COMMON_TOKEN.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool IsDATE_COMMON_TOKEN
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return (this.Tag == 17); }
            }

            /// <summary>
            /// Exposes tagValue. The Is properties and the tag 17 checks in CompareTo read it
            /// through this property.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public int Tag
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return tagValue; }
            }

            /// <summary>
            /// Builds a display string for this token. It turns the text returned by
            /// StringDecoder.Decode into an F# format and applies that format to this instance.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal object __DebugDisplay5()
            {
                // The format is typed as a function from dateToken to string. Invoke(this)
                // supplies its one argument and returns the finished text, which is handed back as
                // object.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
            }

            /// <summary>
            /// Orders tokens first by tag, and only for the wrapping case by the wrapped
            /// commonToken. For example, DATE_D (tag 0) against DATE_MM (tag 5) returns 0 - 5 = -5,
            /// while DATE_MM against DATE_MM returns 0 without looking further.
            /// </summary>
            public int CompareTo(global::Mirilix.XFA.PictureClause.SyntaxTree.dateToken obj)
            {
                // Null rules: a null receiver sorts before any token and equals another null, and
                // a null argument sorts after a non-null receiver.
                if (!object.ReferenceEquals(this, null))
                {
                    if (!object.ReferenceEquals(obj, null))
                    {
                        // Reads the fields directly. They hold the same values that Tag returns.
                        int tag1 = this.tagValue;
                        int tag2 = obj.tagValue;
                        
                        // Equal tags mean the same case, so only the wrapping case has any data
                        // left to compare.
                        if (tag1 == tag2)
                        {
                            // The casts below assume every instance with tag 17 is a
                            // DATE_COMMON_TOKEN. An instance that is not would throw
                            // InvalidCastException.
                            if (this.Tag == 17)
                            {
                                SyntaxTree.dateToken.DATE_COMMON_TOKEN uc1 = (SyntaxTree.dateToken.DATE_COMMON_TOKEN)(object)this;
                                SyntaxTree.dateToken.DATE_COMMON_TOKEN uc2 = (SyntaxTree.dateToken.DATE_COMMON_TOKEN)(object)obj;
                                // This overload takes no comparer, so it supplies the F# generic
                                // comparer for the nested commonToken comparison.
                                IComparer gcomp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken c1 = uc1.CommonToken;
                                global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken c2 = uc2.CommonToken;
                                
                                // c2 is passed as object with gcomp, which selects the
                                // comparer-taking overload of commonToken. A null CommonToken on
                                // the receiver side would throw NullReferenceException here.
                                return c1.CompareTo((object)c2, gcomp);
                            }
                            else
                            {
                                // Tags 0 to 16 carry no fields, so equal tags are a full match.
                                return 0;
                            }
                        }
                        else
                        {
                            // Tags lie in 0 to 17, so the difference stays between -17 and 17 and
                            // cannot overflow. For example, DATE_YYYY (14) against DATE_YY (13)
                            // gives 1.
                            return tag1 - tag2;
                        }
                    }
                    else
                    {
                        // A non-null token sorts after null.
                        return 1;
                    }
                }
                else
                {
                    // Reached only when the receiver is null.
                    if (!object.ReferenceEquals(obj, null))
                    {
                        // Null sorts before any token.
                        return -1;
                    }
                    else
                    {
                        // Two nulls compare equal.
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Casts the argument, then defers to the typed overload. A non-dateToken argument
            /// throws InvalidCastException, while null casts to null and makes a non-null receiver
            /// return 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((SyntaxTree.dateToken)obj);
            }

            /// <summary>
            /// Same ordering as the typed overload, except that the caller's comparer is handed to
            /// the nested commonToken comparison instead of the F# generic comparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast runs before any null check, so an argument of the wrong type throws
                // before any comparison starts.
                SyntaxTree.dateToken objTyped = (SyntaxTree.dateToken)obj;
                
                if (!object.ReferenceEquals(this, null))
                {
                    // Casting obj again gives the same reference as objTyped, so this is the
                    // argument null check.
                    if (!object.ReferenceEquals((SyntaxTree.dateToken)obj, null))
                    {
                        int tag1 = this.tagValue;
                        int tag2 = objTyped.tagValue;
                        
                        // Equal tags leave only the wrapping case with data to compare.
                        if (tag1 == tag2)
                        {
                            // Both sides have tag 17, so each is cast to reach its CommonToken.
                            if (this.Tag == 17)
                            {
                                SyntaxTree.dateToken.DATE_COMMON_TOKEN uc1 = (SyntaxTree.dateToken.DATE_COMMON_TOKEN)(object)this;
                                SyntaxTree.dateToken.DATE_COMMON_TOKEN uc2 = (SyntaxTree.dateToken.DATE_COMMON_TOKEN)(object)objTyped;
                                global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken c1 = uc1.CommonToken;
                                global::Mirilix.XFA.PictureClause.SyntaxTree.commonToken c2 = uc2.CommonToken;
                                
                                // Passes comp on unchanged, so a caller's comparer governs the
                                // nested comparison too. A null c1 would throw
                                // NullReferenceException.
                                return c1.CompareTo(c2, comp);
                            }
                            else
                            {
                                // Data-free cases with equal tags are equal.
                                return 0;
                            }
                        }
                        else
                        {
                            // Same bounded tag difference as the typed overload. For example,
                            // DATE_WW (16) against DATE_D (0) gives 16.
                            return tag1 - tag2;
                        }
                    }
                    else
                    {
                        // A null argument sorts before this token.
                        return 1;
                    }
                }
                else
                {
                    if (!object.ReferenceEquals((SyntaxTree.dateToken)obj, null))
                    {
                        // A null receiver sorts before a non-null argument.
                        return -1;
                    }
                    else
                    {
                        // Both null, so the result is 0.
                        return 0;
                    }
                }
            }
        }
    }
}
