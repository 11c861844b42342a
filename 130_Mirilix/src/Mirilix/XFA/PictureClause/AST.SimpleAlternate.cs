/*
 * Defines a four-case tagged union of alternate picture clauses, plus tag-based equality and
 * hashing for predefinedPictureClause. Each case is a sealed-off subclass that wraps exactly one
 * item: a simplePictureClause, an FSharpList of simpleCompoundPictureClause, a
 * predefinedPictureClause or a localeSpecificPictureClause. Instances are built only through the
 * static New* factories, and each factory passes a fixed tag (0 to 3) to the base constructor.
 * Equality, ordering and hashing all read that tag first and use it to choose which subclass to
 * cast to, then hand the wrapped item to its own Equals, CompareTo or GetHashCode. A tag that
 * disagrees with the runtime subclass would therefore make those casts throw InvalidCastException.
 */
namespace Mirilix.XFA.PictureClause {
  /// <summary>XFA picture clause abstract syntax tree types</summary>
  public static partial class AST {
    public partial class predefinedPictureClause : global::System.IEquatable<predefinedPictureClause>, global::System.Collections.IStructuralEquatable, global::System.IComparable<predefinedPictureClause>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// <summary>
      /// The hash depends only on Tag and ignores comp. A Tag from 0 through 18 is returned
      /// unchanged, so Tag 5 hashes to 5. Any other value falls back to 0, so Tag 19 and Tag -1
      /// both hash to 0.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hashAccumulator = (int) 0;
          // Values outside 0..18 are not mixed in, so they all share hash 0.
          if (this.Tag >= 0 && this.Tag <= 18) {
            hashAccumulator = this.Tag;
          }
          return (int) hashAccumulator;
        }
        return (int) 0;
      }
      
      /// <summary>
      /// Routes through the comparer overload with FSharp.Core's GenericEqualityComparer, so both
      /// hash entry points give the same number for the same value.
      /// </summary>
      public sealed override int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Two values are equal exactly when their caseIndex values match; comp is never consulted.
      /// The `as` cast turns an object of any other type into null, which leads to false instead of
      /// an exception.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause other = obj as global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause;
          if (other != null) {
            // Only the case index is compared, so no payload takes part in equality for this type.
            int tag1 = (int) this.caseIndex;
            int tag2 = (int) other.caseIndex;
            return (int) tag1 == (int) tag2;
          }
          return false;
        }
        return obj == null;
      }
      
      /// <summary>
      /// The cast to object forces a plain reference null check, so the test does not depend on any
      /// overloaded == operator. A null argument gives false.
      /// </summary>
      public bool Equals(global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause obj) {
        if (this != null) {
          if ((object) obj != null) {
            int tag1 = (int) this.caseIndex;
            int tag2 = (int) obj.caseIndex;
            return (int) tag1 == (int) tag2;
          }
          return false;
        }
        return obj == null;
      }
      
      /// <summary>
      /// Any argument that is not a predefinedPictureClause, including null, returns false.
      /// Otherwise the call goes to the typed Equals, which compares caseIndex.
      /// </summary>
      public sealed override bool Equals(object obj) {
        global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause other = obj as global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause;
        if (other != null) 
          return this.Equals(other);
        else 
          return false;
        
      }
    }
    
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public abstract partial class simpleAlternatePictureClause : global::System.IEquatable<simpleAlternatePictureClause>, global::System.Collections.IStructuralEquatable, global::System.IComparable<simpleAlternatePictureClause>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// This field is designed only for internal implementation use in F# code and should be treated as 'private'.
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int caseTag;
      /// <summary>
      /// Only the nested case classes call this constructor, each with its own constant: 0 simple,
      /// 1 compound, 2 predefined, 3 locale-specific. caseTag is readonly, so a value keeps its
      /// case for life.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal simpleAlternatePictureClause(int _tag) {
        this.caseTag = _tag;
      }

      /// <summary>
      /// Builds case 0, which wraps a single simplePictureClause. The item is stored as given, with
      /// no null check.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause NewSimpleAlternatePictureClause(global::Mirilix.XFA.PictureClause.AST.simplePictureClause item) {
        return new global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause(item);
      }

      /// <summary>Get a value indicating whether this is a SimpleAlternatePictureClause instance.</summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsSimpleAlternatePictureClause {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return this.caseTag == 0; }
      }

      /// <summary>
      /// Builds case 1 around a list of compound clauses. An empty list is accepted, and the list
      /// reference is stored without copying the elements.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause NewSimpleAlternateCompoundPictureClause(global::Microsoft.FSharp.Collections.FSharpList<global::Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause> item) {
        return new global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause(item);
      }

      /// <summary>Get a value indicating whether this is a SimpleAlternateCompoundPictureClause instance.</summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsSimpleAlternateCompoundPictureClause {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return this.caseTag == 1; }
      }

      /// <summary>
      /// Builds case 2 around a predefinedPictureClause.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      public static global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause NewSimpleAlternatePredefinedPictureClause(global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause item) {
        return new global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause(item);
      }

      /// <summary>Get a value indicating whether this is a SimpleAlternatePredefinedPictureClause instance.</summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsSimpleAlternatePredefinedPictureClause {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return this.caseTag == 2; }
      }

      /// <summary>
      /// Builds case 3 around a localeSpecificPictureClause.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      public static global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause NewSimpleAlternateLocaleSpecificPictureClause(global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause item) {
        return new global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause(item);
      }

      /// <summary>Get a value indicating whether this is a SimpleAlternateLocaleSpecificPictureClause instance.</summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsSimpleAlternateLocaleSpecificPictureClause {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return this.caseTag == 3; }
      }

      /// <summary>
      /// Exposes the raw case number (0 to 3) that every switch in this type selects on. Callers
      /// can use it in place of the four Is* properties.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Tag {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return this.caseTag; }
      }
      
      /// <summary>
      /// Produces the debugger text by running FSharp.Core's printf-style formatting over this
      /// value. The format text is read at run time from StringDecoder.Decode.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal object DebugDisplay() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>(global::StringDecoder.Decode("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
      }
      
      /// <summary>
      /// Orders first by case number and only then by payload, so every case-0 value sorts before
      /// every case-1 value, whatever their items hold. A non-null value sorts after null.
      /// </summary>
      public int CompareTo(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause obj) {
        if (this != null) {
          if ((object) obj != null) {
            // The tag difference alone decides the order when the cases differ. For example, case
            // 1 compared with case 3 gives 1 - 3 = -2, so the first sorts earlier. Since tags stay
            // within 0..3, the subtraction cannot overflow.
            int tagDiff = (int) this.caseTag - (int) obj.caseTag;
            if ((int) tagDiff == (int) 0) {
              // The tags are equal here, so both sides can be cast to the same subclass before
              // their items are compared.
              switch (this.Tag) {
                case 0: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) obj;
                  // The typed overload receives no comparer of its own, so it always compares
                  // items with FSharp.Core's GenericComparer.
                  global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                  return thisCase.Item.CompareTo((object) otherCase.Item, comparer);
                }
                
                case 1: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) obj;
                  global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                  // Case 1 compares the two FSharpList payloads through the list's own structural
                  // CompareTo.
                  return thisCase.Item.CompareTo((object) otherCase.Item, comparer);
                }
                
                case 2: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) obj;
                  global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                  return thisCase.Item.CompareTo((object) otherCase.Item, comparer);
                }
                
                // Handles tag 3. Any other tag would reach this branch too, and the cast would
                // then throw.
                default: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) obj;
                  global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                  return thisCase.Item.CompareTo((object) otherCase.Item, comparer);
                }
                
              }
            } else 
              return (int) tagDiff;
            
          } else 
            return 1;
          
        } else {
          // Only reached when the receiver is null. Null sorts before any non-null value and
          // equals another null.
          if ((object) obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      
      /// <summary>
      /// The direct cast throws InvalidCastException for an argument of another type. A null
      /// argument becomes a null reference, and the typed overload then returns 1.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause) obj);
      }
      
      /// <summary>
      /// Works like the typed CompareTo, except that the caller's comparer is passed down to the
      /// item comparison. Nested items can therefore use a custom ordering.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp) {
        global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause other = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause) obj;
        if (this != null) {
          if ((object) other != null) {
            // As in the typed overload, differing cases return the raw tag difference, from -3 to
            // 3.
            int tagDiff = (int) this.caseTag - (int) other.caseTag;
            if ((int) tagDiff == (int) 0) {
              switch (this.Tag) {
                case 0: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) other;
                  // The given comparer is forwarded unchanged, so nested clauses are compared with
                  // the same rules as this one.
                  return thisCase.Item.CompareTo((object) otherCase.Item, comp);
                }
                
                case 1: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) other;
                  return thisCase.Item.CompareTo((object) otherCase.Item, comp);
                }
                
                case 2: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) other;
                  return thisCase.Item.CompareTo((object) otherCase.Item, comp);
                }
                
                default: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) other;
                  return thisCase.Item.CompareTo((object) otherCase.Item, comp);
                }
                
              }
            } else 
              return (int) tagDiff;
            
          } else 
            return 1;
          
        } else {
          if ((object) other != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      
      /// <summary>
      /// Mixes the case number into the item's hash so that different cases holding equal-hashing
      /// items still tend to get different codes. The formula is -1640531527 + itemHash + (tag
      /// &lt;&lt; 6) + (tag &gt;&gt; 2). It runs in C#'s default unchecked context, so overflow
      /// wraps around instead of throwing.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hashAccumulator = (int) 0;
          switch (this.Tag) {
            case 0: {
              global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) this;
              
              hashAccumulator = 0;
              // With the accumulator at 0, both shifts add nothing. For an item hash of 10 the
              // result is -1640531527 + 10 = -1640531517.
              hashAccumulator = (int) ((int) -1640531527 + ((int) thisCase.Item.GetHashCode(comp) + (int) ((int) hashAccumulator << (int) 6) + (int) ((int) hashAccumulator >> (int) 2)));
              return (int) hashAccumulator;
            }
            
            case 1: {
              global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) this;
              
              hashAccumulator = (int) 1;
              // With accumulator 1, 1 << 6 = 64 and 1 >> 2 = 0. An item hash of 10 gives
              // -1640531527 + 10 + 64 = -1640531453.
              hashAccumulator = (int) ((int) -1640531527 + ((int) thisCase.Item.GetHashCode(comp) + (int) ((int) hashAccumulator << (int) 6) + (int) ((int) hashAccumulator >> (int) 2)));
              return (int) hashAccumulator;
            }
            
            case 2: {
              global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) this;
              
              hashAccumulator = (int) 2;
              // With accumulator 2, 2 << 6 = 128 and 2 >> 2 = 0, so the case adds 128 on top of
              // the item hash.
              hashAccumulator = (int) ((int) -1640531527 + ((int) thisCase.Item.GetHashCode(comp) + (int) ((int) hashAccumulator << (int) 6) + (int) ((int) hashAccumulator >> (int) 2)));
              return (int) hashAccumulator;
            }
            
            default: {
              global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) this;
              
              hashAccumulator = (int) 3;
              // With accumulator 3, 3 << 6 = 192 and 3 >> 2 = 0, so the case adds 192 on top of
              // the item hash.
              hashAccumulator = (int) ((int) -1640531527 + ((int) thisCase.Item.GetHashCode(comp) + (int) ((int) hashAccumulator << (int) 6) + (int) ((int) hashAccumulator >> (int) 2)));
              return (int) hashAccumulator;
            }
            
          }
        }
        return (int) 0;
      }
      
      /// <summary>
      /// Uses FSharp.Core's GenericEqualityComparer so that the parameterless hash agrees with the
      /// comparer-based overload.
      /// </summary>
      public sealed override int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      
      /// <summary>
      /// The `as` cast maps an object of a different type to null, which returns false. Matching
      /// cases compare their payloads with the caller's comparer, and different cases are never
      /// equal.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause other = obj as global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause;
          if (other != null) {
            int tag1 = (int) this.caseTag;
            int tag2 = (int) other.caseTag;
            // Different tags mean different cases, so the result is false without looking at any
            // payload.
            if ((int) tag1 == (int) tag2) 
              switch (this.Tag) {
                case 0: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) other;
                  // The comparer is handed to the item's structural Equals, which keeps nested
                  // comparisons under the same rules.
                  return thisCase.Item.Equals((object) otherCase.Item, comp);
                }
                
                case 1: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) other;
                  return thisCase.Item.Equals((object) otherCase.Item, comp);
                }
                
                case 2: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) other;
                  return thisCase.Item.Equals((object) otherCase.Item, comp);
                }
                
                default: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) other;
                  return thisCase.Item.Equals((object) otherCase.Item, comp);
                }
                
              }
            else 
              return false;
            
          }
          return false;
        }
        return obj == null;
      }
      
      /// <summary>
      /// Same case check as the structural overload, but the payload comparison uses each item's
      /// own equality instead of a supplied comparer.
      /// </summary>
      public bool Equals(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause obj) {
        if (this != null) {
          if ((object) obj != null) {
            int tag1 = (int) this.caseTag;
            int tag2 = (int) obj.caseTag;
            if ((int) tag1 == (int) tag2) 
              switch (this.Tag) {
                case 0: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause) obj;
                  // The case 0 payload is compared with simplePictureClause's own Equals.
                  return thisCase.Item.Equals(otherCase.Item);
                }
                
                case 1: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause) obj;
                  // The list payload has no typed Equals to call here, so FSharp.Core's generic
                  // equality helper is used instead. It compares the two lists structurally,
                  // element by element.
                  return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<global::Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause>>(thisCase.Item, otherCase.Item);
                }
                
                case 2: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause) obj;
                  // The predefined payload is compared with its typed Equals. That method compares
                  // only caseIndex.
                  return thisCase.Item.Equals(otherCase.Item);
                }
                
                default: {
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause thisCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) this;
                  global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause otherCase = (global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause) obj;
                  return thisCase.Item.Equals(otherCase.Item);
                }
                
              }
            else 
              return false;
            
          }
          return false;
        }
        return obj == null;
      }
      
      /// <summary>
      /// Any argument that is not a simpleAlternatePictureClause, including null, returns false.
      /// Otherwise the call goes to the typed Equals.
      /// </summary>
      public sealed override bool Equals(object obj) {
        global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause other = obj as global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause;
        if (other != null) 
          return this.Equals(other);
        else 
          return false;
        
      }

      /// <summary>
      /// Case 0. It holds a single simplePictureClause in a readonly field, and the debugger shows
      /// it through AlternateSimpleAccessor.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.AlternateSimpleAccessor))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Serializable]
      public class SimpleAlternatePictureClause : global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause {
        /// This field is designed only for internal implementation use in F# code and should be treated as 'private'.
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Mirilix.XFA.PictureClause.AST.simplePictureClause simpleItem;
        
        /// <summary>
        /// Passes tag 0 to the base, which keeps IsSimpleAlternatePictureClause and the case-0
        /// switch branches in step with this subclass.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SimpleAlternatePictureClause(global::Mirilix.XFA.PictureClause.AST.simplePictureClause item) : base (0) {
          this.simpleItem = item;
        }

        /// <summary>
        /// Returns the stored simplePictureClause, which the comparison, hashing and equality code
        /// reads.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Mirilix.XFA.PictureClause.AST.simplePictureClause Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get { return this.simpleItem; }
        }
      }

      /// <summary>
      /// Case 1. Its payload is a list of compound clauses, which may be empty.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.AlternateCompoundAccessor))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Serializable]
      public class SimpleAlternateCompoundPictureClause : global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause {
        /// This field is designed only for internal implementation use in F# code and should be treated as 'private'.
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Microsoft.FSharp.Collections.FSharpList<global::Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause> compoundItems;
        
        /// <summary>
        /// Passes tag 1 to the base. The stored list is the same reference the caller supplied.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SimpleAlternateCompoundPictureClause(global::Microsoft.FSharp.Collections.FSharpList<global::Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause> item) : base (1) {
          this.compoundItems = item;
        }

        /// <summary>
        /// Returns the stored list. Its structural comparison and equality are what decide ordering
        /// and equality between two case-1 values.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Microsoft.FSharp.Collections.FSharpList<global::Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause> Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get { return this.compoundItems; }
        }
      }

      /// <summary>
      /// Case 2. It wraps a predefinedPictureClause, whose equality and hash depend only on its
      /// case index.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.AlternatePredefinedAccessor))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Serializable]
      public class SimpleAlternatePredefinedPictureClause : global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause {
        /// This field is designed only for internal implementation use in F# code and should be treated as 'private'.
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause predefinedItem;
        
        /// <summary>
        /// Passes tag 2 to the base, which matches the case-2 switch branches and
        /// IsSimpleAlternatePredefinedPictureClause.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SimpleAlternatePredefinedPictureClause(global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause item) : base (2) {
          this.predefinedItem = item;
        }

        /// <summary>
        /// Returns the wrapped predefinedPictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Mirilix.XFA.PictureClause.AST.predefinedPictureClause Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get { return this.predefinedItem; }
        }
      }

      /// <summary>
      /// Case 3. It wraps a localeSpecificPictureClause and is the case handled by the default
      /// branches of every switch.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.AlternateLocaleAccessor))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Serializable]
      public class SimpleAlternateLocaleSpecificPictureClause : global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause {
        /// This field is designed only for internal implementation use in F# code and should be treated as 'private'.
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause localeItem;
        
        /// <summary>
        /// Passes tag 3 to the base. Because this is the only subclass with tag 3, the
        /// default-branch casts succeed for it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SimpleAlternateLocaleSpecificPictureClause(global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause item) : base (3) {
          this.localeItem = item;
        }

        /// <summary>
        /// Returns the wrapped localeSpecificPictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get { return this.localeItem; }
        }
      }
      
      [global::System.Runtime.CompilerServices.SpecialName]
      internal partial class AlternateSimpleAccessor {
        /// <summary>
        /// Holds the case-0 value that the debugger proxy displays in place of the object itself.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause alternateCase;
        
        /// <summary>
        /// The debugger builds this proxy from the case-0 instance it is showing, and the
        /// constructor only stores that reference.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public AlternateSimpleAccessor(global::Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause.SimpleAlternatePictureClause obj) {
          this.alternateCase = obj;
        }
      }
    }
  }
}
