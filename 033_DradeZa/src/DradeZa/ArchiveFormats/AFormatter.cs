/*
 * Base for formatters bound to one Document: subclasses supply Part and Conformance, implement
 * Validate and Format returning message items, and may override the empty Finish.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DradeZa.ArchiveFormats
{
	public abstract class AFormatter
	{
		protected Document m_oDocument;

		public abstract int Part { get; }

		public abstract string Conformance { get; }

		internal AFormatter(Document pDocument)
		{
			m_oDocument = pDocument;
		}

		public abstract List<DradeZa.Dependencies.IMessageItem> Validate();

		public abstract List<DradeZa.Dependencies.IMessageItem> Format();

		public virtual void Finish()
		{
		}
	}
}
