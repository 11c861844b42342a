/*
 * Exposes the sub-clause lists of two kinds of picture clause through small wrapper classes nested
 * in pictureClause. Each wrapper holds one clause object, and its Item property reads that
 * object's list field directly. The caller gets the clause's own immutable F# list, with no
 * filtering or copying.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
    public static partial class SyntaxTree
    {
        public abstract partial class pictureClause :
          IEquatable<pictureClause>,
          IStructuralEquatable,
          IComparable<pictureClause>,
          IComparable,
          IStructuralComparable
        {
            internal partial class LocaleSpecificCompoundItemsAccessor
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public FSharpList<simpleLocaleSpecificCompoundPictureClause> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        // Reads through the wrapped compound clause field, which is declared in
                        // another part of this partial class, so the list is empty only when that
                        // clause's list is empty.
                        return localeCompoundClause.localeSpecificClauses;
                    }
                }
            }

            [SpecialName]
            internal class AlternatePictureClauseAccessor
            {
                /// <summary>
                /// Hidden from debugger views, so inspecting the accessor shows Item rather than
                /// the raw wrapped clause.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal AlternatePictureClause alternateClause;

                [DebuggerNonUserCode]
                public AlternatePictureClauseAccessor(AlternatePictureClause obj)
                {
                    // Keeps the reference exactly as given, with no null check here, so a null
                    // argument only fails when Item is read.
                    alternateClause = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public FSharpList<simpleAlternatePictureClause> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        // Hands back the clause's own list of simple alternates; because F# lists
                        // are immutable, callers cannot change the clause through it.
                        return alternateClause.alternateClauses;
                    }
                }
            }
        }
    }
}
