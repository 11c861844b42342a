/*
 * Defines a closed union of tokens, `commonToken`, with three cases: `GlobalToken` wraps a
 * `globalToken`, and `COMMENT` and `LITERAL` each wrap a string. Tokens are built only through the
 * static `New*` factories, tested with the `Is*` properties and told apart by a numeric `Tag`.
 * Equality, ordering and hashing first look at the case tag and then at the wrapped value, so two
 * tokens match only when they are the same case with equal payloads. The static helpers `nn`,
 * `no`, `np` and `nq` give the same case-by-case ordering, hashing and equality for
 * `simplePictureClause` values by comparing their token lists. Their callers must already have
 * checked that both arguments are the same case.
 */
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.PictureClause;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Core.XFA.PictureClause
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class AST
    {
        /// <summary>A token</summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract partial class commonToken : IEquatable<commonToken>, IStructuralEquatable, IComparable<commonToken>, IComparable, IStructuralComparable{            
            /// <summary>
            /// The constructor is internal, so code outside this assembly cannot subclass
            /// `commonToken`. That keeps the set of cases that `Tag` and the comparison methods
            /// branch on closed.
            /// </summary>
            [DebuggerNonUserCode]
internal commonToken () {}
            /// <summary>
            /// Factory for case 0. It wraps the given `globalToken` without checking it, so a null
            /// item is stored as is.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static commonToken NewGlobalToken(globalToken item) {
   return new GlobalToken(item);
               }
            /// <summary>
            /// True only for the `GlobalToken` case. The comparison, hashing and equality methods
            /// test this first to decide which payload type to cast to.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsGlobalToken {
              [DebuggerNonUserCode]
              get{
return this is GlobalToken;
              }
            }

            /// <summary>
            /// Case 0 of the union. It carries one immutable `globalToken`, which is compared and
            /// hashed through that type's own comparer-aware methods.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(gj))]
public class GlobalToken : commonToken {
                /// <summary>
                /// Set once by the constructor. The comparison and equality methods read it
                /// directly, not through `Item`.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly globalToken item;
                [DebuggerNonUserCode]
internal GlobalToken(globalToken item) {
  this.item = item;
  }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public globalToken Item{
                  [DebuggerNonUserCode]
                  get{
return item;
               }
            }

}
            /// <summary>
            /// Factory for case 1. The string is stored unchanged; null is accepted and hashes as
            /// 0.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static commonToken NewCOMMENT(string item) {
   return new COMMENT(item);
               }
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsCOMMENT {
              [DebuggerNonUserCode]
              get{
return this is COMMENT;
              }
            }

            /// <summary>
            /// Case 1 of the union, holding a string. Two `COMMENT` tokens are equal only when
            /// their strings match ordinally, and null equals null.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(gk))]
public class COMMENT : commonToken {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly string item;
                [DebuggerNonUserCode]
internal COMMENT(string item) {
  this.item = item;
  }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item{
                  [DebuggerNonUserCode]
                  get{
return item;
               }
            }

}
            /// <summary>
            /// Factory for case 2. Like `NewCOMMENT`, it accepts null and stores the string without
            /// copying or trimming it.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static commonToken NewLITERAL(string item) {
   return new LITERAL(item);
               }
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsLITERAL {
              [DebuggerNonUserCode]
              get{
return this is LITERAL;
              }
            }

            /// <summary>
            /// Case 2 of the union. Its payload is handled exactly like `COMMENT`'s, but the
            /// different tag keeps a `LITERAL` and a `COMMENT` with the same text unequal.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(gl))]
public class LITERAL : commonToken {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly string item;
                [DebuggerNonUserCode]
internal LITERAL(string item) {
  this.item = item;
  }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string Item{
                  [DebuggerNonUserCode]
                  get{
return item;
               }
            }

}

            /// <summary>
            /// Numeric case index used to order tokens of different cases: `GlobalToken` is 0,
            /// `COMMENT` is 1 and `LITERAL` is 2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag {
              [DebuggerNonUserCode]
              get{
                  int tag;
                // The two string cases are tested explicitly. Any other instance falls to 0, which
                // is right because the internal constructor limits the subclasses to these three.
                if (this is LITERAL) {
    tag = 2;
  }
 else if (this is COMMENT) {
    tag = 1;
  }
 else {
    tag = 0;
  }
                  return tag;
              }
            }

            /// <summary>
            /// Builds the debugger display text by formatting this token with FSharp.Core
            /// structured printing. The `DebuggerDisplay` attributes on the union and its cases
            /// call it.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
internal object __DebugDisplay() {
               return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<commonToken, string>>(new PrintfFormat<FSharpFunc<commonToken, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
             }

            [SpecialName]
internal partial class gj {
                /// <summary>
                /// The `GlobalToken` instance this debugger proxy displays, passed in by the
                /// debugger through the public constructor.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal GlobalToken _obj;
                [DebuggerNonUserCode]
public gj(GlobalToken obj) {
  _obj = obj;
}

            }

            /// <summary>
            /// Orders tokens first by `Tag`, so every `GlobalToken` sorts before every `COMMENT`,
            /// and every `COMMENT` before every `LITERAL`. Within a case, the payloads decide. A
            /// null argument sorts before any token, so this method returns 1 for it.
            /// </summary>
            public int CompareTo(commonToken obj) {
               if (this == null) {
      object other = obj;
    return (other != null) ? -1 : 0;
  }
 else if (obj == null) {
    return 1;
  }
 else {
      // Tags are 0 to 2, so their difference stays between -2 and 2 and cannot overflow.
      int thisConstrIdx = Tag;
    int thatConstrIdx = obj.Tag;
    if (thisConstrIdx == thatConstrIdx) {
                            commonToken __this__ = this;
                            if (__this__.IsGlobalToken) {
                              GlobalToken x = (GlobalToken)this;
                              GlobalToken y = (GlobalToken)obj;
                              IComparer comp = LanguagePrimitives.GenericComparer;
                              globalToken xItem = x.item;
                              globalToken yItem = y.item;
                              // `globalToken` payloads are compared with FSharp.Core's generic
                              // comparer, which is handed down into that type's own comparison.
                              return xItem.CompareTo(yItem, comp);
                            } else if (__this__.IsCOMMENT) {
                              COMMENT x = (COMMENT)this;
                              COMMENT y = (COMMENT)obj;
                              IComparer comp = LanguagePrimitives.GenericComparer;
                              string xItem = x.item;
                              string yItem = y.item;
                              // Ordinal comparison by UTF-16 code units, ignoring culture. For
                              // example, "B" sorts before "a" because 66 is less than 97. A null
                              // string sorts before any non-null string.
                              return string.CompareOrdinal(xItem, yItem);
                            } else {
                              LITERAL x = (LITERAL)this;
                              LITERAL y = (LITERAL)obj;
                              IComparer comp = LanguagePrimitives.GenericComparer;
                              string xItem = x.item;
                              string yItem = y.item;
                              return string.CompareOrdinal(xItem, yItem);
                            }
 }
 else {
      // Worked example: comparing a `GlobalToken` (tag 0) with a `LITERAL` (tag 2) returns 0 - 2 =
      // -2. Callers should rely only on the sign.
      return thisConstrIdx - thatConstrIdx;
    }
  }
}
            /// <summary>
            /// Casts straight to `commonToken`, so a non-token argument throws
            /// `InvalidCastException`. A null argument becomes a null token, and the typed overload
            /// returns 1 for it.
            /// </summary>
            public int CompareTo(object obj) {
               commonToken _unpack = (commonToken)obj;
               return this.CompareTo(_unpack);
}
            /// <summary>
            /// Same ordering as the typed `CompareTo`, but the caller's comparer is passed to
            /// `globalToken` payloads. String payloads still use ordinal comparison regardless of
            /// `comp`.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
               commonToken _unpack = (commonToken)obj;
               if (this == null) {
      return (_unpack != null) ? -1 : 0;
  }
 else if (_unpack == null) {
    return 1;
  }
 else {
      // Different cases are again ordered by tag difference, so the comparer argument never
      // affects ordering across cases.
      int thisConstrIdx = Tag;
    int thatConstrIdx = _unpack.Tag;
    if (thisConstrIdx == thatConstrIdx) {
                          commonToken __this__ = this;
                          if (__this__.IsGlobalToken) {
                            GlobalToken x = (GlobalToken)this;
                            GlobalToken y = (GlobalToken)_unpack;
                            globalToken xItem = x.item;
                            globalToken yItem = y.item;
                            return xItem.CompareTo(yItem, comp);
                          } else if (__this__.IsCOMMENT) {
                            COMMENT x = (COMMENT)this;
                            COMMENT y = (COMMENT)_unpack;
                            string xItem = x.item;
                            string yItem = y.item;
                            return string.CompareOrdinal(xItem, yItem);
                          } else {
                            LITERAL x = (LITERAL)this;
                            LITERAL y = (LITERAL)_unpack;
                            string xItem = x.item;
                            string yItem = y.item;
                            return string.CompareOrdinal(xItem, yItem);
                          }
 }
 else {
      return thisConstrIdx - thatConstrIdx;
    }
  }
}
            /// <summary>
            /// Uses FSharp.Core's generic equality comparer so that the hash agrees with
            /// `Equals(object)`. The override is sealed, so the cases cannot change it.
            /// </summary>
            public sealed override int GetHashCode(){
               IEqualityComparer comp = LanguagePrimitives.GenericEqualityComparer;
               return GetHashCode(comp);
}
            /// <summary>
            /// Seeds a running hash with the case tag and mixes the payload hash into it. Tokens of
            /// different cases with equal payload hashes therefore usually hash differently.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
               if (this == null) {
      return 0;
  }
 else {
      int combinedHash = 0;
    commonToken __this__ = this;
    if (__this__.IsGlobalToken) {
                  GlobalToken x = (GlobalToken)this;
                  combinedHash = 0;
                  // For `GlobalToken` the seed is 0, so the shift term adds (0 << 6) + (0 >> 2) =
                  // 0. The result is the constant plus the payload hash, which is computed with
                  // `comp`.
                  combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
                return combinedHash;
} else if (__this__.IsCOMMENT) {
                  COMMENT x = (COMMENT)this;
                  combinedHash = 1;
                  // For `COMMENT` the seed is 1, so the shift term is (1 << 6) + (1 >> 2) = 64 + 0
                  // = 64. A null string adds 0, giving -1640531527 + 64. The string hash here
                  // ignores `comp`.
                  combinedHash = -1640531527 + ((x.item!=null)?x.item.GetHashCode():0) + ((combinedHash << 6) + (combinedHash >> 2));
                return combinedHash;
} else {
                  LITERAL x = (LITERAL)this;
                  combinedHash = 2;
                  // For `LITERAL` the seed is 2, so the shift term is 128 + 0 = 128. A `LITERAL`
                  // and a `COMMENT` with the same text therefore differ by 64.
                  combinedHash = -1640531527 + ((x.item!=null)?x.item.GetHashCode():0) + ((combinedHash << 6) + (combinedHash >> 2));
                return combinedHash;
}
  }
}
            /// <summary>
            /// Structural equality that uses the caller's comparer for `globalToken` payloads. It
            /// returns false for null, for objects that are not tokens, and for tokens of a
            /// different case.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
               if (this == null) {
      return obj == null;
  }
 else {
      // Uses `as` instead of a cast, so a foreign type yields false instead of throwing.
      commonToken _unpack = obj as commonToken;
    if (_unpack == null) {
      return false;
  }
 else {
      int thisConstrIdx = Tag;
    int thatConstrIdx = _unpack.Tag;
    if (thisConstrIdx == thatConstrIdx) {
                          commonToken __this__ = this;
                          if (__this__.IsGlobalToken) {
                            GlobalToken x = (GlobalToken)this;
                            GlobalToken y = (GlobalToken)_unpack;
                            globalToken xItem = x.item;
                            globalToken yItem = y.item;
                            return xItem.Equals(yItem, comp);
                          } else if (__this__.IsCOMMENT) {
                            COMMENT x = (COMMENT)this;
                            COMMENT y = (COMMENT)_unpack;
                            string xItem = x.item;
                            string yItem = y.item;
                            return string.Equals(xItem, yItem);
                          } else {
                            LITERAL x = (LITERAL)this;
                            LITERAL y = (LITERAL)_unpack;
                            string xItem = x.item;
                            string yItem = y.item;
                            return string.Equals(xItem, yItem);
                          }
 }
 else {
      return false;
    }
  }
}
}
            /// <summary>
            /// Typed equality. A `GlobalToken` payload uses its own `Equals` without a comparer,
            /// and string payloads use ordinal `string.Equals`, under which two nulls are equal.
            /// </summary>
            public bool Equals(commonToken obj) {
               if (this == null) {
      return obj == null;
  }
 else if (obj == null) {
    return false;
  }
 else {
      int thisConstrIdx = Tag;
    int thatConstrIdx = obj.Tag;
    if (thisConstrIdx == thatConstrIdx) {
                            commonToken __this__ = this;
                            if (__this__.IsGlobalToken) {
                              GlobalToken x = (GlobalToken)this;
                              GlobalToken y = (GlobalToken)obj;
                              globalToken xItem = x.item;
                              globalToken yItem = y.item;
                              // Unlike `Equals(object, IEqualityComparer)`, this calls the
                              // payload's parameterless `Equals`, so no custom comparer reaches
                              // nested values.
                              return xItem.Equals(yItem);
                            } else if (__this__.IsCOMMENT) {
                              COMMENT x = (COMMENT)this;
                              COMMENT y = (COMMENT)obj;
                              string xItem = x.item;
                              string yItem = y.item;
                              return string.Equals(xItem, yItem);
                            } else {
                              LITERAL x = (LITERAL)this;
                              LITERAL y = (LITERAL)obj;
                              string xItem = x.item;
                              string yItem = y.item;
                              return string.Equals(xItem, yItem);
                            }
 }
 else {
      return false;
    }
  }
}
            /// <summary>
            /// Sealed so every case shares this rule. A non-token or null argument gives false, and
            /// otherwise the work goes to the typed `Equals`.
            /// </summary>
            public sealed override bool Equals(object obj) {
               commonToken _unpack = obj as commonToken;
               if (_unpack != null) {
      return this.Equals(_unpack);
  }
 else {
      return false;
    }
}
          }

        

        internal static int nn(simplePictureClause @this, simplePictureClause obj, Unit unitVar) {
           if (@this is simplePictureClause.DatePictureClause) {
      simplePictureClause.DatePictureClause x = (simplePictureClause.DatePictureClause)@this;
    simplePictureClause.DatePictureClause y = (simplePictureClause.DatePictureClause)obj;
    IComparer comp = LanguagePrimitives.GenericComparer;
    FSharpList<dateToken> xItem = x.item;
    FSharpList<dateToken> yItem = y.item;
    // F# lists compare element by element, and a list that is a prefix of the other sorts first.
    // For example, [a] sorts before [a; b].
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.TimePictureClause) {
      simplePictureClause.TimePictureClause x = (simplePictureClause.TimePictureClause)@this;
    simplePictureClause.TimePictureClause y = (simplePictureClause.TimePictureClause)obj;
    IComparer comp = LanguagePrimitives.GenericComparer;
    FSharpList<timeToken> xItem = x.item;
    FSharpList<timeToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.NumericPictureClause) {
      simplePictureClause.NumericPictureClause x = (simplePictureClause.NumericPictureClause)@this;
    simplePictureClause.NumericPictureClause y = (simplePictureClause.NumericPictureClause)obj;
    IComparer comp = LanguagePrimitives.GenericComparer;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.TextPictureClause) {
      simplePictureClause.TextPictureClause x = (simplePictureClause.TextPictureClause)@this;
    simplePictureClause.TextPictureClause y = (simplePictureClause.TextPictureClause)obj;
    IComparer comp = LanguagePrimitives.GenericComparer;
    FSharpList<textToken> xItem = x.item;
    FSharpList<textToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.NullPictureClause) {
      simplePictureClause.NullPictureClause x = (simplePictureClause.NullPictureClause)@this;
    simplePictureClause.NullPictureClause y = (simplePictureClause.NullPictureClause)obj;
    IComparer comp = LanguagePrimitives.GenericComparer;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else {
      // Every value not matched above is treated as `ZeroPictureClause`, so the six case tests
      // must stay in step with the cases of `simplePictureClause`.
      simplePictureClause.ZeroPictureClause x = (simplePictureClause.ZeroPictureClause)@this;
    simplePictureClause.ZeroPictureClause y = (simplePictureClause.ZeroPictureClause)obj;
    IComparer comp = LanguagePrimitives.GenericComparer;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
  }
}
        internal static int no(IComparer comp, simplePictureClause @this, simplePictureClause objTemp, Unit unitVar) {
           if (@this is simplePictureClause.DatePictureClause) {
      simplePictureClause.DatePictureClause x = (simplePictureClause.DatePictureClause)@this;
    simplePictureClause.DatePictureClause y = (simplePictureClause.DatePictureClause)objTemp;
    FSharpList<dateToken> xItem = x.item;
    FSharpList<dateToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.TimePictureClause) {
      simplePictureClause.TimePictureClause x = (simplePictureClause.TimePictureClause)@this;
    simplePictureClause.TimePictureClause y = (simplePictureClause.TimePictureClause)objTemp;
    FSharpList<timeToken> xItem = x.item;
    FSharpList<timeToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.NumericPictureClause) {
      simplePictureClause.NumericPictureClause x = (simplePictureClause.NumericPictureClause)@this;
    simplePictureClause.NumericPictureClause y = (simplePictureClause.NumericPictureClause)objTemp;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.TextPictureClause) {
      simplePictureClause.TextPictureClause x = (simplePictureClause.TextPictureClause)@this;
    simplePictureClause.TextPictureClause y = (simplePictureClause.TextPictureClause)objTemp;
    FSharpList<textToken> xItem = x.item;
    FSharpList<textToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else if (@this is simplePictureClause.NullPictureClause) {
      simplePictureClause.NullPictureClause x = (simplePictureClause.NullPictureClause)@this;
    simplePictureClause.NullPictureClause y = (simplePictureClause.NullPictureClause)objTemp;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
} else {
      simplePictureClause.ZeroPictureClause x = (simplePictureClause.ZeroPictureClause)@this;
    simplePictureClause.ZeroPictureClause y = (simplePictureClause.ZeroPictureClause)objTemp;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.CompareTo(yItem, comp);
  }
}
        /// <summary>
        /// Hashes a `simplePictureClause` by seeding with a case index (Date 0, Time 1, Numeric 2,
        /// Text 3, Null 4, Zero 5) and mixing in the list hash computed with `comp`.
        /// </summary>
        internal static int np(IEqualityComparer comp, simplePictureClause @this, Unit unitVar) {
           int combinedHash = 0;
    if (@this is simplePictureClause.DatePictureClause) {
      simplePictureClause.DatePictureClause x = (simplePictureClause.DatePictureClause)@this;
    combinedHash = 0;
    // The Date seed 0 adds nothing, so the hash is the constant plus the list hash. Time (1) adds
    // 64 and Numeric (2) adds 128.
    combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
    return combinedHash;
} else if (@this is simplePictureClause.TimePictureClause) {
      simplePictureClause.TimePictureClause x = (simplePictureClause.TimePictureClause)@this;
    combinedHash = 1;
    combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
    return combinedHash;
} else if (@this is simplePictureClause.NumericPictureClause) {
      simplePictureClause.NumericPictureClause x = (simplePictureClause.NumericPictureClause)@this;
    combinedHash = 2;
    combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
    return combinedHash;
} else if (@this is simplePictureClause.TextPictureClause) {
      simplePictureClause.TextPictureClause x = (simplePictureClause.TextPictureClause)@this;
    combinedHash = 3;
    // Text seed 3: (3 << 6) + (3 >> 2) = 192 + 0 = 192 is added to the constant and the list hash.
    combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
    return combinedHash;
} else if (@this is simplePictureClause.NullPictureClause) {
      simplePictureClause.NullPictureClause x = (simplePictureClause.NullPictureClause)@this;
    combinedHash = 4;
    // Null seed 4: 256 + 1 = 257. This keeps it apart from a `NumericPictureClause` with the same
    // `numToken` list, which adds 128.
    combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
    return combinedHash;
} else {
      simplePictureClause.ZeroPictureClause x = (simplePictureClause.ZeroPictureClause)@this;
    combinedHash = 5;
    // Zero seed 5: 320 + 1 = 321, different again from the Null and Numeric cases, which also hold
    // `numToken` lists.
    combinedHash = -1640531527 + x.item.GetHashCode(comp) + ((combinedHash << 6) + (combinedHash >> 2));
    return combinedHash;
  }
}
        internal static bool nq(simplePictureClause @this, simplePictureClause that, IEqualityComparer comp, Unit unitVar) {
           if (@this is simplePictureClause.DatePictureClause) {
      simplePictureClause.DatePictureClause x = (simplePictureClause.DatePictureClause)@this;
    simplePictureClause.DatePictureClause y = (simplePictureClause.DatePictureClause)that;
    FSharpList<dateToken> xItem = x.item;
    FSharpList<dateToken> yItem = y.item;
    return xItem.Equals(yItem, comp);
} else if (@this is simplePictureClause.TimePictureClause) {
      simplePictureClause.TimePictureClause x = (simplePictureClause.TimePictureClause)@this;
    simplePictureClause.TimePictureClause y = (simplePictureClause.TimePictureClause)that;
    FSharpList<timeToken> xItem = x.item;
    FSharpList<timeToken> yItem = y.item;
    return xItem.Equals(yItem, comp);
} else if (@this is simplePictureClause.NumericPictureClause) {
      simplePictureClause.NumericPictureClause x = (simplePictureClause.NumericPictureClause)@this;
    simplePictureClause.NumericPictureClause y = (simplePictureClause.NumericPictureClause)that;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    // Lists are equal only when they have the same length and each pair of elements is equal under
    // `comp`.
    return xItem.Equals(yItem, comp);
} else if (@this is simplePictureClause.TextPictureClause) {
      simplePictureClause.TextPictureClause x = (simplePictureClause.TextPictureClause)@this;
    simplePictureClause.TextPictureClause y = (simplePictureClause.TextPictureClause)that;
    FSharpList<textToken> xItem = x.item;
    FSharpList<textToken> yItem = y.item;
    return xItem.Equals(yItem, comp);
} else if (@this is simplePictureClause.NullPictureClause) {
      simplePictureClause.NullPictureClause x = (simplePictureClause.NullPictureClause)@this;
    simplePictureClause.NullPictureClause y = (simplePictureClause.NullPictureClause)that;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.Equals(yItem, comp);
} else {
      // Reached for any value not matched earlier, which is treated as `ZeroPictureClause`, the
      // same as in the `nn`, `no` and `np` helpers.
      simplePictureClause.ZeroPictureClause x = (simplePictureClause.ZeroPictureClause)@this;
    simplePictureClause.ZeroPictureClause y = (simplePictureClause.ZeroPictureClause)that;
    FSharpList<numToken> xItem = x.item;
    FSharpList<numToken> yItem = y.item;
    return xItem.Equals(yItem, comp);
  }
}
    }
}
