/*
 * Defines ordering, equality and hashing for two union-like picture clause types, along with their
 * cases and debugger views. localeSpecificPictureClause has two cases. One pairs a string with a
 * simplePictureClause. The other pairs a predefinedPictureClause with a string. pictureClause
 * keeps an integer tag from 0 to 4 that selects one of five cases. Every comparison first orders
 * values by case and then compares their fields one after another, stopping at the first
 * difference. The hash and equality methods read the same fields, so values that compare equal
 * also hash alike.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.XFA.PictureClause
{
	public static partial class AST
	{
		public abstract partial class localeSpecificPictureClause : IEquatable<localeSpecificPictureClause>, IStructuralEquatable, IComparable<localeSpecificPictureClause>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// Builds a printf-style formatter from the format string returned by the call, applies
			/// it to this instance and returns the text. The DebuggerDisplay attribute on each case
			/// class calls this to show the value in the debugger.
			/// </summary>
			[SpecialName]
			[DebuggerNonUserCode]
			internal object __DebugDisplay()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<localeSpecificPictureClause, string>>(new PrintfFormat<FSharpFunc<localeSpecificPictureClause, string>, Unit, string, string, string>(Demeanor.StringEncryptor.ᐁ("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
			}

			/// <summary>
			/// Ordering used by the generic IComparable interface. Any non-null value sorts after
			/// null, and two nulls compare equal. Nested clauses are compared with the library's
			/// generic comparer rather than one supplied by the caller.
			/// </summary>
			public int CompareTo(localeSpecificPictureClause obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						// Case index: 0 for the simple case, 1 for the predefined case. Any
						// instance that is not the predefined case is treated as simple.
						int thisTag = this is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						int objTag = obj is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						if (thisTag == objTag)
						{
							// The simple case compares its string first. The nested clause is
							// compared only when the strings are equal.
							if (this is localeSpecificPictureClause.LocaleSpecificSimplePictureClause)
							{
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause thisSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)this;
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause objSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)obj;
								IComparer genericComparer = LanguagePrimitives.GenericComparer;
								// The string part uses ordinal comparison, so the order follows
								// UTF-16 code units and does not depend on culture.
								int result = string.CompareOrdinal(thisSimple.item1, objSimple.item1);
								if (result < 0)
								{
									return result;
								}
								if (result > 0)
								{
									return result;
								}
								genericComparer = LanguagePrimitives.GenericComparer;
								simplePictureClause thisItem = thisSimple.item2;
								simplePictureClause objItem = objSimple.item2;
								return thisItem.CompareTo(objItem, genericComparer);
							}
							// The predefined case keeps its fields in the opposite order from the
							// simple case. Its clause comes first and decides the order, and the
							// string is compared ordinally only on a tie.
							localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause thisPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)this;
							localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause objPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)obj;
							IComparer predefinedComparer = LanguagePrimitives.GenericComparer;
							predefinedPictureClause thisPredefinedItem = thisPredefined.item1;
							predefinedPictureClause objPredefinedItem = objPredefined.item1;
							int predefinedResult = thisPredefinedItem.CompareTo(objPredefinedItem, predefinedComparer);
							if (predefinedResult < 0)
							{
								return predefinedResult;
							}
							if (predefinedResult > 0)
							{
								return predefinedResult;
							}
							predefinedComparer = LanguagePrimitives.GenericComparer;
							return string.CompareOrdinal(thisPredefined.item2, objPredefined.item2);
						}
						// Different cases differ by exactly one, so this gives -1 when a simple
						// value meets a predefined one and 1 the other way round.
						return thisTag - objTag;
					}
					// A null argument sorts before any existing value.
					return 1;
				}
				// Reached only when this is null. The result is then -1 for a non-null argument
				// and 0 when both are null.
				if (obj != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Casts the argument before comparing. An object of any other type causes an
			/// InvalidCastException, while null takes the null path of the typed overload.
			/// </summary>
			public int CompareTo(object obj)
			{
				return CompareTo((localeSpecificPictureClause)obj);
			}

			/// <summary>
			/// Follows the same order as the typed overload, but passes the caller's comparer down
			/// to the nested clauses. The string fields are still compared ordinally whatever
			/// comparer is given.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				localeSpecificPictureClause other = (localeSpecificPictureClause)obj;
				if (this != null)
				{
					if ((localeSpecificPictureClause)obj != null)
					{
						int thisTag = this is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						int otherTag = other is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						if (thisTag == otherTag)
						{
							if (this is localeSpecificPictureClause.LocaleSpecificSimplePictureClause)
							{
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause thisSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)this;
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause otherSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)other;
								int result = string.CompareOrdinal(thisSimple.item1, otherSimple.item1);
								if (result < 0)
								{
									return result;
								}
								if (result > 0)
								{
									return result;
								}
								simplePictureClause thisItem = thisSimple.item2;
								simplePictureClause otherItem = otherSimple.item2;
								return thisItem.CompareTo(otherItem, comp);
							}
							localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause thisPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)this;
							localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause otherPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)other;
							predefinedPictureClause thisPredefinedItem = thisPredefined.item1;
							predefinedPictureClause otherPredefinedItem = otherPredefined.item1;
							int predefinedResult = thisPredefinedItem.CompareTo(otherPredefinedItem, comp);
							if (predefinedResult < 0)
							{
								return predefinedResult;
							}
							if (predefinedResult > 0)
							{
								return predefinedResult;
							}
							return string.CompareOrdinal(thisPredefined.item2, otherPredefined.item2);
						}
						return thisTag - otherTag;
					}
					return 1;
				}
				if ((localeSpecificPictureClause)obj != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Folds the fields into one int. Each step adds the seed -1640531527, the field's hash
			/// and the running hash shifted left 6 plus shifted right 2. A null string adds 0. A
			/// null instance hashes to 0.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null)
				{
					int hash = 0;
					if (this is localeSpecificPictureClause.LocaleSpecificSimplePictureClause)
					{
						localeSpecificPictureClause.LocaleSpecificSimplePictureClause thisSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)this;
						hash = 0;
						// The running hash is 0 here, so this step yields -1640531527 plus the
						// nested clause's hash. The string hash is mixed in after it.
						hash = -1640531527 + (thisSimple.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
						int simpleSeed = -1640531527;
						string simpleLocale = thisSimple.item1;
						int simpleLocaleHash;
						if (simpleLocale != null)
						{
							simpleLocaleHash = simpleLocale.GetHashCode();
						}
						else
						{
							simpleLocaleHash = 0;
						}
						hash = simpleSeed + (simpleLocaleHash + ((hash << 6) + (hash >> 2)));
						return hash;
					}
					localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause thisPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)this;
					// The predefined case starts from 1. The mixing term is (1 << 6) + (1 >> 2) =
					// 64, so with a null string this step yields -1640531527 + 64 = -1640531463.
					// The clause's hash is folded in after that.
					hash = 1;
					int predefinedSeed = -1640531527;
					string predefinedLocale = thisPredefined.item2;
					int predefinedLocaleHash;
					if (predefinedLocale != null)
					{
						predefinedLocaleHash = predefinedLocale.GetHashCode();
					}
					else
					{
						predefinedLocaleHash = 0;
					}
					hash = predefinedSeed + (predefinedLocaleHash + ((hash << 6) + (hash >> 2)));
					hash = -1640531527 + (thisPredefined.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
					return hash;
				}
				return 0;
			}

			/// <summary>
			/// Uses the library's generic equality comparer, so it agrees with Equals(object) and
			/// the nested clauses hash the same way as they do in structural equality.
			/// </summary>
			public override sealed int GetHashCode()
			{
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			/// <summary>
			/// Structural equality using the caller's comparer for nested clauses. Strings are
			/// still matched with string.Equals, which is ordinal. It returns false for null, for
			/// objects of other types and for a different case.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null)
				{
					localeSpecificPictureClause other = obj as localeSpecificPictureClause;
					if (other != null)
					{
						int thisTag = this is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						int otherTag = other is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						if (thisTag == otherTag)
						{
							if (this is localeSpecificPictureClause.LocaleSpecificSimplePictureClause)
							{
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause thisSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)this;
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause otherSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)other;
								if (string.Equals(thisSimple.item1, otherSimple.item1))
								{
									simplePictureClause thisItem = thisSimple.item2;
									simplePictureClause otherItem = otherSimple.item2;
									return thisItem.Equals(otherItem, comp);
								}
								return false;
							}
							else
							{
								localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause thisPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)this;
								localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause otherPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)other;
								predefinedPictureClause thisPredefinedItem = thisPredefined.item1;
								predefinedPictureClause otherPredefinedItem = otherPredefined.item1;
								if (thisPredefinedItem.Equals(otherPredefinedItem, comp))
								{
									return string.Equals(thisPredefined.item2, otherPredefined.item2);
								}
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				// Reached only when this is null, and then equal only to null.
				return obj == null;
			}

			/// <summary>
			/// Same case and field checks as the structural overload, but nested clauses use their
			/// own Equals instead of a supplied comparer.
			/// </summary>
			public bool Equals(localeSpecificPictureClause obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						int thisTag = this is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						int objTag = obj is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause ? 1 : 0;
						if (thisTag == objTag)
						{
							if (this is localeSpecificPictureClause.LocaleSpecificSimplePictureClause)
							{
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause thisSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)this;
								localeSpecificPictureClause.LocaleSpecificSimplePictureClause objSimple = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)(object)obj;
								if (string.Equals(thisSimple.item1, objSimple.item1))
								{
									// The string already matched, so the result now depends on the
									// nested clause alone.
									return thisSimple.item2.Equals(objSimple.item2);
								}
								return false;
							}
							else
							{
								localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause thisPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)this;
								localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause objPredefined = (localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)(object)obj;
								if (thisPredefined.item1.Equals(objPredefined.item1))
								{
									return string.Equals(thisPredefined.item2, objPredefined.item2);
								}
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				return obj == null;
			}

			/// <summary>
			/// Returns false for null and for objects that are not localeSpecificPictureClause. Any
			/// other argument goes to the typed Equals.
			/// </summary>
			public override sealed bool Equals(object obj)
			{
				localeSpecificPictureClause other = obj as localeSpecificPictureClause;
				if (other != null)
				{
					return Equals(other);
				}
				return false;
			}

			/// <summary>
			/// Simple case, tag 0: a string (Item1) paired with a simplePictureClause (Item2). Its
			/// constructor is internal, so other assemblies cannot call it directly.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(LocaleSpecificSimplePictureClauseProxy))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class LocaleSpecificSimplePictureClause : localeSpecificPictureClause
			{
				/// <summary>
				/// Hidden from the debugger's field view. The debugger proxy shows this field as
				/// Item1 instead.
				/// </summary>
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly string item1;

				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly simplePictureClause item2;

				[DebuggerNonUserCode]
				internal LocaleSpecificSimplePictureClause(string item1, simplePictureClause item2)
				{
					this.item1 = item1;
					this.item2 = item2;
				}

				/// <summary>
				/// Records case 0, field 0 for F# reflection. The two numbers give the union case
				/// index and the field's position within that case.
				/// </summary>
				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				[DebuggerNonUserCode]
				public string Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return item1;
					}
				}

				[CompilationMapping(SourceConstructFlags.Field, 0, 1)]
				[DebuggerNonUserCode]
				public simplePictureClause Item2
				{
					[DebuggerNonUserCode]
					get
					{
						return item2;
					}
				}
			}

			/// <summary>
			/// Predefined case, tag 1: a predefinedPictureClause (Item1) followed by a string
			/// (Item2), which is the reverse of the simple case's field order.
			/// </summary>
			[Serializable]
			[SpecialName]
			[DebuggerTypeProxy(typeof(LocaleSpecificPredefinedPictureClauseProxy))]
			[DebuggerDisplay("{__DebugDisplay(),nq}")]
			public class LocaleSpecificPredefinedPictureClause : localeSpecificPictureClause
			{
				/// <summary>
				/// Hidden from the debugger like the simple case's fields. Both fields are
				/// readonly, so an instance never changes after it is built.
				/// </summary>
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly predefinedPictureClause item1;

				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal readonly string item2;

				[DebuggerNonUserCode]
				internal LocaleSpecificPredefinedPictureClause(predefinedPictureClause item1, string item2)
				{
					this.item1 = item1;
					this.item2 = item2;
				}

				[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				[DebuggerNonUserCode]
				public predefinedPictureClause Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return item1;
					}
				}

				[CompilationMapping(SourceConstructFlags.Field, 1, 1)]
				[DebuggerNonUserCode]
				public string Item2
				{
					[DebuggerNonUserCode]
					get
					{
						return item2;
					}
				}
			}

			/// <summary>
			/// Debugger view of the simple case. It reads the hidden fields through the wrapped
			/// instance and shows them as Item1 and Item2.
			/// </summary>
			[SpecialName]
			internal class LocaleSpecificSimplePictureClauseProxy
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal LocaleSpecificSimplePictureClause _clause;

				[DebuggerNonUserCode]
				public LocaleSpecificSimplePictureClauseProxy(LocaleSpecificSimplePictureClause obj)
				{
					_clause = obj;
				}

				[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
				[DebuggerNonUserCode]
				public string Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return _clause.item1;
					}
				}

				[CompilationMapping(SourceConstructFlags.Field, 0, 1)]
				[DebuggerNonUserCode]
				public simplePictureClause Item2
				{
					[DebuggerNonUserCode]
					get
					{
						return _clause.item2;
					}
				}
			}

			/// <summary>
			/// Debugger view of the predefined case. It follows the same pattern as the simple
			/// proxy, with the clause first and the string second.
			/// </summary>
			[SpecialName]
			internal class LocaleSpecificPredefinedPictureClauseProxy
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				internal LocaleSpecificPredefinedPictureClause _clause;

				[DebuggerNonUserCode]
				public LocaleSpecificPredefinedPictureClauseProxy(LocaleSpecificPredefinedPictureClause obj)
				{
					_clause = obj;
				}

				[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				[DebuggerNonUserCode]
				public predefinedPictureClause Item1
				{
					[DebuggerNonUserCode]
					get
					{
						return _clause.item1;
					}
				}

				[CompilationMapping(SourceConstructFlags.Field, 1, 1)]
				[DebuggerNonUserCode]
				public string Item2
				{
					[DebuggerNonUserCode]
					get
					{
						return _clause.item2;
					}
				}
			}
		}

		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public abstract partial class pictureClause : IEquatable<pictureClause>, IStructuralEquatable, IComparable<pictureClause>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// Case index from 0 to 4, fixed when the instance is created. The Is* properties, Tag
			/// and CompareTo all branch on it.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int _tag;

			[DebuggerNonUserCode]
			internal pictureClause(int _tag)
			{
				this._tag = _tag;
			}

			/// <summary>
			/// Factory for case 0. It returns a new SimplePictureClause wrapping the given clause.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
			public static pictureClause NewSimplePictureClause(simplePictureClause item)
			{
				return new SimplePictureClause(item);
			}

			/// <summary>
			/// True only when the tag is 0. The other Is* properties test tags 1 to 4 in the same
			/// way.
			/// </summary>
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsSimplePictureClause
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag == 0;
				}
			}

			[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
			public static pictureClause NewPredefinedPictureClause(predefinedPictureClause item)
			{
				return new PredefinedPictureClause(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsPredefinedPictureClause
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag == 1;
				}
			}

			/// <summary>
			/// Factory for case 2. It wraps an F# list of simpleCompoundPictureClause, and
			/// CompareTo orders such lists with the list's own comparison.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
			public static pictureClause NewCompoundPictureClause(FSharpList<simpleCompoundPictureClause> item)
			{
				return new CompoundPictureClause(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsCompoundPictureClause
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag == 2;
				}
			}

			[CompilationMapping(SourceConstructFlags.UnionCase, 3)]
			public static pictureClause NewLocaleSpecificCompoundPictureClause(FSharpList<simpleLocaleSpecificCompoundPictureClause> item)
			{
				return new LocaleSpecificCompoundPictureClause(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsLocaleSpecificCompoundPictureClause
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag == 3;
				}
			}

			[CompilationMapping(SourceConstructFlags.UnionCase, 4)]
			public static pictureClause NewAlternatePictureClause(FSharpList<simpleAlternatePictureClause> item)
			{
				return new AlternatePictureClause(item);
			}

			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool IsAlternatePictureClause
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag == 4;
				}
			}

			/// <summary>
			/// Public view of the hidden tag. CompareTo switches on this value to pick the case to
			/// cast to.
			/// </summary>
			[DebuggerNonUserCode]
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int Tag
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag;
				}
			}

			/// <summary>
			/// Produces the debugger text for any pictureClause case in the same way as the
			/// localeSpecificPictureClause version.
			/// </summary>
			[SpecialName]
			[DebuggerNonUserCode]
			internal object __DebugDisplay()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<pictureClause, string>>(new PrintfFormat<FSharpFunc<pictureClause, string>, Unit, string, string, string>(Demeanor.StringEncryptor.ᐁ("ᒎᒔᒙᒗᒡᒪ"))).Invoke(this);
			}

			/// <summary>
			/// Orders values by tag first, then by the payload of the shared case using the
			/// library's generic comparer. Null sorts before any value.
			/// </summary>
			public int CompareTo(pictureClause obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						int thisTag = _tag;
						int objTag = obj._tag;
						if (thisTag == objTag)
						{
							IComparer genericComparer = LanguagePrimitives.GenericComparer;
							// Both values share a tag here, so casting each of them to that tag's
							// case class succeeds.
							switch (Tag)
							{
							case 1:
							{
								PredefinedPictureClause thisCase = (PredefinedPictureClause)(object)this;
								PredefinedPictureClause objCase = (PredefinedPictureClause)(object)obj;
								predefinedPictureClause thisItem = thisCase.item;
								predefinedPictureClause objItem = objCase.item;
								return thisItem.CompareTo(objItem, genericComparer);
							}
							case 2:
							{
								CompoundPictureClause thisCase = (CompoundPictureClause)(object)this;
								CompoundPictureClause objCase = (CompoundPictureClause)(object)obj;
								FSharpList<simpleCompoundPictureClause> thisItem = thisCase.item;
								FSharpList<simpleCompoundPictureClause> objItem = objCase.item;
								return thisItem.CompareTo(objItem, genericComparer);
							}
							case 3:
							{
								LocaleSpecificCompoundPictureClause thisCase = (LocaleSpecificCompoundPictureClause)(object)this;
								LocaleSpecificCompoundPictureClause objCase = (LocaleSpecificCompoundPictureClause)(object)obj;
								FSharpList<simpleLocaleSpecificCompoundPictureClause> thisItem = thisCase.item;
								FSharpList<simpleLocaleSpecificCompoundPictureClause> objItem = objCase.item;
								return thisItem.CompareTo(objItem, genericComparer);
							}
							case 4:
							{
								AlternatePictureClause thisCase = (AlternatePictureClause)(object)this;
								AlternatePictureClause objCase = (AlternatePictureClause)(object)obj;
								FSharpList<simpleAlternatePictureClause> thisItem = thisCase.item;
								FSharpList<simpleAlternatePictureClause> objItem = objCase.item;
								return thisItem.CompareTo(objItem, genericComparer);
							}
							// Tag 0, the simple case, is handled here together with any tag not
							// listed above.
							default:
							{
								SimplePictureClause thisCase = (SimplePictureClause)(object)this;
								SimplePictureClause objCase = (SimplePictureClause)(object)obj;
								simplePictureClause thisItem = thisCase.item;
								simplePictureClause objItem = objCase.item;
								return thisItem.CompareTo(objItem, genericComparer);
							}
							}
						}
						// The difference of the tags can range from -4 to 4. For example, a
						// SimplePictureClause (tag 0) against an AlternatePictureClause (tag 4)
						// gives -4.
						return thisTag - objTag;
					}
					return 1;
				}
				if (obj != null)
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Casts the argument to pictureClause before comparing. Objects of any other type
			/// cause an InvalidCastException.
			/// </summary>
			public int CompareTo(object obj)
			{
				return CompareTo((pictureClause)obj);
			}
		}
	}
}
