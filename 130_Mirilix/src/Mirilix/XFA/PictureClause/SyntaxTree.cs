/*
 * Supplies ordering, equality and hashing for two tagged unions of the picture-clause syntax tree:
 * simplePictureClause, whose helpers here dispatch over cases tagged 0 to 5, and commonToken,
 * whose cases are GlobalToken, COMMENT and LITERAL. Each simplePictureClause helper reads the case
 * from the left (or only) argument, casts to that case and hands the payload's Item to its own
 * CompareTo, Equals or GetHashCode, passing either the caller's comparer or the F# generic one.
 * commonToken orders values first by case number and only then by payload, compares its strings
 * ordinally, and builds hashes by mixing the case number into the payload hash. Instances are
 * built through the NewGlobalToken, NewCOMMENT and NewLITERAL factories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class SyntaxTree 
  {
    /// <summary>
    /// Orders two clauses by the payload of the case that left carries, using F#'s generic comparer
    /// for the payload. Both values must be the same case, because right is cast to left's case
    /// without a check and a different case makes that cast throw InvalidCastException. The Unit
    /// argument carries no data.
    /// </summary>
    internal static int ComparePictureClauses (SyntaxTree.simplePictureClause left, SyntaxTree.simplePictureClause right, Unit unit) 
    {
      // Only left's Tag picks the branch; right's own case is never read before the cast.
      switch (left.Tag)
      {
        case 0:
        // Any tag other than 1 to 5 falls through here and is handled as a date clause, so the
        // cast to DatePictureClause decides whether it succeeds.
        default:
          {
            SyntaxTree.simplePictureClause.DatePictureClause leftDate = (SyntaxTree.simplePictureClause.DatePictureClause) left;
            SyntaxTree.simplePictureClause.DatePictureClause rightDate = (SyntaxTree.simplePictureClause.DatePictureClause) right;
            return leftDate.Item.CompareTo(rightDate.Item, LanguagePrimitives.GenericComparer);
          }
        case 1:
          {
            SyntaxTree.simplePictureClause.TimePictureClause leftTime = (SyntaxTree.simplePictureClause.TimePictureClause) left;
            SyntaxTree.simplePictureClause.TimePictureClause rightTime = (SyntaxTree.simplePictureClause.TimePictureClause) right;
            return leftTime.Item.CompareTo(rightTime.Item, LanguagePrimitives.GenericComparer);
          }
        case 2:
          {
            SyntaxTree.simplePictureClause.NumericPictureClause leftNumeric = (SyntaxTree.simplePictureClause.NumericPictureClause) left;
            SyntaxTree.simplePictureClause.NumericPictureClause rightNumeric = (SyntaxTree.simplePictureClause.NumericPictureClause) right;
            return leftNumeric.Item.CompareTo(rightNumeric.Item, LanguagePrimitives.GenericComparer);
          }
        case 3:
          {
            SyntaxTree.simplePictureClause.TextPictureClause leftText = (SyntaxTree.simplePictureClause.TextPictureClause) left;
            SyntaxTree.simplePictureClause.TextPictureClause rightText = (SyntaxTree.simplePictureClause.TextPictureClause) right;
            return leftText.Item.CompareTo(rightText.Item, LanguagePrimitives.GenericComparer);
          }
        case 4:
          {
            SyntaxTree.simplePictureClause.NullPictureClause leftNull = (SyntaxTree.simplePictureClause.NullPictureClause) left;
            SyntaxTree.simplePictureClause.NullPictureClause rightNull = (SyntaxTree.simplePictureClause.NullPictureClause) right;
            return leftNull.Item.CompareTo(rightNull.Item, LanguagePrimitives.GenericComparer);
          }
        case 5:
          {
            SyntaxTree.simplePictureClause.ZeroPictureClause leftZero = (SyntaxTree.simplePictureClause.ZeroPictureClause) left;
            SyntaxTree.simplePictureClause.ZeroPictureClause rightZero = (SyntaxTree.simplePictureClause.ZeroPictureClause) right;
            return leftZero.Item.CompareTo(rightZero.Item, LanguagePrimitives.GenericComparer);
          }
      }
    }
    
    /// <summary>
    /// Same dispatch as ComparePictureClauses, but the caller's comparer is passed down to the
    /// payload's CompareTo, so nested values are ordered by that comparer rather than the generic
    /// one. The same rule that right must share left's case applies.
    /// </summary>
    internal static int ComparePictureClausesWith (System.Collections.IComparer comparer, SyntaxTree.simplePictureClause left, SyntaxTree.simplePictureClause right, Unit unit) 
    {
      switch (left.Tag)
      {
        case 0:
        default:
          {
            SyntaxTree.simplePictureClause.DatePictureClause leftDate = (SyntaxTree.simplePictureClause.DatePictureClause) left;
            SyntaxTree.simplePictureClause.DatePictureClause rightDate = (SyntaxTree.simplePictureClause.DatePictureClause) right;
            return leftDate.Item.CompareTo(rightDate.Item, comparer);
          }
        case 1:
          {
            SyntaxTree.simplePictureClause.TimePictureClause leftTime = (SyntaxTree.simplePictureClause.TimePictureClause) left;
            SyntaxTree.simplePictureClause.TimePictureClause rightTime = (SyntaxTree.simplePictureClause.TimePictureClause) right;
            return leftTime.Item.CompareTo(rightTime.Item, comparer);
          }
        case 2:
          {
            SyntaxTree.simplePictureClause.NumericPictureClause leftNumeric = (SyntaxTree.simplePictureClause.NumericPictureClause) left;
            SyntaxTree.simplePictureClause.NumericPictureClause rightNumeric = (SyntaxTree.simplePictureClause.NumericPictureClause) right;
            return leftNumeric.Item.CompareTo(rightNumeric.Item, comparer);
          }
        case 3:
          {
            SyntaxTree.simplePictureClause.TextPictureClause leftText = (SyntaxTree.simplePictureClause.TextPictureClause) left;
            SyntaxTree.simplePictureClause.TextPictureClause rightText = (SyntaxTree.simplePictureClause.TextPictureClause) right;
            return leftText.Item.CompareTo(rightText.Item, comparer);
          }
        case 4:
          {
            SyntaxTree.simplePictureClause.NullPictureClause leftNull = (SyntaxTree.simplePictureClause.NullPictureClause) left;
            SyntaxTree.simplePictureClause.NullPictureClause rightNull = (SyntaxTree.simplePictureClause.NullPictureClause) right;
            return leftNull.Item.CompareTo(rightNull.Item, comparer);
          }
        case 5:
          {
            SyntaxTree.simplePictureClause.ZeroPictureClause leftZero = (SyntaxTree.simplePictureClause.ZeroPictureClause) left;
            SyntaxTree.simplePictureClause.ZeroPictureClause rightZero = (SyntaxTree.simplePictureClause.ZeroPictureClause) right;
            return leftZero.Item.CompareTo(rightZero.Item, comparer);
          }
      }
    }
    
    /// <summary>
    /// Hashes a clause by seeding with its case number s and adding the payload hash produced with
    /// comparer plus (s &lt;&lt; 6) + (s &gt;&gt; 2). That term is 0 for dates, 64 for times, 128
    /// for numerics, 192 for text, 257 for null clauses and 321 for zero clauses, so equal payload
    /// hashes in different cases still land on different results.
    /// </summary>
    internal static int GetPictureClauseHash (System.Collections.IEqualityComparer comparer, SyntaxTree.simplePictureClause clause, Unit unit) 
    {
      int hash = 0;
      switch (clause.Tag)
      {
        case 0:
        default:
          {
            SyntaxTree.simplePictureClause.DatePictureClause date = (SyntaxTree.simplePictureClause.DatePictureClause) clause;
            hash = 0;
            // With hash just set to 0 both shift terms vanish, so the result is -1640531527 plus
            // the payload hash; the sum is plain int arithmetic and wraps on overflow in an
            // unchecked context.
            hash = -1640531527 + (date.Item.GetHashCode(comparer) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        case 1:
          {
            SyntaxTree.simplePictureClause.TimePictureClause time = (SyntaxTree.simplePictureClause.TimePictureClause) clause;
            hash = 1;
            hash = -1640531527 + (time.Item.GetHashCode(comparer) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        case 2:
          {
            SyntaxTree.simplePictureClause.NumericPictureClause numeric = (SyntaxTree.simplePictureClause.NumericPictureClause) clause;
            hash = 2;
            hash = -1640531527 + (numeric.Item.GetHashCode(comparer) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        case 3:
          {
            SyntaxTree.simplePictureClause.TextPictureClause text = (SyntaxTree.simplePictureClause.TextPictureClause) clause;
            hash = 3;
            hash = -1640531527 + (text.Item.GetHashCode(comparer) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        case 4:
          {
            SyntaxTree.simplePictureClause.NullPictureClause nullClause = (SyntaxTree.simplePictureClause.NullPictureClause) clause;
            hash = 4;
            // With seed 4, (4 << 6) is 256 and (4 >> 2) is 1, so 257 is added to the constant and
            // the payload hash.
            hash = -1640531527 + (nullClause.Item.GetHashCode(comparer) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        case 5:
          {
            SyntaxTree.simplePictureClause.ZeroPictureClause zero = (SyntaxTree.simplePictureClause.ZeroPictureClause) clause;
            hash = 5;
            hash = -1640531527 + (zero.Item.GetHashCode(comparer) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
      }
    }
    
    /// <summary>
    /// Tests two clauses for equality by the payload of left's case, handing comparer to the
    /// payload's Equals. As with the compare helpers, right is cast to left's case, so both values
    /// must be the same case or the cast throws InvalidCastException.
    /// </summary>
    internal static bool PictureClausesEqual (SyntaxTree.simplePictureClause left, SyntaxTree.simplePictureClause right, System.Collections.IEqualityComparer comparer, Unit unit) 
    {
      switch (left.Tag)
      {
        case 0:
        default:
          {
            SyntaxTree.simplePictureClause.DatePictureClause leftDate = (SyntaxTree.simplePictureClause.DatePictureClause) left;
            SyntaxTree.simplePictureClause.DatePictureClause rightDate = (SyntaxTree.simplePictureClause.DatePictureClause) right;
            return leftDate.Item.Equals(rightDate.Item, comparer);
          }
        case 1:
          {
            SyntaxTree.simplePictureClause.TimePictureClause leftTime = (SyntaxTree.simplePictureClause.TimePictureClause) left;
            SyntaxTree.simplePictureClause.TimePictureClause rightTime = (SyntaxTree.simplePictureClause.TimePictureClause) right;
            return leftTime.Item.Equals(rightTime.Item, comparer);
          }
        case 2:
          {
            SyntaxTree.simplePictureClause.NumericPictureClause leftNumeric = (SyntaxTree.simplePictureClause.NumericPictureClause) left;
            SyntaxTree.simplePictureClause.NumericPictureClause rightNumeric = (SyntaxTree.simplePictureClause.NumericPictureClause) right;
            return leftNumeric.Item.Equals(rightNumeric.Item, comparer);
          }
        case 3:
          {
            SyntaxTree.simplePictureClause.TextPictureClause leftText = (SyntaxTree.simplePictureClause.TextPictureClause) left;
            SyntaxTree.simplePictureClause.TextPictureClause rightText = (SyntaxTree.simplePictureClause.TextPictureClause) right;
            return leftText.Item.Equals(rightText.Item, comparer);
          }
        case 4:
          {
            SyntaxTree.simplePictureClause.NullPictureClause leftNull = (SyntaxTree.simplePictureClause.NullPictureClause) left;
            SyntaxTree.simplePictureClause.NullPictureClause rightNull = (SyntaxTree.simplePictureClause.NullPictureClause) right;
            return leftNull.Item.Equals(rightNull.Item, comparer);
          }
        case 5:
          {
            SyntaxTree.simplePictureClause.ZeroPictureClause leftZero = (SyntaxTree.simplePictureClause.ZeroPictureClause) left;
            SyntaxTree.simplePictureClause.ZeroPictureClause rightZero = (SyntaxTree.simplePictureClause.ZeroPictureClause) right;
            return leftZero.Item.Equals(rightZero.Item, comparer);
          }
      }
    }

    [SerializableAttribute]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [CompilationMappingAttribute(SourceConstructFlags.SumType)]
    public abstract partial class commonToken : IEquatable<commonToken>, IStructuralEquatable, IComparable<commonToken>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot derive further cases;
        /// values come from the New* factories.
        /// </summary>
        [DebuggerNonUserCode]
        internal commonToken() 
        { }
        
        /// <summary>
        /// Wraps a globalToken in the GlobalToken case, whose Tag is 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static commonToken NewGlobalToken(globalToken item)
        {
          return new commonToken.GlobalToken(item);
        }
        
        /// <summary>
        /// Tests if this is the GlobalToken constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsGlobalToken
        {
          [DebuggerNonUserCode]
          get
          {
            return this is commonToken.GlobalToken;
          }
        }
        
        /// <summary>
        /// Wraps a string in the COMMENT case (Tag 1); the string is stored as given, null
        /// included.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static commonToken NewCOMMENT(string item)
        {
          return new commonToken.COMMENT(item);
        }
        
        /// <summary>
        /// Tests if this is the COMMENT constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsCOMMENT
        {
          [DebuggerNonUserCode]
          get
          {
            return this is commonToken.COMMENT;
          }
        }
        
        /// <summary>
        /// Wraps a string in the LITERAL case (Tag 2); the string is stored as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static commonToken NewLITERAL(string item)
        {
          return new commonToken.LITERAL(item);
        }
        
        /// <summary>
        /// Tests if this is the LITERAL constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsLITERAL
        {
          [DebuggerNonUserCode]
          get
          {
            return this is commonToken.LITERAL;
          }
        }
        
        /// <summary>
        /// Case number used for dispatch and ordering: 2 for LITERAL, 1 for COMMENT, and 0 for
        /// every other instance, which covers GlobalToken.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
          [DebuggerNonUserCode]
          get
          {
            
            return this is commonToken.LITERAL ? 2 : this is commonToken.COMMENT ? 1 : 0;
          }
        }
    
        /// <summary>
        /// Builds the debugger text by creating an F# printf format from the string that
        /// StringDecoder.Decode returns and applying it to this token.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute]
        [DebuggerNonUserCode]
        internal object DebugDisplay()
        {
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<commonToken
            , string>>(new PrintfFormat<FSharpFunc<commonToken
            , string>, Unit, string, string, string
            >(StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
        }    
        #region Equality and comparison helpers
        /// <summary>
        /// Orders tokens by case first and by payload second. The case numbers are subtracted, so a
        /// GlobalToken against a LITERAL yields 0 - 2 = -2 and a LITERAL against a COMMENT yields 2
        /// - 1 = 1. A null argument sorts before any token and gives 1.
        /// </summary>
        public int CompareTo(SyntaxTree.commonToken obj) {
          if (this == null) {
            return (obj == null) ? 0 : -1;
          } else {
            if (obj == null) {
              return 1;
            }
            // The case numbers are recomputed inline with the same rule as Tag.
            int tagDiff = (this is commonToken.LITERAL ? 2 :
              this is commonToken.COMMENT ? 1 : 0) -
              (obj is commonToken.LITERAL ? 2 :
              obj is commonToken.COMMENT ? 1 : 0);
            if (tagDiff == 0) {
              commonToken source = (commonToken) this;
              // This switch is only reached when both tokens share a case, so the casts of obj
              // below match the cast of this.
              switch (source.Tag) {
                case 1:
                  {
                    commonToken.COMMENT src = (commonToken.COMMENT) this;
                    // Ordinal comparison ranks strings by UTF-16 code unit values, so the result
                    // does not depend on culture; a null string sorts before any non-null one.
                    return System.String.CompareOrdinal(src.Item, ((commonToken.COMMENT)obj).Item);
                  }
                case 2:
                  {
                    commonToken.LITERAL src = (commonToken.LITERAL) this;
                    return System.String.CompareOrdinal(src.Item, ((commonToken.LITERAL)obj).Item);
                  }
                default:
                  {
                    commonToken.GlobalToken src = (commonToken.GlobalToken) this;
                    // GlobalToken payloads are compared with F#'s generic comparer, while the
                    // IComparer overload below uses the comparer it is given.
                    return src.Item.CompareTo(((commonToken.GlobalToken)obj).Item, LanguagePrimitives.GenericComparer);
                  }
              }
            }
            // A nonzero difference of case numbers is returned unchanged, so it ranges from -2 to
            // 2 and callers should test only its sign.
            return tagDiff;
          }
        }
        /// <summary>
        /// Casts obj and defers to the typed overload. An object that is not a commonToken makes
        /// the cast throw InvalidCastException, while null casts fine and compares as smaller,
        /// giving 1.
        /// </summary>
        public int CompareTo(object obj) {
          return CompareTo((SyntaxTree.commonToken)obj);
        }
        /// <summary>
        /// Same ordering as the typed CompareTo, except that the GlobalToken payload is compared
        /// with comp; COMMENT and LITERAL strings stay ordinal whatever comp is.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
          commonToken objTyped = (commonToken)obj;

          if (this == null) {
            return (objTyped == null) ? 0 : -1;
          } else {
            if (objTyped == null) {
              return 1;
            }
            int tagDiff = (this is commonToken.LITERAL ? 2 :
              this is commonToken.COMMENT ? 1 : 0) -
              (objTyped is commonToken.LITERAL ? 2 :
              objTyped is commonToken.COMMENT ? 1 : 0);
            if (tagDiff == 0) {
              commonToken source = (commonToken) this;
              switch (source.Tag) {
                case 1:
                  {
                    commonToken.COMMENT src = (commonToken.COMMENT) this;
                    return System.String.CompareOrdinal(
                src.Item, ((commonToken.COMMENT)objTyped).Item);
                  }
                case 2:
                  {
                    commonToken.LITERAL src = (commonToken.LITERAL) this;
                    return System.String.CompareOrdinal(
                src.Item, ((commonToken.LITERAL)objTyped).Item);
                  }
                default:
                  {
                    commonToken.GlobalToken src = (commonToken.GlobalToken) this;
                    return src.Item.CompareTo(((commonToken.GlobalToken)objTyped).Item, comp);
                  }
              }
            }
            return tagDiff;
          }
        }
        /// <summary>
        /// Seeds with the case number and adds the payload hash plus the shift terms: 0 for
        /// GlobalToken (seed 0), 64 for COMMENT (1 &lt;&lt; 6) and 128 for LITERAL (2 &lt;&lt; 6,
        /// with 2 &gt;&gt; 2 being 0).
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
          if (this == null)
            return 0;
          int hash = 0;
          if (this is GlobalToken) {
            commonToken.GlobalToken x = (commonToken.GlobalToken) this;
            hash = 0;
            hash = -1640531527 + (x.Item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
          if (this is COMMENT) {
            commonToken.COMMENT x = (commonToken.COMMENT) this;
            hash = 1;
            // The string's own GetHashCode is used here, not comp, which matches Equals comparing
            // these strings with String.Equals. A null string contributes 0, so a COMMENT holding
            // null hashes to -1640531527 + 64.
            hash = -1640531527 + ((( x.Item ) == null ? 0 : x.Item.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
          {
            commonToken.LITERAL x = (commonToken.LITERAL) this;
            hash = 2;
            hash = -1640531527 + ((( x.Item ) == null ? 0 : x.Item.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            return hash;
          }
        }
        /// <summary>
        /// The plain hash goes through the F# generic equality comparer, which only affects the
        /// GlobalToken payload.
        /// </summary>
        public sealed override int GetHashCode() {
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Structural equality. A non-commonToken or a token of a different case gives false; after
        /// that, GlobalToken payloads are compared with comp and strings with ordinal
        /// String.Equals.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
          if (this == null)
            return obj == null;
          SyntaxTree.commonToken objTyped = obj as SyntaxTree.commonToken;
          if (objTyped == null) {
            return false;
          }
          if ((this is commonToken.LITERAL ? 2 :
              this is commonToken.COMMENT ? 1 : 0) !=
              (objTyped is commonToken.LITERAL ? 2 :
              objTyped is commonToken.COMMENT ? 1 : 0)) {
            return false;
          }
          if (this is GlobalToken) {
            commonToken.GlobalToken x = (commonToken.GlobalToken) this;
            return x.Item.Equals(((commonToken.GlobalToken) objTyped).Item, comp);
          }
          if (this is COMMENT) {
            commonToken.COMMENT x = (commonToken.COMMENT) this;
            // Static String.Equals compares ordinally and treats two null strings as equal, so two
            // COMMENT tokens built from null are equal.
            return System.String.Equals( x.Item, ((commonToken.COMMENT) objTyped).Item );
          }
          {
            commonToken.LITERAL x = (commonToken.LITERAL) this;
            return System.String.Equals( x.Item, ((commonToken.LITERAL) objTyped).Item );
          }
        }
        /// <summary>
        /// Typed equality: tokens of different cases are unequal through the default branch, and
        /// tokens of the same case are compared by payload.
        /// </summary>
        public bool Equals(SyntaxTree.commonToken obj) {
          if (this == null) {
            return obj == null;
          }
          if (obj == null) {
            return false;
          }
          int tagDiff = (this is commonToken.LITERAL ? 2 :
              this is commonToken.COMMENT ? 1 : 0) -
              (obj is commonToken.LITERAL ? 2 :
              obj is commonToken.COMMENT ? 1 : 0);
          // Any nonzero case difference, from -2 to 2, lands in default.
          switch(tagDiff) {
            case 0:
              if (this  is  GlobalToken) {
                commonToken.GlobalToken x = (commonToken.GlobalToken) this;
                // Uses the payload's own Equals without a comparer, whereas the structural
                // overload passes comp.
                return  x.Item .Equals( ((commonToken.GlobalToken) obj).Item );
              }
              if (this  is  COMMENT) {
                commonToken.COMMENT x = (commonToken.COMMENT) this;
                return System.String.Equals( x.Item, ((commonToken.COMMENT) obj).Item );
              }
              {
                commonToken.LITERAL x = (commonToken.LITERAL) this;
                return System.String.Equals( x.Item, ((commonToken.LITERAL) obj).Item );
              }
            default:
              return false;
          }
        }
        /// <summary>
        /// An argument that is null or not a commonToken gives false; otherwise the typed Equals
        /// decides.
        /// </summary>
        public sealed override bool Equals(object obj) {
          var tmp = obj as SyntaxTree.commonToken; 
          return tmp == null ? false : Equals(tmp);
        }
        #endregion
        
        /// <summary>
        /// Case holding a globalToken; it adds only storage and an Item accessor, while equality
        /// and ordering come from commonToken.
        /// </summary>
        [SerializableAttribute]
        [System.Runtime.CompilerServices.SpecialNameAttribute]
        [DebuggerTypeProxy(typeof(commonToken.GlobalTokenCase))]
        [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public class GlobalToken : commonToken
        {
          /// <summary>
          /// Payload set once by the constructor and read back through Item.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly SyntaxTree.globalToken globalToken;
          
          [DebuggerNonUserCode]
          internal GlobalToken(SyntaxTree.globalToken item)
          {
            this.globalToken = item;
          }
          
          /// <summary>
          /// Exposes the wrapped globalToken that equality, hashing and ordering compare.
          /// </summary>
          [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
          [DebuggerNonUserCode]
          public SyntaxTree.globalToken Item
          {
            [DebuggerNonUserCode]
            get
            {
              return this.globalToken;
            }
          }
        }
        
        /// <summary>
        /// COMMENT case holding one string; comment tokens are compared and hashed by that string's
        /// content.
        /// </summary>
        [SerializableAttribute]
        [System.Runtime.CompilerServices.SpecialNameAttribute]
        [DebuggerTypeProxy(typeof(commonToken.CommentCase))]
        [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public class COMMENT : commonToken
        {
          /// <summary>
          /// Holds the string exactly as passed to NewCOMMENT, which may be null.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly string text;
          
          [DebuggerNonUserCode]
          internal COMMENT(string item)
          {
            this.text = item;
          }
          
          [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
          [DebuggerNonUserCode]
          public string Item
          {
            [DebuggerNonUserCode]
            get
            {
              return this.text;
            }
          }
        }
        
        /// <summary>
        /// LITERAL case holding one string; in CompareTo it ranks after both COMMENT and
        /// GlobalToken.
        /// </summary>
        [SerializableAttribute]
        [System.Runtime.CompilerServices.SpecialNameAttribute]
        [DebuggerTypeProxy(typeof(commonToken.LiteralCase))]
        [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public class LITERAL : commonToken
        {
          /// <summary>
          /// Holds the string passed to NewLITERAL. It may be null, which the equality, hashing and
          /// ordinal comparison above all accept.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly string text;
          
          [DebuggerNonUserCode]
          internal LITERAL(string item)
          {
            this.text = item;
          }
          
          [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
          [DebuggerNonUserCode]
          public string Item
          {
            [DebuggerNonUserCode]
            get
            {
              return this.text;
            }
          }
        }
    }
  }
}
