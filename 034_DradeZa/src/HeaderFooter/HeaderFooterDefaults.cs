/*
 * Holds read-only date and page-number format strings, either fixed defaults or caller-supplied
 * ones with the start page number folded in.
 */
using System;
using Mirilix.Core.Graphics;


namespace DradeZa.HeaderFooter
{
	public class HeaderFooterDefaults
	{
		private String				m_sDateFormat;
		private String				m_sPageNumFormat;

		public					HeaderFooterDefaults()
		{
			m_sDateFormat		= "MM/dd/yy";
			m_sPageNumFormat	= "Page 1 of n";
		}

		public					HeaderFooterDefaults( String pDateFormat, String pPageNumFormat, int pStartPageNumber )
		{
			m_sDateFormat			= pDateFormat;
			// The start number is appended after "#" and closed by ">", so "Page" with start 3
			// becomes "Page#3>".
			m_sPageNumFormat		= pPageNumFormat + "#" + pStartPageNumber.ToString() + ">";
		}

		public String			DateFormat									{ get { return m_sDateFormat; } }
		public String			PageNumFormat								{ get { return m_sPageNumFormat; } }
	}
}
