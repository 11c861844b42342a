/*
 * Defines two immutable syntax-tree node types, one for the and level and one for the or level,
 * each with two cases. The single case wraps one operand of the level below. The combined case
 * pairs a node of its own type with another such operand, so a chain of operands nests to the left
 * and ends in a single case. Equality, hashing and ordering are structural: each method first
 * tells the cases apart by a tag (0 for single, 1 for combined) and then hands off to the
 * children's own methods, walking the left chain recursively. The backing fields are hidden from
 * the debugger, so the debugger shows nodes through proxy classes and an F# printf-based
 * formatter.
 */
namespace Mirilix.FormCalc {
  public static partial class AST {
    public abstract partial class logicalAndExpression: System.IEquatable<AST.logicalAndExpression>, System.Collections.IStructuralEquatable, System.IComparable<AST.logicalAndExpression>, System.IComparable, System.Collections.IStructuralComparable {
      /// <summary>
      /// Single case of the and level: it wraps exactly one equality operand. In a chain it is the
      /// innermost left node, which every combined node eventually reaches through Item1. Equality,
      /// hashing and ordering give it tag 0.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(AST.logicalAndExpression.LogicalAndExpressionDebugTypeProxy))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class LogicalAndExpression: AST.logicalAndExpression {
        /// <summary>
        /// Hidden from the debugger so the variables window lists the proxy's Item property instead
        /// of showing both the field and the property.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.equalityExpression item;
        /// <summary>
        /// Internal, so code outside the assembly cannot build this case directly; the operand
        /// reference is stored exactly as passed in.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal LogicalAndExpression(AST.equalityExpression item) {
          this.item = item;
        }
        /// <summary>
        /// Marked as field 0 of union case 0, which lets F# reflection treat this property as the
        /// case's only field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public AST.equalityExpression Item {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Combined case of the and level: Item1 is the chain built so far and Item2 is the operand
      /// appended on its right. Three operands a, b, c therefore form Combined(Combined(Single(a),
      /// b), c). It carries tag 1.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(AST.logicalAndExpression.CombinedLogicalAndExpressionDebugTypeProxy))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class CombinedLogicalAndExpression: AST.logicalAndExpression {
        /// <summary>
        /// Left part of the chain. It may itself be a combined node, which is why equality, hashing
        /// and ordering recurse through this field.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.logicalAndExpression item1;
        /// <summary>
        /// Typed as an equality operand rather than an and-level node, so a chain can only grow
        /// leftward through item1.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.equalityExpression item2;
        /// <summary>
        /// Stores both parts in the same order that the Item1 and Item2 properties and the field
        /// indexes below use.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CombinedLogicalAndExpression(AST.logicalAndExpression item1, AST.equalityExpression item2) {
          this.item1 = item1;
          this.item2 = item2;
        }
        /// <summary>
        /// Indexes 1,0 here and 1,1 on Item2 mark the two properties as the first and second fields
        /// of union case 1, in constructor order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public AST.logicalAndExpression Item1 {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this.item1;
          }
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public AST.equalityExpression Item2 {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this.item2;
          }
        }
      }
      /// <summary>
      /// Debugger view for the single case. The DebuggerTypeProxy attribute on LogicalAndExpression
      /// points here, so the debugger wraps the inspected node in this class and lists its public
      /// Item property.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class LogicalAndExpressionDebugTypeProxy {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.logicalAndExpression.LogicalAndExpression _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LogicalAndExpressionDebugTypeProxy(AST.logicalAndExpression.LogicalAndExpression obj) {
          this._obj = obj;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public AST.equalityExpression Item {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj.item;
          }
        }
      }
      /// <summary>
      /// Debugger view for the combined case. It exposes Item1 and Item2, read straight from the
      /// node's internal fields.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class CombinedLogicalAndExpressionDebugTypeProxy {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.logicalAndExpression.CombinedLogicalAndExpression _obj;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public CombinedLogicalAndExpressionDebugTypeProxy(AST.logicalAndExpression.CombinedLogicalAndExpression obj) {
          this._obj = obj;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public AST.logicalAndExpression Item1 {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj.item1;
          }
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public AST.equalityExpression Item2 {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj.item2;
          }
        }
      }
      /// <summary>
      /// Structural ordering with a comparer supplied by the caller. The cast throws
      /// InvalidCastException when a non-null obj is not an and-level node, whereas the Equals
      /// overloads return false for such input.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        AST.logicalAndExpression other = (AST.logicalAndExpression)obj;
        if ((object)this != null) {
          if ((object)other != null) {
            // Tag 1 for the combined case and 0 otherwise; Equals uses the same numbering, so
            // ordering and equality agree on which cases can match.
            int thisTag;
            if (this is AST.logicalAndExpression.CombinedLogicalAndExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (other is AST.logicalAndExpression.CombinedLogicalAndExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            // For the same case, fields are compared in declaration order. For different cases,
            // thisTag - otherTag gives -1 or 1, so a single node always orders before a combined
            // node, whatever their operands.
            if (thisTag == otherTag) {
              if (this is AST.logicalAndExpression.LogicalAndExpression) {
                AST.logicalAndExpression.LogicalAndExpression self = (AST.logicalAndExpression.LogicalAndExpression)this;
                AST.logicalAndExpression.LogicalAndExpression that = (AST.logicalAndExpression.LogicalAndExpression)other;
                return self.item.CompareTo((object)that.item, comp);
              } else {
                AST.logicalAndExpression.CombinedLogicalAndExpression self = (AST.logicalAndExpression.CombinedLogicalAndExpression)this;
                AST.logicalAndExpression.CombinedLogicalAndExpression that = (AST.logicalAndExpression.CombinedLogicalAndExpression)other;
                // Lexicographic: the left chain decides first and Item2 only breaks ties. For
                // chains (a, b) and (a, c), the Item1 comparison returns 0 and the result comes
                // from comparing b with c. Recursion depth follows the chain length.
                int result = self.item1.CompareTo((object)that.item1, comp);
                if (result != 0) {
                  return result;
                }
                return self.item2.CompareTo((object)that.item2, comp);
              }
            } else {
              return thisTag - otherTag;
            }
          } else {
            // A null other sorts before any node, so a non-null node compares as greater.
            return 1;
          }
        } else {
          if ((object)other != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Mixes child hashes into an accumulator seeded with the case tag, each step computing acc =
      /// -1640531527 + (childHash + ((acc &lt;&lt; 6) + (acc &gt;&gt; 2))).
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if ((object)this != null) {
          int combineHash = 0;
          if (this is AST.logicalAndExpression.LogicalAndExpression) {
            AST.logicalAndExpression.LogicalAndExpression single = (AST.logicalAndExpression.LogicalAndExpression)this;
            combineHash = 0;
            // With seed 0 both shift terms are 0, so the result is the child hash plus the
            // constant. A child hash of 10 gives -1640531517.
            combineHash = -1640531527 + (single.item.GetHashCode(comp) + ((combineHash << 6) + (combineHash >> 2)));
            return combineHash;
          } else {
            AST.logicalAndExpression.CombinedLogicalAndExpression combined = (AST.logicalAndExpression.CombinedLogicalAndExpression)this;
            // With seed 1, the first step adds (1 << 6) + (1 >> 2) = 64. Item2 is mixed in before
            // Item1, so swapping which operand sits where changes the hash.
            combineHash = 1;
            combineHash = -1640531527 + (combined.item2.GetHashCode(comp) + ((combineHash << 6) + (combineHash >> 2)));
            // If Item2 hashed to 0, the accumulator here is -1640531463. That value is shifted and
            // added to Item1's hash, so the left chain's hash is folded in last.
            combineHash = -1640531527 + (combined.item1.GetHashCode(comp) + ((combineHash << 6) + (combineHash >> 2)));
            return combineHash;
          }
        } else {
          return 0;
        }
      }
      /// <summary>
      /// Sealed, so neither case can replace it. It passes F#'s GenericEqualityComparer down to the
      /// children, so the hash is built from the operands rather than from the node reference.
      /// </summary>
      public sealed override int GetHashCode() {
        return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Structural equality with a supplied comparer. The as cast turns null or a non-and-level
      /// obj into false, and different tags give false. Combined nodes compare Item1 first and only
      /// check Item2 when Item1 matches.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if ((object)this != null) {
          AST.logicalAndExpression other = obj as AST.logicalAndExpression;
          if ((object)other != null) {
            int thisTag;
            if (this is AST.logicalAndExpression.CombinedLogicalAndExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (other is AST.logicalAndExpression.CombinedLogicalAndExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            if (thisTag == otherTag) {
              if (this is AST.logicalAndExpression.LogicalAndExpression) {
                AST.logicalAndExpression.LogicalAndExpression self = (AST.logicalAndExpression.LogicalAndExpression)this;
                AST.logicalAndExpression.LogicalAndExpression that = (AST.logicalAndExpression.LogicalAndExpression)other;
                return self.item.Equals((object)that.item, comp);
              } else {
                AST.logicalAndExpression.CombinedLogicalAndExpression self = (AST.logicalAndExpression.CombinedLogicalAndExpression)this;
                AST.logicalAndExpression.CombinedLogicalAndExpression that = (AST.logicalAndExpression.CombinedLogicalAndExpression)other;
                if (self.item1.Equals((object)that.item1, comp)) {
                  return self.item2.Equals((object)that.item2, comp);
                } else {
                  return false;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return !((object)obj != null);
        }
      }
      /// <summary>
      /// Typed equality, reached from Equals(object). It uses the same tag and field-by-field
      /// steps, but compares children through their own typed Equals instead of a supplied
      /// comparer. A null argument returns false.
      /// </summary>
      public bool Equals(AST.logicalAndExpression obj) {
        if ((object)this != null) {
          if ((object)obj != null) {
            int thisTag;
            if (this is AST.logicalAndExpression.CombinedLogicalAndExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (obj is AST.logicalAndExpression.CombinedLogicalAndExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            if (thisTag == otherTag) {
              if (this is AST.logicalAndExpression.LogicalAndExpression) {
                AST.logicalAndExpression.LogicalAndExpression self = (AST.logicalAndExpression.LogicalAndExpression)this;
                AST.logicalAndExpression.LogicalAndExpression that = (AST.logicalAndExpression.LogicalAndExpression)obj;
                return self.item.Equals(that.item);
              } else {
                AST.logicalAndExpression.CombinedLogicalAndExpression self = (AST.logicalAndExpression.CombinedLogicalAndExpression)this;
                AST.logicalAndExpression.CombinedLogicalAndExpression that = (AST.logicalAndExpression.CombinedLogicalAndExpression)obj;
                if (self.item1.Equals(that.item1)) {
                  return self.item2.Equals(that.item2);
                } else {
                  return false;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return !((object)obj != null);
        }
      }
      /// <summary>
      /// Sealed override. Anything that is not an and-level node, null included, is unequal;
      /// otherwise the work goes to the typed Equals.
      /// </summary>
      public sealed override bool Equals(object obj) {
        AST.logicalAndExpression other = obj as AST.logicalAndExpression;
        if ((object)other != null) {
          return Equals(other);
        } else {
          return false;
        }
      }
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract partial class logicalOrExpression: System.IEquatable<AST.logicalOrExpression>, System.Collections.IStructuralEquatable, System.IComparable<AST.logicalOrExpression>, System.IComparable, System.Collections.IStructuralComparable {
      /// <summary>
      /// Internal constructor on the abstract base, so outside the assembly or-level nodes are made
      /// only through the two static factories.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal logicalOrExpression() {
      }
      /// <summary>
      /// Factory for tag 0: wraps a single and-level operand, which is the innermost start of any
      /// or chain.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static AST.logicalOrExpression NewLogicalOrExpression(AST.logicalAndExpression item) {
        return new AST.logicalOrExpression.LogicalOrExpression(item);
      }
      /// <summary>
      /// Case test by type check. For a node made by the factories, exactly one of this and
      /// IsCombinedLogicalOrExpression is true.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsLogicalOrExpression {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get {
          return (object)this is AST.logicalOrExpression.LogicalOrExpression;
        }
      }
      /// <summary>
      /// Factory for tag 1: appends item2 to the right of an existing chain item1, so a, b, c is
      /// built as
      /// NewCombinedLogicalOrExpression(NewCombinedLogicalOrExpression(NewLogicalOrExpression(a),
      /// b), c).
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static AST.logicalOrExpression NewCombinedLogicalOrExpression(AST.logicalOrExpression item1, AST.logicalAndExpression item2) {
        return new AST.logicalOrExpression.CombinedLogicalOrExpression(item1, item2);
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsCombinedLogicalOrExpression {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get {
          return (object)this is AST.logicalOrExpression.CombinedLogicalOrExpression;
        }
      }
      /// <summary>
      /// Numeric case tag, 1 for combined and 0 otherwise. It is the same numbering that the
      /// ordering and equality methods compute inline.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get {
          int _tag;
          if ((object)this is AST.logicalOrExpression.CombinedLogicalOrExpression) {
            _tag = (int)1;
          } else {
            _tag = (int)0;
          }
          return (int)_tag;
        }
      }
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal object __DebugDisplay() {
        // Formats the node with F#'s %A structured formatter using the flags in this format
        // string. The DebuggerDisplay attributes call this method with nq, so the text appears
        // without surrounding quotes.
        Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<AST.logicalOrExpression, string>, Microsoft.FSharp.Core.Unit, string, string> format =
          new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<AST.logicalOrExpression, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(format).Invoke(this);
      }
      /// <summary>
      /// Single case of the or level, tag 0: it wraps one and-level operand.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(AST.logicalOrExpression.ij))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class LogicalOrExpression: AST.logicalOrExpression {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.logicalAndExpression item;
        /// <summary>
        /// Stores the operand as passed; only this type and its factory call the constructor within
        /// the file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal LogicalOrExpression(AST.logicalAndExpression item) {
          this.item = item;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public AST.logicalAndExpression Item {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this.item;
          }
        }
      }
      /// <summary>
      /// Combined case of the or level, tag 1. Item1 is the or chain so far and Item2 the and-level
      /// operand appended on its right, mirroring the combined and case one level up.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(AST.logicalOrExpression.ik))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class CombinedLogicalOrExpression: AST.logicalOrExpression {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.logicalOrExpression item1;
        /// <summary>
        /// Typed as an and-level node, so an or chain, like an and chain, only grows through item1.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly AST.logicalAndExpression item2;
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CombinedLogicalOrExpression(AST.logicalOrExpression item1, AST.logicalAndExpression item2) {
          this.item1 = item1;
          this.item2 = item2;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public AST.logicalOrExpression Item1 {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this.item1;
          }
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public AST.logicalAndExpression Item2 {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this.item2;
          }
        }
      }
      [System.Runtime.CompilerServices.SpecialName]
      internal partial class ij {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal AST.logicalOrExpression.LogicalOrExpression _obj;
      }
      /// <summary>
      /// Comparer-taking overload of the or-level ordering, with the same steps as the and level.
      /// The cast throws on a non-null obj of another type, and a null other returns 1. Different
      /// tags return thisTag - otherTag; the same tag compares the children left to right.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        AST.logicalOrExpression other = (AST.logicalOrExpression)obj;
        if ((object)this != null) {
          if ((object)other != null) {
            int thisTag;
            if (this is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (other is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            if (thisTag == otherTag) {
              if (this is AST.logicalOrExpression.LogicalOrExpression) {
                AST.logicalOrExpression.LogicalOrExpression self = (AST.logicalOrExpression.LogicalOrExpression)this;
                AST.logicalOrExpression.LogicalOrExpression that = (AST.logicalOrExpression.LogicalOrExpression)other;
                return self.item.CompareTo((object)that.item, comp);
              } else {
                AST.logicalOrExpression.CombinedLogicalOrExpression self = (AST.logicalOrExpression.CombinedLogicalOrExpression)this;
                AST.logicalOrExpression.CombinedLogicalOrExpression that = (AST.logicalOrExpression.CombinedLogicalOrExpression)other;
                int result = self.item1.CompareTo((object)that.item1, comp);
                if (result != 0) {
                  return result;
                }
                return self.item2.CompareTo((object)that.item2, comp);
              }
            } else {
              return thisTag - otherTag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object)other != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Typed ordering: the same rules as the comparer overload, with F#'s GenericComparer passed
      /// to the children. For example, a single node compared with a combined one returns 0 - 1 =
      /// -1 without looking at either operand.
      /// </summary>
      public int CompareTo(AST.logicalOrExpression obj) {
        if ((object)this != null) {
          if ((object)obj != null) {
            int thisTag;
            if (this is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (obj is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            if (thisTag == otherTag) {
              // Fetched only once the tags match, because differing tags are settled without any
              // child comparison.
              System.Collections.IComparer comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              if (this is AST.logicalOrExpression.LogicalOrExpression) {
                AST.logicalOrExpression.LogicalOrExpression self = (AST.logicalOrExpression.LogicalOrExpression)this;
                AST.logicalOrExpression.LogicalOrExpression that = (AST.logicalOrExpression.LogicalOrExpression)obj;
                return self.item.CompareTo((object)that.item, comparer);
              } else {
                AST.logicalOrExpression.CombinedLogicalOrExpression self = (AST.logicalOrExpression.CombinedLogicalOrExpression)this;
                AST.logicalOrExpression.CombinedLogicalOrExpression that = (AST.logicalOrExpression.CombinedLogicalOrExpression)obj;
                int result = self.item1.CompareTo((object)that.item1, comparer);
                if (result != 0) {
                  return result;
                }
                return self.item2.CompareTo((object)that.item2, comparer);
              }
            } else {
              return thisTag - otherTag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object)obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Non-generic IComparable entry point. A non-null argument of another type throws
      /// InvalidCastException at the cast, while a null argument reaches the typed overload and
      /// returns 1.
      /// </summary>
      public int CompareTo(object obj) {
        return CompareTo((AST.logicalOrExpression)obj);
      }
      /// <summary>
      /// Uses the same mixing as the and level: seed 0 for the single case, and seed 1 for the
      /// combined case with Item2 mixed in before Item1.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if ((object)this != null) {
          int combineHash = 0;
          if (this is AST.logicalOrExpression.LogicalOrExpression) {
            AST.logicalOrExpression.LogicalOrExpression single = (AST.logicalOrExpression.LogicalOrExpression)this;
            combineHash = 0;
            combineHash = -1640531527 + (single.item.GetHashCode(comp) + ((combineHash << 6) + (combineHash >> 2)));
            return combineHash;
          } else {
            AST.logicalOrExpression.CombinedLogicalOrExpression combined = (AST.logicalOrExpression.CombinedLogicalOrExpression)this;
            combineHash = 1;
            combineHash = -1640531527 + (combined.item2.GetHashCode(comp) + ((combineHash << 6) + (combineHash >> 2)));
            combineHash = -1640531527 + (combined.item1.GetHashCode(comp) + ((combineHash << 6) + (combineHash >> 2)));
            return combineHash;
          }
        } else {
          return 0;
        }
      }
      /// <summary>
      /// Default hash through F#'s GenericEqualityComparer, so a node used as a dictionary key
      /// hashes by its operands through the children's structural hashes.
      /// </summary>
      public sealed override int GetHashCode() {
        return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Or-level structural equality with a supplied comparer. Null, another type or another case
      /// gives false, and a combined node stops at a differing Item1 before Item2 is examined.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if ((object)this != null) {
          AST.logicalOrExpression other = obj as AST.logicalOrExpression;
          if ((object)other != null) {
            int thisTag;
            if (this is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (other is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            if (thisTag == otherTag) {
              if (this is AST.logicalOrExpression.LogicalOrExpression) {
                AST.logicalOrExpression.LogicalOrExpression self = (AST.logicalOrExpression.LogicalOrExpression)this;
                AST.logicalOrExpression.LogicalOrExpression that = (AST.logicalOrExpression.LogicalOrExpression)other;
                return self.item.Equals((object)that.item, comp);
              } else {
                AST.logicalOrExpression.CombinedLogicalOrExpression self = (AST.logicalOrExpression.CombinedLogicalOrExpression)this;
                AST.logicalOrExpression.CombinedLogicalOrExpression that = (AST.logicalOrExpression.CombinedLogicalOrExpression)other;
                if (self.item1.Equals((object)that.item1, comp)) {
                  return self.item2.Equals((object)that.item2, comp);
                } else {
                  return false;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return !((object)obj != null);
        }
      }
      /// <summary>
      /// Typed or-level equality. Children are compared through their typed Equals, so two chains
      /// are equal only when every link has the same case and, by the operands' own Equals, the
      /// same operands.
      /// </summary>
      public bool Equals(AST.logicalOrExpression obj) {
        if ((object)this != null) {
          if ((object)obj != null) {
            int thisTag;
            if (this is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              thisTag = 1;
            } else {
              thisTag = 0;
            }
            int otherTag;
            if (obj is AST.logicalOrExpression.CombinedLogicalOrExpression) {
              otherTag = 1;
            } else {
              otherTag = 0;
            }
            if (thisTag == otherTag) {
              if (this is AST.logicalOrExpression.LogicalOrExpression) {
                AST.logicalOrExpression.LogicalOrExpression self = (AST.logicalOrExpression.LogicalOrExpression)this;
                AST.logicalOrExpression.LogicalOrExpression that = (AST.logicalOrExpression.LogicalOrExpression)obj;
                return self.item.Equals(that.item);
              } else {
                AST.logicalOrExpression.CombinedLogicalOrExpression self = (AST.logicalOrExpression.CombinedLogicalOrExpression)this;
                AST.logicalOrExpression.CombinedLogicalOrExpression that = (AST.logicalOrExpression.CombinedLogicalOrExpression)obj;
                if (self.item1.Equals(that.item1)) {
                  return self.item2.Equals(that.item2);
                } else {
                  return false;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return !((object)obj != null);
        }
      }
      /// <summary>
      /// Object equality entry point: null and non-or-level arguments return false, and everything
      /// else goes to the typed overload.
      /// </summary>
      public sealed override bool Equals(object obj) {
        AST.logicalOrExpression other = obj as AST.logicalOrExpression;
        if ((object)other != null) {
          return Equals(other);
        } else {
          return false;
        }
      }
    }
  }

}
