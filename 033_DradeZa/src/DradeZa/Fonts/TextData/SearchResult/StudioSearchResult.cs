/*
 * Search hit for a file rather than a page: it has no Page and empty bounds, and reports the file
 * name as its result string along with the given match start, length and id.
 */
using System.Drawing;

namespace DradeZa.Fonts.TextData.SearchResult
{
	public class StudioSearchResult : APDFSearchResult
	{
		public StudioSearchResult(string pFilename, int pMatchStart, int pMatchLength, int id)
			: base(null)
		{
			this.m_Filename = pFilename;
			m_MatchStart = pMatchStart;
			m_MatchLength = pMatchLength;
            m_ID = id;
		}

		public override string ResultString
		{
			get
			{
				return m_Filename;
			}
		}

		public override RectangleF GetBounds()
		{
			return new RectangleF();
		}

		public override int MatchLength
		{
			get
			{
				return m_MatchLength;
			}
		}

		public override int MatchStart
		{
			get
			{
				return m_MatchStart;
			}
		}

		string m_Filename;
		int m_MatchStart;
		int m_MatchLength;
		public int m_ID;
	}
}
