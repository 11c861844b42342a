/*
 * Parses page-range text into a list of PageRangeSpecifier values by composing combinators from
 * the core parser library. The constructor joins two grammars in one DisjunctionParser. The first
 * is a comma-separated list of ranges, each a single page specifier or two specifiers joined by
 * '-'. The second is a long form shaped "Page <n> Sec <m>". The nested parser classes build from
 * SectOrPageSpecifierParser upward, each transform lambda turning child results into the next
 * type, so Parse receives a finished list or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Utilities.Parser;

namespace Mirilix.Distillery
{
	public class PageRangesParser
	{
		/// <summary>
		/// Built once in the constructor and reused by every Parse call.
		/// </summary>
		private Parser _parser;

		public PageRangesParser()
		{
			_parser = new DisjunctionParser(new List<Parser> { GetStandardParser(), GetLongFormParser() });
		}

		/// <summary>
		/// Intermediate result of a single "p&lt;n&gt;" or "s&lt;n&gt;" token before it becomes a
		/// PageSpecifier.
		/// </summary>
		private class PageRangeSpecifierPart
		{
			public bool IsSection;
			public int Index;

			public PageRangeSpecifierPart(bool sect, int n)
			{
				IsSection = sect;
				Index = n;
			}
		}

		private class SectOrPageSpecifierParser : SequenceParser
		{
			/// <summary>
			/// Matches 'p' or 's' followed by a positive integer; the transform reads the matched
			/// character back as a string to set IsSection, so "s4" yields IsSection true and Index
			/// 4.
			/// </summary>
			public SectOrPageSpecifierParser(bool sect) : base(new List<Parser> {
				new CharParser(sect ? 's' : 'p'),
				new PositiveIntegerParser(6, false, int.MaxValue)
			},
			pair =>
			{
				return new PageRangeSpecifierPart((string)pair[0] == "s", (int)pair[1]);
			})
			{ 
			}

		}

		private class PageSpecifierParser : DisjunctionParser
		{
			/// <summary>
			/// Accepts "p&lt;n&gt;s&lt;m&gt;", a lone "p&lt;n&gt;", a lone "s&lt;n&gt;" or a bare
			/// integer, and the transform turns each of them into a PageSpecifier.
			/// </summary>
			public PageSpecifierParser() : base(new List<Parser> {
				new CompletePageSpecifierParser(),
				new SectOrPageSpecifierParser(false),
				new SectOrPageSpecifierParser(true),
				new PositiveIntegerParser(6, false, int.MaxValue)
			},
			result =>
			{
				if (result is PageSpecifier)
				{
					return result;
				}

				if (result is PageRangeSpecifierPart)
				{
					var sop = (PageRangeSpecifierPart)result;
					// A page token keeps its index as the page label and a section token as the
					// section label, with the other label left at 0.
					return new PageSpecifier(sop.Index, !sop.IsSection);
				}

				// Only the bare-integer alternative reaches here, and its number is taken as a
				// page label.
				return new PageSpecifier((int)result, true);
			})
			{
			}

			private class CompletePageSpecifierParser : SequenceParser
			{
				public CompletePageSpecifierParser() : base(new List<Parser> {
					new SectOrPageSpecifierParser(false),
					new SectOrPageSpecifierParser(true)
				},
				result =>
				{
					var pageSpecPart = (PageRangeSpecifierPart)result[0];
					var sectionSpecPart = (PageRangeSpecifierPart) result[1];

					// For "p3s2" this yields page 3, section 2.
					return new PageSpecifier(pageSpecPart.Index, sectionSpecPart.Index);
				})
				{
				}
			}
		}

		private class PageRangeParser : DisjunctionParser
		{
			/// <summary>
			/// A lone page specifier is wrapped into a PageRangeSpecifier so both alternatives
			/// return the same type.
			/// </summary>
			public PageRangeParser() : base(new List<Parser> {
				new FullPageRangeParser(),
				new PageSpecifierParser() 
			},
			result => 
			{
				if (result is PageRangeSpecifier)
				{
					return result;
				}
				return new PageRangeSpecifier((PageSpecifier)result);
			})
			{
			}

			private class FullPageRangeParser : SequenceParser
			{
				public FullPageRangeParser() : base(new List<Parser> {
					new PageSpecifierParser(),
					new CharParser('-'),
					new PageSpecifierParser()
				},
				results => 
				{
					PageSpecifier specified = (PageSpecifier)results[0];
					PageSpecifier thru = (PageSpecifier)results[2];
					// For "p1-p5", results[1] holds the dash and is skipped, giving a range from
					// page 1 through page 5.
					return new PageRangeSpecifier(specified, thru);
				})
				{
				}
			}
		}

		// EXTRA PARSERS

		private class PageRangeSeparatorParser : SequenceParser
		{
			/// <summary>
			/// Whitespace, a comma and whitespace; its null result is dropped, since the enclosing
			/// sequence keeps only index 1, the range after the separator.
			/// </summary>
			public PageRangeSeparatorParser () : base(new List<Parser> {
				new WhiteSpaceParser(),
				new CharParser(','),
				new WhiteSpaceParser()
			},
			(o) => null)
			{
			}
		}

		private static Parser GetStandardParser()
		{
			return new SequenceParser(new List<Parser>
									  { new PageRangeParser(), new KleeneStarParser(
											new SequenceParser(new List<Parser>{
																   new PageRangeSeparatorParser(),
																   new PageRangeParser()
														  }, (pair) => (((List<object>)pair)[1])
											  ), null) },
									 results =>
				{
					// The first range is required and the Kleene star supplies the rest as a list,
					// so "1, p3-p5" gives two specifiers.
					List<PageRangeSpecifier> specifiers = new List<PageRangeSpecifier>();
					specifiers.Add((PageRangeSpecifier)results[0]);
					specifiers.AddRange(((List<object>)results[1]).Select(obj => ((PageRangeSpecifier)obj)));
					return specifiers;
				});
		}

		private static Parser GetLongFormParser()
		{
			return new SequenceParser(new List<Parser>
								{
									new StringParser("Page "),
									new PositiveIntegerParser(5, false, int.MaxValue),
									new StringParser(" Sec "),
									new PositiveIntegerParser(5, false, int.MaxValue)
								},
									results =>
				{
					// Whatever the variable names say, the number after "Page " becomes the page
					// argument of PageSpecifier(page, section) and the one after " Sec " the
					// section, matching the order in Name.
					var sectionNum = (int)results[1];
					var pageNum = (int)results[3];
					return new List<PageRangeSpecifier>
															   { new PageRangeSpecifier(new PageSpecifier(sectionNum, pageNum))
															   };
				});
		}


		public List<PageRangeSpecifier> Parse(string input)
		{
			object output;
			// Surrounding whitespace is stripped before parsing; null stays null and is rejected
			// below together with empty input.
			input = input?.Trim();
			if (!string.IsNullOrEmpty(input) && _parser.Parse(new ParseState(input, 0), out output))
			{
				return (List<PageRangeSpecifier>)output;
			}
			return null;
		}
	}
}
