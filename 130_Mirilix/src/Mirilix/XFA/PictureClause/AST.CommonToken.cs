/*
 * Defines two token types used to build picture-clause syntax trees, each with a fixed set of
 * cases that callers tell apart by `Tag` or the `Is…` properties. `commonToken` has three cases:
 * one wraps a `globalToken`, and the other two each carry a string. It implements equality,
 * hashing and ordering by comparing the case number first and the payload second. `dateToken`
 * cases carry no data, so each case is one shared instance created once and told apart only by its
 * integer tag. Code obtains tokens through the static `New…` factories or the case properties,
 * never by calling constructors directly.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
	[CompilationMapping(SourceConstructFlags.Module)]
	public static partial class AST
	{
		/// <summary>
		/// Abstract base for three cases whose case numbers are 0, 1 and 2; `Tag`, ordering and
		/// hashing all use these numbers. The internal constructor keeps derivation inside this
		/// assembly, and each value is one of the nested case classes below.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public abstract class commonToken : IEquatable<commonToken>, IStructuralEquatable, IComparable<commonToken>, IComparable, IStructuralComparable
		{
			[DebuggerNonUserCode]
			internal commonToken()
			{
			}

			/// <summary>
			/// Wraps the item without checking it. A null item is stored as given, and the later
			/// hashing, equality or comparison calls on it would then throw a
			/// NullReferenceException.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
			public static commonToken NewGlobalToken(globalToken item)
			{
				return new GlobalToken(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsGlobalToken
			{
				[DebuggerNonUserCode]
				get
				{
					return this is GlobalToken;
				}
			}

			/// <summary>
			/// A null string is accepted. Equality uses `string.Equals`, ordering uses
			/// `CompareOrdinal` and the hash treats null as 0, so a null payload works in all of
			/// these.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
			public static commonToken NewCOMMENT(string item)
			{
				return new COMMENT(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsCOMMENT
			{
				[DebuggerNonUserCode]
				get
				{
					return this is COMMENT;
				}
			}

			[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
			public static commonToken NewLITERAL(string item)
			{
				return new LITERAL(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsLITERAL
			{
				[DebuggerNonUserCode]
				get
				{
					return this is LITERAL;
				}
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int Tag
			{
				[DebuggerNonUserCode]
				get
				{
					// Derives the case number from the runtime type. Anything that is neither
					// LITERAL nor COMMENT reports 0, which among the nested cases is GlobalToken.
					commonToken commonToken = this;
					int result;
					if (commonToken is LITERAL)
					{
						result = 2;
					}
					else if (commonToken is COMMENT)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
					return result;
				}
			}

			/// <summary>
			/// Backs the `DebuggerDisplay` attributes by running this value through the F#
			/// `PrintFormatToString` formatter with the format string that the call returns.
			/// </summary>
			[SpecialName]
			[DebuggerNonUserCode]
			internal object __DebugDisplay()
			{
				return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<commonToken, string>, Unit, string, string, string>(Demeanor.StringEncryptor.ᐁ("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
			}

			/// <summary>
			/// Orders tokens by case number first, then by payload. For example, a COMMENT (tag 1)
			/// compared with a LITERAL (tag 2) returns 1 - 2 = -1 without looking at either string.
			/// Two COMMENTs are ordered by ordinal character codes, so "B" sorts before "a".
			/// </summary>
			public int CompareTo(commonToken obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						int thisTag = Tag;
						int objTag = obj.Tag;
						// Both tags are equal, so casting `obj` to the same case class as `this`
						// cannot fail.
						if (thisTag == objTag)
						{
							if (this is COMMENT)
							{
								return string.CompareOrdinal(((COMMENT)this).item, ((COMMENT)obj).item);
							}
							if (this is LITERAL)
							{
								return string.CompareOrdinal(((LITERAL)this).item, ((LITERAL)obj).item);
							}
							// The GlobalToken payloads are compared through their structural
							// `CompareTo` with the F# generic comparer.
							return ((GlobalToken)this).item.CompareTo((object)((GlobalToken)obj).item, LanguagePrimitives.GenericComparer);
						}
						return thisTag - objTag;
					}
					// A null argument sorts before every token.
					return 1;
				}
				if (obj != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// A non-null argument that is not a commonToken throws InvalidCastException. A null
			/// argument passes the cast and yields 1.
			/// </summary>
			public int CompareTo(object obj)
			{
				return CompareTo((commonToken)obj);
			}

			/// <summary>
			/// Same ordering as the typed overload, except that `comp` is passed to the GlobalToken
			/// payload. The string cases stay ordinal whatever `comp` does.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				commonToken other = (commonToken)obj;
				if (this != null)
				{
					if (other != null)
					{
						int thisTag = Tag;
						int otherTag = other.Tag;
						if (thisTag == otherTag)
						{
							if (this is COMMENT)
							{
								return string.CompareOrdinal(((COMMENT)this).item, ((COMMENT)other).item);
							}
							if (this is LITERAL)
							{
								return string.CompareOrdinal(((LITERAL)this).item, ((LITERAL)other).item);
							}
							return ((GlobalToken)this).item.CompareTo((object)((GlobalToken)other).item, comp);
						}
						return thisTag - otherTag;
					}
					return 1;
				}
				if (other != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// `comp` only reaches the GlobalToken payload. The string cases always use
			/// `string.GetHashCode`, which matches the ordinal `string.Equals` used in equality, so
			/// equal tokens hash alike.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null)
				{
					int hashCode;
					if (this is COMMENT)
					{
						string text = ((COMMENT)this).item;
						hashCode = 1;
						// The case number seeds the hash so a COMMENT and a LITERAL with the same
						// text hash differently. For COMMENT, hashCode = 1, so (1 << 6) + (1 >> 2) = 64
						// and the hash is -1640531527 + h + 64. LITERAL adds 128 and GlobalToken
						// adds 0. A null string counts as h = 0. The sum wraps on overflow under
						// default unchecked arithmetic.
						hashCode = -1640531527 + ((text != null ? text.GetHashCode() : 0) + ((hashCode << 6) + (hashCode >> 2)));
						return hashCode;
					}
					if (this is LITERAL)
					{
						string text = ((LITERAL)this).item;
						hashCode = 2;
						hashCode = -1640531527 + ((text != null ? text.GetHashCode() : 0) + ((hashCode << 6) + (hashCode >> 2)));
						return hashCode;
					}
					// The GlobalToken seed is 0, so the shift term adds 0 and the hash is
					// -1640531527 plus the payload hash.
					hashCode = 0;
					hashCode = -1640531527 + (((GlobalToken)this).item.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
					return hashCode;
				}
				return 0;
			}

			/// <summary>
			/// Sealed so that no case can change hashing apart from `Equals`. It routes through the
			/// F# generic equality comparer, the same path that structural equality uses.
			/// </summary>
			public sealed override int GetHashCode()
			{
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			/// <summary>
			/// Structural equality: an argument of any other type, or a token of a different case,
			/// gives false before any payload is examined.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null)
				{
					commonToken commonToken = obj as commonToken;
					if (commonToken != null)
					{
						if (Tag == commonToken.Tag)
						{
							if (this is COMMENT)
							{
								return string.Equals(((COMMENT)this).item, ((COMMENT)commonToken).item);
							}
							if (this is LITERAL)
							{
								return string.Equals(((LITERAL)this).item, ((LITERAL)commonToken).item);
							}
							return ((GlobalToken)this).item.Equals((object)((GlobalToken)commonToken).item, comp);
						}
						return false;
					}
					return false;
				}
				return !(obj != null);
			}

			/// <summary>
			/// Typed equality with no comparer. The GlobalToken payload is checked with its own
			/// `Equals` overload instead of a supplied comparer.
			/// </summary>
			public bool Equals(commonToken obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						if (Tag == obj.Tag)
						{
							if (this is COMMENT)
							{
								return string.Equals(((COMMENT)this).item, ((COMMENT)obj).item);
							}
							if (this is LITERAL)
							{
								return string.Equals(((LITERAL)this).item, ((LITERAL)obj).item);
							}
							return ((GlobalToken)this).item.Equals(((GlobalToken)obj).item);
						}
						return false;
					}
					return false;
				}
				return !(obj != null);
			}

			/// <summary>
			/// A null argument or one that is not a commonToken gives false. Otherwise the typed
			/// overload decides.
			/// </summary>
			public sealed override bool Equals(object obj)
			{
				commonToken commonToken = obj as commonToken;
				if (commonToken != null)
				{
					return Equals(commonToken);
				}
				return false;
			}

			/// <summary>
			/// Case 0: holds a single readonly `globalToken` that is set once by the constructor
			/// and read through `Item`.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(GlobalTokenDebugTypeProxy))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class GlobalToken : commonToken
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly globalToken item;

				[DebuggerNonUserCode]
				internal GlobalToken(globalToken item)
				{
					this.item = item;
				}

				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				public globalToken Item
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item;
					}
				}
			}

			/// <summary>
			/// Case 1: holds a single readonly string that is set once and read through `Item`.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(COMMENTDebugTypeProxy))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class COMMENT : commonToken
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly string item;

				[DebuggerNonUserCode]
				internal COMMENT(string item)
				{
					this.item = item;
				}

				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				public string Item
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item;
					}
				}
			}

			/// <summary>
			/// Case 2: has the same shape as COMMENT, but it has a distinct tag, so a LITERAL never
			/// equals a COMMENT with the same text.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(LITERALDebugTypeProxy))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class LITERAL : commonToken
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly string item;

				[DebuggerNonUserCode]
				internal LITERAL(string item)
				{
					this.item = item;
				}

				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 2, 0)]
				public string Item
				{
					[DebuggerNonUserCode]
					get
					{
						return this.item;
					}
				}
			}

			/// <summary>
			/// The debugger shows this proxy in place of GlobalToken, so `Item` appears in the
			/// debugger while the raw field stays hidden. The same holds for the two proxies that
			/// follow.
			/// </summary>
			[SpecialName]
			internal class GlobalTokenDebugTypeProxy
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal GlobalToken _obj;

				[DebuggerNonUserCode]
				public GlobalTokenDebugTypeProxy(GlobalToken obj)
				{
					this._obj = obj;
				}

				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				public globalToken Item
				{
					[DebuggerNonUserCode]
					get
					{
						return this._obj.item;
					}
				}
			}

			[SpecialName]
			internal class COMMENTDebugTypeProxy
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal COMMENT _obj;

				[DebuggerNonUserCode]
				public COMMENTDebugTypeProxy(COMMENT obj)
				{
					this._obj = obj;
				}

				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				public string Item
				{
					[DebuggerNonUserCode]
					get
					{
						return this._obj.item;
					}
				}
			}

			[SpecialName]
			internal class LITERALDebugTypeProxy
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal LITERAL _obj;

				[DebuggerNonUserCode]
				public LITERALDebugTypeProxy(LITERAL obj)
				{
					this._obj = obj;
				}

				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.Field, 2, 0)]
				public string Item
				{
					[DebuggerNonUserCode]
					get
					{
						return this._obj.item;
					}
				}
			}
		}

		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public partial class dateToken : IEquatable<dateToken>, IStructuralEquatable, IComparable<dateToken>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// Case number of this instance. The 17 shared instances below use the values 0 through
			/// 16, one per case.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int _tag;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_D = new dateToken(0);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_DD = new dateToken(1);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_J = new dateToken(2);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_JJJ = new dateToken(3);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_M = new dateToken(4);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_MM = new dateToken(5);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_MMM = new dateToken(6);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_MMMM = new dateToken(7);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_E = new dateToken(8);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_EEE = new dateToken(9);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_EEEE = new dateToken(10);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_e = new dateToken(11);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_G = new dateToken(12);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_YY = new dateToken(13);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_YYYY = new dateToken(14);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_w = new dateToken(15);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly dateToken _unique_DATE_WW = new dateToken(16);

			/// <summary>
			/// Stores the tag only. Code outside this assembly cannot create instances, so the
			/// shared fields above are the cases it sees.
			/// </summary>
			[DebuggerNonUserCode]
			internal dateToken(int _tag)
			{
				this._tag = _tag;
			}

			/// <summary>
			/// Returns the shared instance for case 0 instead of allocating a new one.
			/// </summary>
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static dateToken DATE_D
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
				get
				{
					return _unique_DATE_D;
				}
			}

			/// <summary>
			/// Tests the case by its number: true exactly when `Tag` is 0, so this check works on
			/// the tag alone and does not depend on object identity.
			/// </summary>
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsDATE_D
			{
				[DebuggerNonUserCode]
				get
				{
					return Tag == 0;
				}
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static dateToken DATE_DD
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
				get
				{
					return _unique_DATE_DD;
				}
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsDATE_DD
			{
				[DebuggerNonUserCode]
				get
				{
					return Tag == 1;
				}
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static dateToken DATE_J
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
				get
				{
					return _unique_DATE_J;
				}
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsDATE_J
			{
				[DebuggerNonUserCode]
				get
				{
					return Tag == 2;
				}
			}
		}
	}
}
