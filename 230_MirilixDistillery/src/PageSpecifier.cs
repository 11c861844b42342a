namespace Mirilix.Distillery
{
	/// <summary>
	/// Each page specifier contains one page and one section number. 
	/// that should  map to something on the file (page label or the page label) 
	/// OR the page index can be negated
	/// if both labels are 0 then this is an empty spec (for range)
	/// </summary>
	public class PageSpecifier
	{
		int _sectionLabel;
		int _pageLabel;

		public PageSpecifier(int page, int section)
		{
			_pageLabel = page;
			_sectionLabel = section;
		}

		/// <summary>
		/// Builds a specifier holding only one label; the other is set to 0, which HasPage and
		/// HasSection treat as absent.
		/// </summary>
		public PageSpecifier(int label, bool isPageLabel)
		{
			if (isPageLabel)
			{
				_pageLabel = label;
				_sectionLabel = 0;
			}
			else
			{
				_pageLabel = 0;
				_sectionLabel = label;
			}
		}

		public int Section
		{
			get { return _sectionLabel; }
		}

		public int Page
		{
			get { return _pageLabel; }
		}

		public string Name
		{
			get { return string.Format("Page {0} Sec {1}", _pageLabel, _sectionLabel); }
		}

		public bool HasSection
		{
			// Section 0 means no section was given.
			get { return _sectionLabel > 0; }
		}

		public bool HasPage
		{
			// Page 0 means no page was given; negative values do not count either.
			get { return _pageLabel > 0; }
		}

		public override int GetHashCode()
		{
			// Hashes the formatted name, so two specifiers with the same page and section hash
			// alike, matching Equals.
			return Name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is PageSpecifier))
			{
				return false;
			}

			PageSpecifier rhs = (PageSpecifier)obj;
			return rhs.Page == Page && rhs.Section == Section;
		}
	}
}
