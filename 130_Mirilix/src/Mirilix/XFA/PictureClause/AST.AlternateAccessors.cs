/*
 * Defines debugger accessor views for the cases of simpleAlternatePictureClause, and the full case
 * hierarchy of simpleLocaleSpecificCompoundPictureClause: an F# union with three cases, a wrapped
 * locale-specific clause, comment text and literal text. Static factories build each case, and Tag
 * assigns it 0, 1 or 2 by runtime type. Every comparison, equality and hash method first separates
 * values by Tag and only then looks at the payload of the shared case. Comment and literal
 * payloads compare as ordinal strings, while the wrapped clause defers to
 * localeSpecificPictureClause's own comparison, equality and hashing. The accessor classes each
 * wrap one case object and expose its payload as Item, holding no other state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace Mirilix.XFA.PictureClause{
public static partial class AST
{
  public abstract partial class simpleAlternatePictureClause : global::System.IEquatable<global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    internal partial class AlternateSimpleAccessor
    {
      /// <summary>
      /// The mapping attribute ties Item to field 0 of union case 0, so F# reflection sees it as
      /// that case's single field.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Mirilix.XFA.PictureClause.AST.simplePictureClause Item
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          // Reads the payload straight from the wrapped case object, so the view always reflects
          // that object's current field.
          return this.alternateCase.simpleItem;
        }
      }
    }

    /// <summary>
    /// Wraps one compound case so that a debugger can show its list of compound items as a single
    /// Item.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class AlternateCompoundAccessor
    {
      /// <summary>
      /// Hidden from debugger views because Item already exposes its contents, and showing both
      /// would list the data twice.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause compoundCase;

      /// <summary>
      /// Stores the case object as given, with no null check, so a null argument only fails later
      /// when Item is read.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public AlternateCompoundAccessor(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause obj)
      {
        this.compoundCase = obj;
      }

      /// <summary>
      /// The mapping marks this as field 0 of case 1, matching the compound case's position among
      /// the alternate cases.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public FSharpList<global::Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause> Item
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          // Returns the F# list held by the case itself rather than a copy, so the view and the
          // case share the same list.
          return this.compoundCase.compoundItems;
        }
      }
    }

    /// <summary>
    /// Same pattern as the other accessors, specialised to the predefined case (case 2).
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class AlternatePredefinedAccessor
    {
      /// <summary>
      /// The wrapped predefined case is hidden from the debugger because Item shows its payload.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause predefinedCase;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public AlternatePredefinedAccessor(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause obj)
      {
        this.predefinedCase = obj;
      }

      /// <summary>
      /// Field 0 of case 2 in the mapping, mirroring the predefined case's index.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause Item
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          // Delegates to the case's own stored predefinedItem, so any later read sees whatever
          // that object holds.
          return this.predefinedCase.predefinedItem;
        }
      }
    }

    /// <summary>
    /// Accessor for the locale-specific alternate case, the last of the four indexed cases (index
    /// 3).
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class AlternateLocaleAccessor
    {
      /// <summary>
      /// Hidden for the same reason as the other wrapped case fields: Item already presents its
      /// content.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause localeCase;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public AlternateLocaleAccessor(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause obj)
      {
        this.localeCase = obj;
      }

      /// <summary>
      /// Field 0 of case 3 in the mapping, matching the locale-specific case's index.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause Item
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          // Returns the locale-specific clause stored in the wrapped case.
          return this.localeCase.localeItem;
        }
      }
    }
  }

  [global::System.Serializable]
  [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  public abstract partial class simpleLocaleSpecificCompoundPictureClause : global::System.IEquatable<global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Internal so that only the case subclasses in this assembly can derive; outside code must use
    /// the New factories, which keeps the set of cases closed.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal simpleLocaleSpecificCompoundPictureClause()
    {
    }

    /// <summary>
    /// Factory for case 0, wrapping a locale-specific clause; the mapping index 0 matches the Tag
    /// value 0 given to this case.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClause(global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause item)
    {
      return new simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause(item);
    }

    /// <summary>
    /// Type test rather than a stored flag, so the answer always follows the object's actual case
    /// class.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSimpleLocaleSpecificCompoundPictureClause
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      get
      {
        return this is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause;
      }
    }

    /// <summary>
    /// Factory for case 1, holding free comment text; the string is stored as passed, null
    /// included.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClauseComment(string item)
    {
      return new simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment(item);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSimpleLocaleSpecificCompoundPictureClauseComment
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      get
      {
        return this is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment;
      }
    }

    /// <summary>
    /// Factory for case 2, holding literal text; its Tag is 2, so literals sort after comments and
    /// wrapped clauses.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static simpleLocaleSpecificCompoundPictureClause NewSimpleLocaleSpecificCompoundPictureClauseLiteral(string item)
    {
      return new simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral(item);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSimpleLocaleSpecificCompoundPictureClauseLiteral
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      get
      {
        return this is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral;
      }
    }

    /// <summary>
    /// Tag drives ordering and short-circuits equality, so its numbering must stay in step with the
    /// UnionCase indices on the factories.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      get
      {
        simpleLocaleSpecificCompoundPictureClause compoundPictureClause = this;
        int tag;
        // Literal and comment are tested explicitly; anything else falls to 0, which is correct
        // only because the wrapped-clause case is the sole remaining subclass.
        if (compoundPictureClause is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
        {
          tag = 2;
        }
        else if (compoundPictureClause is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
        {
          tag = 1;
        }
        else
        {
          tag = 0;
        }
        return tag;
      }
    }

    /// <summary>
    /// Builds the debugger text by running F#'s printf formatting on this value with a format
    /// string decoded at run time.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal object DebugDisplay()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<simpleLocaleSpecificCompoundPictureClause, string>>(new PrintfFormat<FSharpFunc<simpleLocaleSpecificCompoundPictureClause, string>, Unit, string, string, string>(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
    }

    /// <summary>
    /// Orders values by case first, then by payload. For example, a comment (tag 1) against a
    /// literal (tag 2) returns 1 - 2 = -1 without reading either string.
    /// </summary>
    public int CompareTo(global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause obj)
    {
      // A null argument sorts before any value, so any instance compares greater than null.
      if (obj == null)
        return 1;
      int thisTag = this.Tag;
      int otherTag = obj.Tag;
      // Tags lie in 0..2, so this difference stays within -2..2 and cannot overflow.
      if (thisTag != otherTag)
        return thisTag - otherTag;
      // Once the tags match, casting the other value to the same case cannot fail, which is why
      // these casts are unchecked.
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment thisComment = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment;
      if (thisComment != null)
        return string.CompareOrdinal(thisComment.commentText, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment) obj).commentText);
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral thisLiteral = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral;
      if (thisLiteral != null)
        return string.CompareOrdinal(thisLiteral.Item, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral) obj).Item);
      // The wrapped clauses are compared with F#'s generic comparer, because this overload
      // receives no comparer of its own.
      localeSpecificPictureClause thisClause = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) this).localeSpecificClause;
      localeSpecificPictureClause otherClause = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) obj).localeSpecificClause;
      return thisClause.CompareTo((object) otherClause, LanguagePrimitives.GenericComparer);
    }

    /// <summary>
    /// A non-null argument of another type makes the cast throw InvalidCastException; a null
    /// argument passes through and yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause) obj);
    }

    /// <summary>
    /// The structural overload repeats the tag-then-payload logic but hands the caller's comparer
    /// down to the wrapped clause.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      // A direct cast, not a type test, so a non-null object of another type throws instead of
      // returning a result.
      simpleLocaleSpecificCompoundPictureClause other = (simpleLocaleSpecificCompoundPictureClause) obj;
      if (other == null)
        return 1;
      int thisTag = this.Tag;
      int otherTag = other.Tag;
      if (thisTag != otherTag)
        return thisTag - otherTag;
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment thisComment = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment;
      if (thisComment != null)
        return string.CompareOrdinal(thisComment.commentText, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment) other).commentText);
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral thisLiteral = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral;
      if (thisLiteral != null)
        return string.CompareOrdinal(thisLiteral.Item, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral) other).Item);
      localeSpecificPictureClause thisClause = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) this).localeSpecificClause;
      localeSpecificPictureClause otherClause = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) other).localeSpecificClause;
      // Passing comp through lets a custom comparer govern how nested locale-specific clauses
      // order.
      return thisClause.CompareTo((object) otherClause, comp);
    }

    /// <summary>
    /// Each case mixes its tag into the payload hash, so a comment and a literal with the same text
    /// normally hash differently.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment comment = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment;
      if (comment != null)
      {
        int commentTag = 1;
        string text = comment.commentText;
        // A null string hashes as 0 here, which matches Equals treating two null texts as equal.
        int textHash = text != null ? text.GetHashCode() : 0;
        // For tag 1 the mix is (1 << 6) + (1 >> 2) = 64 + 0 = 64, added to the text hash and the
        // constant; C# arithmetic is unchecked by default, so overflow wraps rather than throws.
        return -1640531527 + (textHash + ((commentTag << 6) + (commentTag >> 2)));
      }
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral literal = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral;
      if (literal != null)
      {
        int literalTag = 2;
        string text = literal.Item;
        int textHash = text != null ? text.GetHashCode() : 0;
        // For tag 2 the mix is 128 + 0 = 128, so a literal's hash is offset from a comment's with
        // the same text by 64.
        return -1640531527 + (textHash + ((literalTag << 6) + (literalTag >> 2)));
      }
      // Tag 0 contributes (0 << 6) + (0 >> 2) = 0, so the wrapped case's hash is the constant plus
      // the nested clause hash computed with comp.
      int clauseTag = 0;
      int clauseHash = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) this).localeSpecificClause.GetHashCode(comp);
      return -1640531527 + (clauseHash + ((clauseTag << 6) + (clauseTag >> 2)));
    }

    /// <summary>
    /// Routes through the structural overload with F#'s generic equality comparer, keeping the hash
    /// consistent with the structural Equals.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return ((IStructuralEquatable) this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Structural equality: a value of another type or null is unequal, different tags are unequal,
    /// and only same-case payloads are compared.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      simpleLocaleSpecificCompoundPictureClause compoundPictureClause = obj as simpleLocaleSpecificCompoundPictureClause;
      if (compoundPictureClause == null)
        return false;
      // The tag check makes the case casts that follow safe, because both values are then known to
      // be the same case.
      if (this.Tag != compoundPictureClause.Tag)
        return false;
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment thisComment = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment;
      // Static string.Equals compares ordinally and treats two nulls as equal, so a comment with
      // null text equals another with null text.
      if (thisComment != null)
        return string.Equals(thisComment.commentText, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment) compoundPictureClause).commentText);
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral thisLiteral = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral;
      if (thisLiteral != null)
        return string.Equals(thisLiteral.Item, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral) compoundPictureClause).Item);
      localeSpecificPictureClause thisClause = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) this).localeSpecificClause;
      localeSpecificPictureClause otherClause = ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) compoundPictureClause).localeSpecificClause;
      return thisClause.Equals((object) otherClause, comp);
    }

    /// <summary>
    /// Typed equality, following the same tag-then-payload path as the structural form but without
    /// a comparer.
    /// </summary>
    public bool Equals(
      global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause obj)
    {
      // Null is never equal, which matches CompareTo's ordering of null below every value.
      if (obj == null)
        return false;
      if (this.Tag != obj.Tag)
        return false;
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment thisComment = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment;
      if (thisComment != null)
        return string.Equals(thisComment.commentText, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment) obj).commentText);
      simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral thisLiteral = this as simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral;
      if (thisLiteral != null)
        return string.Equals(thisLiteral.Item, ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral) obj).Item);
      // For the wrapped case, equality defers to localeSpecificPictureClause's own typed Equals.
      return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) this).localeSpecificClause.Equals(((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause) obj).localeSpecificClause);
    }

    /// <summary>
    /// Any object that is not this union, including null, yields false; otherwise the typed Equals
    /// decides.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause compoundPictureClause = obj as simpleLocaleSpecificCompoundPictureClause;
      if (compoundPictureClause != null)
        return this.Equals(compoundPictureClause);
      else
        return false;
    }

    /// <summary>
    /// Case 0 of the union; the debugger proxy shows its single clause through
    /// LocaleCompoundAccessor.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof (simpleLocaleSpecificCompoundPictureClause.LocaleCompoundAccessor))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class SimpleLocaleSpecificCompoundPictureClause : simpleLocaleSpecificCompoundPictureClause
    {
      /// <summary>
      /// Readonly, so a case's payload cannot change after construction, and its hash and ordering
      /// stay stable, for example as a dictionary key.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly localeSpecificPictureClause localeSpecificClause;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SimpleLocaleSpecificCompoundPictureClause(
        global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause item)
      {
        this.localeSpecificClause = item;
      }

      /// <summary>
      /// Public read path to the wrapped clause, mapped as field 0 of case 0.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause Item
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this.localeSpecificClause;
        }
      }
    }

    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof (simpleLocaleSpecificCompoundPictureClause.LocaleCompoundCommentAccessor))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public partial class SimpleLocaleSpecificCompoundPictureClauseComment : global::Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause
    {
      /// <summary>
      /// Readonly comment payload; comparisons and hashes in the base class read this field
      /// directly.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string commentText;

      /// <summary>
      /// Internal, so comment cases are made only through
      /// NewSimpleLocaleSpecificCompoundPictureClauseComment.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SimpleLocaleSpecificCompoundPictureClauseComment(string item)
      {
        this.commentText = item;
      }
    }
  }
}

}
