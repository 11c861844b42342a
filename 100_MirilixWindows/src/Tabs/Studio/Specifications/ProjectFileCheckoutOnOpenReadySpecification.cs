/*
 * Decides whether a project file may be checked out as it is opened, combining the flags given at
 * construction with ProjectFileCheckoutReadySpecification.
 */
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Specifications;

public class ProjectFileCheckoutOnOpenReadySpecification : ISpecification<IStudioProjectFile>
{
	private readonly IProjectContext _projectContext;

	private readonly bool _pdfFilePreviouslyOpen;

	private readonly bool _checkoutOnOpen;

	public ProjectFileCheckoutOnOpenReadySpecification(IProjectContext pProjectContext, bool pCheckoutOnOpen, bool pPdfFilePreviouslyOpen)
	{
		_projectContext = pProjectContext;
		_checkoutOnOpen = pCheckoutOnOpen;
		_pdfFilePreviouslyOpen = pPdfFilePreviouslyOpen;
	}

	public bool IsSpecifiedBy(IStudioProjectFile target)
	{
		ProjectFileCheckoutReadySpecification projectFileCheckoutReadySpecification = new ProjectFileCheckoutReadySpecification(_projectContext);
		// A non-PDF needs only the checkout flag, while a PDF must be open now but not open
		// before; for example, a PDF that was open earlier fails. The inner check runs last, and
		// only when the rest passes.
		return _checkoutOnOpen && (target.IsPDF && !_pdfFilePreviouslyOpen && target.IsOpen || !target.IsPDF) && projectFileCheckoutReadySpecification.IsSpecifiedBy(target);
	}
}
