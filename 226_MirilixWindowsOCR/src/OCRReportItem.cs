/*
 * Plain data holder for a report entry: an integer error code with its message, a page index and a
 * document name, each read and written through a property without checks.
 */
using Mirilix.Framework;
using Mirilix.Windows.PDF;

namespace Mirilix.Windows.OCR
{
	public class OCRReportItem
	{
		protected int error;

		protected string errorMessage = string.Empty;

		/// <summary>
		/// Starts at -1 rather than 0, so an unset index differs from page 0.
		/// </summary>
		protected int pageIndex = -1;

		protected string documentName = string.Empty;

		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
			set
			{
				this.errorMessage = value;
			}
		}

		public int PageIndex
		{
			get
			{
				return this.pageIndex;
			}
			set
			{
				this.pageIndex = value;
			}
		}

		public string DocumentName
		{
			get
			{
				return this.documentName;
			}
			set
			{
				this.documentName = value;
			}
		}

		public int Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}
	}
}
