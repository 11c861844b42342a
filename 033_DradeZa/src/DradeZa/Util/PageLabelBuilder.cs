using System.Collections.Generic;
using System.Text;

namespace DradeZa.Util
{
	//=========================================================================================================
	// PageLabelBuilder
	//=========================================================================================================
	public class PageLabelBuilder
	{
		//****************************************************************************
		// Enums
		//****************************************************************************
		/// <summary>
		/// The various page label numbering styles available in Acrobat/Mirilix PDF
		/// </summary>
		public enum PageLabelStyle
		{
			/// <summary>
			/// No style, just the prefix is displayed.  Note that regardless of whether a prefix is applied, the numbers will
			/// still be used in increment page label computations.
			/// </summary>
			None = 0,
			/// <summary>
			/// Standard Arabic numbers (1,2,3,...)
			/// </summary>
			Number,
			/// <summary>
			/// Lower case Roman numerals
			/// </summary>
			RomanSmall,
			/// <summary>
			/// Upper case Roman numerals
			/// </summary>
			RomanBig,
			/// <summary>
			/// Lower case letters (a,b,c,...)
			/// </summary>
			LetterSmall,
			/// <summary>
			/// Upper case letters
			/// </summary>
			LetterBig
		}

		//****************************************************************************
		// Private Members
		//****************************************************************************
		private global::ᐇ mDict;
		private int mStartIndex;

		//****************************************************************************
		// Constructors
		//****************************************************************************
		internal PageLabelBuilder( global::ᐇ pPageLabelDict, int pStartPage )
		{
			mDict = pPageLabelDict;
			mStartIndex = pStartPage;
		}

		internal PageLabelBuilder( PageLabelStyle pPageLabelStyle, string pPrefix, int pStartPage )
		{
			// PageLabelStyle.None writes no "S" entry, so the label consists of the prefix alone.
			mDict = new ᐇ();
			if( pPageLabelStyle == PageLabelStyle.Number )
			{
				mDict.ᐁ( "S", new ᒹ( "D", false ) );
			}
			else if( pPageLabelStyle == PageLabelStyle.RomanSmall )
			{
				mDict.ᐁ( "S", new ᒹ( "r", false ) );
			}
			else if( pPageLabelStyle == PageLabelStyle.RomanBig )
			{
				mDict.ᐁ( "S", new ᒹ( "R", false ) );
			}
			else if( pPageLabelStyle == PageLabelStyle.LetterSmall )
			{
				mDict.ᐁ( "S", new ᒹ( "a", false ) );
			}
			else if( pPageLabelStyle == PageLabelStyle.LetterBig )
			{
				mDict.ᐁ( "S", new ᒹ( "A", false ) );
			}
			if( !string.IsNullOrEmpty( pPrefix ) )
			{
				ᒐ aStr = new ᒐ( pPrefix );
				mDict.ᐁ( "P", aStr.hto() );
			}
			// "St" is left out when the start is 1, because that is what Start and GetLabel assume
			// when it is missing.
			if( pStartPage != 1 )
			{
				mDict.ᐁ( "St", new ᒜ( pStartPage ) );
			}
			// A built range always starts at page index 0.
			mStartIndex = 0;
		}

		//****************************************************************************
		// Properties
		//****************************************************************************
		internal global::ᐇ Dictionary
		{
			get
			{
				return mDict;
			}
		}

		/// <summary>
		/// Gets the type of numbering to use for the labels.
		/// </summary>
		public PageLabelStyle Style
		{
			get
			{
				ᒹ aStyle = mDict.ᐁ( "S" ) as ᒹ;
				string aStyleStr = ( aStyle == null ) ? "" : aStyle.ᐁ();
				switch( aStyleStr )
				{
					case "D":
						return PageLabelStyle.Number;
					case "R":
						return PageLabelStyle.RomanBig;
					case "r":
						return PageLabelStyle.RomanSmall;
					case "A":
						return PageLabelStyle.LetterBig;
					case "a":
						return PageLabelStyle.LetterSmall;
					default:
						return PageLabelStyle.None;
				}
			}
		}

		/// <summary>
		/// Gets the prefix added to the label on all pages in this page range.
		/// </summary>
		public string Prefix
		{
			get
			{
				ᐴ aSeq = mDict.ᐁ( "P" ) as ᐴ;
				if( aSeq != null )
				{
					return new ᒐ( aSeq ).ᐁ();
				}
				return "";
			}
		}

		/// <summary>
		/// Gets the value of the numeric portion of the page label for the first page, or 1 if none is set
		/// </summary>
		public int Start
		{
			get
			{
				ᒜ aI = mDict.ᐁ( "St" ) as ᒜ;
				if( aI != null )
				{
					return aI.ᐁ();
				}
				return 1;
			}
		}

		/// <summary>
		/// Gets the page label for the given index
		/// </summary>
		/// <param name="pPageIndex">The index to compute the label for</param>
		/// <returns>The page label</returns>
		public string GetLabel( int pPageIndex )
		{
			ᒹ aStyleObj = mDict.ᐁ( "S" ) as ᒹ;
			string aStyle = ( aStyleObj == null ) ? "" : aStyleObj.ᐁ();
			ᐴ aPrefixSeq = mDict.ᐁ( "P" ) as ᐴ;
			string aPrefix = ( aPrefixSeq == null ) ? "" : new ᒐ( aPrefixSeq ).ᐁ();
			ᒜ aStartInt = mDict.ᐁ( "St" ) as ᒜ;
			int aStart = ( aStartInt == null ) ? 1 : aStartInt.ᐁ();
			// The page's offset within the range is added to the first number. For example, with
			// mStartIndex 4 and St 3, page index 6 gives 5.
			int aCurrentPage = pPageIndex - mStartIndex + aStart;

			string aLabel = ( aPrefix != null ) ? aPrefix : "";
			switch( aStyle )
			{
				case "D":
					aLabel += aCurrentPage.ToString();
					break;
				case "R":
					aLabel += GetRomanLabel( true, aCurrentPage );
					break;
				case "r":
					aLabel += GetRomanLabel( false, aCurrentPage );
					break;
				case "A":
					aLabel += GetLetterLabel( true, aCurrentPage );
					break;
				case "a":
					aLabel += GetLetterLabel( false, aCurrentPage );
					break;
			}
			return aLabel;
		}

		private string GetLetterLabel( bool pBig, int pNumber )
		{
			int aBase = pBig ? 65 : 97;
			// Letters repeat after z instead of carrying: 1 gives "a", 26 gives "z", 27 gives
			// "aa", 53 gives "aaa". Numbers below 1 give a negative repeat count, which the string
			// constructor rejects.
			int aRepeats = ( pNumber - 1 ) / 26 + 1;
			int aOff = ( pNumber - 1 ) % 26;

			return new string( ( char )( aBase + aOff ), aRepeats );
		}

		/// <summary>
		/// A digit of 0 appends nothing, which is how empty places are skipped.
		/// </summary>
		private void AppendRomanDigit( StringBuilder pBuilder, int pDigit, char myOne, char myFive, char myTen )
		{
			switch( pDigit )
			{
				case 1:
				case 2:
				case 3:
					pBuilder.Append( new string(myOne, pDigit) );
					break;
				case 4:
					pBuilder.Append( myOne );
					pBuilder.Append( myFive );
					break;
				case 5:
					pBuilder.Append( myFive );
					break;
				case 6:
				case 7:
				case 8:
					pBuilder.Append( myFive );
					pBuilder.Append( new string(myOne, pDigit - 5));
					break;
				case 9:
					pBuilder.Append( myOne );
					pBuilder.Append( myTen );
					break;
			}
		}

		private string GetRomanLabel( bool pBig, int pNumber )
		{
			StringBuilder aBuilder = new StringBuilder();
			// Thousands are written as repeated M with no upper limit, so 2024 gives "MMXXIV".
			int aThousandths = pNumber / 1000;
			int aHunds = ( pNumber % 1000 ) / 100;
			int aTens = ( pNumber % 100 ) / 10;
			int aOnes = pNumber % 10;
			if( pBig )
			{
				if( aThousandths > 0 )
				{
					aBuilder.Append( new string( 'M', aThousandths ) );
				}

				AppendRomanDigit( aBuilder, aHunds, 'C', 'D', 'M' );
				AppendRomanDigit( aBuilder, aTens, 'X', 'L', 'C' );
				AppendRomanDigit( aBuilder, aOnes, 'I', 'V', 'X' );
			}
			else
			{
				if( aThousandths > 0 )
				{
					aBuilder.Append( new string( 'm', aThousandths ) );
				}

				AppendRomanDigit( aBuilder, aHunds, 'c', 'd', 'm' );
				AppendRomanDigit( aBuilder, aTens, 'x', 'l', 'c' );
				AppendRomanDigit( aBuilder, aOnes, 'i', 'v', 'x' );
			}
			return aBuilder.ToString();
		}
	}
}
