/*
 * Models a closed set of three picture-clause pieces as one abstract class: a wrapped
 * simplePictureClause, a comment string, or a literal string. The concrete nested subclass decides
 * which case a value is, and there is a second two-case type, localeSpecificPictureClause, built
 * the same way. Values come from the static New… factories, and Tag, the Is… properties and every
 * comparison and equality method find the case by type tests. Ordering, equality and hashing first
 * settle the case (Simple 0, Comment 1, Literal 2), then look at the payload. Strings are compared
 * ordinally, and the wrapped simplePictureClause is handed to its own CompareTo, Equals or
 * GetHashCode.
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
  public static partial class AST
  {
    public abstract partial class simpleCompoundPictureClause : IEquatable<simpleCompoundPictureClause>, IStructuralEquatable, IComparable<simpleCompoundPictureClause>, IComparable, IStructuralComparable
    {

      /// <summary>
      /// Factory for case 0, and the only way outside this assembly to get a
      /// SimpleCompoundPictureClause, because that subclass's constructor is internal. item is not
      /// checked here, but it must be non-null: hashing, both Equals overloads and CompareTo call
      /// methods on it directly.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static simpleCompoundPictureClause NewSimpleCompoundPictureClause(simplePictureClause item) { return new simpleCompoundPictureClause.SimpleCompoundPictureClause(item); }
      /// <summary>
      /// Type test against the case subclass. It is hidden from the debugger, so the view shows
      /// Item rather than a set of flags.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsSimpleCompoundPictureClause { [DebuggerNonUserCode] get { return this is simpleCompoundPictureClause.SimpleCompoundPictureClause; } }

      /// <summary>
      /// Factory for case 1. The string is stored as given, including null, and the comparison and
      /// hashing paths below each say how a null item behaves.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static simpleCompoundPictureClause NewSimpleCompoundPictureClauseComment(string item) { return new simpleCompoundPictureClause.SimpleCompoundPictureClauseComment(item); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsSimpleCompoundPictureClauseComment { [DebuggerNonUserCode] get { return this is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment; } }

      /// <summary>
      /// Factory for case 2. Literal and Comment both carry one string and differ only in their
      /// tag, so a literal and a comment with the same text are unequal and sort by tag.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static simpleCompoundPictureClause NewSimpleCompoundPictureClauseLiteral(string item) { return new simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral(item); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsSimpleCompoundPictureClauseLiteral { [DebuggerNonUserCode] get { return this is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral; } }

      /// <summary>
      /// Numeric case index behind the ordering between cases: Literal 2, Comment 1, anything else
      /// 0. It is worked out by type tests on every read rather than stored.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          // Literal is tested first, then Comment. The fall-through to 0 covers the
          // SimpleCompoundPictureClause case.
          if (this is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
            return 2;
          if (this is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)
            return 1;
          return 0;
        }
      }

      /// <summary>
      /// Case 0 of the union, which wraps one simplePictureClause. The field is readonly and set
      /// only in the constructor, so the case and the payload reference of a value never change
      /// after creation.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(SimpleCompoundPictureClauseDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class SimpleCompoundPictureClause : simpleCompoundPictureClause
      {
        /// <summary>
        /// Internal, so outside code must go through NewSimpleCompoundPictureClause.
        /// </summary>
        [DebuggerNonUserCode]
        internal SimpleCompoundPictureClause(simplePictureClause item)
          : base()
        { 
          this.item = item; 
        }
        /// <summary>
        /// Read-only public view of the payload. The two numbers in CompilationMapping are the case
        /// index and the field's position within that case, which FSharp.Core reflection reads.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public simplePictureClause Item { [DebuggerNonUserCode] get { return this.item; } }
        /// <summary>
        /// Hidden from the debugger because the proxy shows it through Item instead. Comparison,
        /// equality and hashing read this field directly rather than through Item.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly simplePictureClause item;
      }
      /// <summary>
      /// Case 1 holds a single string. Its comparison and equality use ordinal rules, so "a" and
      /// "A" are different comments.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(SimpleCompoundPictureClauseCommentDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class SimpleCompoundPictureClauseComment : simpleCompoundPictureClause
      {
        [DebuggerNonUserCode]
        internal SimpleCompoundPictureClauseComment(string item)
          : base()
        { 
          this.item = item; 
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string Item { [DebuggerNonUserCode] get { return this.item; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;
      }
      /// <summary>
      /// Case 2 has the same shape as the comment case but tag 2, so it sorts after every comment
      /// and every wrapped clause.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(SimpleCompoundPictureClauseLiteralDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class SimpleCompoundPictureClauseLiteral : simpleCompoundPictureClause
      {
        [DebuggerNonUserCode]
        internal SimpleCompoundPictureClauseLiteral(string item)
          : base()
        { 
          this.item = item; 
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public string Item { [DebuggerNonUserCode] get { return this.item; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;
      }

      /// <summary>
      /// Debugger proxy for case 0, named in that case's DebuggerTypeProxy attribute. It keeps the
      /// instance being viewed and exposes only Item; the two proxies below do the same for the
      /// comment and literal cases.
      /// </summary>
      [SpecialName]
      internal class SimpleCompoundPictureClauseDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal simpleCompoundPictureClause.SimpleCompoundPictureClause _obj;
        [DebuggerNonUserCode]
        public SimpleCompoundPictureClauseDebugTypeProxy(simpleCompoundPictureClause.SimpleCompoundPictureClause obj)
        {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public simplePictureClause Item { [DebuggerNonUserCode] get { return this._obj.item; } }
      }
      [SpecialName]
      internal class SimpleCompoundPictureClauseCommentDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal simpleCompoundPictureClause.SimpleCompoundPictureClauseComment _obj;
        [DebuggerNonUserCode]
        public SimpleCompoundPictureClauseCommentDebugTypeProxy(simpleCompoundPictureClause.SimpleCompoundPictureClauseComment obj)
        {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string Item { [DebuggerNonUserCode] get { return this._obj.item; } }
      }
      [SpecialName]
      internal class SimpleCompoundPictureClauseLiteralDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral _obj;
        [DebuggerNonUserCode]
        public SimpleCompoundPictureClauseLiteralDebugTypeProxy(simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral obj)
        {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public string Item { [DebuggerNonUserCode] get { return this._obj.item; } }
      }
      /// <summary>
      /// Supplies the text shown by each case's DebuggerDisplay attribute, where ",nq" drops the
      /// surrounding quotes. On every call the format string comes back from Decrypt, FSharp.Core's
      /// PrintFormatToString turns it into a function over this type, and that function is applied
      /// to this.
      /// </summary>
      [DebuggerNonUserCode]
      [SpecialName]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<simpleCompoundPictureClause, string>>(new PrintfFormat<FSharpFunc<simpleCompoundPictureClause, string>, Unit, string, string, string>(Demeanor.StringEncryptor.Decrypt("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
      }
      /// <summary>
      /// Orders first by tag: every SimpleCompoundPictureClause comes before every comment, and
      /// every comment before every literal. Only values of the same case go on to compare
      /// payloads. A null argument sorts before any instance, so x.CompareTo(null) returns 1.
      /// </summary>
      public int CompareTo(simpleCompoundPictureClause obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag;
            int otherTag;
            // Same tag rule as the Tag property, inlined once for this and again for obj.
            if (!(this is SimpleCompoundPictureClauseLiteral))
            {
              if (this is SimpleCompoundPictureClauseComment)
                thisTag = 1;
              else
                thisTag = 0;
            }
            else
              thisTag = 2;
            simpleCompoundPictureClause pictureClause1 = obj;
            if (!(pictureClause1 is SimpleCompoundPictureClauseLiteral))
            {
              if (pictureClause1 is SimpleCompoundPictureClauseComment)
                otherTag = 1;
              else
                otherTag = 0;
            }
            else
              otherTag = 2;
            // When the cases differ, the result is the tag difference. For example, a comment (1)
            // against a literal (2) gives 1 - 2 = -1, so callers should rely only on the sign.
            if (thisTag == otherTag)
            {
              simpleCompoundPictureClause pictureClause2 = this;
              // The casts of obj below depend on the tags being equal: a matching tag means obj is
              // the same subclass as this.
              if (pictureClause2 is SimpleCompoundPictureClauseComment)
              {
                simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment1 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) this;
                simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment2 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) obj;
                string strA = pictureClauseComment1.item;
                string strB = pictureClauseComment2.item;
                // CompareOrdinal compares UTF-16 code units, not culture rules, so "B" (66) sorts
                // before "a" (97). A null item sorts before any non-null one, and two nulls
                // compare equal.
                return string.CompareOrdinal(strA, strB);
              }
              if (pictureClause2 is SimpleCompoundPictureClauseLiteral)
              {
                simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral1 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) this;
                simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral2 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) obj;
                string strA1 = pictureClauseLiteral1.item;
                string strB1 = pictureClauseLiteral2.item;
                return string.CompareOrdinal(strA1, strB1);
              }
              // Case 0 compares the wrapped clauses through their structural CompareTo, passing
              // FSharp.Core's GenericComparer for any values nested inside them.
              simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause3 = (simpleCompoundPictureClause.SimpleCompoundPictureClause) this;
              simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause4 = (simpleCompoundPictureClause.SimpleCompoundPictureClause) obj;
              IComparer genericComparer = (IComparer) LanguagePrimitives.GenericComparer;
              simplePictureClause pictureClause5 = pictureClause3.item;
              simplePictureClause pictureClause6 = pictureClause4.item;
              return pictureClause5.CompareTo((object) pictureClause6, genericComparer);
            }
            else
              return thisTag - otherTag;
          }
          else
            return 1;
        }
        else if (obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// Non-generic IComparable entry point. The cast throws InvalidCastException when obj is some
      /// other type, while null casts without error and then sorts first, as above.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((simpleCompoundPictureClause) obj);
      }

      /// <summary>
      /// IStructuralComparable entry point, with the same ordering as the typed CompareTo except
      /// that case 0 passes the caller's comparer down instead of GenericComparer. String payloads
      /// ignore comp and always compare ordinally.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // The cast happens once, up front, so a wrong type throws before any comparison starts; a
        // null obj leads to the return of 1 below.
        simpleCompoundPictureClause pictureClause = (simpleCompoundPictureClause) obj;
        if (this != null)
        {
          if ((simpleCompoundPictureClause) obj != null)
          {
            int thisTag;
            int otherTag;
            if (!(this is SimpleCompoundPictureClauseLiteral))
            {
              if (this is SimpleCompoundPictureClauseComment)
                thisTag = 1;
              else
                thisTag = 0;
            }
            else
              thisTag = 2;
            simpleCompoundPictureClause pictureClause1 = pictureClause;
            if (!(pictureClause1 is SimpleCompoundPictureClauseLiteral))
            {
              if (pictureClause1 is SimpleCompoundPictureClauseComment)
                otherTag = 1;
              else
                otherTag = 0;
            }
            else
              otherTag = 2;
            if (thisTag == otherTag)
            {
              simpleCompoundPictureClause pictureClause2 = this;
              if (pictureClause2 is SimpleCompoundPictureClauseComment)
              {
                simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment1 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) this;
                simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment2 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) pictureClause;
                string strA = pictureClauseComment1.item;
                string strB = pictureClauseComment2.item;
                return string.CompareOrdinal(strA, strB);
              }
              if (pictureClause2 is SimpleCompoundPictureClauseLiteral)
              {
                simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral1 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) this;
                simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral2 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) pictureClause;
                string strA1 = pictureClauseLiteral1.item;
                string strB1 = pictureClauseLiteral2.item;
                return string.CompareOrdinal(strA1, strB1);
              }
              simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause3 = (simpleCompoundPictureClause.SimpleCompoundPictureClause) this;
              simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause4 = (simpleCompoundPictureClause.SimpleCompoundPictureClause) pictureClause;
              simplePictureClause pictureClause5 = pictureClause3.item;
              simplePictureClause pictureClause6 = pictureClause4.item;
              // comp reaches only the wrapped clause, never the string cases.
              return pictureClause5.CompareTo((object) pictureClause6, comp);
            }
            else
              return thisTag - otherTag;
          }
          else
            return 1;
        }
        else if ((simpleCompoundPictureClause) obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// Mixes the case tag into the payload hash, so a comment and a literal with the same text
      /// get different hashes. Each case computes -1640531527 + (payloadHash + ((tag &lt;&lt; 6) +
      /// (tag &gt;&gt; 2))). The tag term adds 64 for a comment (64 + 0), 128 for a literal (128 +
      /// 0), and 0 for case 0.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          if (this is SimpleCompoundPictureClauseComment)
          {
            simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) this;
            int tag1 = 1;
            string item1 = pictureClauseComment.item;
            // A null string counts as hash 0, so a comment with a null item hashes to -1640531527
            // + 64 = -1640531463. The string's own GetHashCode is used, so comp has no effect on
            // the string cases.
            int hash1 = item1 != null ? item1.GetHashCode() : 0;
            int commentHash = -1640531527 + (hash1 + ((tag1 << 6) + (tag1 >> 2)));
            return commentHash;
          }
          if (this is SimpleCompoundPictureClauseLiteral)
          {
            simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) this;
            int tag2 = 2;
            string item2 = pictureClauseLiteral.item;
            int hash2 = item2 != null ? item2.GetHashCode() : 0;
            int literalHash = -1640531527 + (hash2 + ((tag2 << 6) + (tag2 >> 2)));
            return literalHash;
          }
          simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause = (simpleCompoundPictureClause.SimpleCompoundPictureClause) this;
          int tag = 0;
          // For case 0, the wrapped clause hashes itself with comp. item must be non-null here
          // because it is called without a null test.
          int simpleHash = (-1640531527 + (pictureClause.item.GetHashCode(comp) + ((tag << 6) + (tag >> 2))));
          return simpleHash;
        }
        else
          return 0;
      }

      /// <summary>
      /// Sealed so the cases cannot override it. The default hash is the structural one, using
      /// FSharp.Core's GenericEqualityComparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode((IEqualityComparer) LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// IStructuralEquatable entry point. An obj that is null or another type gives false, and
      /// different tags give false. Strings compare with ordinal string.Equals, and case 0 passes
      /// comp to the wrapped clause's Equals.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          // 'as' turns any other type into null, so equality against a foreign type returns false
          // instead of throwing, unlike CompareTo(object).
          simpleCompoundPictureClause pictureClause = obj as simpleCompoundPictureClause;
          if (pictureClause != null)
          {
            int thisTag;
            int otherTag;
            if (!(this is SimpleCompoundPictureClauseLiteral))
            {
              if (this is SimpleCompoundPictureClauseComment)
                thisTag = 1;
              else
                thisTag = 0;
            }
            else
              thisTag = 2;
            simpleCompoundPictureClause pictureClause1 = pictureClause;
            if (!(pictureClause1 is SimpleCompoundPictureClauseLiteral))
            {
              if (pictureClause1 is SimpleCompoundPictureClauseComment)
                otherTag = 1;
              else
                otherTag = 0;
            }
            else
              otherTag = 2;
            if (thisTag == otherTag)
            {
              simpleCompoundPictureClause pictureClause2 = this;
              if (pictureClause2 is SimpleCompoundPictureClauseComment)
              {
                simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment1 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) this;
                simpleCompoundPictureClause.SimpleCompoundPictureClauseComment pictureClauseComment2 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) pictureClause;
                // string.Equals is ordinal and treats two null items as equal.
                return string.Equals(pictureClauseComment1.item, pictureClauseComment2.item);
              }
              if (pictureClause2 is SimpleCompoundPictureClauseLiteral)
              {
                simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral1 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) this;
                simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral pictureClauseLiteral2 = (simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) pictureClause;
                return string.Equals(pictureClauseLiteral1.item, pictureClauseLiteral2.item);
              }
              simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause3 = (simpleCompoundPictureClause.SimpleCompoundPictureClause) this;
              simpleCompoundPictureClause.SimpleCompoundPictureClause pictureClause4 = (simpleCompoundPictureClause.SimpleCompoundPictureClause) pictureClause;
              simplePictureClause pictureClause5 = pictureClause3.item;
              simplePictureClause pictureClause6 = pictureClause4.item;
              return pictureClause5.Equals((object) pictureClause6, comp);
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// Typed equality, used by Equals(object) and by IEquatable callers. The tags must match,
      /// then the payloads must match; a null obj gives false.
      /// </summary>
      public bool Equals(simpleCompoundPictureClause obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag;
            int otherTag;
            if (!(this is SimpleCompoundPictureClauseLiteral))
            {
              if (this is SimpleCompoundPictureClauseComment)
                thisTag = 1;
              else
                thisTag = 0;
            }
            else
              thisTag = 2;
            simpleCompoundPictureClause pictureClause = obj;
            if (!(pictureClause is SimpleCompoundPictureClauseLiteral))
            {
              if (pictureClause is SimpleCompoundPictureClauseComment)
                otherTag = 1;
              else
                otherTag = 0;
            }
            else
              otherTag = 2;
            if (thisTag == otherTag)
            {
              simpleCompoundPictureClause pictureClause1 = this;
              if (pictureClause1 is SimpleCompoundPictureClauseComment)
                return string.Equals(((simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) this).item, ((simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) obj).item);
              if (pictureClause1 is SimpleCompoundPictureClauseLiteral)
                return string.Equals(((simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) this).item, ((simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) obj).item);
              // Case 0 defers to the wrapped clause's Equals without a comparer argument, unlike
              // the structural overload above.
              return ((simpleCompoundPictureClause.SimpleCompoundPictureClause) this).item.Equals(((simpleCompoundPictureClause.SimpleCompoundPictureClause) obj).item);
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// Sealed. Anything that is not a simpleCompoundPictureClause, including null, is unequal;
      /// otherwise the typed Equals decides.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        simpleCompoundPictureClause pictureClause = obj as simpleCompoundPictureClause;
        if (pictureClause != null)
          return this.Equals(pictureClause);
        else
          return false;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class localeSpecificPictureClause : IEquatable<localeSpecificPictureClause>, IStructuralEquatable, IComparable<localeSpecificPictureClause>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Internal, so only code in this assembly can add cases; values come from the two New…
      /// factories below.
      /// </summary>
      [DebuggerNonUserCode]
      internal localeSpecificPictureClause()
        : base()
      {
      }
      /// <summary>
      /// Factory for case 0, which carries a string and then a simplePictureClause.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static localeSpecificPictureClause NewLocaleSpecificSimplePictureClause(string item1, simplePictureClause item2) { return new localeSpecificPictureClause.LocaleSpecificSimplePictureClause(item1, item2); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsLocaleSpecificSimplePictureClause { [DebuggerNonUserCode] get { return this is localeSpecificPictureClause.LocaleSpecificSimplePictureClause; } }

      /// <summary>
      /// Factory for case 1, which has the reverse order: a predefinedPictureClause first, then a
      /// string.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static localeSpecificPictureClause NewLocaleSpecificPredefinedPictureClause(predefinedPictureClause item1, string item2) { return new localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause(item1, item2); }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsLocaleSpecificPredefinedPictureClause { [DebuggerNonUserCode] get { return this is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause; } }


      /// <summary>
      /// Case index for this two-case type: 1 for the predefined case and 0 otherwise, again found
      /// by a type test on each read.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag { [DebuggerNonUserCode] get { return !(this is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause) ? 0 : 1; } }
    }

  }
}
