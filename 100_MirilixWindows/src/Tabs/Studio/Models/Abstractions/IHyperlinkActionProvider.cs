/*
 * Creates an action from report options, a source document, and a destination document ID and page
 * position.
 */
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	public interface IHyperlinkActionProvider
	{
		AAction CreateAction(SessionReportOptions pOptions, Document pSourceDoc, string pDestDocumentID, string pDestPagePosition);
	}
}
